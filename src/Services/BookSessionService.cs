/*
 * Manages session bookings between patients and doctors: booking with a clash check, listing,
 * status changes, join times, session reports, and the periodic end-of-session and reminder
 * passes. Reads go through GetEntities or GetEntity, which always load Patient, Doctor and Report,
 * so mail and DTO code can use those navigations. Each change is marked on the shared context and
 * saved at once, and e-mails follow the save, skipping empty addresses. Time comparisons use
 * UtcNow moved forward three hours, the same shift applied when join times are recorded.
 */
using Microsoft.EntityFrameworkCore;
using System.Linq.Expressions;
using OnlineClinic.DTO.bookSessionDTOs;
using OnlineClinic.DTO.EmailDTOs;
using OnlineClinic.Entities;
using OnlineClinic.Interfaces;
using OnlineClinic.Templates;

namespace OnlineClinic.Services
{
    public class BookSessionService : IBookSessionService
    {
        private readonly IGenericRepository<BookSession> _Repo;
        private readonly IGenericRepository<User> _RepoUser;
        private readonly IGenericRepository<SessionReport> _RepoReport;
        private readonly IMailService _mailService;
        private readonly ILogger<BookSessionService> _Logger;
        /// <summary>
        /// These navigation paths are eager-loaded with every read through GetEntities and
        /// GetEntity.
        /// </summary>
        private static readonly string[] Includes = { "Patient", "Doctor", "Report" };

        public BookSessionService(IGenericRepository<BookSession> repo,
            IGenericRepository<User> repoUser,
            IGenericRepository<SessionReport> repoReport,
            IMailService mailService,
            ILogger<BookSessionService> logger)
        {
            _Repo = repo;
            _RepoUser = repoUser;
            _RepoReport = repoReport;
            _mailService = mailService;
            _Logger = logger;
        }

        public async Task Create(CreateBookSessionDTO sessionDTO, string patientId)
        {
            BookSession entity = sessionDTO.GetEntity();
            // Only an Active booking for the same doctor with exactly the same start blocks the
            // slot; ended or cancelled bookings leave it free.
            if (_Repo.GetAll(b => b.DoctorId == entity.DoctorId && b.StartDateTime == entity.StartDateTime && b.Status == BookStatus.Active).Value.Any())
            {
                throw new Exception("This time is already booked");
            }
            entity.PatientId = patientId;
            // Format "N" gives 32 hex digits without hyphens, a fresh name for every booking.
            entity.SessionName = Guid.NewGuid().ToString("N");
            _Repo.Insert(entity);
            // Saving first gives the booking its Id for the log; if a mail later throws, the
            // booking stays saved and the exception still reaches the caller.
            _Repo.Save();
            _Logger.LogInformation("New Session Booked {@BookSessionId} {@DoctorId} {@PatientId} {@Start} {@Timestamp}",
                entity.Id, entity.DoctorId, patientId, entity.StartDateTime, DateTime.UtcNow);

            User patient = _RepoUser.GetById(patientId);
            User doctor = _RepoUser.GetById(entity.DoctorId);
            await SendEmail(patient.Email, "Session booked", MailTemplates.emailBodyForUser(patient.UserName, doctor.UserName, entity.StartDateTime));
            await SendEmail(doctor.Email, "Session booked", MailTemplates.emailBodyForDoctor(patient.UserName, doctor.UserName, entity.StartDateTime));
        }

        // an anonymous patient has no address
        private async Task SendEmail(string email, string subject, string body)
        {
            if (string.IsNullOrEmpty(email)) return;
            await _mailService.SendEmailAsync(new MailRequest { ToEmail = email, Subject = subject, Body = body });
        }

        private List<BookSession> GetEntities(Expression<Func<BookSession, bool>> filter)
            => _Repo.GetAll(filter, null, Includes).Value.ToList();

        /// <summary>
        /// Sorting by start time happens in memory, after the query has loaded the rows.
        /// </summary>
        private List<BookSessionDTO> GetDTOs(Expression<Func<BookSession, bool>> filter)
            => GetEntities(filter).OrderBy(b => b.StartDateTime).Select(b => BookSessionDTO.GetDTO(b)).ToList();

