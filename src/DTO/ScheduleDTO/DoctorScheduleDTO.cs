/*
 * Presents one dated doctor schedule slot to API callers, copied field by field from
 * DoctorSchedule.
 */
using OnlineClinic.Entities;
using System.ComponentModel.DataAnnotations;

namespace OnlineClinic.DTO.ScheduleDTO
{
    public class DoctorScheduleDTO
    {
        public int id { get; set; }
        public string doctorId { get; set; }

        public int day { get; set; }

        public int month { get; set; }

        public int year { get; set; }

        public int hour { get; set; }

        public int minute { get; set; }

        public DateTime? start { get; set; }

        public int minutesDuration { get; set; }

        /// <summary>
        /// Null when the entity links to no WeekSchedule.
        /// </summary>
        public int? weekScheduleId { get; set; }

        public bool? isWeekSchedule {  get; set; }

        /// <summary>
        /// Filled from the entity's IsCanecled field.
        /// </summary>
        public bool? isCanceled { get; set; }

        /// <summary>
        /// A null entity gives null. Both the split fields (day, month, year, hour, minute) and the
        /// combined start are copied, so they agree only as far as the entity's own fields do.
        /// </summary>
        public static DoctorScheduleDTO GetDTO(DoctorSchedule entity)
        {
            return entity == null ? null : new DoctorScheduleDTO
            {
                id = entity.Id,
                day = entity.Day,
                month = entity.Month,
                year = entity.Year,
                hour = entity.Hour,
                minute = entity.Minute,
                weekScheduleId= entity.WeekScheduleId,
                start= entity.Start,
                minutesDuration = entity.MinutesDuration,
                doctorId = entity.DoctorId,
                isWeekSchedule = entity.IsWeekSchedule,
                isCanceled = entity.IsCanecled

            };
        }

    }
}
