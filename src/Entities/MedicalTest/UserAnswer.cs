/*
 * Links one chosen answer to its question and to a UserMedicalTest; UserTestId defaults to 0 until
 * set.
 */
namespace OnlineClinic.Entities.MedicalTest
{
    public class UserAnswer
    {
        public int Id { get; set; }
        public int UserTestId { get; set; } = 0;
        public int AnswerId { get; set; }
        public int QuestionId { get; set; }
        public TestQuestion? Question { get; set; }
        public QuestionAnswer? Answer { get; set; }
        public UserMedicalTest? UserTest { get; set; }
    }
}
