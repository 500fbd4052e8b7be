using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using OnlineClinic.Entities;
using Xunit;

namespace OnlineClinic.Tests;

public class AccountTests : ApiTest
{
    public AccountTests(ApiFactory factory) : base(factory) { }

    [Fact]
    public async Task CreateUser_AnswersTokenThatNamesTheAccount()
    {
        // A random address keeps this account apart from those of every other test, since all
        // tests share one database.
        var email = NewEmail();
        // No token is sent, because creating a Doctor account is open; the answer carries the user
        // type, the name and an auth token.
        var result = await Ok(Post, "User", new { userName = "Dr Test", password = Password, email, type = UserType.Doctor });
        Assert.Equal("Doctor", result.GetProperty("userType").GetString());
        Assert.Equal("Dr Test", result.GetProperty("userName").GetString());

        // The returned token alone must identify the new account.
        var user = await Ok(Get, "User/GetUserByToken", token: result.GetProperty("authToken").GetString());
        Assert.Equal(email, user.GetProperty("email").GetString());
        // Status comes back as a number and is cast to the enum; a new account starts Active.
        Assert.Equal(userStatus.Active, (userStatus)user.GetProperty("status").GetInt32());
        // Read from the database directly: a new account's email stays unconfirmed until the code
        // flow tested in Codes_ConfirmAndChangePasswordOnlyWithTheMailedCode.
        Assert.False(Db(db => db.Users.Single(u => u.Email == email).EmailConfirmed));

        // Admin() runs first so that an admin surely exists; from then on, creating another admin
        // needs an admin's token, and a call with no token or with a doctor's token is denied.
        var admin = await Admin();
        var second = new { userName = "Admin Two", password = Password, email = NewEmail(), type = UserType.Admin };
        await Denied(Post, "User", second);
        await Denied(Post, "User", second, result.GetProperty("authToken").GetString());
        Assert.Equal("Admin", (await Ok(Post, "User", second, admin.Token)).GetProperty("userType").GetString());
    }

    [Fact]
    public async Task CreatePatient_AcceptsSharedArabicNameAndStoresProfile()
    {
        var emails = new[] { NewEmail(), NewEmail() };
        foreach (var email in emails)
        {
            // Both patients share one name but not one email, and both must be accepted.
            await Ok(Post, "User/CreatePatient", new
            {
                name = "سارة علي", email, password = Password, phoneNumber = "0100200",
                gender = GenderType.female, birthDay = "1990-05-01", MaritalStatus = "single"
            });
        }
        // Signing in as the second patient shows that the stored profile belongs to that account
        // and not to the first one with the same name.
        var signIn = await SignIn(emails[1], Password);
        var user = await Ok(Get, "User/GetUserByToken", token: signIn.GetProperty("authToken").GetString());
        Assert.Equal("Patient", user.GetProperty("type").GetString());
        Assert.Equal("سارة علي", user.GetProperty("name").GetString());
        Assert.Equal("0100200", user.GetProperty("phoneNumber").GetString());
        Assert.Equal("single", user.GetProperty("maritalStatus").GetString());
        // Reusing the first patient's email must be refused by the service.
        await Refused(Post, "User/CreatePatient", new { name = "x", email = emails[0], password = Password });
    }

    [Fact]
    public async Task SignIn_RefusesWrongPasswordAndBlockedAccount()
    {
        var user = await NewUser(UserType.Patient);
        await SignIn(user.Email, Password);
        await Refused(Post, "User/Signin", new { email = user.Email, password = "Wr0ng!pass" });

        var admin = await Admin();
        // Changing a status is denied with no token and for the user changing their own status;
        // only the admin's call goes through.
        await Denied(Put, $"User/ChangeStatus?email={user.Email}&status=Block");
        await Denied(Put, $"User/ChangeStatus?email={user.Email}&status=Block", token: user.Token);
        await Ok(Put, $"User/ChangeStatus?email={user.Email}&status=Block", token: admin.Token);
        // While the account is blocked, the right password is refused; setting it Active again
        // lets it sign in.
        await Refused(Post, "User/Signin", new { email = user.Email, password = Password });
        await Ok(Put, $"User/ChangeStatus?email={user.Email}&status=Active", token: admin.Token);
        await SignIn(user.Email, Password);

        // Delete follows the same access rule as ChangeStatus.
        await Denied(Delete, $"User?userId={user.Id}");
        await Denied(Delete, $"User?userId={user.Id}", token: user.Token);
        await Ok(Delete, $"User?userId={user.Id}", token: admin.Token);
        // After an admin delete, the row still answers GetUserById, now with status Block, and
        // signing in is refused.
        var stored = await Ok(Get, $"User/GetUserById?id={user.Id}", token: admin.Token);
        Assert.Equal(userStatus.Block, (userStatus)stored.GetProperty("status").GetInt32());
        await Refused(Post, "User/Signin", new { email = user.Email, password = Password });
    }

