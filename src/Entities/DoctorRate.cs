/*
 * One rating given to a doctor, with nullable ids for both the doctor and the rating user.
 */
namespace OnlineClinic.Entities
{
    public class DoctorRate
    {
        public int Id { get; set; }
        public string? DoctorId { get; set; }
        public int Rate { get; set; }
        public DateTime CreatedDate { get; set; }
        public string? UserId { get; set; }
        public User User { get; set; }
        public User Doctor { get; set; }
    }
}
