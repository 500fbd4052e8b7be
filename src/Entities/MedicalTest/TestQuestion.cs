/*
 * One question belonging to a MedicalTest, in two text variants, with creation, update and
 * deletion tracking.
 */
namespace OnlineClinic.Entities.MedicalTest
{
    public class TestQuestion
    {
        public int Id { get; set; }
        public string Question { get; set; }
        public string QuestionAR { get; set; }
        public Guid TestId { get; set; }
        public MedicalTest Test { get; set; }
        public DateTime CreatedDate { get; set; }
        public bool IsDeleted { get; set; }
        public DateTime UpdateDate { get; set; }
    }
}
