/*
 * Request body for setting a new password using a confirmation code sent to an email.
 */
namespace OnlineClinic.DTO.UserDTOs
{
    public class RequestChangePasswordDTO
    {
        public string confirmCode { get; set; }
        public string userEmail { get; set; }
        public string newPassword { get; set; }
    }
}
