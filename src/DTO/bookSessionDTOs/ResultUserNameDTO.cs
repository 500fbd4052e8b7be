/*
 * Wraps a single name string in an object with one property.
 */
namespace OnlineClinic.DTO.bookSessionDTOs
{
    public class ResultUserNameDTO
    {
        public string name {  get; set; }
    }
}
