/*
 * Manages a doctor's weekly recurring time slots, each with a day number from 1 to 7, a start hour
 * and minute, and a duration in minutes. Before a slot is inserted, Validation checks the time
 * ranges, the doctor's account and any overlap with the doctor's other live slots on that day.
 * Adding or removing a single slot then asks the doctor schedule service to rebuild the concrete
 * schedule, for 30 days after an add and 60 after a removal. Removal is usually a soft delete
 * through IsDeleted, and the read methods skip such rows.
 */
using OnlineClinic.DTO.ScheduleDTO;
using OnlineClinic.DTO.UserDTOs;
using OnlineClinic.Entities;
using OnlineClinic.Interfaces;
using System.ComponentModel.DataAnnotations;
namespace OnlineClinic.Services
{
    public class WeekScheduleService : IWeekScheduleService
    {
        private readonly IGenericRepository<WeekSchedule> _Repo;
        private readonly IUserService _userService;
        private readonly IDoctorScheduleService _DoctorScheduleService;
        private readonly ILogger<WeekScheduleService> _Logger;
        /// <summary>
        /// Number of days the doctor schedule is rebuilt for after a slot is added.
        /// </summary>
        readonly int totalGenerateDays = 30;

        public WeekScheduleService(IGenericRepository<WeekSchedule> repo,
            IUserService userService,
            IDoctorScheduleService doctorScheduleService
            ,ILogger<WeekScheduleService> logger)
        {
            _Repo = repo;
            _userService = userService;
            _DoctorScheduleService = doctorScheduleService;
            _Logger = logger;
        }

        public async Task Create(CreateWeekScheduleDTO scheduleDTO, string doctorId)
        {
            WeekSchedule entity= scheduleDTO.GetEntity();
            // DoctorId has to be set before Validation, which uses it for the duplicate and
            // overlap queries and to load the doctor.
            entity.DoctorId = doctorId;
            await Validation(entity);
            _Repo.Insert(entity);
            _Repo.Save();
            _Logger.LogInformation("Week Schedule Added : {@ScheduleDetails}, {@Timestamp}", entity, DateTime.UtcNow);
            _DoctorScheduleService.GenerateScheduling(doctorId, totalGenerateDays);
            _Logger.LogInformation("Doctor Schedule Generated Upon Addition: {@ScheduleDetails}, {@Days} , {@Timestamp}", entity,totalGenerateDays, DateTime.UtcNow);
        }

        /// <summary>
        /// Rejects ids that are not doctors or are blocked, then returns that doctor's live slots
        /// for one day number. A day with no slots gives an empty list.
        /// </summary>
        public async Task<List<ScheduleDTO>> DoctorSchedulesByDay(string doctorId, int dayNumber)
        {
            UserDTO user = await _userService.GetUserDTO(doctorId);
            if (user.type != UserType.Doctor.ToString())
            {throw new Exception("Not A doctor");}
            if (user.Status == userStatus.Block)
            {throw new Exception("Doctor is blocked");}

            return _Repo.GetAll(ws=> ws.DoctorId == doctorId && ws.DayNumber == dayNumber && !ws.IsDeleted)
                .Value.Select(ws=> new ScheduleDTO().GetDTO(ws)).ToList();
        }

        public async Task<List<ScheduleDTO>> DoctorSchedules(string doctorId)
        {
            UserDTO user = await _userService.GetUserDTO(doctorId);
            if (user.type != UserType.Doctor.ToString())
            { throw new Exception("Not A doctor");}
            if (user.Status == userStatus.Block)
            { throw new Exception("Doctor is blocked"); }
            return _Repo.GetAll(ws => ws.DoctorId == doctorId && !ws.IsDeleted)
                .Value.Select(ws => new ScheduleDTO().GetDTO(ws)).ToList();
        }

