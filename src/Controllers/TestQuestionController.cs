/*
 * Manages test questions under api/TestQuestion. Creating, updating and deleting questions require
 * the Admin role. Questions can be read publicly, either one at a time by int question id or as a
 * group by Guid test id. Each action passes its input straight to the question service.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using OnlineClinic.DTO.TestQuestionDTOs;
using OnlineClinic.Entities;
using OnlineClinic.Interfaces;
using OnlineClinic.Services;

namespace OnlineClinic.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class TestQuestionController : Controller
    {
        private readonly ITestQuestionService _QuestionService;

        public TestQuestionController(ITestQuestionService QuestionService)
        {
            _QuestionService = QuestionService;
        }


        [HttpPost]
        [Authorize(Roles = nameof(UserType.Admin))]
        public async Task<ActionResult> CreateQuestion(CreateQuestionDTO request)
        {
            await _QuestionService.CreateQuestion(request);
            return Ok();
        }

        [HttpGet]
        public async Task<ActionResult<QuestionDTO>> GetQuestion(int questionId)
        {
            var result = await _QuestionService.GetQuestion(questionId);
            return Ok(result);
        }


        [HttpPut]
        [Authorize(Roles = nameof(UserType.Admin))]
        public async Task<ActionResult> UpdateQuestion(QuestionDTO request)
        {
            await _QuestionService.UpdateQuestion(request);
            return Ok();
        }

        /// <summary>
        /// Returns an untyped ActionResult, so the shape of the response is whatever the service
        /// returns.
        /// </summary>
        [HttpGet("GetQuestionByTestId")]
        public async Task<ActionResult> GetQuestionsByTestId(Guid testId)
        {
            var result = await _QuestionService.GetQuestionsByTestId(testId);
            return Ok(result);
        }

        /// <summary>
        /// Returns the questions for one test with their answer choices, as QuestionAnswersDTO
        /// items.
        /// </summary>
        [HttpGet("GetChoicesByTestId")]
        public async Task<ActionResult<List<QuestionAnswersDTO>>> GetChoicesByTestId(Guid testId)
        {
            var result = await _QuestionService.GetChoicesByTestId(testId);
            return Ok(result);
        }

        /// <summary>
        /// DeleteQuestion is called synchronously and its result is not checked before Ok is
        /// returned.
        /// </summary>
        [HttpDelete]
        [Authorize(Roles = nameof(UserType.Admin))]
        public async Task<ActionResult> DeleteQuestion(int questionId)
        {
            _QuestionService.DeleteQuestion(questionId);
            return Ok();
        }
    }
}
