/*
 * Questionnaire definition keyed by a Guid, with names and descriptions in two variants, an
 * optional image and a deletion flag.
 */
namespace OnlineClinic.Entities.MedicalTest
{
    public class MedicalTest
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string NameAR { get; set; }
        public string Description { get; set; }
        public string DescriptionAR { get; set; }
        public string? Img { get; set; }
        public DateTime CreatedDate { get; set; }
        public bool IsDeleted { get; set; }
        public DateTime UpdateDate { get; set; }
    }
}
