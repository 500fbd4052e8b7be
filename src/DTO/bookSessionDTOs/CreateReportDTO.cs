/*
 * Turns a submitted session report form into a SessionReport tied to one booked session through
 * sessionId.
 */
using OnlineClinic.Entities;

namespace OnlineClinic.DTO.bookSessionDTOs
{
    public class CreateReportDTO
    {
        public int sessionId { get; set; }
        public string complainOf { get; set; }
        public string medicalHistory { get; set; }
        public string appearanceBehavior { get; set; }
        public string speech { get; set; }
        public string mood { get; set; }
        public string perception { get; set; }
        public string thinking { get; set; }
        public string cognition { get; set; }



        /// <summary>
        /// CreatedDate is UTC plus three hours, not server local time, so it differs from the
        /// DateTime.Now and DateTime.UtcNow stamps used by the other DTOs here.
        /// </summary>
        public SessionReport GetEntity()
        {
            return new SessionReport
            {
                SessionId= sessionId,
                Speech=speech,
                Cognition=cognition,
                ComplainOf=complainOf,
                CreatedDate= DateTime.UtcNow.AddHours(3),
                AppearanceBehavior=appearanceBehavior,
                MedicalHistory=medicalHistory,
                Mood=mood,
                Perception=perception,
                Thinking=thinking
                
            };
        }
    }

}
