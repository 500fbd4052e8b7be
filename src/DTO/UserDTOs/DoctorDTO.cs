/*
 * Read model for a doctor profile, filled from a User by GetDTO. GetDTO copies the identity and
 * profile fields but leaves the session counts, booked sessions and week schedules null. Callers
 * must fill those members themselves after mapping.
 */
using OnlineClinic.DTO.bookSessionDTOs;
using OnlineClinic.Entities;

namespace OnlineClinic.DTO.UserDTOs
{
    public class DoctorDTO
    {
        public string doctorId { get; set; }
        public string name { get; set; }
        public DateTime? doctorStartExperience { get; set; }
        public DateTime? birthDay { get; set; }
        public GenderType gender { get; set; }
        /// <summary>
        /// Starts at 0, but GetDTO replaces it with User.DoctorRate, which may be null.
        /// </summary>
        public Double? doctorRate { get; set; } = 0;
        public string? doctorExperiences { get; set; }
        public string? doctorCertificates { get; set; }
        public Specialty? doctorSpecialty { get; set; }
        public string language { get; set; }
        public string country { get; set; }
        public string maritalStatus { get; set; }
        public int? countClosedSession { get; set; }
        public int? countBookedSession { get; set; }
        /// <summary>
        /// Filled from User.ProfilePicture.
        /// </summary>
        public string? imageUrl { get; set; }
        public List<BookSessionDTO>? bookSessions { get; set; }
        public List<ScheduleDTO.ScheduleDTO>? weekSchedules { get; set; }

        /// <summary>
        /// Reads nothing from this instance and returns a fresh DoctorDTO, so any instance, even an
        /// empty one, can be used to call it.
        /// </summary>
        public DoctorDTO GetDTO(User entity)
        {
            return new DoctorDTO
            {
                doctorId = entity.Id,
                name = entity.UserName,
                birthDay = entity.BirthDay,
                gender = entity.Gender,
                doctorRate = entity.DoctorRate,
                doctorStartExperience = entity.DoctorStartExperience,
                doctorCertificates = entity.DoctorCertificates,
                doctorExperiences = entity.DoctorExperiences,
                doctorSpecialty = entity.DoctorSpecialty,
                language = entity.Language,
                country = entity.Country,
                maritalStatus = entity.MaritalStatus,
                imageUrl = entity.ProfilePicture

            };
        }
    }
}
