/*
 * EF Core entity for a medical test. It is keyed by a Guid stored as 36-character text and has a
 * nullable price held to two decimal places.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace OnlineClinic.Entities;

public class MedicalTest
{

    [Key]
    [Column(TypeName = "varchar(36)")]
    public Guid Id { get; set; }
    [Column(TypeName = "varchar(100)")]
    public string TestName { get; set; }
    public string? ImageURL { get; set; }
    public DateTime CreatedAt { get; set; }
    public int QuestionNumber { get; set; }
    public bool IsActive { get; set; }
    [Precision(10,2)]
    public decimal? TestPrice { get; set; }

}
