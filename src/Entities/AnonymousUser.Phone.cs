/*
 * Adds a Phone column to AnonymousUser, which AnonymousUserService fills with the same number as
 * PhoneNumber.
 */
namespace OnlineClinic.Entities;

public partial class AnonymousUser
{
    public string Phone { get; set; }
}
