/*
 * Stores clips by writing their cover image and audio file under the web root and saving the
 * entity through the generic repository, with the relative file paths kept on the entity. Create
 * and Edit write the files first and only then insert or update, so the stored paths point at
 * files already on disk. Delete only sets IsDeleted, and the list queries skip those rows, while
 * GetById returns any row.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Hosting;
using OnlineClinic.DTO.ClipDTOs;
using OnlineClinic.Entities;
using OnlineClinic.Interfaces;

namespace OnlineClinic.Services
{
	public class ClipService : IClipService
	{
		private readonly IGenericRepository<Clip> _Repo;
		private readonly IHostEnvironment hostEnvironment;
		private readonly IWebHostEnvironment _HostingEnvironment;
		private readonly ILogger<ClipService> _Logger;
		private readonly string UploadFileURL = "files.example/uploads/";

		public ClipService(IGenericRepository<Clip> repo, IHostEnvironment hostEnvironment, IWebHostEnvironment webHostEnvironment, ILogger<ClipService> logger)
		{
			_Repo = repo;
			this.hostEnvironment = hostEnvironment;
			_HostingEnvironment = webHostEnvironment;
			_Logger = logger;
		}

		public async Task Create(CreateClipDTO clip)
		{
			var entity = clip.GetEntity();
			// Audio is written before the cover, so if the cover write throws, nothing is inserted
			// but the audio file already written stays on disk.
			entity.AudioURL = await saveAudio(clip.audioFile);
			entity.CoverURL = await SaveByteArrayAsImage(clip.Title, clip.CoverURL);
			_Repo.Insert(entity);
			_Repo.Save();
			_Logger.LogInformation("New Clip Added {@Title} {@Timestamp}", clip.Title, DateTime.UtcNow);
		}

		private async Task<string> SaveByteArrayAsImage(string title, string base64String)
		{
			// Paths are relative to the web root and stamped to the minute, e.g. title Sleep gives
			// images/clip/dd-MM-yyyy-HH-mm-Sleep.png with the current time filled in;
			// Path.GetFileName drops any directory part of the title.
			string filePath = Path.Combine("images", "clip", DateTime.Now.ToString("dd-MM-yyyy-HH-mm")) + $"-{Path.GetFileName(title)}.png";
			string fullPath = Path.Combine(_HostingEnvironment.WebRootPath, filePath);
			// Keeps only the text after the last comma, so a data URL prefix such as
			// data:image/png;base64, is dropped; with no comma LastIndexOf gives -1, the start
			// index becomes 0 and the whole string is decoded.
			var base64 = base64String.Substring(base64String.LastIndexOf(',') + 1);
			var imgBytes = Convert.FromBase64String(base64);
			// FileMode.Create replaces an existing file, so two clips with the same title saved in
			// the same minute share one image path.
			using (var imageFile = new FileStream(fullPath, FileMode.Create))
			{
				imageFile.Write(imgBytes, 0, imgBytes.Length);
				imageFile.Flush();
			}

			return filePath;
		}
		private async Task<string> saveAudio(IFormFile file)
		{
			string filePath = Path.Combine("uploads", "audios", DateTime.Now.ToString("dd-MM-yyyy-HH-mm")) + $"-{Path.GetFileName(file.FileName)}";
			string fullPath = Path.Combine(_HostingEnvironment.WebRootPath, filePath);
			using (FileStream fileStream = new FileStream(fullPath, FileMode.Create))
			{
				await file.CopyToAsync(fileStream);

			}
			return filePath;
		}

		public async Task<ClipDTO> GetById(int id)
		{
			var entity = _Repo.GetById(id);
			return ClipDTO.GetDTO(entity);
		}

		public async Task Edit(ClipDTO clip)
		{
			var entity = clip.GetEntity();
			// The cover is decoded and written again on every edit, while the audio path coming
			// from GetEntity is kept unless a new audio file is uploaded.
			entity.CoverURL = await SaveByteArrayAsImage(clip.Title, clip.CoverURL);
			if (clip.audioFile != null)
			{
				entity.AudioURL = await saveAudio(clip.audioFile);
			}
			entity.UpdateDate = DateTime.Now;
			_Repo.Update(entity);
			_Repo.Save();
			_Logger.LogInformation("Clip Updated {@ClipId }{@Title} {@Timestamp}", entity.Id, entity.Title, DateTime.UtcNow);

		}

		public async Task<List<ClipDTO>> GetAll()
		{
			return _Repo.GetAll(c => c.IsDeleted == false).Value.Select(c => ClipDTO.GetDTO(c)).ToList();
		}


		public async Task Delete(int id)
		{
			var entity = _Repo.GetById(id);
			entity.IsDeleted = true;
			update(entity);
		}
		private void update(Clip entity)
		{
			_Repo.Update(entity);
			_Repo.Save();
		}

		public async Task<List<string>> GetClipNames()
		{
			return _Repo.GetAll(c => c.IsDeleted == false).Value.Select(c => c.Title).ToList();
		}

		public async Task UpdateRate(int id, ClipCategory category, double rate)
		{
			var entity = _Repo.GetById(id);
			// A category other than these three changes no rate, but the entity is still saved and
			// the update logged.
			switch (category)
			{
				case ClipCategory.audio:
					entity.AudioRate = rate;
					break;
				case ClipCategory.video:
					entity.VideoRate = rate;
					break;
				case ClipCategory.text:
					entity.TextRate = rate;
					break;
			}
			_Repo.Update(entity);
			_Repo.Save();
			_Logger.LogInformation("Clip Rate Updated {@ClipId }{@ClipType} {@Rate}  {@Timestamp}", entity.Id, category.ToString(), rate, DateTime.UtcNow);
		}
	}
}
