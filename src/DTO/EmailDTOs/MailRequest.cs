/*
 * Holds one outgoing email: recipient, subject, body and uploaded files to attach.
 */
using Microsoft.AspNetCore.Http;
using System.ComponentModel.DataAnnotations;

namespace OnlineClinic.DTO.EmailDTOs
{
    public class MailRequest 
    {
        /// <summary>
        /// Model validation rejects a request without a recipient.
        /// </summary>
        [Required]
        public string ToEmail { get; set; }

        public string Subject { get; set; }
        public string Body { get; set; }
        public List<IFormFile> Attachments { get; set; }
    }
}
