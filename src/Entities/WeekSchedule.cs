/*
 * Recurring weekly slot for a doctor: a day number plus start hour, minute and duration, with a
 * deletion flag.
 */
namespace OnlineClinic.Entities
{
    public class WeekSchedule
    {
        public int Id { get; set; }
        public string DoctorId { get; set; }
        public int DayNumber { get; set; }
        public int Hour { get; set; }
        public int Minute { get; set; }
        public int MinutesDuration { get; set; }
        public bool IsDeleted { get; set; }

        public User? Doctor { get; set; }
    }

}
