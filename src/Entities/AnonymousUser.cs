/*
 * Subscriber record keyed by phone number, with its creation time and an optional subscription
 * date.
 */
using System.ComponentModel.DataAnnotations;

namespace OnlineClinic.Entities
{
    public partial class AnonymousUser
    {
        [Key]
        public string PhoneNumber { get; set; }
        public DateTime CreatedDate { get; set; }
        public bool Subscribed { get; set; }
        public DateTime? SubscribeDate { get; set; }
    }
}
