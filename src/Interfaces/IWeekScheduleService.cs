/*
 * Weekly schedule contract keyed by doctor id. Deleting one entry takes both the entry id and the
 * doctor id.
 */
using OnlineClinic.DTO.ScheduleDTO;

namespace OnlineClinic.Interfaces;

public interface IWeekScheduleService
{
    Task Create (CreateWeekScheduleDTO scheduleDTO ,string doctorId);
    Task<List<ScheduleDTO>> DoctorSchedules (string doctorId );

    Task DeleteDoctorSchedule(int id, string doctorId);

    Task DeleteAllDoctorSchedule(string doctorId);
    Task<List<ScheduleDTO>> DoctorSchedulesByDay (string doctorId , int dayNumber);
}
