/*
 * Review contract: create, list with an optional approval filter, approve by id, and list per clip
 * id and ClipCategory.
 */
using OnlineClinic.DTO.ReviewDTO;
using OnlineClinic.Entities;
namespace OnlineClinic.Interfaces;

public interface IClipReviewService
{
    Task Create(CreateReviewDTO reviewDTO);

    Task<List<ReviewDTO>> GetAll(bool? approved);

    Task ApproveReview(int reviewId);

    Task<List<ReviewDTO>> GetReviewsByClip(int clipId, ClipCategory category);
}
