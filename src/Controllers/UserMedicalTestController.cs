/*
 * Accepts user test submissions in two ways: an authenticated call that records the test for the
 * caller's own id, and an open call that leaves identifying the user to CreateUserTestByEmail.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore.ValueGeneration.Internal;
using OnlineClinic.DTO.MedicalTestDTOs;
using OnlineClinic.DTO.UserMedicalTestDTOs;
using OnlineClinic.Helpers;
using OnlineClinic.Interfaces;
using OnlineClinic.Services;

namespace OnlineClinic.Controllers;

[Route("api/[controller]")]
[ApiController]
public class UserMedicalTestController : Controller
{
    private readonly IUserTestService _UserTestService;
    private readonly HttpRequestHelper _httpRequestHelper;
    public UserMedicalTestController(IUserTestService UserTestService, HttpRequestHelper httpRequestHelper)
    {
        _UserTestService = UserTestService;
        _httpRequestHelper = httpRequestHelper;
    }


    [HttpPost]
    [Authorize]
    public async Task<ActionResult> CreateUserTestByUser(CreateUserTestDTO request)
    {
        var userId = _httpRequestHelper.CurrentUserId;
        await _UserTestService.CreateUserTest(request,  userId);
        return Ok();
    }

    /// <summary>
    /// Has no Authorize attribute, so anonymous callers can submit. The same CreateUserTestDTO is
    /// passed without a separate user id.
    /// </summary>
    [HttpPost("CreateUserTestByEmail")]
    public async Task<ActionResult> CreateUserTestByEmail(CreateUserTestDTO request)
    {
        await _UserTestService.CreateUserTestByEmail(request);
        return Ok();
    }
    
}
