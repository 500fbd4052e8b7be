/*
 * Doctor scheduling contract that mixes async and synchronous members. GetDoctorSchedule is
 * overloaded: it takes either a doctor id or a RequestDoctorScheduleDTO.
 */
using OnlineClinic.DTO.ScheduleDTO;

namespace OnlineClinic.Interfaces
{
    public interface IDoctorScheduleService
    {
        Task Create(CreateDoctorScheduleDTO doctorScheduleDTO, string doctorId);
        void GenerateScheduling(string doctorId, int totalDays);
        void CancelSchedule(int doctorScheduleId ,string doctorId);
        void DeleteSchedule(string doctorId);
        bool CheckExistingSchedule(int id);
        Task<List<DoctorScheduleDTO>> GetDoctorSchedule( string doctorId);

        Task<List<DoctorScheduleDTO>> GetDoctorSchedule(RequestDoctorScheduleDTO requestDto);
    }
}