    [Fact]
    public async Task UploadProfilePicture_StoresFileUnderWwwroot()
    {
        var user = await NewUser(UserType.Patient);
        var doctor = await NewUser(UserType.Doctor);
        // The content holds the user id, so the served file can only match this upload.
        var bytes = Encoding.ASCII.GetBytes("picture-" + user.Id);

        await Ok(Post, "User/UploadProfilePicture", Picture(bytes), user.Token);
        // imageUrl is a relative path; prefixing a slash and fetching it from the test server must
        // return the uploaded bytes.
        var url = (await Ok(Get, $"User/GetUserById?id={user.Id}", token: user.Token)).GetProperty("imageUrl").GetString();
        Assert.Equal(bytes, await Client.GetByteArrayAsync("/" + url));

        // A patient may not set a doctor's picture, but the doctor may; the doctor lookup that
        // gives the URL needs no token.
        await Denied(Post, $"Doctor/UploadProfilePicture?doctorId={doctor.Id}", Picture(bytes), user.Token);
        await Ok(Post, $"Doctor/UploadProfilePicture?doctorId={doctor.Id}", Picture(bytes), doctor.Token);
        var doctorUrl = (await Ok(Get, $"Doctor?doctorId={doctor.Id}")).GetProperty("imageUrl").GetString();
        Assert.Equal(bytes, await Client.GetByteArrayAsync("/" + doctorUrl));
    }

    private static MultipartFormDataContent Picture(byte[] bytes)
    {
        // Builds a fresh multipart body on each call, with the file under the form field image,
        // named me.png and typed image/png.
        var file = new ByteArrayContent(bytes);
        file.Headers.ContentType = new MediaTypeHeaderValue("image/png");
        return new MultipartFormDataContent { { file, "image", "me.png" } };
    }

    [Fact]
    public async Task GetAll_FiltersByType()
    {
        var doctor = await NewUser(UserType.Doctor);
        var patient = await NewUser(UserType.Patient);
        var admin = await Admin();
        // Listing users, and reading another account by id, both need an admin token.
        await Denied(Get, "User/GetAll");
        await Denied(Get, "User/GetAll", token: patient.Token);
        await Denied(Get, $"User/GetUserById?id={doctor.Id}", token: patient.Token);
        // type=Doctor narrows the list to doctors; without the filter, both new accounts appear.
        var doctors = (await Ok(Get, "User/GetAll?type=Doctor", token: admin.Token)).EnumerateArray().ToList();
        Assert.All(doctors, d => Assert.Equal("Doctor", d.GetProperty("type").GetString()));
        Assert.Contains(doctors, d => d.GetProperty("id").GetString() == doctor.Id);
        var all = (await Ok(Get, "User/GetAll", token: admin.Token)).EnumerateArray().Select(u => u.GetProperty("id").GetString()).ToList();
        Assert.Contains(patient.Id, all);
        Assert.Contains(doctor.Id, all);
    }

    [Fact]
    public async Task GetPassword_DigestsNonceTimeAndPassword()
    {
        // Called without a token, the action answers the creation time it used together with the
        // digest.
        var result = await Ok(Get, "User/GetPassowrd?nonce=abc&password=secret");
        var created = result.GetProperty("created").GetString();
        // The digest is Base64 of SHA-1 over the UTF-8 bytes of nonce, then created, then
        // password; with nonce abc and password secret, the hashed text is abc, then the created
        // value, then secret.
        var expected = Convert.ToBase64String(SHA1.HashData(Encoding.UTF8.GetBytes("abc" + created + "secret")));
        Assert.Equal(expected, result.GetProperty("password").GetString());
    }

