/*
 * Contract for booked sessions between patients and doctors: booking, status changes, queries by
 * doctor, patient or id, starting and joining a session, and doctor reports. It also declares
 * EndSessions, ReminderDayBefore and ReminderHourBefore, which take no arguments. Only the doctor
 * query gives its status filter a default of null.
 */
using OnlineClinic.DTO.bookSessionDTOs;
using OnlineClinic.Entities;

namespace OnlineClinic.Interfaces;

public interface IBookSessionService
{
     Task Create(CreateBookSessionDTO sessionDTO, string patientId);

     Task<List<BookSessionDTO>> GetBookSessionByDoctorId(string doctorId, BookStatus? status = null);

     Task<List<BookSessionDTO>> GetBookSessionByPatientId(string patientId, BookStatus? status);

     Task ChangeBookStatus(int id, BookStatus status);

     Task<List<BookSessionDTO>> GetAllBookSession(BookStatus? status);

     Task<UserBookInfoDTO> GetUserBookSessionInfo(string patientId);

     Task<BookSessionDTO> GetSessionById(int sessionId);

     Task<ResultUserNameDTO> DoctorStartSession(int sessionId, string doctorId );

     Task<ResultUserNameDTO> PatientJoinSession(int sessionId, string patientId);

     Task DoctorCreateReport(CreateReportDTO reportDTO);

     Task<PatientSessionReportDTO> GetReportBySessionId(int sessionId);

     Task<ResultUserReportsDTO> GetPatientReportByPatientId(string patientId);

     Task EndSessions();

     Task ReminderDayBefore();

     Task ReminderHourBefore();
}
