/*
 * Records a dated diagnosis linking two users, a doctor and a patient. Each is held as a string id
 * with a foreign key to User.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace OnlineClinic.Entities;

public class Treatment
{
    [Key]
    public int Id { get; set; }
    public DateTime Date {get; set; }
    public string DoctorId { get; set; }
    public string PatientId { get; set; }
    public string Diagnostic { get; set; } // التشخيص

     [ForeignKey ("DoctorId")]
      public User? Doctor { get; set;} 
      [ForeignKey ("PatientId")]
      public User? Patient { get; set;} 
}
