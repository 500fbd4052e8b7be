/*
 * Exposes a stored review as only its id, text and creation date, leaving out category, clip and
 * approval state. A null entity maps to null.
 */
using OnlineClinic.Entities;

namespace OnlineClinic.DTO.ReviewDTO
{
    public class ReviewDTO
    {
        public int reviewId { get; set; }
        public string review { get; set; }

        public DateTime createdDate { get; set; }

        public static ReviewDTO GetDTO(ClipReview entity)
        {
            return entity == null ? null : new ReviewDTO
            {
                reviewId = entity.Id,
                review = entity.Review,
                createdDate = entity.CreatedDate,

            };
        }
    }

}
