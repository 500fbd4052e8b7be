/*
 * Application user that extends ASP.NET Core Identity's IdentityUser with profile data. userType
 * tells account types apart, and the Doctor fields hold doctor profile data. confirmCode stores a
 * confirmation code on the account.
 */
using Microsoft.AspNetCore.Identity;

namespace OnlineClinic.Entities
{
    public partial class User : IdentityUser
    {
        public DateTime? BirthDay { get; set; }
        public GenderType Gender { get; set; }
        public UserType userType { get; set; }
        public DateTime CreatedDate { get; set; }
        public userStatus Status { get; set; }
        public string Language { get; set; }
        public string ProfilePicture { get; set; }
        public string Country { get; set; }
        public string confirmCode { get; set; }
        public string Job { get; set; }
        public string Education { get; set; }
        public string MaritalStatus { get; set; }
        public DateTime? DoctorStartExperience { get; set; }
        public string? DoctorExperiences { get; set; }
        public string? DoctorCertificates { get; set; }
        public Specialty? DoctorSpecialty { get; set; }
        /// <summary>
        /// Defaults to 0; DoctorDTO copies it as is.
        /// </summary>
        public double? DoctorRate { get; set; } = 0;
    }
}
