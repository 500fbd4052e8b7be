/*
 * Turns an answer into a value–text pair whose value is the answer's id.
 */
using OnlineClinic.Entities.MedicalTest;

namespace OnlineClinic.DTO.TestQuestionDTOs
{
    public class choiceDTO
    {
        public int value { get; set; }
        public string text { get; set; }

        /// <summary>
        /// Uses the plain answer text, while GetDTOByAnswerAr uses AnswerAR. Both are instance
        /// methods that ignore their own fields and map null to null.
        /// </summary>
        public choiceDTO GetDTOByAnswer(QuestionAnswer entity)
        {
            return entity == null ? null : new choiceDTO
            {
               value = entity.Id,
               text= entity.Answer,
            };
        }
        public choiceDTO GetDTOByAnswerAr(QuestionAnswer entity)
        {
            return entity == null ? null : new choiceDTO
            {
                value = entity.Id,
                text = entity.AnswerAR,
            };
        }

    }
}
