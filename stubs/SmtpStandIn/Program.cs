// SMTP stand-in: NOT a real mail server. A small local SMTP server for trying and testing the
// API: it listens on localhost, offers AUTH PLAIN/LOGIN without TLS, accepts only the user and
// password it was started with, and writes each message it receives as an .eml file into a folder
// instead of delivering it.
// Usage: dotnet run --project stubs/SmtpStandIn -- <port> <user> <password> <mail folder>
using System.Buffers;
using SmtpServer;
using SmtpServer.Authentication;
using SmtpServer.Protocol;
using SmtpServer.Storage;

var port = args.Length > 0 ? int.Parse(args[0]) : 2525;
var user = args.Length > 1 ? args[1] : "clinic@localhost";
var password = args.Length > 2 ? args[2] : "smtp-password";
var folder = Path.GetFullPath(args.Length > 3 ? args[3] : "mail");
Directory.CreateDirectory(folder);

var options = new SmtpServerOptionsBuilder()
    .ServerName("localhost")
    .Endpoint(endpoint => endpoint
        .Endpoint(new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, port))
        .AllowUnsecureAuthentication(true)
        .AuthenticationRequired(true))
    .Build();

var services = new SmtpServer.ComponentModel.ServiceProvider();
services.Add(new DelegatingUserAuthenticator((name, secret) => name == user && secret == password));
services.Add(new FolderMessageStore(folder));

Console.WriteLine($"SMTP stand-in listening on localhost:{port}, writing mail to {folder}");
await new SmtpServer.SmtpServer(options, services).StartAsync(CancellationToken.None);

class FolderMessageStore : MessageStore
{
    private readonly string _folder;

    public FolderMessageStore(string folder) => _folder = folder;

    public override async Task<SmtpResponse> SaveAsync(ISessionContext context, IMessageTransaction transaction,
        ReadOnlySequence<byte> buffer, CancellationToken cancellationToken)
    {
        var name = $"{DateTime.UtcNow:yyyyMMdd-HHmmss-fffffff}-{Guid.NewGuid():N}.eml";
        var temp = Path.Combine(_folder, name + ".part");
        await File.WriteAllBytesAsync(temp, buffer.ToArray(), cancellationToken);
        File.Move(temp, Path.Combine(_folder, name));
        return SmtpResponse.Ok;
    }
}
