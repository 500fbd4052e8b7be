/*
 * Carries the fields a client sends to add a weekly time slot for a doctor and turns them into a
 * new WeekSchedule entity that starts out not deleted.
 */
using OnlineClinic.Entities;

namespace OnlineClinic.DTO.ScheduleDTO
{
    public class CreateScheduleDTO
    {
        public string doctorId {  get; set; }
        public int dayNumber {  get; set; }
        public int hour {  get; set; }
        public int minute {  get; set; }
        public int minutesDuration { get; set; }
        /// <summary>
        /// Copies each field as given; the initializer sets no Id and checks no range on day, hour,
        /// minute or duration.
        /// </summary>
        public WeekSchedule GetEntity()=>
            new WeekSchedule()
            {
                DoctorId=doctorId,
                DayNumber=dayNumber,
                Hour = hour,
                Minute = minute,
                MinutesDuration = minutesDuration,
                IsDeleted=false
            };
    }
}
