/*
 * Question contract for medical tests. GetUserAnswers returns the UserAnswerDTO list that
 * CalculateScore accepts, so the two can be chained synchronously to reach an integer score.
 */
using OnlineClinic.DTO.TestQuestionDTOs;
using OnlineClinic.DTO.UserMedicalTestDTOs;

namespace OnlineClinic.Interfaces;

public interface ITestQuestionService
{
    Task CreateQuestion(CreateQuestionDTO questionDTO);

    Task<List<QuestionDTO>> GetQuestionsByTestId(Guid testId);

    Task UpdateQuestion(QuestionDTO questionDTO);

    int CalculateScore(List<UserAnswerDTO> userAnswers);
    Task<List<QuestionAnswersDTO>> GetChoicesByTestId(Guid testId);

    Task<QuestionDTO> GetQuestion(int questionId);

    List<UserAnswerDTO> GetUserAnswers(List<UserQuestionAnswerDTO> userQuestionAnswerDTOs);
    void DeleteQuestion(int questionId);
}
