/*
 * Serves medical tests and their scoring under api/MedicalTest. Reads and result lookups are
 * public. Create, update and delete require the Admin role, whose name comes from
 * nameof(UserType.Admin), so the role claim must match that enum member's name. A result is found
 * either from a score the client supplies or from answers that the question service first turns
 * into a score.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using OnlineClinic.DTO;
using OnlineClinic.DTO.MedicalTestDTOs;
using OnlineClinic.Entities;
using OnlineClinic.Interfaces;
using OnlineClinic.Services;

namespace OnlineClinic.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class MedicalTestController : Controller
    {
        private readonly IMedicalTestService _TestService;
        private readonly ITestQuestionService _QuestionService;

        public MedicalTestController(IMedicalTestService testService, ITestQuestionService testQuestionService)
        {
            _TestService = testService;
            _QuestionService = testQuestionService;
        }

        [HttpGet]
        public async Task<ActionResult<List<MedicalTestDTO>>> GetAllMedicalTest()
        {
            // GetAll runs synchronously, so this action never awaits anything despite being async.
            var result = _TestService.GetAll();
            return Ok(result);
        }

        [HttpGet("GetById")]
        public async Task<ActionResult<MedicalTestDTO>> GetById(Guid testId)
        {
            var result = _TestService.GetById(testId);
            return Ok(result);
        }

        [HttpPost]
        [Authorize(Roles = nameof(UserType.Admin))]
        public async Task<ActionResult> CreateTest(CreateTestDTO requestDTO)
        {
            await _TestService.CreateTest(requestDTO);
            return Ok();
        }

        [HttpPut]
        [Authorize(Roles = nameof(UserType.Admin))]
        public async Task<ActionResult> UpdateTest(MedicalTestDTO requestDTO)
        {
            await _TestService.Update(requestDTO);
            return Ok();
        }

        /// <summary>
        /// Both score and testId come from the query string. The score is handed to GetResult
        /// unchanged.
        /// </summary>
        [HttpGet("GetResultByScore")]
        public async Task<ActionResult<TestResultDTO>> GetResult(int score, Guid testId)
        {
            var result = await _TestService.GetResult(score, testId);
            return Ok(result);
        }

        /// <summary>
        /// The answers arrive in the body and testId in the query. GetUserAnswers resolves the
        /// submitted answers, CalculateScore reduces them to the score, and GetResult then looks up
        /// the result exactly as GetResultByScore does.
        /// </summary>
        [HttpPost("GetResultByAnswers")]
        public async Task<ActionResult<TestResultDTO>> GetResultByUserAnswers([FromBody] List<DTO.UserMedicalTestDTOs.UserQuestionAnswerDTO> userQuestionAnswerDTOs,Guid testId)
        {
            var userAnswers = _QuestionService.GetUserAnswers(userQuestionAnswerDTOs);
            var score = _QuestionService.CalculateScore(userAnswers);
            var result =await _TestService.GetResult(score, testId);
            return Ok(result);
        }


        [HttpDelete]
        [Authorize(Roles = nameof(UserType.Admin))]
        public async Task<ActionResult> DeleteTest(Guid testId)
        {
            await _TestService.DeleteTest(testId);
            return Ok();
        }

        /// <summary>
        /// Takes an int rangeId rather than a Guid test id and hands it to RemoveRange
        /// synchronously.
        /// </summary>
        [HttpDelete("DeleteRange")]
        [Authorize(Roles = nameof(UserType.Admin))]
        public async Task<ActionResult> DeleteRange(int rangeId)
        {
            _TestService.RemoveRange(rangeId);
            return Ok();
        }
    }
}
