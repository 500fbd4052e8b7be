/*
 * Turns a clip-creation request into a new Clip entity. The audioFile upload stays on the DTO for
 * the caller to handle.
 */
using Microsoft.AspNetCore.Http;
using OnlineClinic.Entities;

namespace OnlineClinic.DTO.ClipDTOs
{
    public class CreateClipDTO
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string Text { get; set; }
        public string VideoURL { get; set; }

        public string? CoverURL { get; set; }
        public IFormFile? audioFile { get; set; }

        /// <summary>
        /// Type is fixed to ClipType.Men whatever the request holds, AudioURL starts as an empty
        /// string rather than null, and CreatedDate uses local time.
        /// </summary>
        public Clip GetEntity()
        {
            return new Clip
            {
                Title = Title,
                Description = Description,
                Type = ClipType.Men,
                Text = Text,
                VideoURL = VideoURL,
                CoverURL = CoverURL,
                AudioURL="",
                CreatedDate = DateTime.Now,
                IsDeleted = false

            };
        }
    }
}
