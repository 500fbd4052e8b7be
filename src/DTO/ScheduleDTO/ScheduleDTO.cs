/*
 * Presents a stored WeekSchedule, one weekly slot of a doctor, to API callers.
 */
using OnlineClinic.Entities;

namespace OnlineClinic.DTO.ScheduleDTO
{
    public class ScheduleDTO
    {
        public int Id { get; set; }

        public string DoctorId { get; set; }

        /// <summary>
        /// Weekday number; values built by CreateDoctorScheduleDTO run from 1 for Sunday to 7 for
        /// Saturday.
        /// </summary>
        public int DayNumber { get; set; }

        public int Hour { get; set; }

        public int Minute { get; set; }
        public int MinutesDuration { get; set; }
        public bool IsDeleted { get; set; }

        /// <summary>
        /// An instance method that ignores its own fields. A null entity gives null, and IsDeleted
        /// is passed on rather than filtered.
        /// </summary>
        public ScheduleDTO GetDTO(WeekSchedule entity)
        {
            return entity == null ? null : new ScheduleDTO
            {
                Id = entity.Id,
                DoctorId = entity.DoctorId,
                DayNumber = entity.DayNumber,
                Hour = entity.Hour,
                Minute = entity.Minute,
                MinutesDuration = entity.MinutesDuration,
                IsDeleted = entity.IsDeleted

            };
        }
    }
}
