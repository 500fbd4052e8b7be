/*
 * Presents a stored Message to API callers, with gender turned into text.
 */
using OnlineClinic.Entities;
using System.ComponentModel.DataAnnotations;

namespace OnlineClinic.DTO.MessageDTOs
{
    public class MessageDTO
    {
        public int id { get; set; }
    
        public string email { get; set; }
        public string name { get; set; }
        public string phone { get; set; }
        public string address { get; set; }
        /// <summary>
        /// A string rather than GenderType: GetDTO writes the enum member's name, or null when the
        /// entity has no gender.
        /// </summary>
        public string? gender { get; set; }
        public string title { get; set; }
        public string body { get; set; }

        
        /// <summary>
        /// An instance method that ignores its own fields. A null entity gives null, and CreatedAt
        /// is not carried over.
        /// </summary>
        public MessageDTO? GetDTO(Message entity)
        {
            return entity == null ? null : new MessageDTO
            {
                id=entity.Id,
                email = entity.Email,
                name = entity.Name,
                phone = entity.Phone,
                address = entity.Address,
                gender = entity.Gender?.ToString(),
                title = entity.Title,
                body = entity.Body,
            };
        }
    }
}
