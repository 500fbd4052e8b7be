/*
 * Stores clip reviews and serves them by approval state. New reviews are inserted as given, and
 * ApproveReview sets Approval on one review by id. GetAll filters on approval only when a value is
 * passed, while GetReviewsByClip lists only the approved reviews of one clip and category.
 */
using OnlineClinic.DTO.ReviewDTO;
using OnlineClinic.Entities;
using OnlineClinic.Interfaces;

namespace OnlineClinic.Services
{
    public class ClipReviewService : IClipReviewService
    {
        private readonly IGenericRepository<ClipReview> _Repo;
        private readonly ILogger<ClipReviewService> _Logger;

        public ClipReviewService(IGenericRepository<ClipReview> repo, ILogger<ClipReviewService> logger)
        {
            _Repo = repo;
            _Logger = logger;
        }

        public async Task Create(CreateReviewDTO reviewDTO)
        {
            var entity = reviewDTO.GetEntity();
            _Repo.Insert(entity);
            _Repo.Save();
            _Logger.LogInformation("Added New Clip Review {@ClipId} {@ClipCategory} {@Timestamp}", entity.ClipId, entity.ClipCategory, DateTime.UtcNow);
        }

        public async Task<List<ReviewDTO>> GetAll(bool? approved)
        {
            // The rows are loaded before mapping, so ReviewDTO.GetDTO runs in memory rather than
            // inside the query.
            return _Repo.GetAll(r => approved == null || r.Approval == approved).Value.ToList()
                .Select(r => ReviewDTO.GetDTO(r)).ToList();
        }

        public async Task ApproveReview(int reviewId)
        {
            var entity = _Repo.GetById(reviewId);
            // The review from GetById is tracked, so the flag reaches the database on Save.
            entity.Approval = true;
            _Repo.Update(entity);
            _Repo.Save();
            _Logger.LogInformation("Clip Review Approved {@ReviewId} {@Timestamp}", reviewId, DateTime.UtcNow);
        }

        public async Task<List<ReviewDTO>> GetReviewsByClip(int clipId, ClipCategory category)
        {
            return _Repo.GetAll(r => r.ClipId == clipId && r.ClipCategory == category && r.Approval).Value.ToList()
                .Select(r => ReviewDTO.GetDTO(r)).ToList();
        }
    }
}
