/*
 * Presents a test question with its test's name and optional answers, and maps back to a
 * TestQuestion.
 */
using OnlineClinic.Entities.MedicalTest;

namespace OnlineClinic.DTO.TestQuestionDTOs
{
    public class QuestionDTO
    {
        public int? id { get; set; }
        public string question { get; set; }
        public string questionAR { get; set; }
        public Guid testId { get; set; }

        public string testName { get; set; }
        public List<AnswerDTO>? answers { get; set; }

        /// <summary>
        /// Reads entity.Test.Name, so the Test navigation must be loaded or a
        /// NullReferenceException follows. The answers list is left null, and a null entity gives
        /// null.
        /// </summary>
        public static QuestionDTO GetDTO(TestQuestion entity)
        {
            return entity == null ? null : new QuestionDTO
            {
                id = entity.Id,
                question = entity.Question,
                questionAR=entity.QuestionAR,
                testId= entity.TestId,
                testName= entity.Test.Name,
               
            };
        }
        /// <summary>
        /// id.Value throws InvalidOperationException when id is null, so this works only for an
        /// existing question.
        /// </summary>
        public TestQuestion GetEntity()
        {
            return new TestQuestion
            {
                Id = id.Value,
                Question = question,
                QuestionAR=questionAR,
                TestId= testId,
               
            };
        }

      

       
    }



}
