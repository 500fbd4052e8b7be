/*
 * Single-method contract that records a clip rating from a CreateRateDTO.
 */
using OnlineClinic.DTO.RateDTOs;

namespace OnlineClinic.Interfaces;

public interface IClipRateService
{
    Task Create(CreateRateDTO rateDTO);
}