        // a read that is not tracked leaves the session's report free to be replaced in the same request
        private BookSession GetEntity(int sessionId, bool tracked = true)
        {
            var query = _Repo.GetAll(b => b.Id == sessionId, null, Includes).Value;
            BookSession entity = (tracked ? query : query.AsNoTracking()).FirstOrDefault();
            if (entity == null)
            {
                throw new Exception("Book session not found");
            }
            return entity;
        }

        /// <summary>
        /// A null status drops the status test, so every booking of the doctor is listed; the same
        /// holds for the patient and all-bookings lists.
        /// </summary>
        public async Task<List<BookSessionDTO>> GetBookSessionByDoctorId(string doctorId, BookStatus? status = null)
            => GetDTOs(b => b.DoctorId == doctorId && (status == null || b.Status == status));

        public async Task<List<BookSessionDTO>> GetBookSessionByPatientId(string patientId, BookStatus? status)
            => GetDTOs(b => b.PatientId == patientId && (status == null || b.Status == status));

        public async Task<List<BookSessionDTO>> GetAllBookSession(BookStatus? status)
            => GetDTOs(b => status == null || b.Status == status);

        public async Task<BookSessionDTO> GetSessionById(int sessionId) => BookSessionDTO.GetDTO(GetEntity(sessionId, tracked: false));

        public async Task ChangeBookStatus(int id, BookStatus status)
        {
            // The entity is tracked, so the status change is written by the Save below.
            BookSession entity = GetEntity(id);
            entity.Status = status;
            _Repo.Update(entity);
            _Repo.Save();
            _Logger.LogInformation("Book Session Status Changed {@BookSessionId} {@Status} {@Timestamp}", id, status, DateTime.UtcNow);
            // Only a cancellation mails both sides; Patient and Doctor come from the eager load.
            if (status == BookStatus.Cancel)
            {
                await SendEmail(entity.Patient.Email, "Session cancelled", MailTemplates.emailBodyCancelSessionForUser(entity.Patient.UserName, entity.Doctor.UserName, entity.StartDateTime));
                await SendEmail(entity.Doctor.Email, "Session cancelled", MailTemplates.emailBodyCancelSessionForDoctor(entity.Patient.UserName, entity.Doctor.UserName, entity.StartDateTime));
            }
        }

        public async Task<UserBookInfoDTO> GetUserBookSessionInfo(string patientId)
        {
            // The query is not run here; each Count below sends its own counting query.
            var sessions = _Repo.GetAll(b => b.PatientId == patientId).Value;
            return new UserBookInfoDTO
            {
                countClosedSession = sessions.Count(b => b.Status == BookStatus.End),
                countBookedSession = sessions.Count(b => b.Status == BookStatus.Active)
            };
        }

        /// <summary>
        /// The recorded time is UtcNow plus three hours, the same shift EndSessions and Remind use
        /// when comparing session times.
        /// </summary>
        public async Task<ResultUserNameDTO> DoctorStartSession(int sessionId, string doctorId)
            => RecordJoin(sessionId, doctorId, b => b.Doctor, b => b.DoctorCreateSessionAt = DateTime.UtcNow.AddHours(3));

        public async Task<ResultUserNameDTO> PatientJoinSession(int sessionId, string patientId)
            => RecordJoin(sessionId, patientId, b => b.Patient, b => b.PatientJoinSessionAt = DateTime.UtcNow.AddHours(3));

        // only the booking's own doctor or patient; answers the name they join the video session under
        private ResultUserNameDTO RecordJoin(int sessionId, string userId, Func<BookSession, User> side, Action<BookSession> record)
        {
            BookSession entity = GetEntity(sessionId);
            User user = side(entity);
            // For example, a doctor with id a asking to start a session whose Doctor has id b is
            // refused before anything is recorded.
            if (user.Id != userId)
            {
                throw new Exception("This session does not belong to the user");
            }
            record(entity);
            _Repo.Update(entity);
            _Repo.Save();
            return new ResultUserNameDTO { name = user.UserName };
        }