        /// <summary>
        /// Only the owning doctor may remove a slot. The row is kept and flagged IsDeleted, and the
        /// schedule is then rebuilt for 60 days.
        /// </summary>
        public async Task DeleteDoctorSchedule(int id , string doctorId)
        {
            WeekSchedule entity = _Repo.GetById(id);
            if (doctorId != entity.DoctorId)
            { throw new Exception("Doctor not match");}
            entity.IsDeleted = true;
            _Repo.Update(entity);
            _Repo.Save();
            _Logger.LogInformation("Week Schedule Deleted : {@ScheduleDetails}, {@Timestamp}", entity, DateTime.UtcNow);
            _DoctorScheduleService.GenerateScheduling(doctorId,60);
            _Logger.LogInformation("Doctor Schedule Updated Upon Removal: {@ScheduleDetails}, {@Days} , {@Timestamp}", entity, 60, DateTime.UtcNow);
        }

        /// <summary>
        /// For each live slot, if a soft-deleted row with the same doctor, day and hour already
        /// exists, this live row is removed for good; otherwise it is flagged IsDeleted. The match
        /// ignores Minute, so a deleted 9:00 row also causes a live 9:30 row to be removed for
        /// good. No schedule rebuild follows.
        /// </summary>
        public async Task DeleteAllDoctorSchedule(string doctorId)
        {
            var entities = _Repo.GetAll(ws => ws.DoctorId==doctorId && !ws.IsDeleted).Value.ToList();
            foreach( var entity in entities )
            {
                if(_Repo.GetAll(ws=>ws.DoctorId == entity.DoctorId && ws.DayNumber==entity.DayNumber && ws.Hour==entity.Hour && ws.IsDeleted).Value.Any())
                {
                    _Repo.Delete(entity);
                    _Repo.Save();
                }
                else
                {
                    entity.IsDeleted = true;
                    _Repo.Update(entity);
                    _Repo.Save();
                }
            }
            _Logger.LogInformation("Doctor Entire Week Schedule Deleted : {@DoctorId} {@Timestamp}", doctorId, DateTime.UtcNow);
        }

        public async Task Validation(WeekSchedule entity)
        {
            // Exact-start duplicate check against live slots of the same doctor, day, hour and
            // minute.
            if(_Repo.GetAll(ws=>ws.DoctorId==entity.DoctorId && ws.DayNumber==entity.DayNumber && ws.Hour==entity.Hour && ws.Minute==entity.Minute && !ws.IsDeleted).Value.Any())
            {
                throw new ValidationException("exist schedule");
            }
            if( entity.DayNumber<1 || entity.DayNumber>7 || entity.Hour<0 || entity.Hour>23 || entity.Minute<0 || entity.Minute>59 )
            {
                throw new ValidationException("wrong day and time");
            }
            UserDTO doctor = await _userService.GetUserDTO(entity.DoctorId);
            if (doctor == null)
            {throw new ValidationException("Doctor not found");}
            if (doctor.Status == userStatus.Block)
            { throw new ValidationException("Doctor is Blocked"); }
            if (doctor.type != UserType.Doctor.ToString())
            {throw new ValidationException("Not a Doctor");}

            // The times become minutes from midnight, and two slots clash when each starts before
            // the other ends. Example: a new slot at 9:30 for 30 minutes gives start 570 and until
            // 600. A live 9:00 slot of 45 minutes covers 540 to 585, and since 540 < 600 and 570 <
            // 585 it clashes. A live 10:00 slot starts at 600, which is not below 600, so slots
            // that only touch are allowed.
            int start = entity.Hour * 60 + entity.Minute;
            int until = start + entity.MinutesDuration;
            int WeekScheduleCount = _Repo.GetAll(ws => ws.DoctorId == entity.DoctorId && ws.DayNumber == entity.DayNumber && !ws.IsDeleted && ws.Hour * 60 + ws.Minute < until && start < ws.Hour * 60 + ws.Minute + ws.MinutesDuration).Value.Count();
            if (WeekScheduleCount > 0)
            {
                throw new ValidationException("New schodule crossing another schedule");
            }

        }
    }
}
