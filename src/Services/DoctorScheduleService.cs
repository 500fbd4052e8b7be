/*
 * Keeps each doctor's bookable time slots. A slot can be added one at a time, cancelled, or
 * generated in bulk from the doctor's weekly template. Reads return future or per-day slots with
 * actively booked ones removed. Dates are checked against UTC shifted forward three hours.
 * GenerateScheduling first clears regenerable rows through DeleteSchedule and then fills each day
 * through AddSchedule, which skips any slot that already has a row.
 */
using OnlineClinic.DTO.ScheduleDTO;
using OnlineClinic.Entities;
using OnlineClinic.Interfaces;

namespace OnlineClinic.Services
{
    public class DoctorScheduleService : IDoctorScheduleService
    {
        /// <summary>
        /// Stores the concrete dated slots; WeekSchedule rows are the weekly template they are
        /// generated from.
        /// </summary>
        private readonly IGenericRepository<DoctorSchedule> _Repo;
        private readonly IGenericRepository<WeekSchedule> _RepoWeekSchedule;
        private readonly IBookSessionService _bookService;
        private readonly ILogger<DoctorScheduleService> _Logger;

        public DoctorScheduleService(IGenericRepository<DoctorSchedule> repo,
            IUserService userService,
            IGenericRepository<WeekSchedule> RepoweekSchedule,
            IBookSessionService bookService,
            ILogger<DoctorScheduleService> logger)
        {
            _Repo = repo;
            _RepoWeekSchedule = RepoweekSchedule;
            _bookService = bookService;
            _Logger = logger;
        }
        /// <summary>
        /// Adds one manual slot, or re-enables the slot that already exists at the same doctor,
        /// date, hour and minute.
        /// </summary>
        public async Task Create(CreateDoctorScheduleDTO doctorScheduleDTO, string doctorId)
        {
            // Throws before any lookup or write when the date is out of range.
            Vaditations(doctorScheduleDTO.start);

            DoctorSchedule entity = doctorScheduleDTO.GetEntity(doctorId);
            // Matches on the separate Day/Month/Year/Hour/Minute columns. The hour and minute come
            // from dto.time, not dto.start.
            var existSchedule = _Repo.GetAll(ds=>ds.Day==doctorScheduleDTO.start.Day &&
            ds.DoctorId==doctorId &&
            ds.Month==doctorScheduleDTO.start.Month &&
            ds.Year == doctorScheduleDTO.start.Year &&
            ds.Hour == doctorScheduleDTO.time.Hour&&
            ds.Minute == doctorScheduleDTO.time.Minute).Value.FirstOrDefault();
            // when try to create schedule in the same slot
            if (existSchedule ==null)
            {
                // Only a brand-new slot is logged. Re-enabling an existing slot writes no log
                // entry.
                _Repo.Insert(entity);
                _Repo.Save();
                _Logger.LogInformation("New Docotor Schedule Added Successfully {@DoctorID},{@Schedule},{@Timestamp}",
                    doctorId, entity.Start, DateTime.UtcNow);
            }
            else
            {
                // The entity built from the DTO is dropped in this branch, so only the existing
                // row's flag changes.
                existSchedule.IsCanecled = false; // Activate the Schedule
                _Repo.Update(existSchedule);
                _Repo.Save();
            }
        }
        private void Vaditations(DateTime startDate)
        {
            // The date floor is today's date in the shifted clock. For example, at 22:00 UTC on
            // the 10th the shifted time is 01:00 on the 11th, so any start on the 10th is
            // rejected.
            if (startDate < DateTime.UtcNow.AddHours(3).Date) throw new Exception("schedule date must be after now");
            // The upper bound is compared against UtcNow plus 60 days without the three-hour
            // shift.
            if (startDate.Date> DateTime.UtcNow.AddDays(60)) throw new Exception("schedule date must between 60 days");
        }
        public void CancelSchedule(int doctorScheduleId, string doctorId)
        {
            DoctorSchedule schedule = _Repo.GetById(doctorScheduleId);
            // Only the owning doctor may cancel a slot. The row is flagged, not deleted, so Create
            // can re-enable it later.
            if (schedule.DoctorId != doctorId) throw new Exception("this schedule not belong to the doctor");
            schedule.IsCanecled = true;//cancel schedule
            _Repo.Update(schedule);
            _Repo.Save();
            _Logger.LogInformation(" Docotor Schedule Canceled Successfully {@DoctorID},{@Schedule},{@Timestamp}",
                    doctorId,schedule.Start, DateTime.UtcNow);
        }

