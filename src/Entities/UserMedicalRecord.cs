/*
 * Stores a user's score on a medical test at a date. Test, score and user are all nullable, and
 * UserId, kept as 36-character text, references User.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace OnlineClinic.Entities;

public class UserMedicalRecord
{    
    [Key]
    public int Id { get; set; }
    [Column(TypeName = "varchar(36)")]
    public Guid? MedicalTestId { get; set; }
    public DateTime Date { get; set; }
    public int? UserScore { get; set; }
    [Column(TypeName = "varchar(36)")]
    public string? UserId { get; set; }

    [ForeignKey("UserId")]
    public User? User { get; set; }
}
