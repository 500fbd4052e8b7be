/*
 * Accepts a clip rating in the request body and hands it to IClipRateService.Create, replying with
 * an empty 200; the controller sets no authorization requirement of its own.
 */
using Microsoft.AspNetCore.Mvc;
using OnlineClinic.DTO.RateDTOs;
using OnlineClinic.Interfaces;

namespace OnlineClinic.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class ClipRateController : Controller
    {
        private readonly IClipRateService _rateClipService;

        public ClipRateController(IClipRateService rateClipService)
        {
            _rateClipService = rateClipService;
        }

        [HttpPost]
        public async Task<ActionResult> CreateRate(CreateRateDTO request)
        {

            await _rateClipService.Create(request);
            return Ok();
        }
    }
}
