/*
 * Reduces a matched TestRange to its result description in plain and AR forms, dropping bounds and
 * ids. A null range gives null.
 */
using OnlineClinic.Entities.MedicalTest;

namespace OnlineClinic.DTO.MedicalTestDTOs
{
    public class TestResultDTO
    {
        public string resultDescription { get; set; }
        public string resultDescriptionAR { get; set; }

        public static TestResultDTO GetDTO(TestRange range)
        {
            return range == null ? null : new TestResultDTO
            {
                resultDescription= range.ResultDescription,
                resultDescriptionAR=range.ResultDescriptionAR
            };
        }


    }
}
