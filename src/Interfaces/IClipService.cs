/*
 * CRUD contract for clips, plus name listing. Unlike Delete and GetById, UpdateRate identifies a
 * clip by both id and ClipCategory.
 */
using OnlineClinic.DTO.ClipDTOs;
using OnlineClinic.Entities;

namespace OnlineClinic.Interfaces;

public interface IClipService
{
    Task Create(CreateClipDTO clip);

    Task<List<ClipDTO>> GetAll();

    Task Delete(int id);

    Task Edit(ClipDTO clip);

    Task<ClipDTO> GetById(int id);

    Task<List<string>> GetClipNames();

    Task UpdateRate(int id,ClipCategory category, double rate);
}
