/*
 * Turns a new-question request into a TestQuestion for the given test, stamped with local creation
 * time and not deleted.
 */
using OnlineClinic.Entities.MedicalTest;

namespace OnlineClinic.DTO.TestQuestionDTOs
{
    public class CreateQuestionDTO
    {
        public string question { get; set; }
        public string questionAR { get; set; }
        public Guid testId { get; set; }
        /// <summary>
        /// Not copied by GetEntity. Each answer needs the saved question's id through
        /// CreateAnswerDTO.GetEntity, so the question must exist first.
        /// </summary>
        public List<CreateAnswerDTO> answersDTO { get; set; }


        public TestQuestion GetEntity()
        {
            return new TestQuestion
            {
                Question = question,
                QuestionAR = questionAR,
                CreatedDate = DateTime.Now,
                TestId=testId,
                IsDeleted=false
                
            };
        }

    }
}
