/*
 * Turns a booking request into an active BookSession with both reminder flags off and BookDate in
 * local time.
 */
using OnlineClinic.Entities;

namespace OnlineClinic.DTO.bookSessionDTOs
{
    public class CreateBookSessionDTO
    {
        public int year {  get; set; }
        public int month {  get; set; }
        public int day {  get; set; }
        public int hour {  get; set; }
        public int minute {  get; set; }
        public string doctorId {  get; set; }
        public int minutesDuration{ get; set; }


        /// <summary>
        /// Builds the start from the five date and time parts at zero seconds, and adds
        /// minutesDuration for the end; for example, 10:30 with 45 minutes ends at 11:15. Invalid
        /// parts throw ArgumentOutOfRangeException, and PatientId is not set here.
        /// </summary>
        public BookSession GetEntity()
        {
            return new BookSession
            {
                BookDate = DateTime.Now,
                DoctorId = doctorId,
                EndDateTime= new DateTime(year, month, day, hour, minute, 0).AddMinutes(minutesDuration),
                StartDateTime = new DateTime(year, month, day, hour, minute, 0),
                Status = BookStatus.Active,
                ReminderDayBefore = false,
                ReminderHourBefore = false

            };
        }


    }
}
