/*
 * Handles clip reviews over HTTP. Anyone may post or list reviews, only the Admin role may approve
 * one, and each action passes straight through to IClipReviewService.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Hosting;
using OnlineClinic.DTO.ReviewDTO;
using OnlineClinic.Entities;
using OnlineClinic.Interfaces;

namespace OnlineClinic.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class ClipReviewController : Controller
    {
        private readonly IClipReviewService _reviewService;
        private readonly IHostEnvironment hostEnvironment;

        public ClipReviewController(IClipReviewService reviewService, IHostEnvironment hostEnvironment)
        {
            _reviewService = reviewService;
            this.hostEnvironment = hostEnvironment;
        }

        [HttpPost]
        public async Task<ActionResult> Create(CreateReviewDTO request)
        {
            await _reviewService.Create(request);
            return Ok();
        }
        [HttpGet("GetAll")]
        public async Task<ActionResult<List<ReviewDTO>>> GetAll(bool? approved)
        {
            List<ReviewDTO> result = await _reviewService.GetAll(approved);
            return Ok(result);
        }

        [HttpPut("ApproveReview")]
        [Authorize(Roles = nameof(UserType.Admin))]
        public async Task<ActionResult> ApproveReview(int reviewId)
        {
            await _reviewService.ApproveReview(reviewId);
            return Ok();
        }

        [HttpGet("GetByClip")]
        public async Task<ActionResult<List<ReviewDTO>>> GetByClip(int clipId, ClipCategory category)
        {
            List<ReviewDTO> result = await _reviewService.GetReviewsByClip(clipId, category);
            return Ok(result);
        }
    }
}
