/*
 * Serves doctor profile data and doctor-side actions under api/Doctor. Reads take the doctor's
 * entity from the user service, map it into a DoctorDTO, and then add week schedules and
 * booked-session counts from the schedule and booking services. Actions that change or expose a
 * particular doctor's data require sign-in. Most of them check the target id with IsSelfOrAdmin,
 * and the rest take the id from the caller's token. Filtering, uploading and rating are passed
 * straight to the services.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using OnlineClinic.DMAL;
using OnlineClinic.DTO.UserDTOs;
using OnlineClinic.DTO.ScheduleDTO;
using OnlineClinic.Entities;
using OnlineClinic.Helpers;
using OnlineClinic.Interfaces;
using OnlineClinic.Services;
using System.Security.Claims;
using OnlineClinic.DTO.bookSessionDTOs;

namespace OnlineClinic.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class DoctorController : Controller
    {
        private readonly IWeekScheduleService _ScheduleService;
        private readonly IUserService _UserService;
        private readonly IBookSessionService _bookService;
        private readonly IDoctorRateService _RateService;

        /// <summary>
        /// Gives authorized actions the signed-in user's id (CurrentUserId) and the IsSelfOrAdmin
        /// check against a target doctor id.
        /// </summary>
        private readonly HttpRequestHelper httpRequestHelper;

        public DoctorController(IWeekScheduleService weekScheduleService, IUserService userService, IBookSessionService bookService, IDoctorRateService rateService, HttpRequestHelper HttpRequestHelper)
        {
            _ScheduleService = weekScheduleService;
            _UserService = userService;
            _bookService = bookService;
            _RateService = rateService;

            httpRequestHelper = HttpRequestHelper;
        }

        /// <summary>
        /// Takes doctorId from the query string and needs no sign-in. Unlike GetDoctorBytoken, it
        /// leaves bookSessions unset and returns only the counts and week schedules.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult<DoctorDTO>> GetDoctor(string doctorId)
        {
            var doctor =  _UserService.GetEntity(doctorId);
            var result = new DoctorDTO().GetDTO(doctor);

            var schedules = await _ScheduleService.DoctorSchedules(doctorId);
            var bookSessions = await _bookService.GetBookSessionByDoctorId(doctorId);
            // Sessions with any status other than End or Active are left out of both counts. For
            // statuses End, End, Active, Cancelled… the result is closed 2 and booked 1.
            result.countClosedSession = bookSessions.Where(s => s.Status == Entities.BookStatus.End).Count();
            result.countBookedSession = bookSessions.Where(s => s.Status == Entities.BookStatus.Active).Count();
            result.weekSchedules = schedules;
            return Ok(result);
        }

        /// <summary>
        /// Takes the doctor id from the caller's token, so it returns the signed-in user's own
        /// profile. It also includes the full bookSessions list next to the counts.
        /// </summary>
        [HttpGet("GetDoctorByToken")]
        [Authorize]
        public async Task<ActionResult<DoctorDTO>> GetDoctorBytoken()
        {
            string doctorId = httpRequestHelper.CurrentUserId;
            var doctor = _UserService.GetEntity(doctorId);
            var result = new DoctorDTO().GetDTO(doctor);

            var schedules = await _ScheduleService.DoctorSchedules(doctorId);
            var bookSessions = await _bookService.GetBookSessionByDoctorId(doctorId);
            result.bookSessions = bookSessions;
            result.countClosedSession = bookSessions.Where(s => s.Status == Entities.BookStatus.End).Count();
            result.countBookedSession = bookSessions.Where(s => s.Status == Entities.BookStatus.Active).Count();
            result.weekSchedules = schedules;
            return Ok(result);
        }


        /// <summary>
        /// Maps each doctor with GetDTO only, so schedules and session counts stay as GetDTO leaves
        /// them.
        /// </summary>
        [HttpGet("GetAllDoctor")]
        public async Task<ActionResult<List<DoctorDTO>>> GetAllDoctor()
        {
            var doctors =  _UserService.GetDoctors();

            var result =  doctors.Select(d => new DoctorDTO().GetDTO(d)).ToList();

            return Ok(result);
        }

        /// <summary>
        /// Uses POST so the filter criteria arrive in the request body. All matching happens in the
        /// user service.
        /// </summary>
        [HttpPost("FilterDoctors")]
        public async Task<ActionResult<List<DoctorDTO>>> FilterDoctors(RequestfilterDoctorsDTO request)
        {
            var result = await _UserService.FilterDoctors(request);
            return Ok(result);
        }

        /// <summary>
        /// If the caller is neither the doctor nor an admin, Forbid returns 403 and the image is
        /// never passed to the service.
        /// </summary>
        [HttpPost("UploadProfilePicture")]
        [Authorize]
        public async Task<ActionResult> UploadProfilePicture(IFormFile image, string doctorId)
        {
            if (!httpRequestHelper.IsSelfOrAdmin(doctorId))
            {
                return Forbid();
            }
            await _UserService.UploadProfilePicture(image, doctorId);
            return Ok();
        }

        /// <summary>
        /// Status is optional, and a null status is handed to the service unchanged.
        /// </summary>
        [HttpGet("GetBookSessions")]
        [Authorize]
        public async Task<ActionResult<List<BookSessionDTO>>> GetBookSession(string doctorId, BookStatus? status = null)
        {
            if (!httpRequestHelper.IsSelfOrAdmin(doctorId))
            {
                return Forbid();
            }
            var result = await _bookService.GetBookSessionByDoctorId(doctorId, status);
            return Ok(result);
        } 

        /// <summary>
        /// Authorization is checked against the id inside the body DTO, so that id decides which
        /// doctor may be updated.
        /// </summary>
        [HttpPut]
        [Authorize]
        public async Task<ActionResult> UpdateDoctor(UpdateDoctorDTO doctorDTO)
        {
            if (!httpRequestHelper.IsSelfOrAdmin(doctorDTO.id))
            {
                return Forbid();
            }
            await _UserService.UpdateDoctor(doctorDTO);
            return Ok();
        }


        /// <summary>
        /// The rater's id comes from the token, not from the request body, so the rating is
        /// recorded for the signed-in caller.
        /// </summary>
        [HttpPost("RateDoctor")]
        [Authorize]

        public async Task<ActionResult> RateDoctor (CreateDoctorRateDTO request)
        {
            string userId = httpRequestHelper.CurrentUserId;
            await _RateService.Create(request,userId);
            return Ok();
        }
    }
}
