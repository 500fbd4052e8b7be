/*
 * Names one booked session by id and the BookStatus to move it to.
 */
using OnlineClinic.Entities;

namespace OnlineClinic.DTO.bookSessionDTOs
{
    public class BookChangeStatusDTO
    {
        public int id { get; set; }
        public BookStatus newStatus { get; set; }
    }
}
