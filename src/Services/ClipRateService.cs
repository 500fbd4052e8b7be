/*
 * Stores a rating for a clip and refreshes that clip's average. Create saves the new rate first,
 * then averages in the database every rate with the same clip id and category, and passes the
 * result to IClipService.UpdateRate.
 */
using OnlineClinic.DTO.RateDTOs;
using OnlineClinic.Entities;
using OnlineClinic.Interfaces;

namespace OnlineClinic.Services
{
    public class ClipRateService : IClipRateService
    {
        private readonly IGenericRepository<ClipRate> _Repo;
        private readonly IClipService _clipService;
        private readonly ILogger<ClipRateService> _Logger;

        public ClipRateService(IGenericRepository<ClipRate> repo, IClipService clipService, ILogger<ClipRateService> logger)
        {
            _Repo = repo;
            _clipService = clipService;
            _Logger = logger;
        }

        public async Task Create(CreateRateDTO rateDTO)
        {
            var entity = rateDTO.GetEntity();
            _Repo.Insert(entity);
            _Repo.Save();
            _Logger.LogInformation("Added New Clip Rate {@ClipId} {@ClipCategory} {@Rate} {@Timestamp}", entity.ClipId, entity.ClipCategory, entity.Rate, DateTime.UtcNow);

            // The saved rate is already part of the set, so Average never sees an empty sequence;
            // existing rates 4 and 5 plus a new 3 give 4.
            double newRate = _Repo.GetAll(r => r.ClipId == rateDTO.clipId && r.ClipCategory == rateDTO.category).Value.Average(r => r.Rate);
            await _clipService.UpdateRate(rateDTO.clipId, rateDTO.category, newRate);
        }
    }
}
