/*
 * Builds a test result view in two steps. First GetDTO copies the date and both test names from a
 * UserMedicalTest. Then AddTestResult fills both result descriptions from a TestResultDTO.
 */
using OnlineClinic.Entities.MedicalTest;
using OnlineClinic.DTO.MedicalTestDTOs;

namespace OnlineClinic.DTO.UserMedicalTestDTOs
{
    public class UserMedicalTestResultDTO
    {
        public DateTime testDate { get; set; }
        public String testName { get; set; }
        public String testNameAR { get; set; }
        public string resultDescription { get; set; }
        public string resultDescriptionAR { get; set; }
        /// <summary>
        /// entity.Test must be loaded, since a null Test throws here. Both descriptions stay null
        /// until AddTestResult is called.
        /// </summary>
        public static UserMedicalTestResultDTO GetDTO(UserMedicalTest entity)
        {
            return new UserMedicalTestResultDTO
            {
                testDate = entity.CreateDate,
                testName = entity.Test.Name,
                testNameAR = entity.Test.NameAR,
            };
        }

        public void AddTestResult(TestResultDTO testResultDTO)
        {
            resultDescription = testResultDTO.resultDescription;
            resultDescriptionAR = testResultDTO.resultDescriptionAR;
        }
    }

    /// <summary>
    /// One answered question as submitted: the question text, the chosen answer text and its value.
    /// </summary>
    public class UserQuestionAnswerDTO
    {
        public int value { get; set; }
        public string text { get; set; }
        public string question { get; set; }
    }
}
