/*
 * Carries a clip between the Clip entity and API callers, in both directions. GetDTO copies every
 * stored field, including the three rating values. GetEntity copies back only the descriptive
 * fields, links and dates, so the rates and the uploaded audioFile never reach the entity through
 * it.
 */
using Microsoft.AspNetCore.Http;
using OnlineClinic.Entities;

namespace OnlineClinic.DTO.ClipDTOs
{
    public class ClipDTO
    {
        public int Id { get; set; }

        public string Title { get; set; }
        public string Description { get; set; }

        public ClipType Type { get; set; }

        public string Text { get; set; }

        public string VideoURL { get; set; }

        /// <summary>
        /// Nullable, unlike VideoURL. It holds a stored link, while audioFile holds an upload on
        /// its way in.
        /// </summary>
        public string? AudioURL { get; set; }

        /// <summary>
        /// The three rates start at 0.0 on a fresh DTO, but GetDTO overwrites them with whatever
        /// the entity holds, which may be null.
        /// </summary>
        public double? audioRate { get; set; } = 0.0;
        public double? videoRate { get; set; } = 0.0;
        public double? textRate { get; set; } = 0.0;
        public DateTime CreatedDate { get; set; }
        public DateTime? UpdateDate { get; set; }
        /// <summary>
        /// Bound from an uploaded form file. Neither mapping method reads or writes it.
        /// </summary>
        public IFormFile? audioFile { get; set; }
        public string? CoverURL { get; set; }
        public static ClipDTO GetDTO(Clip entity)
        {
            return new ClipDTO
            {
                Id = entity.Id,
                Title = entity.Title,
                Description = entity.Description,
                Type = entity.Type,
                Text = entity.Text,
                VideoURL = entity.VideoURL,
                AudioURL = entity.AudioURL,
                CoverURL = entity.CoverURL,
                audioRate = entity.AudioRate,
                videoRate = entity.VideoRate,
                textRate = entity.TextRate,
                CreatedDate = entity.CreatedDate,
                UpdateDate = entity.UpdateDate,

            };
        }

        /// <summary>
        /// Id is copied, so the result refers to an existing clip rather than a new one.
        /// </summary>
        public Clip GetEntity()
        {
            return new Clip
            {
                Id = Id,
                Title = Title,
                Description = Description,
                Type = Type,
                Text = Text,
                VideoURL = VideoURL,
                AudioURL = AudioURL,
                CoverURL = CoverURL,
                CreatedDate = CreatedDate,
                UpdateDate = UpdateDate,
            };
        }
    }
}
