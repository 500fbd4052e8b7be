/*
 * Describes one slot a doctor opens: a calendar day from start, a clock time from time, and a
 * length in minutes. GetEntity turns it into a single dated DoctorSchedule. GetWeekScheduleDTO
 * turns the same input into a weekly pattern keyed by weekday number. Neither method reads
 * isRepeatable.
 */
using Microsoft.AspNetCore.Mvc.ModelBinding;
using OnlineClinic.Entities;

namespace OnlineClinic.DTO.ScheduleDTO
{
    public class CreateDoctorScheduleDTO

    {


        /// <summary>
        /// Only its date part is used; both methods take the time of day from time instead.
        /// </summary>
        public DateTime start { get; set; }


        /// <summary>
        /// Model binding records an error when the request omits this value, so the false default
        /// never stands in for a missing one.
        /// </summary>
        [BindRequired]
        public bool isRepeatable { get; set; } = false;

        public TimeOnly time { get; set; }

        public int minutesDuration { get; set; }



        /// <summary>
        /// Start joins start's date with time's hour and minute at zero seconds; for example, time
        /// 14:30 gives 14:30 on start's day. The slot is never marked as a week schedule and starts
        /// uncancelled.
        /// </summary>
        public DoctorSchedule GetEntity(string doctorId)
        {
            return new DoctorSchedule()
            {
                Day = start.Day,
                Month = start.Month,
                Year = start.Year,
                Hour = time.Hour,
                Minute = time.Minute,
                Start = new DateTime(start.Year, start.Month, start.Day, time.Hour, time.Minute, 0),
                IsWeekSchedule = false,
                IsCanecled = false,

                DoctorId = doctorId,
                MinutesDuration = minutesDuration,

            };
        }


        public CreateWeekScheduleDTO GetWeekScheduleDTO()
        {
            var res = new CreateWeekScheduleDTO()
            {
                hour = time.Hour,
                minute = time.Minute,
                minutesDuration = minutesDuration,
            };

            // Numbers the week from 1 for Sunday to 7 for Saturday, one higher than DayOfWeek's
            // own values, so a Wednesday start gives 4. Every DayOfWeek value has a case, so
            // dayNumber is always set.
            switch (start.DayOfWeek)
            {
                case DayOfWeek.Sunday:
                    res.dayNumber = 1;
                    break;

                case DayOfWeek.Monday:
                    res.dayNumber = 2;
                    break;

                case DayOfWeek.Tuesday:
                    res.dayNumber = 3;
                    break;

                case DayOfWeek.Wednesday:
                    res.dayNumber = 4;
                    break;

                case DayOfWeek.Thursday:
                    res.dayNumber = 5;
                    break;

                case DayOfWeek.Friday:
                    res.dayNumber = 6;
                    break;


                case DayOfWeek.Saturday:
                    res.dayNumber = 7;
                    break;

            }
            return res;
        }
    }
}
