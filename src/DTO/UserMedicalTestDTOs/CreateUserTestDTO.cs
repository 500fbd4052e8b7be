/*
 * Turns a submitted medical test into UserMedicalTest and UserAnswer entities. CreateUserTestDTO
 * builds the test record either from an email alone or from a User; both give Score 0 and a
 * creation time of UTC plus three hours. UserAnswerDTO maps a QuestionAnswer row to a DTO and a
 * DTO to a UserAnswer. It can optionally link that UserAnswer to a saved test id.
 */
using OnlineClinic.Entities.MedicalTest;
using OnlineClinic.Entities;
using System;
using System.Collections.Generic;

namespace OnlineClinic.DTO.UserMedicalTestDTOs
{
    public class CreateUserTestDTO
    {

        public Guid testId { get; set; }

        /// <summary>
        /// Neither lang nor answers is used by either GetEntity overload.
        /// </summary>
        public String lang { get; set; }

        public string email { get; set; } = "";
        public List<UserQuestionAnswerDTO> answers { get; set; }

        public UserMedicalTest GetEntity()
        {
            return new UserMedicalTest()
            {
                TestId = testId,
                Email = email,
                Score = 0,
                CreateDate = DateTime.UtcNow.AddHours(3)
            };
        }
        /// <summary>
        /// Takes UserId and Email from the user and ignores the DTO's own email.
        /// </summary>
        public UserMedicalTest GetEntity(User user)
        {
            return new UserMedicalTest()
            {
                TestId = testId,
                UserId = user.Id,
                Email = user.Email,
                Score = 0,
                CreateDate = DateTime.UtcNow.AddHours(3)
            };
        }
    }

    public class UserAnswerDTO
    {
        public int answerId { get; set; }
        public int questionId { get; set; }

        public UserAnswer GetEntity()
        {
            return new UserAnswer()
            {
                AnswerId = answerId,
                QuestionId = questionId,
            };
        }

        public static UserAnswerDTO GetDTO(QuestionAnswer entity)
        {
            // Returns null for a null entity instead of throwing.
            return entity != null ? new UserAnswerDTO
            {
                answerId = entity.Id,
                questionId = entity.QuestionId,
            } : null;
        }
        /// <summary>
        /// Use once the UserMedicalTest Id is known; GetEntity leaves UserTestId at its default of
        /// 0.
        /// </summary>
        public UserAnswer GetEntityByUserTest(int userTestId)
        {
            return new UserAnswer()
            {
                AnswerId = answerId,
                QuestionId = questionId,
                UserTestId = userTestId
            };
        }
    }
}
