/*
 * Applies a doctor profile edit to an existing User. UpdateEntity changes the given instance in
 * place and returns that same instance. Every mapped field is overwritten, nulls included.
 */
using OnlineClinic.Entities;

namespace OnlineClinic.DTO.UserDTOs
{
    public class UpdateDoctorDTO
    {
        /// <summary>
        /// Not read by UpdateEntity.
        /// </summary>
        public string id { get; set; }
        public string name { get; set; }
        public DateTime? birthDay { get; set; }
        public GenderType gender { get; set; }
        public string language { get; set; }
        public string country { get; set; }
        public string phoneNumber { get; set; }
        public DateTime? doctorStartExperience { get; set; }
        public string doctorExperiences { get; set; }
        public string doctorCertificates { get; set; }
        public Specialty? doctorSpecialty { get; set; }
        public string maritalStatus { get; set; }

        /// <summary>
        /// The id is not checked here, so matching this request to the right entity is up to the
        /// caller. A null birthDay, doctorSpecialty or text field in the request clears the stored
        /// value.
        /// </summary>
        public User UpdateEntity(User entity)
        {
            entity.UserName = name;
            entity.BirthDay = birthDay;
            entity.Gender = gender;
            entity.Language = language;
            entity.Country = country;
            entity.DoctorCertificates = doctorCertificates;
            entity.DoctorSpecialty = doctorSpecialty;
            entity.DoctorExperiences = doctorExperiences;
            entity.PhoneNumber = phoneNumber;
            entity.MaritalStatus = maritalStatus;
            entity.DoctorStartExperience = doctorStartExperience;
            return entity;
        }
    }
}
