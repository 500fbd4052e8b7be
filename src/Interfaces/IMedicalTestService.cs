/*
 * Medical test contract. GetAll, GetById, RemoveRange and TestValidation are synchronous, while
 * create, update, delete and GetResult return tasks.
 */
using OnlineClinic.DTO.MedicalTestDTOs;

namespace OnlineClinic.Interfaces;

public interface IMedicalTestService
{
    Task CreateTest(CreateTestDTO testDTO);

    List<MedicalTestDTO> GetAll();

    MedicalTestDTO GetById(Guid id);

    Task Update(MedicalTestDTO testDTO);
    Task<TestResultDTO> GetResult(int score, Guid testId);

    void RemoveRange(int rangeId);

    Task DeleteTest(Guid testId);

    void TestValidation(Guid testId);
}
