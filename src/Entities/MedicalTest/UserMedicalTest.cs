/*
 * One taking of a medical test, identified by email and optionally by user id, with its score and
 * creation time.
 */
namespace OnlineClinic.Entities.MedicalTest
{
    public class UserMedicalTest
    {
        public int Id { get; set; }
        public Guid TestId { get; set; }
        public string? UserId { get; set; }
        public string Email { get; set; }
        public int Score { get; set; }
        public DateTime CreateDate { get; set; }
        public MedicalTest Test { get; set; }
    }
}
