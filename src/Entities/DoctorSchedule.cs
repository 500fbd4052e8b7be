/*
 * One doctor time slot, stored both as separate day, month, year, hour and minute fields and as an
 * optional Start. It also has a duration and an optional link to a week schedule. By default it is
 * marked as a week schedule slot and not cancelled.
 */
namespace OnlineClinic.Entities
{
    public class DoctorSchedule
    {
        public int Id { get; set; }
        public string DoctorId { get; set; }
        public Int32 Day { get; set; }
        public Int32 Month { get; set; }
        public Int32 Year { get; set; }
        public int Hour { get; set; }
        public int Minute { get; set; }
        public bool IsWeekSchedule { get; set; } = true;
        public DateTime? Start { get; set; }
        public int MinutesDuration { get; set; }
        public int? WeekScheduleId { get; set; }
        public bool IsCanecled { get; set; } = false;
        public User? Doctor { get; set; }
        public WeekSchedule? WeekSchedule { get; set; }

    }


}
