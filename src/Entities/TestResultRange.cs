/*
 * Maps a score band, From to To, to a result text and an optional image for the test named by
 * MedicalTestId.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace OnlineClinic.Entities;

public class TestResultRange
{
    [Key]
    public int Id { get; set; }
    public int From { get; set; }
    public int To { get; set; }
    public string? ImageURL { get; set; }
    public string Result { get; set; }

    [Column(TypeName = "varchar(36)")]
    public Guid MedicalTestId { get; set; }
}
