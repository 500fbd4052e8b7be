/*
 * Lets a signed-in caller manage weekly schedule entries through IWeekScheduleService. The
 * class-level Authorize covers every action except GetDoctorSchedule, which AllowAnonymous opens.
 * Every action that writes, deletes or reads by day takes the doctor id from the caller's token
 * and never from the request, so a caller only reaches their own schedule.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using OnlineClinic.DTO.ScheduleDTO;
using OnlineClinic.Helpers;
using OnlineClinic.Interfaces;
using OnlineClinic.Services;

namespace OnlineClinic.Controllers;

[Route("api/[controller]")]
[ApiController]
[Authorize]
public class WeekScheduleController : Controller
{
     private readonly IWeekScheduleService _service;
    private readonly HttpRequestHelper httpRequestHelper;
     public WeekScheduleController(IWeekScheduleService service, HttpRequestHelper HttpRequestHelper) 
     {
        _service = service;
        httpRequestHelper = HttpRequestHelper;
     }
     
     [HttpPost]
     public async Task<ActionResult> Create(CreateWeekScheduleDTO request)
     {
        var doctorId = httpRequestHelper.CurrentUserId;
        await _service.Create(request, doctorId);
        return Ok();
     }


     /// <summary>
     /// Has the same body as Create, so POST on the base route and POST on CreateSchedule are two
     /// routes to one operation.
     /// </summary>
     [HttpPost("CreateSchedule")]
     public async Task<ActionResult> CreateWeekSchedule(CreateWeekScheduleDTO request)
     {
        var doctorId = httpRequestHelper.CurrentUserId;
        await _service.Create(request, doctorId);
        return Ok();
     }
     

     /// <summary>
     /// The doctor id is part of the path, so anyone can read any doctor's schedule.
     /// </summary>
     [HttpGet("GetDoctorSchedule/{doctorId}")]
     [AllowAnonymous]
     public async Task<ActionResult<List<ScheduleDTO>>> GetDoctorSchedule(string doctorId)
     {
       var result = await _service.DoctorSchedules(doctorId);
       return Ok(result);
     }


     /// <summary>
     /// dayNumber comes from the query string and is not range-checked here.
     /// </summary>
     [HttpGet("GetDoctorScheduleByDay")]
     public async Task<ActionResult<List<ScheduleDTO>>> GetDoctorScheduleByDay(int dayNumber)
     {
       var doctorId = httpRequestHelper.CurrentUserId;
       var result = await _service.DoctorSchedulesByDay(doctorId , dayNumber);
       return Ok(result);
     }
     

     /// <summary>
     /// The entry id comes from the query string, and the caller's id is passed with it to the
     /// service.
     /// </summary>
     [HttpDelete]
     public async Task<ActionResult> DeleteTask(int id)
     {
       var doctorId = httpRequestHelper.CurrentUserId;
       await _service.DeleteDoctorSchedule(id, doctorId);
       return Ok();
     }

      [HttpDelete("DeleteAllDoctorSchedule")]
     public async Task<ActionResult> DeleteAllDoctorSchedule()
     {
       var doctorId = httpRequestHelper.CurrentUserId;
       await _service.DeleteAllDoctorSchedule(doctorId);
       return Ok();
     }

     
}
