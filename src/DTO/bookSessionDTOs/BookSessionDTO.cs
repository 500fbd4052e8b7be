/*
 * Presents a booked session with patient and doctor names, start and end times, join times and its
 * report, if any.
 */
using OnlineClinic.Entities;

namespace OnlineClinic.DTO.bookSessionDTOs
{
    public class BookSessionDTO
    {
        public int Id { get; set; }
        public DateTime bookDate { get; set; }
        public DateTime startDateTime { get; set; }
        public string patientId { get; set; }
        public string doctorId { get; set; }
        public BookStatus Status { get; set; }

        public DateTime endDateTime { get; set; }
        public string? patientName { get; set; }
        public string? doctorName { get; set; }


        public PatientSessionReportDTO? report { get; set; }

        public string? sessionName { get; set; }

        /// <summary>
        /// Both join times pass through as null when the entity has none.
        /// </summary>
        public DateTime? doctorCreateSessionAt { get; set; }
        public DateTime? patientJoinSessionAt { get; set; }

        /// <summary>
        /// Reads Patient.UserName and Doctor.UserName, so both navigations must be loaded or a
        /// NullReferenceException follows. The report goes through
        /// PatientSessionReportDTO.GetReportDTO only when present; otherwise it stays null. A null
        /// entity gives null.
        /// </summary>
        public static BookSessionDTO? GetDTO(BookSession entity)
        {
            return entity == null ? null : new BookSessionDTO
            {
                Id = entity.Id,
                bookDate = entity.BookDate,
                startDateTime = entity.StartDateTime,
                patientId = entity.PatientId,
                doctorId = entity.DoctorId,
                Status = entity.Status,
                patientName = entity.Patient.UserName,
                doctorName = entity.Doctor.UserName,
                endDateTime = entity.EndDateTime,
                sessionName = entity.SessionName,
                doctorCreateSessionAt = entity.DoctorCreateSessionAt,
                patientJoinSessionAt = entity.PatientJoinSessionAt,
                report = entity.Report == null ? null : PatientSessionReportDTO.GetReportDTO(entity.Report),

            };
        }
    }
}
