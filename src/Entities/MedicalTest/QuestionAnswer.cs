/*
 * One selectable answer to a test question, carrying a numeric Weight and linked to both its
 * question and its test.
 */
namespace OnlineClinic.Entities.MedicalTest
{
    public class QuestionAnswer
    {
        public int Id { get; set; }
        public int QuestionId { get; set; }
        public Guid TestId { get; set; }
        public string Answer { get; set; }
        public string AnswerAR { get; set; }
        public int Weight { get; set; }
        public bool IsDeleted { get; set; }
        public TestQuestion Question { get; set; }
        public MedicalTest Test { get; set; }
    }
}
