/*
 * Session booked between a patient and a doctor and linked to both by user id. It holds the start
 * and end times, a status, two reminder flags and an optional report.
 */
namespace OnlineClinic.Entities
{
    public partial class BookSession
    {
        public int Id { get; set; }

        public DateTime BookDate { get; set; }

        public DateTime StartDateTime { get; set; }

        public string PatientId { get; set; }

        public string DoctorId { get; set; }
        public BookStatus Status { get; set; }

        public string SessionName { get; set; }
        /// <summary>
        /// Both reminder flags start false.
        /// </summary>
        public bool ReminderDayBefore { get; set; } = false;
        public bool ReminderHourBefore { get; set; } = false;
        public DateTime? DoctorCreateSessionAt { get; set; }
        public DateTime? PatientJoinSessionAt { get; set; }

        public DateTime EndDateTime { get; set; }
        public User Patient { get; set; }
        public User Doctor { get; set; }
        public SessionReport Report { get; set; }

    }
}
