/*
 * Turns a submitted contact message into a Message entity, copying every field and stamping
 * CreatedAt in UTC.
 */
using OnlineClinic.Entities;

namespace OnlineClinic.DTO.MessageDTOs
{
    public class CreateMessageDTO
    {

        public string email { get; set; }
        public string name { get; set; }
        public string phone { get; set; }
        public string address { get; set; }
        /// <summary>
        /// Nullable, so a message may omit gender, and that null passes straight onto the entity.
        /// </summary>
        public GenderType? gender { get; set; }
        public string title { get; set; }
        public string body { get; set; }

        public Message GetEntity()
        {
            return new Message()
            {
                Email = email,
                Name = name,
                Phone = phone,
                Address = address,
                Gender = gender,
                Title = title,
                Body = body,
                CreatedAt= DateTime.UtcNow

            };
        }
    }
}
