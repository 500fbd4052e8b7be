/*
 * Holds the sender address, display name, password, host and port used to send mail.
 */
namespace OnlineClinic.DTO.EmailDTOs
{
    public class MailSettings
        
    {
        public string Mail { get; set; }
        public string DisplayName { get; set; }
        public string Password { get; set; }
        public string Host { get; set; }
        public int Port { get; set; }
    }
}
