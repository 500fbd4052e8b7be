/*
 * Manages a medical test's questions and their weighted answers through two generic repositories,
 * with removal done by setting IsDeleted rather than deleting rows. Creating a question passes the
 * test id to the medical test service, inserts and saves the question, then inserts its answers,
 * each carrying the question's Id and TestId. Updating soft-deletes the question's current answers
 * and inserts new copies. Read methods group the live answers by their question, and scoring adds
 * up the weights of the answers a user picked.
 */
using OnlineClinic.DTO.TestQuestionDTOs;
using OnlineClinic.DTO.UserMedicalTestDTOs;
using OnlineClinic.Entities.MedicalTest;
using OnlineClinic.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace OnlineClinic.Services
{
    public class TestQuestionService : ITestQuestionService
    {
        private readonly IGenericRepository<TestQuestion> _Repo;
        private readonly IGenericRepository<QuestionAnswer> _RepoAnswer;
        private readonly IMedicalTestService testService;

        public TestQuestionService(IGenericRepository<TestQuestion> repo, 
            IGenericRepository<QuestionAnswer> repoAnswer, IMedicalTestService TestService)
        {
            _Repo = repo;
            _RepoAnswer = repoAnswer;
            testService = TestService;
        }

        public async Task CreateQuestion(CreateQuestionDTO questionDTO)
        {
            testService.TestValidation(questionDTO.testId);
            
            var entity = questionDTO.GetEntity();
            // The question is inserted and saved before its answers are built, because each answer
            // copies question.Id and question.TestId.
            var question = Add(entity);
            AddAnswers(question, questionDTO.answersDTO);
        }

        private void AddAnswers(TestQuestion question, List<CreateAnswerDTO> answers)
        {
            // Answers store TestId themselves, and the read methods filter on that copied value
            // instead of joining through the question.
            var entityAnswers = answers.Select(a => a.GetEntity(question.Id, question.TestId)).ToList();
            _RepoAnswer.InsertRange(entityAnswers);
            _RepoAnswer.Save();
        }

        private TestQuestion Add(TestQuestion entity)
        {
            _Repo.Insert(entity);
            _Repo.Save();
            return entity;
        }

        public async Task<List<QuestionDTO>> GetQuestionsByTestId(Guid testId)
        {
            // The query starts from answers, so a question whose answers are all deleted does not
            // appear in the result. Each group holds the live answers of one question.
            var queryable = _RepoAnswer.GetAll(
                a => a.TestId == testId && a.IsDeleted == false && a.Question.IsDeleted == false).Value;
            var query = queryable
                .Include(a => a.Question)
                .OrderBy(a => a.QuestionId).GroupBy(a => a.Question);

            return query.ToList().
                Select(a => new QuestionDTO
                {
                    id = a.Select(b => b.QuestionId).First(),
                    testId = a.Select(c => c.TestId).First(),
                    question = a.Select(d => d.Question.Question).First(),
                    questionAR = a.Select(e => e.Question.QuestionAR).First(),
                    answers = a.Select(r => AnswerDTO.GetDTO(r)).ToList(),
                }).ToList();
        }


        public async Task<List<QuestionAnswersDTO>> GetChoicesByTestId(Guid testId)
        {
            var queryable = _RepoAnswer.GetAll(a =>
                a.TestId == testId && a.IsDeleted == false && a.Question.IsDeleted == false).Value;
            var query = queryable
                .Include(a => a.Question)
                .OrderBy(a => a.QuestionId).GroupBy(a => a.Question);

            return query.ToList().
                Select(a => new QuestionAnswersDTO
                {
                    id = a.Select(b => b.QuestionId).First(),
                    question = a.Select(c => c.Question.Question).First(),
                    questionAR = a.Select(d => d.Question.QuestionAR).First(),
                    choices = a.Select(e => new choiceDTO().GetDTOByAnswer(e)).ToList(),
                    choicesAR = a.Select(r => new choiceDTO().GetDTOByAnswerAr(r)).ToList(),
                }).ToList();
        }

        public async Task UpdateQuestion(QuestionDTO questionDTO)
        {
            // The question entity is taken from the DTO and updated as a whole. Its answers are
            // not edited in place but replaced. For example, editing a question with 3 answers
            // leaves 3 soft-deleted rows and adds 3 new ones.
            var question = questionDTO.GetEntity();
            RemoveQuestionAnswers(question.Id);
            _Repo.Update(question);
            _Repo.Save();
            var createAnswers = questionDTO.answers.Select(a =>
                new CreateAnswerDTO { answer = a.answer, answerAR = a.answerAR, weight = a.weight }).ToList();
            AddAnswers(question, createAnswers);
        }

        public int CalculateScore(List<UserAnswerDTO> userAnswers)
        {
            // Each answer is fetched by id with its own query, and the grade is the sum of their
            // weights. For example, picks weighing 2, 0 and 5 give 7, and an empty list gives 0. A
            // missing or removed answer throws, so no partial score is returned.
            int grade = 0;
            foreach (UserAnswerDTO userAnswer in userAnswers)
            {
                var answer = _RepoAnswer.GetAll(a=>a.Id == userAnswer.answerId).Value.FirstOrDefault();
                if (answer == null)
                {
                    throw new Exception("Answer not exist");
                }
                if (answer.IsDeleted)
                {
                    throw new Exception($"Answer (en:{answer.Answer}, ar: {answer.AnswerAR})  have been removed");
                }

                grade += answer.Weight;
            }
            return grade;
        }

        private void RemoveQuestionAnswers(int questionId)
        {
            // ToList loads the matching answers first, so the loop updates a fixed set.
            var answers = _RepoAnswer.GetAll(ans => ans.QuestionId == questionId && ans.IsDeleted == false).Value.
                ToList();
            foreach (var answer in answers)
            {
                RemoveAnswer(answer); 
            }
        }

        /// <summary>
        /// Each answer is saved on its own, so removing n answers makes n saves.
        /// </summary>
        private void RemoveAnswer(QuestionAnswer answer)
        {
            answer.IsDeleted = true;
            _RepoAnswer.Update(answer);
            _RepoAnswer.Save();
        }

        public async Task<QuestionDTO> GetQuestion(int questionId)
        {
            // Test is loaded through Include alongside the question before it is converted to a
            // DTO. A missing question and a removed one raise different messages.
            var entity =  _Repo.GetAll(q => q.Id == questionId).Value.Include(q => q.Test).FirstOrDefault();
            if (entity == null)
            {
                throw new Exception("Not Exist");
            }

            if (entity.IsDeleted)
            {
                throw new Exception("Question have been removed");
            }

            var result = QuestionDTO.GetDTO(entity);
           
            // Answers are read in a separate query, and only live ones are kept.
            result.answers = _RepoAnswer.GetAll(ans => ans.QuestionId == questionId && ans.IsDeleted == false).Value.
                Select(ans => AnswerDTO.GetDTO(ans)).ToList();
            return result;
        }

        public void DeleteQuestion(int questionId)
        {
            // The question's flag is saved first, and its answers are then soft-deleted one save
            // at a time.
            var question = _Repo.GetById(questionId);
            question.IsDeleted = true;
            _Repo.Update(question);
            _Repo.Save();
            RemoveQuestionAnswers(questionId);
        }


        public List<UserAnswerDTO> GetUserAnswers(List<UserQuestionAnswerDTO> userQuestionAnswerDTOs)
        {
            List<UserAnswerDTO> userAnswerDTO = new List<UserAnswerDTO>();
            // Each item.value is used as an answer id, and the results keep the order of the
            // input.
            foreach (var item in userQuestionAnswerDTOs)
            {
                var ans = _RepoAnswer.GetById(item.value);
                userAnswerDTO.Add(UserAnswerDTO.GetDTO(ans));
            }
            return userAnswerDTO;
        }
    }
}
