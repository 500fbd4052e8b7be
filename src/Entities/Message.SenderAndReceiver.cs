/*
 * Gives a Message its creation time and text, plus two optional links to User, one for the sender
 * and one for the receiver.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace OnlineClinic.Entities;

public partial class Message
{
    public DateTime CreateAt {get; set; }
    public string? SenderId { get; set; }
    public string? ReceverId { get; set; }
    public string Text { get; set; }

     /// <summary>
     /// Both navigations point at User, so each ForeignKey attribute pins one navigation to its own
     /// key column.
     /// </summary>
     [ForeignKey("SenderId")]
     public User? Sender { get; set; }
     
     [ForeignKey("ReceverId")]
     public User? Recever { get; set;} 
    
    
}
