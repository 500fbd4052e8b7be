/*
 * Holds an optional password string and a created value, both stored as strings.
 */
namespace OnlineClinic.DTO
{
    public class passwordDTO
    {
        public String? Password { get; set; }
        public String created { get; set; }
    }
}