        public async Task DoctorCreateReport(CreateReportDTO reportDTO)
        {
            SessionReport entity = reportDTO.GetEntity();
            // one report a session: a new one is added, an existing one replaced
            entity.Id = _RepoReport.GetAll(r => r.SessionId == reportDTO.sessionId).Value.AsNoTracking().Select(r => r.Id).FirstOrDefault();
            _RepoReport.Update(entity);
            _RepoReport.Save();
            _Logger.LogInformation("Session Report Saved {@BookSessionId} {@Timestamp}", reportDTO.sessionId, DateTime.UtcNow);
        }

        public async Task<PatientSessionReportDTO> GetReportBySessionId(int sessionId)
        {
            BookSession entity = GetEntity(sessionId);
            // The session itself must exist as well; otherwise GetEntity throws first.
            if (entity.Report == null)
            {
                throw new Exception("Report not found");
            }
            return PatientSessionReportDTO.GetDTO(entity);
        }

        public async Task<ResultUserReportsDTO> GetPatientReportByPatientId(string patientId)
        {
            User patient = _RepoUser.GetById(patientId);
            if (patient == null)
            {
                throw new Exception("Patient not found");
            }
            ResultUserReportsDTO result = ResultUserReportsDTO.GetDTO(patient);
            // The Report != null test runs in SQL, so only sessions that have a report are loaded.
            result.reports = GetEntities(b => b.PatientId == patientId && b.Report != null)
                .Select(b => PatientSessionReportDTO.GetDTOMainInfo(b)).ToList();
            return result;
        }

        public async Task EndSessions()
        {
            // A session ends once its end time lies before the shifted now; one ending at exactly
            // that instant stays Active until a later pass.
            var sessions = GetEntities(b => b.Status == BookStatus.Active && b.EndDateTime < DateTime.UtcNow.AddHours(3));
            foreach (var session in sessions)
            {
                session.Status = BookStatus.End;
                _Repo.Update(session);
            }
            // One Save commits all status changes together; with no matching sessions it writes
            // nothing and logs a count of 0.
            _Repo.Save();
            _Logger.LogInformation("Ended Book Sessions {@Count} {@Timestamp}", sessions.Count, DateTime.UtcNow);
        }

        public async Task ReminderDayBefore() => await Remind(TimeSpan.FromDays(1), b => b.ReminderDayBefore, b => b.ReminderDayBefore = true,
            MailTemplates.emailBodyReminderDayBeforeForUser, MailTemplates.emailBodyReminderDayBeforeForDoctor);

        public async Task ReminderHourBefore() => await Remind(TimeSpan.FromHours(1), b => b.ReminderHourBefore, b => b.ReminderHourBefore = true,
            MailTemplates.emailBodyReminderHourBeforeForUser, MailTemplates.emailBodyReminderHourBeforeForDoctor);

        // e-mails both sides once for the Active sessions that start within the given time
        private async Task Remind(TimeSpan before, Func<BookSession, bool> reminded, Action<BookSession> markReminded,
            Func<string, string, DateTime, string> userBody, Func<string, string, DateTime, string> doctorBody)
        {
            var now = DateTime.UtcNow.AddHours(3);
            var until = now.Add(before);
            // The window runs from just after now up to now plus before. With now at 10:00 and one
            // hour, starts after 10:00 through 11:00 qualify. The reminded test is a plain
            // delegate, so it runs in memory on the loaded list and drops sessions already
            // flagged.
            var sessions = GetEntities(b => b.Status == BookStatus.Active && b.StartDateTime > now && b.StartDateTime <= until)
                .Where(b => !reminded(b));
            foreach (var session in sessions)
            {
                // an address that cannot be mailed holds up no other session's reminder
                try
                {
                    await SendEmail(session.Patient.Email, "Session reminder", userBody(session.Patient.UserName, session.Doctor.UserName, session.StartDateTime));
                    await SendEmail(session.Doctor.Email, "Session reminder", doctorBody(session.Patient.UserName, session.Doctor.UserName, session.StartDateTime));
                }
                catch (Exception ex)
                {
                    _Logger.LogError(ex, "Session Reminder Failed {@BookSessionId} {@Timestamp}", session.Id, DateTime.UtcNow);
                    // The flag stays unset, so the session is tried again on the next pass while
                    // it is still inside the window.
                    continue;
                }
                // Each session is saved right after its mails, so a later failure in the loop
                // cannot undo flags already set.
                markReminded(session);
                _Repo.Update(session);
                _Repo.Save();
            }
        }
    }
}