    [Fact]
    public async Task Codes_ConfirmAndChangePasswordOnlyWithTheMailedCode()
    {
        var user = await NewUser(UserType.Patient, "Code User");
        // A code request for an unknown email is refused, and so is a password change sent without
        // any code.
        await Refused(Post, $"User/RequestNewCode?userEmail={NewEmail()}");
        await Refused(Post, "User/ChangePassword", new { userEmail = user.Email, newPassword = "N3w!pass" });

        await Ok(Post, $"User/RequestNewCode?userEmail={user.Email}");
        var code = await ConfirmCodeOf(user.Email);
        Assert.Matches(@"^\d{6}$", code);
        // Picks a six-digit value that surely differs from the real code.
        var wrong = code == "123456" ? "654321" : "123456";
        await Refused(Post, "User/ConfirmCode", new { email = user.Email, code = wrong, password = Password });
        // The right code answers a token and marks the email as confirmed in the database.
        var confirmed = await Ok(Post, "User/ConfirmCode", new { email = user.Email, code, password = Password });
        Assert.False(string.IsNullOrEmpty(confirmed.GetProperty("authToken").GetString()));
        Assert.True(Db(db => db.Users.Single(u => u.Id == user.Id).EmailConfirmed));

        await Refused(Post, "User/ChangePassword", new { userEmail = user.Email, confirmCode = wrong, newPassword = "N3w!pass" });
        // The same code still works for the password change after it has confirmed the email;
        // afterwards only the new password signs in.
        await Ok(Post, "User/ChangePassword", new { userEmail = user.Email, confirmCode = code, newPassword = "N3w!pass" });
        await Refused(Post, "User/Signin", new { email = user.Email, password = Password });
        await SignIn(user.Email, "N3w!pass");
    }

    [Fact]
    public async Task AnonymousUser_CreatedSignedInAndListed()
    {
        // A random eleven-digit phone, from 10,000,000,000 up to but not including 99,999,999,999,
        // keeps this anonymous user apart from the others.
        var phone = Random.Shared.NextInt64(10_000_000_000, 99_999_999_999).ToString();
        // GET signs in an existing anonymous user, so it is refused until the POST has created
        // one.
        await Refused(Get, $"User/AnonymousUser?phone={phone}");
        var created = await Ok(Post, $"User/AnonymousUser?phone={phone}");
        Assert.Equal("Anonymous", created.GetProperty("userType").GetString());

        var signIn = await Ok(Get, $"User/AnonymousUser?phone={phone}");
        var user = await Ok(Get, "User/GetUserByToken", token: signIn.GetProperty("authToken").GetString());
        Assert.Equal(phone, user.GetProperty("phoneNumber").GetString());
        // The anonymous user list needs an admin token.
        await Denied(Get, "User/AnonymousUser/GetAll");
        Assert.Contains((await Ok(Get, "User/AnonymousUser/GetAll", token: (await Admin()).Token)).EnumerateArray(),
            a => a.GetProperty("phoneNumber").GetString() == phone);
    }

    [Fact]
    public async Task Update_StoresUserAndDoctorProfiles()
    {
        var user = await NewUser(UserType.Patient);
        var other = await NewUser(UserType.Patient);
        var update = new { id = user.Id, name = "New Name", gender = GenderType.male, country = "EG", job = "teacher" };
        // Updating a profile is denied with no token and with another patient's token; the owner's
        // own token works.
        await Denied(Put, "User", update);
        await Denied(Put, "User", update, other.Token);
        await Ok(Put, "User", update, user.Token);
        var stored = await Ok(Get, $"User/GetUserById?id={user.Id}", token: user.Token);
        Assert.Equal("New Name", stored.GetProperty("name").GetString());
        Assert.Equal("EG", stored.GetProperty("country").GetString());
        Assert.Equal("teacher", stored.GetProperty("job").GetString());

        var doctor = await NewUser(UserType.Doctor);
        // The doctor update is sent by an admin, while another patient is denied.
        var doctorUpdate = new { id = doctor.Id, name = "Dr New", doctorExperiences = "ten years", doctorSpecialty = Specialty.Psychologist };
        await Denied(Put, "Doctor", doctorUpdate);
        await Denied(Put, "Doctor", doctorUpdate, other.Token);
        await Ok(Put, "Doctor", doctorUpdate, (await Admin()).Token);
        var storedDoctor = await Ok(Get, $"Doctor?doctorId={doctor.Id}");
        Assert.Equal("Dr New", storedDoctor.GetProperty("name").GetString());
        Assert.Equal("ten years", storedDoctor.GetProperty("doctorExperiences").GetString());
    }

