using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace OnlineClinic.Entities;

public class DoctorScheduleTask
{
        
      [Key]
      public int Id { get; set; }       // متغير فريد آخر
      public string DoctorId { get; set; }     // متغير فريد مرتبط بالطبيب
      public DateOnly Date { get; set; }         // تاريخ المهمة
      public TimeOnly StartTime { get; set; }    // وقت البدء
      public TimeOnly EndTime { get; set; }      // وقت الانتهاء
      public bool IsAvailable { get; set; }      // حالة التاحة

      [ForeignKey ("DoctorId")]
      public User? User { get; set;} 
}