        // generating TotalDays of Doctor Schedule
        public void GenerateScheduling(string doctorId, int totalDays)
        {
            // Clearing first lets changed weekly templates be regenerated. Rows kept by
            // DeleteSchedule, such as cancelled ones, still block AddSchedule from recreating
            // their slot.
            DeleteSchedule(doctorId);
            var weekSchedules = _RepoWeekSchedule.GetAll(ws=>ws.DoctorId==doctorId).Value.ToList();
            var today = DateTime.Today;
            // Iterate through the next TotalDays (including today)
            for (int i = 0; i < totalDays; i++)
            {
                DateTime currentDay = today.AddDays(i);

                // Maps DayOfWeek to the template's DayNumber, with Sunday as 1 through Saturday as
                // 7. For example, a Wednesday picks DayNumber 4 entries that are not deleted.
                switch (currentDay.DayOfWeek)
                {
                    case DayOfWeek.Sunday:
                        var sundaySchedule = weekSchedules.Where(ws => ws.DayNumber == 1&&ws.IsDeleted==false).ToList();
                        AddSchedule(currentDay, sundaySchedule);
                        break;
                    case DayOfWeek.Monday:
                        var mondaySchedule = weekSchedules.Where(ws => ws.DayNumber == 2 && ws.IsDeleted == false).ToList();
                        AddSchedule(currentDay, mondaySchedule);
                        break;
                    case DayOfWeek.Tuesday:
                        var tuesdaySchedule = weekSchedules.Where(ws => ws.DayNumber == 3 && ws.IsDeleted == false).ToList();
                        AddSchedule(currentDay, tuesdaySchedule);
                        break;
                    case DayOfWeek.Wednesday:
                        var wednesdaySchedule = weekSchedules.Where(ws => ws.DayNumber == 4 && ws.IsDeleted == false).ToList();
                        AddSchedule(currentDay, wednesdaySchedule);
                        break;
                    case DayOfWeek.Thursday:
                        var thursdaySchedule = weekSchedules.Where(ws => ws.DayNumber == 5 && ws.IsDeleted == false).ToList();
                        AddSchedule(currentDay, thursdaySchedule);
                        break;
                    case DayOfWeek.Friday:
                        var fridaySchedule = weekSchedules.Where(ws => ws.DayNumber == 6 && ws.IsDeleted == false).ToList();
                        AddSchedule(currentDay, fridaySchedule);
                        break;
                    case DayOfWeek.Saturday:
                        var saturdaySchedule = weekSchedules.Where(ws => ws.DayNumber == 7 && ws.IsDeleted == false).ToList();
                        AddSchedule(currentDay, saturdaySchedule);
                        break;
                    default:
                        break;
                }
            }
        }
        //getting schedule from now and into the future
        public async Task<List<DoctorScheduleDTO>> GetDoctorSchedule (string doctorId)
        { 
            // Filters only by doctor and start at or after the shifted current time.
            var entities = _Repo.GetAll(ds=>ds.DoctorId
                ==doctorId&&ds.Start>=DateTime.UtcNow.AddHours(3)).Value.ToList();
            var result = entities.Select(ds=>DoctorScheduleDTO.GetDTO(ds)).ToList();
            result = await RemoveBookedSchedule(result, doctorId);
            return result.OrderBy(ds => ds.start).ToList();
        }
        //getting doctor schedule with the date
        public async Task<List<DoctorScheduleDTO>> GetDoctorSchedule(RequestDoctorScheduleDTO requestDto)
        {
            var entities = _Repo.GetAll(ds => ds.DoctorId
                == requestDto.doctorId && ds.Day == requestDto.day
                && ds.Month == requestDto.month && ds.Year == requestDto.year).Value.ToList();
            // For today's date, keeps slots whose hour is at or after the current shifted hour. At
            // 14:40, a 14:00 slot is still returned.
            if (requestDto.GetDate().Date == DateTime.UtcNow.AddHours(3).Date)
                entities = entities.Where(ds => ds.Hour >= DateTime.UtcNow.AddHours(3).Hour).ToList();
            var result = entities.Select(ds => DoctorScheduleDTO.GetDTO(ds)).ToList();
            result = await RemoveBookedSchedule(result, requestDto.doctorId);
            return result.OrderBy(ds => ds.start).ToList();
        }
        // removing booked schedule from clinet to avoid booking conflicts
        private async Task<List<DoctorScheduleDTO>> RemoveBookedSchedule(List<DoctorScheduleDTO> schedules,string doctorId)
        {
            // Only bookings with Active status hide a slot.
            var bookList = await _bookService.GetBookSessionByDoctorId(doctorId, BookStatus.Active);
            foreach (var book in bookList)
            {
                // Removes at most one DTO per booking, the first whose start equals the booking's
                // start. The passed list is changed in place and returned.
                if(schedules.Any(s=>s.start == book.startDateTime))
                schedules.Remove(schedules.Where(s => s.start == book.startDateTime).FirstOrDefault());
            }
            return schedules;
        }
        //checking the existence of the schedule
        public  bool CheckExistingSchedule(int id)
        {
            // Any row returned by id counts as existing, whatever its cancelled flag.
            var schedules = _Repo.GetById(id);
            if (schedules == null) return false;
            return true;
        }
        // adding schedule used when generating schedule
        private void AddSchedule(DateTime daySchedule, List<WeekSchedule> weekSchedules)
        {
            // Each template entry becomes one slot on the given day unless a row already exists at
            // the same doctor, date, hour and minute.
            foreach (var weekSchedule in weekSchedules)
            {
                // not exist schedule on the same slot
                if (!_Repo.GetAll(ds => ds.Day == daySchedule.Day &&
                ds.DoctorId == weekSchedule.DoctorId &&
                ds.Month==daySchedule.Month &&
                ds.Year==daySchedule.Year &&
                ds.Hour==weekSchedule.Hour&&
                ds.Minute==weekSchedule.Minute
                ).Value.Any())
                {
                    // Start is built from the day's date plus the template's hour and minute, with
                    // seconds set to zero. Each insert is saved on its own.
                    var doctorSchedule = new DoctorSchedule()
                    {
                        WeekScheduleId = weekSchedule.Id,
                        Hour = weekSchedule.Hour,
                        Minute = weekSchedule.Minute,
                        MinutesDuration = weekSchedule.MinutesDuration,
                        DoctorId = weekSchedule.DoctorId,
                        Day = daySchedule.Day,
                        Month = daySchedule.Month,
                        Year = daySchedule.Year,
                        Start = new DateTime(daySchedule.Year, daySchedule.Month, daySchedule.Day, weekSchedule.Hour, weekSchedule.Minute, 0)
                    };
                    _Repo.Insert(doctorSchedule);
                    _Repo.Save();
                }
            }
        }
        // deleting weekly schedule that not cancelled and cleaning old schedule before 7 days
        public void DeleteSchedule(string doctorId)
        {
            // Selects two sets of the doctor's rows: week-generated rows that are not cancelled,
            // and any row starting more than seven days before UtcNow.
            var schedules = _Repo.GetAll(ds => (ds.DoctorId == doctorId && ds.IsWeekSchedule==true&&ds.IsCanecled==false)
            || (ds.DoctorId == doctorId && ds.Start < DateTime.UtcNow.AddDays(-7))).Value.ToList();
            _Repo.DeleteRange(schedules);
            _Repo.Save();
        }
    }
}
