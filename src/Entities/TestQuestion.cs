/*
 * EF Core entity for one test question. It has a required first choice, three optional choices and
 * a true_choice, all decimals to two places. MedicalTestId matches MedicalTest's varchar(36) key,
 * but no navigation property is declared.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace OnlineClinic.Entities;
public class TestQuestion
{
    [Key]
    public int Id { get; set; }
    [Column(TypeName = "varchar(500)")]
    public string Text { get; set; }
    [Precision(10,2)]
    public decimal true_choice { get; set; }
    [Precision(10,2)]
    public decimal choice_1 { get; set; }
    [Precision(10,2)]
    public decimal? choice_2 { get; set; }
    [Precision(10,2)]
    public decimal? choice_3 { get; set; }
    [Precision(10,2)]
    public decimal? choice_4 { get; set; }
    [Column(TypeName = "varchar(36)")]
    public Guid MedicalTestId { get; set; }

}