    [Fact]
    public async Task RateAndFilterDoctors_ByRateGenderSpecialtyAndWholeYears()
    {
        var doctor = await NewUser(UserType.Doctor);
        // Ten years and one day before today, so the whole years of experience are exactly ten:
        // more than 9 matches and more than 10 does not.
        var start = DateTime.Today.AddYears(-10).AddDays(-1);
        await Ok(Put, "Doctor", new { id = doctor.Id, name = "Dr Filter", gender = GenderType.female, doctorStartExperience = start, doctorSpecialty = Specialty.Psychologist }, doctor.Token);
        var first = await NewUser(UserType.Patient);
        var second = await NewUser(UserType.Patient);
        await Ok(Post, "Doctor/RateDoctor", new { doctorId = doctor.Id, rate = 4 }, first.Token);
        await Ok(Post, "Doctor/RateDoctor", new { doctorId = doctor.Id, rate = 5 }, second.Token);
        // Two ratings from different patients, 4 and 5, average to 4.5.
        Assert.Equal(4.5, (await Ok(Get, $"Doctor?doctorId={doctor.Id}")).GetProperty("doctorRate").GetDouble());

        // FilterDoctors needs no token; Found tells whether this doctor is among the matches.
        async Task<bool> Found(object filter) => (await Ok(Post, "Doctor/FilterDoctors", filter)).EnumerateArray()
            .Any(d => d.GetProperty("doctorId").GetString() == doctor.Id);
        Assert.True(await Found(new { rateFrom = 4, rateTo = 5, gender = GenderType.female, specialty = Specialty.Psychologist, yearsOfExpreinceMoreThan = 9 }));
        Assert.False(await Found(new { yearsOfExpreinceMoreThan = 10 }));
        // A rate range of 0 to 4 leaves out the 4.5 average.
        Assert.False(await Found(new { rateFrom = 0, rateTo = 4 }));
        Assert.False(await Found(new { gender = GenderType.male }));
        Assert.Contains((await Ok(Get, "Doctor/GetAllDoctor")).EnumerateArray(), d => d.GetProperty("doctorId").GetString() == doctor.Id);
    }

    [Fact]
    public async Task Messages_ContactFormReceiptAndPatientOnlyByUser()
    {
        var email = NewEmail();
        // The contact form works without a token and mails a receipt to the given address; the
        // receipt contains the sender's name.
        await Ok(Post, "Message", new { email, name = "Visitor", title = "Question", body = "When are you open?" });
        Assert.Contains("Visitor", (await Mail(email, "Your message have been recieved")).HtmlBody);
        var admin = await Admin();
        await Denied(Get, "Message");
        // Single picks this test's message by its random email among all stored messages.
        var message = (await Ok(Get, "Message", token: admin.Token)).EnumerateArray().Single(m => m.GetProperty("email").GetString() == email);
        await Denied(Get, $"Message/GetById?messageId={message.GetProperty("id").GetInt32()}");
        var byId = await Ok(Get, $"Message/GetById?messageId={message.GetProperty("id").GetInt32()}", token: admin.Token);
        Assert.Equal("When are you open?", byId.GetProperty("body").GetString());

        var patient = await NewUser(UserType.Patient, "Patient Writer");
        // A patient's message takes its email and name from the account, so the receipt goes to
        // that email and the admin list shows the account name.
        await Ok(Post, "Message/CreateByUser", new { title = "Help", body = "I need help" }, patient.Token);
        await Mail(patient.Email, "Your message have been recieved");
        await Denied(Get, "Message", token: patient.Token);
        Assert.Contains((await Ok(Get, "Message", token: admin.Token)).EnumerateArray(), m => m.GetProperty("name").GetString() == "Patient Writer");
        var doctor = await NewUser(UserType.Doctor);
        // A doctor may not use CreateByUser.
        await Refused(Post, "Message/CreateByUser", new { title = "Help", body = "x" }, doctor.Token);
    }

    [Fact]
    public async Task Logging_WritesRequestAndServiceLogsThroughBothEnrichers()
    {
        await NewUser(UserType.Patient);
        // FileShare.ReadWrite lets the test open the file while the running server's logger still
        // has it open for writing.
        using var reader = new StreamReader(new FileStream(Factory.LogPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
        // Each non-empty line is one compact JSON event, whose @mt property holds the message
        // template.
        var events = reader.ReadToEnd().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => JsonDocument.Parse(l).RootElement).ToList();
        // Last takes the newest matching event, since other tests add users to the same log.
        var added = events.Last(e => e.GetProperty("@mt").GetString().StartsWith("New User Added"));
        // The action name is compared exactly, trailing space included.
        Assert.Equal("UserController.CreateUser ", added.GetProperty("ActionName").GetString());
        Assert.Contains(events, e => e.GetProperty("@mt").GetString().StartsWith("HTTP {RequestMethod}"));
        // No logged event may carry a SourceContext or RequestId property.
        Assert.All(events, e => Assert.False(e.TryGetProperty("SourceContext", out _) || e.TryGetProperty("RequestId", out _)));
    }
}
