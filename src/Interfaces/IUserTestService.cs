/*
 * Records a user test either with an explicit user id or from the DTO alone, and lists a user's
 * results.
 */
using OnlineClinic.DTO.MedicalTestDTOs;
using OnlineClinic.DTO.UserMedicalTestDTOs;

namespace OnlineClinic.Interfaces;

public interface IUserTestService
{
    Task CreateUserTestByEmail(CreateUserTestDTO createDTO);
    Task CreateUserTest(CreateUserTestDTO createDTO, string userId);
    Task<List<UserMedicalTestResultDTO>> GetUserTestResults(string userId);
}
