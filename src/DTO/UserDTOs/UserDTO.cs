/*
 * Presents a user account to API callers: identity, contact, status, type and profile details.
 * GetDTO fills these from the User entity. BookSessionInfo and testResultDTOs stay null unless
 * other code sets them.
 */
using OnlineClinic.DTO.bookSessionDTOs;
using OnlineClinic.DTO.UserMedicalTestDTOs;
using OnlineClinic.Entities;
using System.ComponentModel.DataAnnotations;

namespace OnlineClinic.DTO.UserDTOs
{
    public class UserDTO
    {
        public string id { get; set; }
        /// <summary>
        /// Filled from UserName, not from a separate display name.
        /// </summary>
        public string? name { get; set; }
        public string? email { get; set; }
        public string? phoneNumber { get; set; }
        public userStatus Status { get; set; }
        /// <summary>
        /// Holds the name of the entity's userType enum value as text.
        /// </summary>
        public string? type { get; set; }
        public GenderType gender { get; set; }
        public string? imageUrl { get; set; }

        public string? language { get; set; }
        public string? country { get; set; }
        public string? maritalStatus { get; set; }
        public string? job { get; set; }
        public string? education { get; set; }


        // for calender info after booking
        public UserBookInfoDTO? BookSessionInfo { get; set; }
        public List<UserMedicalTestResultDTO>? testResultDTOs { get; set; }


        /// <summary>
        /// An instance method that ignores its own fields. It has no null check, so a null entity
        /// throws NullReferenceException.
        /// </summary>
        public UserDTO GetDTO(User entity)
        {
            return new UserDTO()
            {
                id = entity.Id,
                name = entity.UserName,
                email = entity.Email,
                Status = entity.Status,
                phoneNumber = entity.PhoneNumber,
                gender = entity.Gender,
                type = entity.userType.ToString(),

                language = entity.Language,
                country = entity.Country,
                maritalStatus = entity.MaritalStatus,
                job = entity.Job,
                education = entity.Education,
                imageUrl = entity.ProfilePicture,
               

            };
        }
      
    }
}
