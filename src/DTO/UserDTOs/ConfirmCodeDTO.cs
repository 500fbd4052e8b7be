/*
 * Request body holding an email, password and confirmation code, each defaulting to empty.
 */
namespace OnlineClinic.DTO.UserDTOs
{
    public class ConfirmCodeDTO
    {
        public string password { get; set; } = "";
        public string email { get; set; } = "";
        public string code { get; set; } = "";
    }
}
