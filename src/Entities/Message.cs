/*
 * Contact message where only Body and CreatedAt are non-nullable. The sender details, gender and
 * linked User are all nullable.
 */
namespace OnlineClinic.Entities
{
    public partial class Message
    {
        public int Id { get; set; }
        public string? Email { get; set; }
        public string? Name { get; set; }
        public string? Phone { get; set; }
        public string? Address { get; set; }
        public GenderType? Gender { get; set; }
        public string? Title { get; set; }
        public string Body { get; set; }
        public DateTime CreatedAt { get; set; }
        public string? UserId { get; set; }
        public User? User { get; set; }
    }
}
