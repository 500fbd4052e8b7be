/*
 * Applies a user profile edit to an existing User, changing the given instance in place and
 * returning it.
 */
using OnlineClinic.Entities;

namespace OnlineClinic.DTO.UserDTOs
{
    public class UpdateUserDTO
    {
        public string id { get; set; }
        public string name { get; set; }

        public DateTime? birthDay { get; set; }
        public GenderType gender { get; set; }
        /// <summary>
        /// Not copied by UpdateEntity.
        /// </summary>
        public userStatus status { get; set; }
        public string language { get; set; }
        public string country { get; set; }
        public string phoneNumber { get; set; }
        public string maritalStatus { get; set; }
        public string job { get; set; }
        public string education { get; set; }

        /// <summary>
        /// Every mapped field is overwritten, so omitted values become null. Neither id nor status
        /// is applied here.
        /// </summary>
        public User UpdateEntity(User entity)
        {
            entity.UserName = name;
            entity.BirthDay = birthDay;
            entity.Gender = gender;
            entity.PhoneNumber = phoneNumber;
            entity.Language = language;
            entity.Country = country;
            entity.MaritalStatus = maritalStatus;
            entity.Job = job;
            entity.Education = education;
            return entity;
        }
    }
}
