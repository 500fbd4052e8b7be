/*
 * Manages doctor availability slots under api/DoctorSchedule. For creation, repeatable requests
 * are converted with GetWeekScheduleDTO and go to the week schedule service, while one-off
 * requests go to the doctor schedule service; both run for the id in the caller's token.
 * Cancelling and generating slots require sign-in. Both schedule reads are public.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using OnlineClinic.DMAL;
using OnlineClinic.DTO.ScheduleDTO;
using OnlineClinic.Entities;
using OnlineClinic.Helpers;
using OnlineClinic.Interfaces;
using OnlineClinic.Services;
using System.Security.Claims;

namespace OnlineClinic.Controllers
{

    [Route("api/[controller]")]
    [ApiController]
    public class DoctorScheduleController : Controller
    {
        private readonly IDoctorScheduleService _service;
        private readonly IWeekScheduleService _weekScheduleService;
        private readonly HttpRequestHelper httpRequestHelper;


        public DoctorScheduleController(IDoctorScheduleService service, HttpRequestHelper HttpRequestHelper, IWeekScheduleService weekScheduleService)
        {
            _service = service;
            httpRequestHelper = HttpRequestHelper;
            _weekScheduleService = weekScheduleService;
        }

        [HttpPost("CreateSchedule")]
        [Authorize]
        public async Task<ActionResult> Create(CreateDoctorScheduleDTO request)
        {
            string doctorId = httpRequestHelper.CurrentUserId;
            // The isRepeatable flag decides which of the two services stores the request.
            if (request.isRepeatable)
            {
                await _weekScheduleService.Create(request.GetWeekScheduleDTO(), doctorId);
            }
            else
            {
                await _service.Create(request, doctorId);
            }
       
            return Ok();
        }

        [HttpDelete]
        [Authorize]
        public async Task<ActionResult> CancelSchedule(int doctorScheduleId)
        {
            string doctorId = httpRequestHelper.CurrentUserId;
            // Passes the caller's id with the slot id, so the service receives both the slot and
            // the signed-in doctor.
            _service.CancelSchedule(doctorScheduleId,doctorId);
            return Ok();
        }

        /// <summary>
        /// Mapped to POST on the base route. It checks request.doctorId with IsSelfOrAdmin, then
        /// hands the doctor id and untilDay to the service unchanged.
        /// </summary>
        [HttpPost]
        [Authorize]
        public async Task<ActionResult> GenerateScheduling(RequestGenerateDTO request)
        {
            if (!httpRequestHelper.IsSelfOrAdmin(request.doctorId))
            {
                return Forbid();
            }
            _service.GenerateScheduling(request.doctorId, request.untilDay);
            return Ok();
        }

        /// <summary>
        /// Public read of every slot for one doctor, using the GetDoctorSchedule overload that
        /// takes a string.
        /// </summary>
        [HttpGet("GetDoctorScheduleBydoctorId")]
        public async Task<ActionResult<List<DoctorScheduleDTO>>> GetDoctorScheduleBydoctorId(string doctorId)
        {
            var result = await _service.GetDoctorSchedule(doctorId);
            return Ok(result);
        }

        /// <summary>
        /// Uses POST so the day-filter DTO arrives in the body, and it goes to the
        /// GetDoctorSchedule overload that takes a request DTO.
        /// </summary>
        [HttpPost("GetDoctorScheduleByDay")]
        public async Task<ActionResult<List<DoctorScheduleDTO>>> GetDoctorScheduleByDay(RequestDoctorScheduleDTO request)
        {
            var result = await _service.GetDoctorSchedule(request);
            return Ok(result);
        }
    }
}
