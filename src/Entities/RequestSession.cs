/*
 * Holds a patient's request for a session with a doctor, linked to both users by id, with its
 * status and the times of the request and of its last update.
 */
namespace OnlineClinic.Entities
{
    public class RequestSession
    {
        public int Id { get; set; }
        public string PatientId { get; set; }
        public string DoctorId { get; set; }
        public DateTime RequestDate { get; set; }
        public RequestStatus Status { get; set; }
        public SessionType SessionType { get; set; }
        public DateTime UpdateDate { get; set; }
        public User? Patient { get; set; }
        public User? Doctor { get; set; }
    }
    public enum RequestStatus
    {
        /// <summary>
        /// Request is 0, so it is the default status.
        /// </summary>
        Request=0,
        Taken,
        Start,
        Booked,
        Cancel
    }
}
