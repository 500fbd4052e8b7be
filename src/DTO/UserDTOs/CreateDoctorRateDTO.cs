/*
 * Turns a posted doctor id and rate into a DoctorRate entity stamped with the current UTC time;
 * the entity's UserId is left unset.
 */
using OnlineClinic.Entities;

namespace OnlineClinic.DTO.UserDTOs
{
    public class CreateDoctorRateDTO
    {
        public string doctorId { get; set; }
        public int rate { get; set; }
        
        public DoctorRate GetEntity()
        {
            return new DoctorRate
            {
                DoctorId = doctorId,
                Rate = rate,
                CreatedDate = DateTime.UtcNow,
            };
        }
    }
}
