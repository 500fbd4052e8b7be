/*
 * Adds the account fields kept on the Identity user: display name, picture URL, user type,
 * optional specialty, rate and total cost with precision 10,2, an ID card number and a
 * verification flag, plus the enums for user type, specialty, gender and account status.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;

namespace OnlineClinic.Entities;

/// <summary>
/// UserService turns these names into the role claim with ToString, so renaming a member changes
/// the role string in newly issued tokens.
/// </summary>
public enum UserType
{
 Admin,
 Doctor,
 Patient,
 Anonymous
}
public enum Specialty
{
 Psychologist
}
public enum GenderType
{
 male,
 female
}
/// <summary>
/// Block is refused whenever UserService issues a token; anonymous accounts are created as Active.
/// </summary>
public enum userStatus
{
  Request,
  Active,
  Block
}
public partial class User : IdentityUser
{
    public string? Name {get; set; }
     public string? ProfilePictureURL {get; set; }
     public UserType Type { get; set; }
     
     public Specialty? Specialty {get; set; }

     [Precision(10,2)]
     public double? Rate {get; set; }
     [Precision(10,2)]
     public double? TotalCost { get; set; }

     public int? IDCard {get; set; }

     public bool isVerified {get; set; } = false;
}
