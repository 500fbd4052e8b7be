/*
 * Holds closed and booked session counts, both starting at zero.
 */
namespace OnlineClinic.DTO.bookSessionDTOs
{
    public class UserBookInfoDTO
    {

        public int countClosedSession { get; set; } = 0;
        public int countBookedSession { get; set; } = 0;
    }
}
