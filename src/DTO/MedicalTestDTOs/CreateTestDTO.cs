/*
 * Turns a request to create a medical test into a MedicalTest entity, stamped with UTC creation
 * time and not deleted.
 */
using OnlineClinic.Entities.MedicalTest;

namespace OnlineClinic.DTO.MedicalTestDTOs
{
    public class CreateTestDTO
    {
        public string name { get; set; }
        public string nameAR { get; set; }
        public string? description { get; set; }
        public string? descriptionAR { get; set; }
        public string? img { get; set; }

        /// <summary>
        /// Not copied by GetEntity. Each range needs the test's Guid through
        /// TestRangeDTO.GetEntity, so the test's Id must be known before the ranges are built.
        /// </summary>
        public List<TestRangeDTO> testRanges { get; set; }


        public MedicalTest GetEntity()
        {
            return new MedicalTest()
            {
                Name=name,
                NameAR = nameAR,
                Description=description,
                DescriptionAR = descriptionAR,
                Img= img,
                CreatedDate= DateTime.UtcNow,
                IsDeleted=false
            };
        }
    }
}
