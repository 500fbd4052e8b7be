/*
 * Turns a rating request into a ClipRate entity for one clip and category, stamped with UTC time.
 * The rate value is passed through unchecked.
 */
using OnlineClinic.Entities;

namespace OnlineClinic.DTO.RateDTOs
{
    public class CreateRateDTO
    {
        public ClipCategory category { get; set; }
        public int clipId { get; set; }
        public int rate { get; set; }
        public ClipRate GetEntity()
        {
            return new ClipRate()
            {
                ClipCategory = category,
                ClipId = clipId,
                Rate = rate,
                CreatedDate= DateTime.UtcNow
            };
        }
    }
}
