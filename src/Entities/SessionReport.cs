/*
 * Clinical report tied to one BookSession through SessionId. It has nullable free-text sections
 * for the complaint, medical history and observations such as mood, speech and cognition.
 */
namespace OnlineClinic.Entities
{
    public class SessionReport
    {
        public int Id { get; set; }
        public int SessionId { get; set; }
        public BookSession Session { get; set; }
        public String? ComplainOf { get; set; }
        public String? MedicalHistory { get; set; }
        public String? AppearanceBehavior { get; set; }
        public String? Speech { get; set; }
        public String? Mood { get; set; }
        public String? Perception { get; set; }
        public String? Thinking { get; set; }
        public String? Cognition { get; set; }
        public DateTime CreatedDate { get; set; }
    }
}
