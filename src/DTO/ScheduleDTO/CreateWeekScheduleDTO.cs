/*
 * Carries a weekly recurring slot (weekday number, hour, minute and length) and turns it into a
 * WeekSchedule that is not deleted. The doctor id is not set here.
 */
using OnlineClinic.Entities;

namespace OnlineClinic.DTO.ScheduleDTO
{
    public class CreateWeekScheduleDTO
    {
        public int dayNumber { get; set; }
        public int hour { get; set; }
        public int minute { get; set; }
        public int minutesDuration { get; set; }


        public WeekSchedule GetEntity()
        {
            return new WeekSchedule()
            {
                DayNumber = dayNumber,
                Hour = hour,
                Minute = minute,
                MinutesDuration = minutesDuration,
                IsDeleted = false
            };
        }
    }
}
