/*
 * Maps sign-up input onto User entities. CreatePatientDTO builds a patient User from its profile
 * fields and can also hand its credentials on as a CreateUserDTO. CreateUserDTO's GetEntity covers
 * any user type and also stamps the creation time. The password is never placed on an entity; it
 * travels only in the DTOs.
 */
using OnlineClinic.Entities;

namespace OnlineClinic.DTO.UserDTOs
{
    public class CreatePatientDTO
    {
        public string name { get; set; }
        public string email { get; set; }
        public string password { get; set; }
        public string phoneNumber { get; set; }
        public GenderType gender { get; set; }
        public DateTime birthDay { get; set; }
        public String MaritalStatus { get; set; }
        /// <summary>
        /// The password is not copied, and CreatedDate and Status stay at their defaults here,
        /// unlike CreateUserDTO.GetEntity.
        /// </summary>
        public User GetEntity()
        {
            return new User()
            {
                UserName = name,
                Email = email,
                Gender = gender,
                BirthDay = birthDay,
                userType = UserType.Patient,
                PhoneNumber = phoneNumber,
                MaritalStatus = MaritalStatus
            };
        }
        /// <summary>
        /// Copies only name, email and password, so type, gender and birthDay stay at their
        /// defaults; type is not set to Patient here.
        /// </summary>
        public CreateUserDTO createUserDTO()
        {
            return new CreateUserDTO()
            {
                userName = name,
                email = email,
                password = password
            };
        }
    }

    public class CreateUserDTO
    {
        public string userName { get; set; }
        public string password { get; set; }
        public string email { get; set; }
        public UserType type { get; set; }
        public GenderType gender { get; set; }
        /// <summary>
        /// Nullable, and passed through unchanged to User.BirthDay when absent.
        /// </summary>
        public DateTime? birthDay { get; set; }
        /// <summary>
        /// New accounts start Active, with email and phone not confirmed: ConfirmCode confirms the
        /// email.
        /// </summary>
        public User GetEntity()
        {
            return new User()
            {
                UserName = userName,
                Email = email,
                Gender = gender,
                BirthDay = birthDay,
                CreatedDate = DateTime.UtcNow,
                userType = type,
                Status = userStatus.Active,
                EmailConfirmed = false,
                PhoneNumberConfirmed = false
            };
        }
    }
}
