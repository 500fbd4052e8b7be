/*
 * Sign-in credentials; email and password both default to empty strings.
 */
namespace OnlineClinic.DTO.UserDTOs
{
    public class RequestSignInDTO
    {
        public String email { get; set; } = "";

        public String password { get; set; } = "";
    }
}
