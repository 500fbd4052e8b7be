/*
 * Exposes the session-booking HTTP API. Each action reads the signed-in caller's id from
 * HttpRequestHelper, passes it with the request data to IBookSessionService, and wraps the outcome
 * in an action result. Actions that touch one existing session first load it through
 * GetSessionById. They then check the caller against that session's patient and doctor ids through
 * IsSelfOrAdmin before reading or changing anything. Every action needs an authenticated caller
 * except GetDate.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using OnlineClinic.DTO.bookSessionDTOs;
using OnlineClinic.Entities;
using OnlineClinic.Helpers;
using OnlineClinic.Interfaces;

namespace OnlineClinic.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class BookSessionController : Controller
    {
        private readonly IBookSessionService _bookService;
        private readonly HttpRequestHelper httpRequestHelper;

        public BookSessionController(IBookSessionService bookService, HttpRequestHelper HttpRequestHelper)
        {
            _bookService = bookService;

            httpRequestHelper = HttpRequestHelper;
        }

        [HttpPost]
        public async Task<ActionResult> CreateBookSession(CreateBookSessionDTO request)
        {
            // The patient is the caller, not a field of the request, so a booking is always filed
            // under the caller's own id.
            string patientId = httpRequestHelper.CurrentUserId;

            await _bookService.Create(request, patientId);

            return Ok();
        }


        [HttpGet]
        public async Task<ActionResult<BookSessionDTO>> GetBookSessionById(int bookSessionId)
        {
            BookSessionDTO result = await _bookService.GetSessionById(bookSessionId);
            // The allowed ids are the session's patient and doctor; a caller who fails
            // IsSelfOrAdmin gets a forbidden result and no session data.
            if (!httpRequestHelper.IsSelfOrAdmin(result.patientId, result.doctorId))
            {
                return Forbid();
            }
            return Ok(result);
        }

        [HttpPost("DoctorStartSession")]
        public async Task<ActionResult<ResultUserNameDTO>> DoctorStartSession(RequestJoinSessionDTO request)
        {
            // The caller's id is handed to the service as the doctor, and this action does no
            // participant check of its own, so matching the session to the doctor is left to the
            // service.
            string doctorId = httpRequestHelper.CurrentUserId;

            ResultUserNameDTO result = await _bookService.DoctorStartSession(request.bookSessionId, doctorId);


            return Ok(result);
        }

        [HttpPost("PatientJoinSession")]
        public async Task<ActionResult<ResultUserNameDTO>> PatientJoinSession(RequestJoinSessionDTO request)
        {
            // Same flow as DoctorStartSession, with the caller passed as the patient.
            string patientId = httpRequestHelper.CurrentUserId;

            ResultUserNameDTO result = await _bookService.PatientJoinSession(request.bookSessionId, patientId);


            return Ok(result);
        }

        [HttpGet("GetAllBookSessionByDoctor")]
        public async Task<ActionResult<List<BookSessionDTO>>> GetBookSessionByDoctorId(BookStatus? status)
        {

            // The list is scoped by the caller's own id, so no ownership check is needed; status
            // is forwarded as given, null included.
            string doctorId = httpRequestHelper.CurrentUserId;
            List<BookSessionDTO> result = await _bookService.GetBookSessionByDoctorId(doctorId, status);
            return Ok(result);
        }

        [HttpGet("GetAllBookSessionByPatient")]
        public async Task<ActionResult<List<BookSessionDTO>>> GetBookSessionByPatientId(BookStatus? status)
        {

            string patientId = httpRequestHelper.CurrentUserId;
            List<BookSessionDTO> result = await _bookService.GetBookSessionByPatientId(patientId, status);
            return Ok(result);
        }

        [HttpGet("GetallBookSessions")]
        [Authorize(Roles = nameof(UserType.Admin))]
        public async Task<ActionResult<List<BookSessionDTO>>> GetBooksession(BookStatus? status)
        {

            // Unscoped listing, reachable only with the Admin role named above.
            List<BookSessionDTO> result = await _bookService.GetAllBookSession(status);
            return Ok(result);
        }

        [HttpPut]
        public async Task<ActionResult> changeStatus(BookChangeStatusDTO request)
        {
            // The session is loaded before the change so its participants can be checked; the
            // status changes only after that check passes.
            BookSessionDTO session = await _bookService.GetSessionById(request.id);
            if (!httpRequestHelper.IsSelfOrAdmin(session.patientId, session.doctorId))
            {
                return Forbid();
            }

            await _bookService.ChangeBookStatus(request.id, request.newStatus);
            return Ok();
        }

        [HttpPut("AddSessionReport")]
        public async Task<ActionResult> AddSessionReport(CreateReportDTO request)
        {
            BookSessionDTO session = await _bookService.GetSessionById(request.sessionId);
            // Only the session's doctor id is offered here, unlike the read actions, so the
            // session's patient fails this check.
            if (!httpRequestHelper.IsSelfOrAdmin(session.doctorId))
            {
                return Forbid();
            }

            await _bookService.DoctorCreateReport(request);
            return Ok();
        }

        [HttpGet("GetPatientReports")]
        public async Task<ActionResult<ResultUserReportsDTO>> GetPatientReports(string? patientId)
        {
            // the patient, the doctors the patient booked, or an admin
            var doctorIds = (await _bookService.GetBookSessionByPatientId(patientId, null)).Select(b => b.doctorId);
            // The allowed ids are every doctor from the patient's sessions plus the patient; a
            // doctor repeated across several bookings does not change the outcome.
            if (!httpRequestHelper.IsSelfOrAdmin(doctorIds.Append(patientId).ToArray()))
            {
                return Forbid();
            }

            ResultUserReportsDTO result = await _bookService.GetPatientReportByPatientId(patientId);
            return Ok(result);
        }

        [HttpGet("GetReportBySessionId")]
        public async Task<ActionResult<PatientSessionReportDTO>> GetReport(int sessionId)
        {
            // Same participant check as GetBookSessionById, done before the report is fetched.
            BookSessionDTO session = await _bookService.GetSessionById(sessionId);
            if (!httpRequestHelper.IsSelfOrAdmin(session.patientId, session.doctorId))
            {
                return Forbid();
            }

            PatientSessionReportDTO result = await _bookService.GetReportBySessionId(sessionId);
            return Ok(result);
        }

        
        /// <summary>
        /// The one action open without sign-in; it returns the server's current time in UTC.
        /// </summary>
        [AllowAnonymous]
        [HttpGet("GetDate")]
        public async Task<ActionResult<DateTime>> GetDate()
        {
            return Ok(DateTime.UtcNow);
        }
    }
}
