/*
 * Presents a session report, alone or with the booking's date and doctor, through three factories.
 * GetDTO gives the full report plus booking details. GetDTOMainInfo gives only the booking id,
 * doctor, booking date and report date. GetReportDTO works from the SessionReport alone, so
 * doctorName and bookDate stay null.
 */
using OnlineClinic.Entities;

namespace OnlineClinic.DTO.bookSessionDTOs
{
    public class PatientSessionReportDTO
    {
        public int bookSessionId { get; set; }
        public DateTime? bookDate { get; set; }
        public string? doctorName {  get; set; }
        public DateTime? reportDate { get; set; }


        /// <summary>
        /// The empty-string defaults hold only for fields a factory does not set. GetDTOMainInfo
        /// keeps all eight as empty strings, while the other two factories copy the entity values,
        /// which may be null.
        /// </summary>
        public string? complainOf { get; set; } = "";
        public string? medicalHistory { get; set; } = "";
        public string? appearanceBehavior { get; set; } = "";
        public string? speech { get; set; } = "";
        public string? mood { get; set; } = "";
        public string? perception { get; set; } = "";
        public string? thinking { get; set; } = "";
        public string? cognition { get; set; } = "";



        /// <summary>
        /// Reads entity.Doctor and entity.Report, so both must be loaded and a report must exist,
        /// or a NullReferenceException follows. A null booking gives null.
        /// </summary>
        public static PatientSessionReportDTO? GetDTO(BookSession entity)
        {
            return entity == null ? null : new PatientSessionReportDTO
            {
                bookSessionId = entity.Id,
                doctorName = entity.Doctor.UserName,
                bookDate= entity.BookDate,
                reportDate = entity.Report.CreatedDate,
              
                complainOf = entity.Report.ComplainOf,
                medicalHistory = entity.Report.MedicalHistory,
                appearanceBehavior = entity.Report.AppearanceBehavior,
                speech = entity.Report.Speech,
                cognition=entity.Report.Cognition,
                mood = entity.Report.Mood,
                thinking = entity.Report.Thinking,
                perception = entity.Report.Perception
            };
        }
        /// <summary>
        /// Has the same loading rules as GetDTO, since reportDate reads Report.CreatedDate.
        /// </summary>
        public static PatientSessionReportDTO? GetDTOMainInfo(BookSession entity)
        {
            return entity == null ? null : new PatientSessionReportDTO
            {
                bookSessionId = entity.Id,
                doctorName = entity.Doctor.UserName,
                bookDate = entity.BookDate,
                reportDate = entity.Report.CreatedDate,

            };
        }


        /// <summary>
        /// bookSessionId comes from the report's SessionId, and a null report gives null.
        /// </summary>
        public static  PatientSessionReportDTO GetReportDTO(SessionReport entity)
        {
            return entity == null ? null : new PatientSessionReportDTO
            {
                bookSessionId = entity.SessionId,
                speech = entity.Speech,
                appearanceBehavior = entity.AppearanceBehavior,
                medicalHistory = entity.MedicalHistory,
                mood = entity.Mood,
                reportDate = entity.CreatedDate,
                cognition=entity.Cognition,
                complainOf=entity.ComplainOf,
                perception=entity.Perception,
                thinking=entity.Thinking,
                
            };
        }


    }
}
