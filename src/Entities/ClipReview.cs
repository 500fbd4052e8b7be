/*
 * Text review of a clip with an approval flag; it holds ClipId but has no Clip navigation.
 */
namespace OnlineClinic.Entities
{
    public class ClipReview
    {
        public int Id { get; set; }
        public ClipCategory ClipCategory { get; set; }
        public int ClipId { get; set; }
        public string Review { get; set; }
        public bool Approval { get; set; }
        public DateTime CreatedDate { get; set; }
    }
}
