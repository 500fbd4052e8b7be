namespace OnlineClinic.Entities;

public class AnonymousUser
{
    public string Phone { get; set; }
}
