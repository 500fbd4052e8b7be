/*
 * Describes one score band of a medical test: an integer from–to span with the result text in
 * plain and AR forms, mapped both ways.
 */
using OnlineClinic.Entities.MedicalTest;

namespace OnlineClinic.DTO.MedicalTestDTOs
{
    public class TestRangeDTO
    {
        /// <summary>
        /// Nullable because a range sent for creation has no id yet. GetEntity ignores it and
        /// GetDTO fills it.
        /// </summary>
        public int? id {  get; set; }
        public int from { get; set; }
        public int to { get; set; }
        public string resultDescription { get; set; }
        public string resultDescriptionAR { get; set; }

        /// <summary>
        /// The test's Guid comes from the argument, not from this DTO, and the entity starts out
        /// not deleted.
        /// </summary>
        public TestRange GetEntity(Guid TestId)
        {
            return new TestRange()
            {
                MedicalTestId= TestId,
                From= from,
                To= to,
                ResultDescription= resultDescription,
                ResultDescriptionAR= resultDescriptionAR,
                IsDeleted=false
            };
        }

        /// <summary>
        /// A null entity gives null, and the instance the method is called on is not read.
        /// </summary>
        public TestRangeDTO GetDTO(TestRange entity)
        {
            return entity == null ? null : new TestRangeDTO
            {
                id=entity.Id,
                from=entity.From,
                to=entity.To,
                resultDescription=entity.ResultDescription,
                resultDescriptionAR=entity.ResultDescriptionAR
            };
        }
    }
}
