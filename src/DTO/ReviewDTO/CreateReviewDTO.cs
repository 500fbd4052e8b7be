/*
 * Turns a submitted review into a ClipReview entity for one clip and category. Every new review
 * starts unapproved, with UTC creation time.
 */
using OnlineClinic.Entities;

namespace OnlineClinic.DTO.ReviewDTO
{
    public class CreateReviewDTO
    {
        public ClipCategory clipCategory { get; set; }
        public int clipId { get; set; }
        public string review { get; set; }

        public ClipReview GetEntity()
        {
            return new ClipReview()
            {
                Review = review,
                ClipId = clipId,
                ClipCategory = clipCategory,
                Approval = false,
                CreatedDate = DateTime.UtcNow
            };
        }
    }
}
