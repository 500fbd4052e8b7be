/*
 * Exposes user account operations under api/User: registration, sign-in, password change and code
 * confirmation, profile reads and updates, phone-based anonymous users, and admin-only listing,
 * status change and blocking. Nearly every action forwards its input to IUserService or
 * IAnonymousUserService and wraps the result in a 200 response, so validation and failures are
 * handled in those services. The caller's identity comes from HttpRequestHelper, either as
 * CurrentUserId or through IsSelfOrAdmin when an action names a target user. Actions without an
 * Authorize attribute are open to anonymous callers.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using System.Text;
using OnlineClinic.DTO.UserDTOs;
using Microsoft.AspNetCore.Mvc.ActionConstraints;
using System.Security.Cryptography;
using Microsoft.EntityFrameworkCore.Metadata;
using OnlineClinic.Interfaces;
using Microsoft.AspNetCore.Authorization;
using OnlineClinic.DTO;
using OnlineClinic.Entities;
using OnlineClinic.Services;
using Microsoft.AspNetCore.Authorization.Infrastructure;
using OnlineClinic.Helpers;
namespace OnlineClinic.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class UserController : Controller
   {
      private readonly IUserService userService;
      private readonly IMailService mailService;
      private readonly IAnonymousUserService _anonymousUserService;
      private readonly HttpRequestHelper httpRequestHelper;
      public UserController(IUserService userService,IMailService mailService,IAnonymousUserService anonymousUserService , HttpRequestHelper HttpRequestHelper)
      {
        this.userService = userService;
        this.mailService = mailService;
        this._anonymousUserService = anonymousUserService;
        httpRequestHelper = HttpRequestHelper;
      }

      /// <summary>
      /// Any caller may create non-admin users. The admin check short-circuits, so existing admins
      /// are queried only when a non-admin asks for an Admin account, and an empty admin list lets
      /// that request through.
      /// </summary>
      [HttpPost]
      public async Task<ActionResult<ResultSignInDTO>> CreateUser(CreateUserDTO requestDTO)
      {
         // an admin is made by an admin, but for the first one
         if (requestDTO.type == UserType.Admin && !User.IsInRole(nameof(UserType.Admin)) && userService.GetAllUsers(UserType.Admin).Any())
         {
            return Forbid();
         }
         var result = await userService.CreateUser(requestDTO);
         return Ok(result);
      }

      [HttpPost("CreatePatient")]
      public async Task<ActionResult<CreatePatientDTO>> CreatePatient(CreatePatientDTO requestDTO)
      {
         var result = await userService.CreatePatient(requestDTO);
         return Ok(result);
      }

      [HttpPost("Signin")]
      public async Task<ActionResult<ResultSignInDTO>> Signin(RequestSignInDTO requestDTO)
      {
         var result = await userService.SignIN(requestDTO);
         return Ok(result);
      }
      

      /// <summary>
      /// Returns 403 unless the id is the caller's own or the caller is an admin, so ordinary users
      /// cannot read other profiles.
      /// </summary>
      [HttpGet("GetUserById")]
      [Authorize]
      public async Task<ActionResult<UserDTO>> GetUser(string id)
      {
         if (!httpRequestHelper.IsSelfOrAdmin(id))
         {
            return Forbid();
         }
         var result = await userService.GetUserDTO(id);
         return Ok(result);
      }

      [HttpGet("GetUserByToken")]
      [Authorize]
      public async Task<ActionResult<UserDTO>> GetUserByToken()
      {
         
         // The id comes from the authenticated token rather than the request, so this action can
         // only return the caller's own profile.
         var id = httpRequestHelper.CurrentUserId;
         var result = await userService.GetUserDTO(id);
         return Ok(result);
      }

      [HttpPost("UploadProfilePicture")]
      [Authorize]
      public async Task<ActionResult> UploadImage(IFormFile image)
      {
         var userId = httpRequestHelper.CurrentUserId;
         await userService.UploadProfilePicture(image, userId);
         return Ok();
      }

      
      [HttpGet("GetAll")]
      [Authorize(Roles = nameof(UserType.Admin))]
      public async Task<ActionResult<List<UserDTO>>> GetAllUsers(UserType? type)
      {
         // GetAllUsers is synchronous, and a null type is passed on unchanged for the service to
         // interpret.
         var users = userService.GetAllUsers(type);
         return Ok(users); 
      }

      /// <summary>
      /// Needs no authentication. It builds a digest from the nonce, the current Unix time and the
      /// password, then returns the Base64 hash with the timestamp it used, so the caller can
      /// rebuild the same input.
      /// </summary>
      [HttpGet("GetPassowrd")]
      public async Task<passwordDTO> GetPassword(string nonce, string password)
      {
         // UtcNow converts implicitly to a zero offset, so ToUnixTimeSeconds gives whole seconds
         // since the Unix epoch as a decimal string.
         DateTimeOffset now = DateTime.UtcNow;
         var created = now.ToUnixTimeSeconds().ToString();
         // The order nonce, created, password is part of the result: with nonce "n1", created
         // "100" and password "pw", the hashed text is "n1100pw", and any other order gives a
         // different hash.
         var encrypt = nonce + created + password;
         SHA1 sha1Hash = SHA1.Create();
         var hash = sha1Hash.ComputeHash(Encoding.UTF8.GetBytes(encrypt));
         return new passwordDTO(){Password = Convert.ToBase64String(hash), created = created};
      }

      /// <summary>
      /// The email is a simple parameter, so ApiController binding reads it from the query string
      /// rather than the body.
      /// </summary>
      [HttpPost("RequestNewCode")]
      public async Task<ActionResult> GenerateNewCode(string userEmail)
      {
         await userService.RequestNewCode(userEmail);
         return Ok();
      }


      [HttpPost("ChangePassword")]
      public async Task<ActionResult<ResultSignInDTO>> ChanngePassword(RequestChangePasswordDTO request)
      {
         var result = await userService.ChangePassowrd(request);
         return Ok(result);
      }

      [HttpPost("ConfirmCode")]
      public async Task<ActionResult<ResultSignInDTO>> ConfirmCode([FromBody] ConfirmCodeDTO request)
      {
         var result = await userService.ConfirmCode(request);
         return Ok(result);
      }

      
      /// <summary>
      /// Create and sign-in share this route and differ only by verb, POST versus GET. Both are
      /// keyed by phone and need no authentication.
      /// </summary>
      [HttpPost("AnonymousUser")]
      public async Task<ActionResult> CreateAnonymousUser(string phone)
      {
         var result = await _anonymousUserService.Create(phone);
         return Ok(result);
      }

      
      [HttpGet("AnonymousUser")]
      public async Task<ActionResult> SignInAnonymousUser(string phone)
      {
         var result = await _anonymousUserService.SignIn(phone);
         return Ok(result);
      }

      [HttpGet("AnonymousUser/GetAll")]
      [Authorize(Roles = nameof(UserType.Admin))]
      public async Task<ActionResult<AnonymousUser>> GetAll()
      {
         var result = await _anonymousUserService.GetAll();
         return Ok(result);
      }
      [HttpPut]
      [Authorize]
      public async Task<ActionResult> UpdateUser(UpdateUserDTO request)
      {
         // The permission check uses the id inside the request body, so only an admin can send a
         // body naming another user.
         if (!httpRequestHelper.IsSelfOrAdmin(request.id))
         {
            return Forbid();
         }
         await userService.UpdateUser(request);
         return Ok();
      }

      [HttpPut("ChangeStatus")]
      [Authorize(Roles = nameof(UserType.Admin))]
      public async Task<ActionResult> ChangeStatus(string email ,userStatus status)
      {
         await userService.ChangeStatus(email , status);
         return Ok();
      }
      /// <summary>
      /// Bound to DELETE on the base route, but it calls BlockUser. The user id is read from the
      /// query string.
      /// </summary>
      [HttpDelete]
      [Authorize(Roles = nameof(UserType.Admin))]
      public async Task<ActionResult> Block(string userId)
      {
         await userService.BlockUser(userId);
         return Ok();
      }
   }
}
