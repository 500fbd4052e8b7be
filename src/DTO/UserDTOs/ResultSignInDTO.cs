/*
 * Sign-in response with the auth token, its expiry time and basic details of the signed-in user.
 */
namespace OnlineClinic.DTO.UserDTOs
{
    public class ResultSignInDTO
    {
        public string authToken { get; set; }
        public DateTime expiresIn { get; set; }
        public string userType { get; set; }
        public string userName { get; set; }
        public string phoneNumber { get; set; }
        public string email { get; set; }
    }
}
