/*
 * Records a user's answers to a medical test, scores them, stores the result and emails the
 * outcome, and lists a user's past results. Both create paths follow the same order: validate the
 * test id, build the entity, convert and score the answers, save the test row, save its answers
 * against that row's Id, then look up the result text and send the mail. The anonymous path builds
 * the entity from the DTO alone and sends no user name, while the signed-in path loads the User
 * first. Past results are rebuilt from the stored score each time rather than read from a saved
 * result.
 */
using OnlineClinic.DTO.EmailDTOs;
using OnlineClinic.DTO.MedicalTestDTOs;
using OnlineClinic.DTO.UserMedicalTestDTOs;
using OnlineClinic.Entities;
using OnlineClinic.Entities.MedicalTest;
using OnlineClinic.Helpers;
using OnlineClinic.Interfaces;
using OnlineClinic.Templates;

namespace OnlineClinic.Services
{
    public class UserTestService : IUserTestService
    {
        private readonly IGenericRepository<UserMedicalTest> _Repo;
        private readonly IGenericRepository<UserAnswer> _RepoAnswer;
        private readonly IGenericRepository<MedicalTest> _RepoTest;
        private readonly IGenericRepository<User> _RepoUser;
        private readonly ILogger<UserTestService> _Logger;
        private readonly ITestQuestionService questionService;
        private readonly IMedicalTestService testService;
        private readonly IMailService _mailService;

        public UserTestService(IGenericRepository<UserMedicalTest> repo,
            IGenericRepository<UserAnswer> repoAnswer,
            IGenericRepository<User> RepoUser,
            ITestQuestionService QuestionService,
            IMailService mailService,
            IMedicalTestService TestService,
            IGenericRepository<MedicalTest> repoTest,
            ILogger<UserTestService> logger)
        {
            _Repo = repo;
            _RepoAnswer = repoAnswer;
            questionService = QuestionService;
            _mailService = mailService;
            testService = TestService;
            _RepoUser = RepoUser;
            _RepoTest = repoTest;
            _Logger = logger;
        }

        /// <summary>
        /// Path for a submission without a signed-in account. The entity is built from the DTO
        /// alone, so the mail goes to the address it carries and the greeting gets a null user
        /// name.
        /// </summary>
        public async Task CreateUserTestByEmail(CreateUserTestDTO createDTO)
        {
            testService.TestValidation(createDTO.testId);

            UserMedicalTest entity = createDTO.GetEntity();

            var userAnswers = questionService.GetUserAnswers(createDTO.answers);

            // The score is set before Add so that the stored row and the mailed result both use
            // the same value.
            entity.Score = questionService.CalculateScore(userAnswers);

            var userTest = Add(entity);
            // The answers are keyed on userTest.Id, so the insert and Save in Add must run first.
            AddUserAnswers(userAnswers, userTest.Id);

            var test= _RepoTest.GetById(createDTO.testId);

            // The result text is looked up from the score and test id, not read from the stored
            // row.
            var testResult=await testService.GetResult(entity.Score , createDTO.testId);

            await SendEmail(testResult, entity.Email , createDTO.lang,test.Name,test.NameAR,null); 
        }

        /// <summary>
        /// Loads every stored test of the user together with its "Test" navigation, then asks the
        /// test service for the result text of each score in turn. With no stored tests it returns
        /// an empty list.
        /// </summary>
        public async Task< List<UserMedicalTestResultDTO>> GetUserTestResults(string userId)
        {
            var userTests = _Repo.GetAll(ut=>ut.UserId==userId,null,new [] {"Test"}).Value.ToList();
            List<UserMedicalTestResultDTO> result = new List<UserMedicalTestResultDTO>();
            foreach(var test in userTests)
            {
                UserMedicalTestResultDTO res = UserMedicalTestResultDTO.GetDTO(test);
                var testResult =await testService.GetResult(test.Score,test.TestId);
                res.AddTestResult(testResult);
                result.Add(res);
            }
            return result;

        }


        private async Task SendEmail(TestResultDTO testResult, string email, string lang,string testName,string testNameAr,string userName )
        {
            MailRequest mailRequest = new MailRequest
            {
                ToEmail = email,
                Subject = $"Results of {testName}",
                Body = ""
            };
            // Only "ar" and "en" fill the body. Any other language value, null included, sends the
            // mail with an empty body.
            switch (lang)
            {
                case "ar":
                    mailRequest.Body = MailTemplates.userTestEmailBodyAr(testResult.resultDescriptionAR,testNameAr,userName);
                    break;
                case "en":
                    mailRequest.Body = MailTemplates.userTestEmailBodyEn(testResult.resultDescription,testName,userName);
                    break;
            }

            await _mailService.SendEmailAsync(mailRequest);
        }

        /// <summary>
        /// Signed-in path: the User is loaded so that GetEntity can link the row to them, and
        /// user.UserName is passed on to the mail template.
        /// </summary>
        public async Task CreateUserTest(CreateUserTestDTO createDTO, string userId)
        {
            testService.TestValidation(createDTO.testId);

            User user = _RepoUser.GetById(userId);
            UserMedicalTest entity = createDTO.GetEntity(user);

            var userAnswers = questionService.GetUserAnswers(createDTO.answers);

            entity.Score = questionService.CalculateScore(userAnswers);

            var userTest = Add(entity);
            AddUserAnswers(userAnswers, userTest.Id);
            var test = _RepoTest.GetById(createDTO.testId);
            var testResult =await testService.GetResult(entity.Score, createDTO.testId);
            await SendEmail(testResult, entity.Email, createDTO.lang,test.Name,test.NameAR,user.UserName);

        }

        /// <summary>
        /// Insert and Save run together so the caller gets the entity back after it has been
        /// stored.
        /// </summary>
        private UserMedicalTest Add(UserMedicalTest entity)
        {
            _Repo.Insert(entity);
            _Repo.Save();
            return entity;
        }

        /// <summary>
        /// Maps each answer to an entity tied to userTestId and saves them all with a single Save
        /// after the range insert.
        /// </summary>
        private void AddUserAnswers(List<UserAnswerDTO> userAnswers, int userTestId)
        {
            List<UserAnswer> userAnswerEntities = userAnswers.Select(a => a.GetEntityByUserTest(userTestId)).ToList();
            _RepoAnswer.InsertRange(userAnswerEntities);
            _RepoAnswer.Save();
        }
    }
}
