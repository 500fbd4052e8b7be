/*
 * Extends BookSession with a status enum, creation time, cost, optional text and audience flags,
 * and optional links to a doctor schedule task and a doctor rating.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace OnlineClinic.Entities;
 /// <summary>
 /// Active is the default value, so a session whose status is never set counts as Active in the
 /// booked-time check and in the end and reminder passes.
 /// </summary>
 public enum BookStatus
 {
  Active,
  End,
  Cancel
 }

public partial class BookSession
{
     public DateTime CreateAt {get; set; }
    public int? DoctorScheduleTaskId { get; set; }
    public int? SessionCost { get; set; }

    public string? Text { get; set; }
    public bool? IsMen { get; set; }
    public bool? IsWomen { get; set; }
    public bool? IsChildren { get; set; }

    [ForeignKey("DoctorScheduleTaskId")]
    public DoctorScheduleTask? DoctorScheduleTask { get; set; }
    public DoctorRate? Rate { get; set; }
}
