/*
 * Records a user's rating of a doctor, then recomputes that doctor's average rating and passes it
 * to the user service.
 */
using OnlineClinic.DTO.UserDTOs;
using OnlineClinic.Entities;
using OnlineClinic.Interfaces;

namespace OnlineClinic.Services
{
    public class DoctorRateService : IDoctorRateService
    {
        private readonly IGenericRepository<DoctorRate> _Repo;
        private readonly IUserService _doctorService;
        private readonly ILogger<DoctorRateService> _Logger;

        public DoctorRateService(IGenericRepository<DoctorRate> repo, IUserService doctorService, ILogger<DoctorRateService> logger)
        {
            _Repo = repo;
            _doctorService = doctorService;
            _Logger = logger;
        }

        public async Task Create(CreateDoctorRateDTO rateDTO, string userId)
        {
            var entity = rateDTO.GetEntity();
            entity.UserId = userId;
            _Repo.Insert(entity);
            _Repo.Save();
            _Logger.LogInformation("Added New Doctor Rate {@DoctorId } {@Rate} {@Timestamp}", entity.DoctorId, entity.Rate, DateTime.UtcNow);

            // This runs after Save so the rating just stored counts in the average; e.g. earlier
            // rates 4 and 5 plus a new 3 give 4, which is passed to UpdateRate.
            var newRate = await CaculateRate(rateDTO.doctorId);
            await _doctorService.UpdateRate(rateDTO.doctorId, newRate);
        }

        private async Task<double> CaculateRate(string doctorId)
        {
            return _Repo.GetAll(dr => dr.DoctorId == doctorId).Value.Average(rc => rc.Rate);
        }
    }
}
