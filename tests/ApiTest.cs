using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using MimeKit;
using OnlineClinic.DAL;
using OnlineClinic.Entities;
using Xunit;

namespace OnlineClinic.Tests;

/// <summary>
/// The real Program against the PostgreSQL and SMTP stand-in that scripts/test.sh starts,
/// on its own database, with a log file that the logging test reads.
/// </summary>
public class ApiFactory : WebApplicationFactory<Program>
{
    /// <summary>
    /// Resolved once per test run, starting from the folder the tests run in.
    /// </summary>
    public static readonly string Root = FindRoot(AppContext.BaseDirectory);
    /// <summary>
    /// Each factory gets a new file name, so a run reads only its own log.
    /// </summary>
    public readonly string LogPath = Path.Combine(Path.GetTempPath(), $"onlineclinic-tests-{Guid.NewGuid():N}.json");

    public ApiFactory()
    {
        // read when the Program builds its configuration
        Environment.SetEnvironmentVariable("Serilog__WriteTo__1__Name", "File");
        // Environment names with double underscores map to nested configuration keys, here the
        // second WriteTo entry of Serilog: a File sink at LogPath using compact JSON. They must be
        // set before the host is built, which happens later, on the factory's first use.
        Environment.SetEnvironmentVariable("Serilog__WriteTo__1__Args__path", LogPath);
        Environment.SetEnvironmentVariable("Serilog__WriteTo__1__Args__formatter", "Serilog.Formatting.Compact.CompactJsonFormatter, Serilog.Formatting.Compact");
    }

    /// <summary>
    /// Walks up to the first folder that holds stubs; if no folder does, the walk reaches the
    /// filesystem root, GetDirectoryName gives null and Path.Combine throws.
    /// </summary>
    private static string FindRoot(string dir) =>
        Directory.Exists(Path.Combine(dir, "stubs")) ? dir : FindRoot(Path.GetDirectoryName(dir));

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        // Replaces the connection string from the app's configuration with the test database.
        builder.UseSetting("ConnectionStrings:DefaultConnection",
            "Host=localhost;Port=5432;Database=onlineclinic_test;Username=postgres;Password=postgres");
    }
}

/// <summary>
/// Every class marked with Collection api shares this one ApiFactory, and xUnit runs the tests of
/// one collection one at a time.
/// </summary>
[CollectionDefinition("api")]
public class ApiCollection : ICollectionFixture<ApiFactory> { }

/// <summary>
/// Id comes from GetUserByToken; Token is the bearer token for later calls.
/// </summary>
public record Account(string Id, string Token, string Email, string Name);

[Collection("api")]
public abstract class ApiTest
{
    protected const string Password = "Passw0rd!";
    protected readonly ApiFactory Factory;
    protected readonly HttpClient Client;
    protected static readonly HttpMethod Get = HttpMethod.Get, Post = HttpMethod.Post, Put = HttpMethod.Put, Delete = HttpMethod.Delete;

    protected ApiTest(ApiFactory factory)
    {
        Factory = factory;
        Client = factory.CreateClient();
    }

    protected async Task<HttpResponseMessage> Call(HttpMethod method, string url, object body = null, string token = null)
    {
        // URLs are relative to /api/; an HttpContent body such as multipart is sent as it is, any
        // other object is serialized to JSON, and null sends no body.
        var request = new HttpRequestMessage(method, "/api/" + url)
        {
            Content = body as HttpContent ?? (body == null ? null : JsonContent.Create(body))
        };
        if (token != null) request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        return await Client.SendAsync(request);
    }

    protected async Task<JsonElement> Ok(HttpMethod method, string url, object body = null, string token = null)
    {
        var response = await Call(method, url, body, token);
        var text = await response.Content.ReadAsStringAsync();
        // On failure, the message names the method, URL, status code and body.
        Assert.True(response.IsSuccessStatusCode, $"{method} {url}: {(int)response.StatusCode} {text}");
        // An empty body gives a default JsonElement; Clone keeps the element usable apart from the
        // parsed document.
        return text.Length == 0 ? default : JsonDocument.Parse(text).RootElement.Clone();
    }

    /// <summary>A caller the action does not let in: no token, or not the owner nor an admin.</summary>
    protected async Task Denied(HttpMethod method, string url, object body = null, string token = null)
    {
        var response = await Call(method, url, body, token);
        // Either status passes, since only keeping the caller out matters here.
        Assert.Contains(response.StatusCode, new[] { HttpStatusCode.Unauthorized, HttpStatusCode.Forbidden });
    }

    /// <summary>A refusal thrown by a service, answered by the exception middleware.</summary>
    protected async Task Refused(HttpMethod method, string url, object body = null, string token = null)
    {
        var response = await Call(method, url, body, token);
        // A 500 whose body mentions a trace id, as the exception middleware writes it.
        Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
        Assert.Contains("Trace id", await response.Content.ReadAsStringAsync());
    }

    protected static string NewEmail() => $"{Guid.NewGuid():N}@example.com";

    protected async Task<Account> NewUser(UserType type, string name = "Test User")
    {
        var email = NewEmail();
        // Sent without a token, which works for Patient and Doctor, and for Admin only while no
        // admin exists.
        var signIn = await Ok(Post, "User", new { userName = name, password = Password, email, type, gender = GenderType.female });
        return await AccountOf(signIn.GetProperty("authToken").GetString(), email, name);
    }

    /// <summary>
    /// Static, so one admin serves every test class in the run; Admin() creates it on the first
    /// call.
    /// </summary>
    private static Account admin;

    /// <summary>The first admin, which needs no token; the test database starts empty.</summary>
    protected async Task<Account> Admin() => admin ??= await NewUser(UserType.Admin, "Test Admin");

    protected T Db<T>(Func<OC_DBContext, T> read)
    {
        // Each read gets a fresh scope and context, disposed once read returns, so read must
        // finish its query inside.
        using var scope = Factory.Services.CreateScope();
        return read(scope.ServiceProvider.GetRequiredService<OC_DBContext>());
    }

    protected async Task<Account> AccountOf(string token, string email, string name)
    {
        // Looks up the id that belongs to the token.
        var user = await Ok(Get, "User/GetUserByToken", token: token);
        return new Account(user.GetProperty("id").GetString(), token, email, name);
    }

    protected async Task<JsonElement> SignIn(string email, string password) =>
        await Ok(Post, "User/Signin", new { email, password });

    /// <summary>Waits for the stand-in to write a mail to that address whose subject holds the text.</summary>
    protected static async Task<MimeMessage> Mail(string to, string subject)
    {
        var folder = Path.Combine(ApiFactory.Root, "stubs", "mail");
        // Up to 100 tries 100 ms apart, about ten seconds, before failing with the subject and
        // address.
        for (var i = 0; i < 100; i++)
        {
            var found = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.eml").OrderByDescending(f => f).Select(f => MimeMessage.Load(f))
                .FirstOrDefault(m => m.To.Mailboxes.Any(a => a.Address == to) && m.Subject.Contains(subject)) : null;
            if (found != null) return found;
            await Task.Delay(100);
        }
        throw new Xunit.Sdk.XunitException($"no mail '{subject}' to {to}");
    }

    protected static async Task<string> ConfirmCodeOf(string email) =>
        Regex.Match((await Mail(email, "Confirmation code")).HtmlBody, @"<h1>(\d+)").Groups[1].Value;
}
