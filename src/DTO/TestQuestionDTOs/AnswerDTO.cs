/*
 * Carries one answer to a test question, with plain and AR text and a numeric weight. It converts
 * three ways: from the entity, to a creation DTO, and back to an entity.
 */
using OnlineClinic.Entities.MedicalTest;

namespace OnlineClinic.DTO.TestQuestionDTOs
{
    public class AnswerDTO
    {
        public int id { get; set; }
        public int questionId { get; set; }
        public string answer { get; set; }
        public string answerAR { get; set; }
        /// <summary>
        /// Defaults to 0 when a request leaves it out.
        /// </summary>
        public int weight { get; set; } = 0;

        public static AnswerDTO GetDTO(QuestionAnswer entity)
        {
            return entity == null ? null : new AnswerDTO
            {
                id = entity.Id,
                answer = entity.Answer,
                weight = entity.Weight,
                answerAR = entity.AnswerAR,
                questionId = entity.QuestionId
            };
        }

        /// <summary>
        /// Drops id and questionId, so CreateAnswerDTO.GetEntity must then be given both the
        /// question id and the test Guid.
        /// </summary>
        public CreateAnswerDTO GetCreateDTO()
        {
            return new CreateAnswerDTO
            {
                answer = answer,
                answerAR = answerAR,
                weight = weight
            };

        }

        /// <summary>
        /// Keeps Id, so the result names an existing answer. TestId and IsDeleted are not set.
        /// </summary>
        public QuestionAnswer GetEntity()
        {
            return new QuestionAnswer
            {
                Id = id,
                Answer = answer,
                AnswerAR = answerAR,
                Weight = weight,
                QuestionId= questionId


            };
        }
    }


}
