/*
 * Records a held session between a patient and a doctor, with its start and end times, the report
 * text, and an optional link to the request behind it.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace OnlineClinic.Entities
{
    public class Session
    {
        public int Id { get; set; }
        public DateTime StartDateTime { get; set; }
        public string PatientId { get; set; }
        public string DoctorId { get; set; }
        public SessionType SessionType { get; set; }
        public string Report { get; set; }
        public DateTime EndDateTime { get; set; }
        /// <summary>
        /// Nullable, so a session can exist with no request behind it.
        /// </summary>
        public int? RequestSessionId { get; set; }

        public RequestSession? RequestSession { get; set; }
        public User? Patient { get; set; }
        public User? Doctor { get; set; }
    }
    public enum SessionType
    {
        /// <summary>
        /// Only named value, and 0, so it is also the default.
        /// </summary>
        evaluation=0
    }
}
