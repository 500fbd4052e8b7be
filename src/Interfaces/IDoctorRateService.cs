/*
 * Records a doctor rating, taking a user id alongside the DTO.
 */
using OnlineClinic.DTO.RateDTOs;
using OnlineClinic.DTO.UserDTOs;

namespace OnlineClinic.Interfaces;


public interface IDoctorRateService
{
    Task Create(CreateDoctorRateDTO rateDTO, string userId);
}
