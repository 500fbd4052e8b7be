/*
 * Doctor search filters: rate bounds default to 0 and 5, and the other criteria are nullable.
 */
using OnlineClinic.Entities;

namespace OnlineClinic.DTO.UserDTOs
{
    public class RequestfilterDoctorsDTO
    {
        public int rateFrom { get; set; } = 0;
        public int rateTo { get; set; } = 5;
        public GenderType? gender { get; set; }
        public Specialty? specialty { get; set; }
        public int? yearsOfExpreinceMoreThan { get; set; }
    }
}
