/*
 * Content item with optional text, video, audio and cover links. Each of the three media has its
 * own rating starting at 0, and IsDeleted marks removal.
 */
namespace OnlineClinic.Entities
{
    public class Clip
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public String Description { get; set; }
        public ClipType Type { get; set; }
        public string? Text { get; set; }
        public string? VideoURL { get; set; }
        public string? AudioURL { get; set; }
        public string? CoverURL { get; set; }
        public bool IsDeleted { get; set; }
        public double TextRate { get; set; } = 0;
        public double VideoRate { get; set; } = 0;
        public double AudioRate { get; set; } = 0;
        public DateTime CreatedDate { get; set; }
        public DateTime? UpdateDate { get; set; }
    }
}
