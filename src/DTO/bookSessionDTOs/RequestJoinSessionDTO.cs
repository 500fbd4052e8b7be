/*
 * Carries the session name, booked session id and pass code sent to join a session.
 */
namespace OnlineClinic.DTO.bookSessionDTOs
{
    public class RequestJoinSessionDTO
    {
        public string sessionName {  get; set; }

        public int bookSessionId { get; set; }

        public string passCode { get; set; }


    }
}
