/*
 * One rating of a clip, tagged with a clip category and linked to its Clip.
 */
namespace OnlineClinic.Entities
{
    public class ClipRate
    {
        public int Id { get; set; }
        public ClipCategory ClipCategory { get; set; }
        public int ClipId { get; set; }
        public int Rate { get; set; }
        public DateTime CreatedDate { get; set; }
        public Clip Clip { get; set; }
    }
}
