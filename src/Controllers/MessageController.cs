/*
 * Accepts and lists messages under api/Message. There are two create paths. CreateMessage needs no
 * sign-in and forwards only the request. CreateByUser requires sign-in and also passes the
 * caller's token user id. Listing messages and fetching one by id are limited to the Admin role.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using OnlineClinic.DMAL;
using OnlineClinic.DTO.MessageDTOs;
using OnlineClinic.Entities;
using Microsoft.AspNetCore.Authorization;
using OnlineClinic.Interfaces;
using OnlineClinic.Services;
using OnlineClinic.Helpers;

namespace OnlineClinic.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class MessageController : Controller
    {
        private readonly IMessageService _MessageService;

        /// <summary>
        /// Used only by CreateByUser, to read the signed-in user's id.
        /// </summary>
        private readonly HttpRequestHelper HttpRequestHelper;
        public MessageController(IMessageService messageService, HttpRequestHelper httpRequestHelper)
        {
            _MessageService = messageService;
            HttpRequestHelper = httpRequestHelper;
        }


        /// <summary>
        /// The service receives only the request DTO and no user id.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> CreateMessage(CreateMessageDTO request)
        {
            await _MessageService.Create(request);
            return Ok();
        }

        [HttpPost("CreateByUser")]
        [Authorize]
        public async Task<ActionResult> CreateByUser(CreateMessageDTO request)
        {
            // The user id comes from the token, not from the body, so a message created this way
            // belongs to the caller.
            string userId = HttpRequestHelper.CurrentUserId;
            await _MessageService.CreateByUser(request, userId);
            return Ok();
        }


        [HttpGet]
        [Authorize(Roles = nameof(UserType.Admin))]
        public async Task<ActionResult<List<MessageDTO>>> GetAll()
        {
            var result = await _MessageService.GetAll();
            return Ok(result);
        }

        /// <summary>
        /// Looks up a single message by its int id from the query string.
        /// </summary>
        [HttpGet("GetById")]
        [Authorize(Roles = nameof(UserType.Admin))]
        public async Task<ActionResult<MessageDTO>> GetById(int messageId)
        {
            var result = await _MessageService.GetById(messageId);
            return Ok(result);
        }
    }
}
