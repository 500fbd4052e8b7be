/*
 * Builds a new QuestionAnswer from answer text, its AR counterpart and a weight. It takes the
 * question id and test Guid as arguments, so both must exist first, and the answer starts out not
 * deleted.
 */
using OnlineClinic.Entities.MedicalTest;

namespace OnlineClinic.DTO.TestQuestionDTOs
{
    public class CreateAnswerDTO
    {
        public string answer { get; set; }
        public string answerAR { get; set; }
        public int weight { get; set; } = 0;

        public QuestionAnswer GetEntity(int questionId,Guid testId)
        {
            return new QuestionAnswer
            {
                Answer = answer,
                AnswerAR = answerAR,
                Weight = weight,
                QuestionId = questionId,
                TestId= testId,
                IsDeleted=false
                
            };
        }
    }
}
