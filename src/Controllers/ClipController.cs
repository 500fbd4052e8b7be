/*
 * Serves the clip catalogue over HTTP, forwarding each call to IClipService and returning its
 * result as is. There is no class-level authorization, so the read actions are open, while Create,
 * Delete and Edit demand the Admin role.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Hosting;
using OnlineClinic.DTO.ClipDTOs;
using OnlineClinic.Entities;
using OnlineClinic.Helpers;
using OnlineClinic.Interfaces;

namespace OnlineClinic.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class ClipController : Controller
    {
        private readonly IClipService _ClipService;
        private readonly IHostEnvironment hostEnvironment;

        public ClipController(IClipService clipService, IHostEnvironment hostEnvironment)
        {
            _ClipService = clipService;
            this.hostEnvironment = hostEnvironment;
        }

        [HttpPost]
        [Authorize(Roles = nameof(UserType.Admin))]
        public async Task<ActionResult> Create([FromForm] CreateClipDTO request)
        {
            await _ClipService.Create(request);
            return Ok();
        }
        [HttpPost("UploadImg")]
        public async Task<ActionResult<string>> UploadImage([FromBody] string img)
        {
            return Ok("done");
        }

        /// <summary>
        /// Open to anyone; returns the full list the service gives back.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult<List<ClipDTO>>> GetAll()
        {
            var result = await _ClipService.GetAll();
            return Ok(result);
        }

        [HttpDelete]
        [Authorize(Roles = nameof(UserType.Admin))]
        public async Task<ActionResult> Delete(int clipId)
        {
            await _ClipService.Delete(clipId);
            return Ok();
        }

        /// <summary>
        /// Edits arrive as a POST on Update with form data, not as a PUT.
        /// </summary>
        [HttpPost("Update")]
        [Authorize(Roles = nameof(UserType.Admin))]
        public async Task<ActionResult> Edit([FromForm] ClipDTO request)
        {
            await _ClipService.Edit(request);
            return Ok();
        }

        [HttpGet("GetById")]
        public async Task<ActionResult<ClipDTO>> GetById(int clipId)
        {
            var result = await _ClipService.GetById(clipId);
            return Ok(result);
        }

        [HttpGet("GetClipNames")]
        public async Task<ActionResult<List<string>>> GetNames()
        {
            // Returns only the clip names as strings, a lighter list than GetAll.
            var result = await _ClipService.GetClipNames();
            return Ok(result);
        }

    }
}
