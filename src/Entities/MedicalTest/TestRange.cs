/*
 * Score band From to To for a medical test, mapped to a result description in two variants.
 */
namespace OnlineClinic.Entities.MedicalTest
{
    public class TestRange
    {
        public int Id { get; set; }
        public int From { get; set; }
        public int To { get; set; }
        public Guid MedicalTestId { get; set; }
        public bool IsDeleted { get; set; }
        public string ResultDescription { get; set; }
        public string ResultDescriptionAR { get; set; }
        public MedicalTest? MedicalTest { get; set; }
    }
}
