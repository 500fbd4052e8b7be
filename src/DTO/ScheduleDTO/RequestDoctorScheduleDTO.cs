/*
 * Names a doctor and a calendar day whose schedule is requested. Model binding requires all four
 * values.
 */
using Microsoft.AspNetCore.Mvc.ModelBinding;
using OnlineClinic.Entities;

namespace OnlineClinic.DTO.ScheduleDTO
{
    public class RequestDoctorScheduleDTO
    {
    
        [BindRequired]
        public string doctorId { get; set; }

        [BindRequired]
        public int day { get; set; }

        [BindRequired]
        public int month { get; set; }

        [BindRequired]
        public int year { get; set; }


        /// <summary>
        /// Returns that day at midnight. An impossible combination, such as month 13 or day 31 in a
        /// 30-day month, throws ArgumentOutOfRangeException.
        /// </summary>
        public DateTime GetDate()
        {
            return new DateTime(year,month,day);
        }
    }
}
