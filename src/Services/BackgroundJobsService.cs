/*
 * Runs two recurring jobs for the host's lifetime: at startup it starts one timer that regenerates
 * every doctor's schedule every 30 days and another that processes booked sessions every hour.
 * Each callback opens its own dependency-injection scope, resolves the services it needs, and
 * releases them when the run ends. StopAsync halts both timers.
 */
using Microsoft.Extensions.Hosting;
using OnlineClinic.Interfaces;


namespace OnlineClinic.Services
{
    public class BackgroundJobsService : IHostedService
    {
        /// <summary>
        /// The hosted service lives as long as the host, so the services it needs are resolved from
        /// a fresh scope on each run rather than injected.
        /// </summary>
        private readonly IServiceScopeFactory scopeFactory;
        private readonly ILogger<BackgroundJobsService> _Logger;
        private Timer timerEveryMonth;
        private Timer timerEveryHour;

        public BackgroundJobsService(IServiceScopeFactory scopeFactory, ILogger<BackgroundJobsService> logger)
        {
            this.scopeFactory = scopeFactory;
            this._Logger = logger;
        }
        public Task StartAsync(CancellationToken cancellationToken)
        {
            _Logger.LogInformation($" Background Services Started {DateTime.UtcNow}");

            // A zero due time makes the first run fire at startup. The period is a fixed 30 days,
            // not a calendar month.
            timerEveryMonth = new Timer(refershDoctorsScheudles, null, TimeSpan.Zero, TimeSpan.FromDays(30)); // after 30 days update Refersh Doctors Schedules

            timerEveryHour = new Timer(refershChangeBookSessionStatus, null, TimeSpan.Zero, TimeSpan.FromHours(1));

            return Task.CompletedTask;
        }

        // an exception left on a timer's thread would end the whole process
        public void refershDoctorsScheudles(object state)
        {
            try
            {
                using var scope = scopeFactory.CreateScope();
                var userService = scope.ServiceProvider.GetRequiredService<IUserService>();
                var doctorScheduleService = scope.ServiceProvider.GetRequiredService<IDoctorScheduleService>();
                var doctors = userService.GetDoctors();
                _Logger.LogInformation($" Background Task: Refersh Doctors Schedules Started {DateTime.UtcNow}");
                // Each doctor has its own try, so one failing doctor is logged with its id and the
                // loop moves on to the rest.
                foreach (var user in doctors)
                {
                    try
                    {
                        doctorScheduleService.GenerateScheduling(user.Id, 60);
                    }
                    catch (Exception ex)
                    {
                        _Logger.LogError(ex, " Background Task: Refersh Doctor Schedules Failed {@DoctorId}", user.Id);
                    }
                }
                _Logger.LogInformation($" Background Task: Refersh Doctors Schedules Completed {DateTime.UtcNow}");
            }
            catch (Exception ex)
            {
                _Logger.LogError(ex, " Background Task: Refersh Doctors Schedules Failed");
            }
        }

        /// <summary>
        /// This is async void because the timer callback must return void; the timer does not wait
        /// for it, so its try/catch is the only handler for awaited failures.
        /// </summary>
        public async void refershChangeBookSessionStatus(object state)
        {
            try
            {
                using var scope = scopeFactory.CreateScope();
                var bookSessionService = scope.ServiceProvider.GetRequiredService<IBookSessionService>();

                _Logger.LogInformation($" Background Task: Refresh Session Booking Status Started {DateTime.UtcNow}");

                // These steps run one after another; if one throws, the later ones are skipped
                // until the next hourly tick.
                await bookSessionService.EndSessions(); //End Sessions

                await bookSessionService.ReminderDayBefore(); //Reminder With One day before

                await bookSessionService.ReminderHourBefore();  //Reminder With One Hour before

                _Logger.LogInformation($" Background Task: Refresh Session Booking Status Completed {DateTime.UtcNow}");
            }
            catch (Exception ex)
            {
                _Logger.LogError(ex, " Background Task: Refresh Session Booking Status Failed");
            }
        }

        public Task StopAsync(CancellationToken cancellationToken)
        {
            // Infinite due time stops further callbacks but does not dispose the timers or wait
            // for a run already in progress.
            timerEveryMonth?.Change(Timeout.Infinite, 0);
            timerEveryHour?.Change(Timeout.Infinite, 0);
            _Logger.LogInformation($" Background Services Stpped {DateTime.UtcNow}");

            return Task.CompletedTask;
        }

    }

}
