/*
 * Manages medical tests and their score ranges through two generic repositories, one for tests and
 * one for ranges. Creating a test saves it first and then inserts its ranges under its Id.
 * Updating soft-deletes the current live ranges, saves the test, then inserts the DTO's ranges.
 * Deletion is soft: IsDeleted is set, and the reads filter those rows out. TestValidation guards
 * reads, updates and deletes by requiring the test to exist and not be flagged deleted.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Hosting;
using OnlineClinic.DTO.MedicalTestDTOs;
using OnlineClinic.Entities.MedicalTest;
using OnlineClinic.Interfaces;
using System.ComponentModel.DataAnnotations;

namespace OnlineClinic.Services
{
	public class MedicalTestService : IMedicalTestService
	{
		private readonly IGenericRepository<MedicalTest> _Repo;
		private readonly IGenericRepository<TestRange> _RepoRange;
		private readonly IHostEnvironment hostEnvironment;

		public MedicalTestService(IGenericRepository<MedicalTest> repo, IGenericRepository<TestRange> repoRange)
		{
			_Repo = repo;
			_RepoRange = repoRange;
		}

		public async Task CreateTest(CreateTestDTO testDTO)
		{
			MedicalTest entity = testDTO.GetEntity();
			// Insert and Save run before the ranges are built, so each range takes the test's Id
			// as it stands after saving.
			MedicalTest test = Add(entity);
			AddTestRanges(test.Id, testDTO.testRanges);
		}

		private MedicalTest Add(MedicalTest entity)
		{
			_Repo.Insert(entity);
			_Repo.Save();
			return entity;
		}
		private void AddTestRanges(Guid testId, List<TestRangeDTO> rangesDTO)
		{
			// Each range DTO is converted with testId as its owning test; a null list makes Select
			// throw before anything is inserted.
			List<TestRange> entities = rangesDTO.Select(r => r.GetEntity(testId)).ToList();
			_RepoRange.InsertRange(entities);
			_RepoRange.Save();
		}

		public List<MedicalTestDTO> GetAll() => _Repo.GetAll(t => t.IsDeleted == false).Value.Select(t => new MedicalTestDTO().GetDTO(t)).ToList();

		public MedicalTestDTO GetById(Guid id)
		{
			TestValidation(id);
			MedicalTest entity = _Repo.GetById(id);
			MedicalTestDTO testDTO = new MedicalTestDTO().GetDTO(entity);
			List<TestRange> ranges = _RepoRange.GetAll(r => r.MedicalTestId == id && r.IsDeleted == false).Value.ToList();
			testDTO.testRanges = ranges.Select(r => new TestRangeDTO().GetDTO(r)).ToList();
			return testDTO;
		}

		public async Task DeleteTest(Guid testId)
		{
			TestValidation(testId);
			var entity = _Repo.GetById(testId);
			entity.IsDeleted = true;
			entity.UpdateDate = DateTime.Now;
			_Repo.Update(entity);
			_Repo.Save();
		}

		public async Task<TestResultDTO> GetResult(int score, Guid testId)
		{
			// Bounds are inclusive on both ends. For example, with ranges 0–10 and 11–20, a score
			// of 10 matches the first range. If ranges overlap, the one returned is whichever the
			// query yields first.
			var range = _RepoRange.GetAll(r => r.MedicalTestId == testId && r.IsDeleted == false && r.From <= score && r.To >= score).Value.FirstOrDefault();
			if (range is null)
			{
				throw new Exception("Result not found");
			}
			return TestResultDTO.GetDTO(range);

		}

		public async Task Update(MedicalTestDTO testDTO)
		{
			MedicalTest entity = testDTO.GetEntity();
			TestValidation(entity.Id);
			// The old ranges are soft-deleted before the new set is inserted, so afterwards only
			// the DTO's ranges are live for this test.
			RemoveTestRanges(entity.Id);
			_Repo.Update(entity);
			_Repo.Save();
			AddTestRanges(entity.Id, testDTO.testRanges);

		}

		public void TestValidation(Guid testId)
		{
			// AsNoTracking reads the test without tracking it, so the check leaves no tracked copy
			// behind when Update later attaches the entity built from the DTO.
			MedicalTest test = _Repo.GetAll(t => t.Id == testId).Value.AsNoTracking().FirstOrDefault();
			if (test is null)
			{
				throw new ValidationException("Test not found");
			}
			if (test.IsDeleted)
			{
				throw new ValidationException("Test have been removed");
			}


		}
		private void RemoveTestRanges(Guid testId)
		{
			List<TestRange> ranges = _RepoRange.GetAll(range => range.MedicalTestId == testId && range.IsDeleted == false).Value.ToList();
			foreach (var r in ranges)
			{
				RemoveRange(r);
			}
		}
		/// <summary>
		/// Each range is flagged and saved on its own, so removing n ranges costs n saves.
		/// </summary>
		private void RemoveRange(TestRange range)
		{
			range.IsDeleted = true;
			_RepoRange.Update(range);
			_RepoRange.Save();
		}
		/// <summary>
		/// Unlike the other paths, this public overload loads the range by its integer id and does
		/// not check the owning test.
		/// </summary>
		public void RemoveRange(int rangeId)
		{
			TestRange range = _RepoRange.GetById(rangeId);
			RemoveRange(range);

		}
	}
}
