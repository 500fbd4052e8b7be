/*
 * Maps a medical test between the entity and the API shape in both directions, without its ranges.
 */
using OnlineClinic.Entities.MedicalTest;

namespace OnlineClinic.DTO.MedicalTestDTOs
{
    public class MedicalTestDTO
    {
        public Guid id { get; set; }
        public string name { get; set; }
        public string nameAR { get; set; }
        public string? description { get; set; }
        public string? descriptionAR { get; set; }
        public string? img { get; set; }

        public List<TestRangeDTO>? testRanges { get; set; }


        /// <summary>
        /// An instance method that ignores its own fields. A null entity gives null, and testRanges
        /// is left null for the caller to fill.
        /// </summary>
        public MedicalTestDTO GetDTO(MedicalTest entity)
        {
            return entity == null ? null : new MedicalTestDTO
            {
                id=entity.Id,
                name=entity.Name,
                nameAR=entity.NameAR,
                description=entity.Description,
                descriptionAR=entity.DescriptionAR,
                img=entity.Img
            };
        }

        /// <summary>
        /// Copies the Guid id, so the result names an existing test. CreatedDate and IsDeleted are
        /// not set here.
        /// </summary>
        public MedicalTest GetEntity()
        {
            return new MedicalTest()
            {
                Id=id,
                Name = name,
                NameAR = nameAR,
                Description = description,
                DescriptionAR = descriptionAR,
                Img = img
            };
        }






    }
}
