using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace OnlineClinic.Entities;
 public enum BookStatus
 {
  Active,
  End,
  Cancel
 }

public class BookSession
{
     
    [Key]
    public int Id { get; set; }
     public DateTime CreateAt {get; set; }
    public string PatientId { get; set; }
    public string DoctorId { get; set; }
    public int DoctorScheduleTaskId { get; set; }
    public int? SessionCost { get; set; }
    public BookStatus Status { get; set; }

    public string? Text { get; set; }
    public bool? IsMen { get; set; }
    public bool? IsWomen { get; set; }
    public bool? IsChildren { get; set; }

    [ForeignKey("PatientId")]
    public User? Patient { get; set; }
    [ForeignKey("DoctorId")]
    public User? Doctor { get; set; }
    [ForeignKey("DoctorScheduleTaskId")]
    public DoctorScheduleTask? DoctorScheduleTask { get; set; }
    public Rate? Rate { get; set; }
}
