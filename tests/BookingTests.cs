using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using OnlineClinic.Entities;
using OnlineClinic.Services;
using Xunit;

namespace OnlineClinic.Tests;

public class BookingTests : ApiTest
{
    public BookingTests(ApiFactory factory) : base(factory) { }

    private async Task<(Account doctor, Account patient, int id, DateTime start)> Booked(DateTime? start = null)
    {
        var doctor = await NewUser(UserType.Doctor, "Dr Booked");
        var patient = await NewUser(UserType.Patient, "Patient Booked");
        // By default the booking is two days ahead at 10:00 local time.
        var at = start ?? DateTime.Today.AddDays(2).AddHours(10);
        await Ok(Post, "BookSession", Booking(doctor, at), patient.Token);
        // Both accounts are fresh, so the patient's list holds only this booking and index 0 is
        // its id.
        var id = (await Ok(Get, "BookSession/GetAllBookSessionByPatient", token: patient.Token))[0].GetProperty("id").GetInt32();
        return (doctor, patient, id, at);
    }

    private static object Booking(Account doctor, DateTime at) =>
        new { year = at.Year, month = at.Month, day = at.Day, hour = at.Hour, minute = at.Minute, doctorId = doctor.Id, minutesDuration = 45 };

    [Fact]
    public async Task Book_MailsBothAndTakesTheSlotOffTheOffer()
    {
        var doctor = await NewUser(UserType.Doctor, "Dr Slot");
        var patient = await NewUser(UserType.Patient, "Patient <b>Slot</b>");
        var day = DateTime.Today.AddDays(2);
        // A weekly slot at 10:00 on that weekday must appear in the doctor's offer for that date
        // before the booking.
        await Ok(Post, "WeekSchedule", new { dayNumber = ScheduleTests.DayNumber(day), hour = 10, minute = 0, minutesDuration = 45 }, doctor.Token);
        var start = day.AddHours(10);
        Assert.Contains(ScheduleTests.Slots(await Ok(Get, $"DoctorSchedule/GetDoctorScheduleBydoctorId?doctorId={doctor.Id}")),
            s => s.GetProperty("start").GetDateTime() == start);

        await Ok(Post, "BookSession", Booking(doctor, start), patient.Token);
        // A second patient booking the same start with the same doctor is refused.
        await Refused(Post, "BookSession", Booking(doctor, start), (await NewUser(UserType.Patient)).Token);
        Assert.Contains("Dr Slot", (await Mail(patient.Email, "Session booked")).HtmlBody);
        var doctorMail = (await Mail(doctor.Email, "Session booked")).HtmlBody;
        // The patient's name holds markup; the doctor's mail must show it HTML-encoded and contain
        // no raw b tag.
        Assert.Contains("Patient &lt;b&gt;Slot&lt;/b&gt;", doctorMail);
        Assert.DoesNotContain("<b>", doctorMail);
        // After the booking, that start disappears from both the full offer and the offer for that
        // day.
        Assert.DoesNotContain(ScheduleTests.Slots(await Ok(Get, $"DoctorSchedule/GetDoctorScheduleBydoctorId?doctorId={doctor.Id}")),
            s => s.GetProperty("start").GetDateTime() == start);
        Assert.DoesNotContain(ScheduleTests.Slots(await Ok(Post, "DoctorSchedule/GetDoctorScheduleByDay", new { doctorId = doctor.Id, day = day.Day, month = day.Month, year = day.Year })),
            s => s.GetProperty("start").GetDateTime() == start);

        // The patient view and the doctor view each count the one booking.
        var info = (await Ok(Get, "User/GetUserByToken", token: patient.Token)).GetProperty("bookSessionInfo");
        Assert.Equal(1, info.GetProperty("countBookedSession").GetInt32());
        var byDoctor = await Ok(Get, $"Doctor?doctorId={doctor.Id}");
        Assert.Equal(1, byDoctor.GetProperty("countBookedSession").GetInt32());
        var byToken = await Ok(Get, "Doctor/GetDoctorByToken", token: doctor.Token);
        // The doctor's own view lists the booking with this patient and the one weekly slot.
        Assert.Equal(patient.Id, Assert.Single(byToken.GetProperty("bookSessions").EnumerateArray()).GetProperty("patientId").GetString());
        Assert.Single(byToken.GetProperty("weekSchedules").EnumerateArray());
    }

    [Fact]
    public async Task Book_AnonymousPatientWithoutAddress()
    {
        var doctor = await NewUser(UserType.Doctor, "Dr Anonymous");
        // A random eleven-digit phone gives a fresh anonymous user, whose token books a session.
        var phone = Random.Shared.NextInt64(10_000_000_000, 99_999_999_999).ToString();
        var token = (await Ok(Post, $"User/AnonymousUser?phone={phone}")).GetProperty("authToken").GetString();
        await Ok(Post, "BookSession", Booking(doctor, DateTime.Today.AddDays(4).AddHours(9)), token);
        // Only the doctor's mail is awaited, since this patient has no email.
        await Mail(doctor.Email, "Session booked");
        Assert.Single((await Ok(Get, "BookSession/GetAllBookSessionByPatient", token: token)).EnumerateArray());
    }

    [Fact]
    public async Task Lists_FilterByOwnerAndStatus()
    {
        var (doctor, patient, id, start) = await Booked();
        // Another patient may not read the booking.
        await Denied(Get, $"BookSession?bookSessionId={id}", token: (await NewUser(UserType.Patient)).Token);
        var session = await Ok(Get, $"BookSession?bookSessionId={id}", token: patient.Token);
        Assert.Equal("Dr Booked", session.GetProperty("doctorName").GetString());
        Assert.Equal("Patient Booked", session.GetProperty("patientName").GetString());
        // The start comes back exactly as it was booked.
        Assert.Equal(start, session.GetProperty("startDateTime").GetDateTime());
        Assert.False(string.IsNullOrEmpty(session.GetProperty("sessionName").GetString()));

        // Status filters: the new booking counts as Active, and not as End or Cancel.
        Assert.Single((await Ok(Get, "BookSession/GetAllBookSessionByDoctor?status=Active", token: doctor.Token)).EnumerateArray());
        Assert.Empty((await Ok(Get, "BookSession/GetAllBookSessionByDoctor?status=End", token: doctor.Token)).EnumerateArray());
        Assert.Single((await Ok(Get, "BookSession/GetAllBookSessionByPatient", token: patient.Token)).EnumerateArray());
        // Doctor/GetBookSessions is for that doctor, and a patient is denied.
        await Denied(Get, $"Doctor/GetBookSessions?doctorId={doctor.Id}", token: patient.Token);
        Assert.Single((await Ok(Get, $"Doctor/GetBookSessions?doctorId={doctor.Id}&status=Active", token: doctor.Token)).EnumerateArray());
        // The list of all bookings needs an admin.
        await Denied(Get, "BookSession/GetallBookSessions", token: patient.Token);
        var admin = await Admin();
        Assert.Contains((await Ok(Get, "BookSession/GetallBookSessions?status=Active", token: admin.Token)).EnumerateArray(),
            b => b.GetProperty("id").GetInt32() == id);
        Assert.DoesNotContain((await Ok(Get, "BookSession/GetallBookSessions?status=Cancel", token: admin.Token)).EnumerateArray(),
            b => b.GetProperty("id").GetInt32() == id);
    }

    [Fact]
    public async Task ChangeStatus_CancelMailsBoth()
    {
        var (doctor, patient, id, _) = await Booked();
        // A patient who is not on the booking is denied; the booking's own patient may cancel, and
        // both parties then get a cancellation mail.
        await Denied(Put, "BookSession", new { id, newStatus = BookStatus.Cancel }, (await NewUser(UserType.Patient)).Token);
        await Ok(Put, "BookSession", new { id, newStatus = BookStatus.Cancel }, patient.Token);
        Assert.Equal(BookStatus.Cancel, (BookStatus)(await Ok(Get, $"BookSession?bookSessionId={id}", token: patient.Token)).GetProperty("status").GetInt32());
        await Mail(patient.Email, "Session cancelled");
        await Mail(doctor.Email, "Session cancelled");
    }

    [Fact]
    public async Task StartAndJoin_OnlyByTheBookingsDoctorAndPatient()
    {
        var (doctor, patient, id, _) = await Booked();
        var other = await NewUser(UserType.Doctor);
        // These are Refused, not Denied: the service checks that the caller is the booking's
        // doctor in order to start and its patient in order to join.
        await Refused(Post, "BookSession/DoctorStartSession", new { bookSessionId = id }, other.Token);
        await Refused(Post, "BookSession/DoctorStartSession", new { bookSessionId = id }, patient.Token);
        await Refused(Post, "BookSession/PatientJoinSession", new { bookSessionId = id }, doctor.Token);

        // Each call answers the caller's name and sets its own timestamp on the booking.
        Assert.Equal("Dr Booked", (await Ok(Post, "BookSession/DoctorStartSession", new { bookSessionId = id }, doctor.Token)).GetProperty("name").GetString());
        Assert.Equal("Patient Booked", (await Ok(Post, "BookSession/PatientJoinSession", new { bookSessionId = id }, patient.Token)).GetProperty("name").GetString());
        var session = await Ok(Get, $"BookSession?bookSessionId={id}", token: doctor.Token);
        Assert.NotEqual(JsonValueKind.Null, session.GetProperty("doctorCreateSessionAt").ValueKind);
        Assert.NotEqual(JsonValueKind.Null, session.GetProperty("patientJoinSessionAt").ValueKind);
    }

    [Fact]
    public async Task Report_StoredOncePerSessionAndListedForThePatient()
    {
        var (doctor, patient, id, _) = await Booked();
        var other = await NewUser(UserType.Patient);
        // Born thirty years ago tomorrow, so the patient is still 29, and the age counts only
        // completed years.
        var birthDay = DateTime.Today.AddYears(-30).AddDays(1);
        await Ok(Put, "User", new { id = patient.Id, name = "Patient Booked", birthDay }, patient.Token);
        // Before any report exists, reading it is refused.
        await Refused(Get, $"BookSession/GetReportBySessionId?sessionId={id}", token: doctor.Token);
        // Patients may not write reports.
        await Denied(Put, "BookSession/AddSessionReport", new { sessionId = id, mood = "low" }, patient.Token);
        await Ok(Put, "BookSession/AddSessionReport", new { sessionId = id, mood = "low", speech = "slow" }, doctor.Token);
        // A second report for the same session replaces the first: the stored mood is better, and
        // the patient's list holds one report.
        await Ok(Put, "BookSession/AddSessionReport", new { sessionId = id, mood = "better", speech = "slow" }, doctor.Token);

        // Reading a report is for the booking's doctor; another patient is denied.
        await Denied(Get, $"BookSession/GetReportBySessionId?sessionId={id}", token: other.Token);
        var report = await Ok(Get, $"BookSession/GetReportBySessionId?sessionId={id}", token: doctor.Token);
        Assert.Equal("better", report.GetProperty("mood").GetString());
        Assert.Equal("Dr Booked", report.GetProperty("doctorName").GetString());

        await Denied(Get, $"BookSession/GetPatientReports?patientId={patient.Id}", token: other.Token);
        // A patient's reports are denied to other patients and to a doctor who has no booking with
        // that patient.
        await Denied(Get, $"BookSession/GetPatientReports?patientId={patient.Id}", token: (await NewUser(UserType.Doctor)).Token);
        var reports = await Ok(Get, $"BookSession/GetPatientReports?patientId={patient.Id}", token: doctor.Token);
        Assert.Equal("Patient Booked", reports.GetProperty("name").GetString());
        Assert.Equal(29, reports.GetProperty("age").GetInt32());
        Assert.Equal(id, Assert.Single(reports.GetProperty("reports").EnumerateArray()).GetProperty("bookSessionId").GetInt32());
    }

    [Fact]
    public async Task GetDate_AnswersWithoutToken()
    {
        var date = await Ok(Get, "BookSession/GetDate");
        // The server time answers without a token and must lie within a minute of the current UTC
        // time.
        Assert.InRange(date.GetDateTime(), DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow.AddMinutes(1));
    }

    [Fact]
    public async Task Background_EndsPastSessionsRemindsOnceAndRegeneratesSlots()
    {
        // Booking times are built from UTC plus three hours, cut to whole minutes: one booking two
        // hours before that clock and one 30 minutes after it.
        var clock = DateTime.UtcNow.AddHours(3);
        var ended = await Booked(new DateTime(clock.Year, clock.Month, clock.Day, clock.Hour, clock.Minute, 0).AddHours(-2));
        var soon = await Booked(new DateTime(clock.Year, clock.Month, clock.Day, clock.Hour, clock.Minute, 0).AddMinutes(30));
        // An account whose email holds a space books the soon start with another doctor; Call
        // leaves the result unchecked, and the reminders for the real booking must still go out.
        var typo = (await Ok(Post, "User", new { userName = "Typo", password = Password, email = "typo " + NewEmail(), type = UserType.Patient })).GetProperty("authToken").GetString();
        await Call(Post, "BookSession", Booking(await NewUser(UserType.Doctor), soon.start), typo);
        var doctor = await NewUser(UserType.Doctor);
        // A weekly slot on day number 1 at 08:00; its generated count is recorded before the job
        // runs.
        await Ok(Post, "WeekSchedule", new { dayNumber = 1, hour = 8, minute = 0, minutesDuration = 30 }, doctor.Token);
        var generated = ScheduleTests.Slots(await Ok(Get, $"DoctorSchedule/GetDoctorScheduleBydoctorId?doctorId={doctor.Id}")).Count;
        // a slot that no date can hold, stored before the hours were checked
        var broken = await NewUser(UserType.Doctor);
        // Inserted straight into the database with hour 24; the refresh below must still add slots
        // for the other doctor.
        Db(db => db.WeekSchedules.Add(new WeekSchedule { DoctorId = broken.Id, DayNumber = 1, Hour = 24, MinutesDuration = 30 }).Context.SaveChanges());

        // Single also asserts that exactly one BackgroundJobsService is registered as a hosted
        // service; its timer methods are called directly with null state.
        var jobs = Factory.Services.GetServices<IHostedService>().OfType<BackgroundJobsService>().Single();
        jobs.refershDoctorsScheudles(null);
        // The refresh adds slots beyond those that the weekly slot first generated.
        Assert.True(ScheduleTests.Slots(await Ok(Get, $"DoctorSchedule/GetDoctorScheduleBydoctorId?doctorId={doctor.Id}")).Count > generated);

        jobs.refershChangeBookSessionStatus(null);
        // The session starting in 30 minutes sends a reminder to its patient and its doctor.
        await Mail(soon.patient.Email, "Session reminder");
        await Mail(soon.doctor.Email, "Session reminder");
        // Polls up to 50 times, 100 ms apart, until the session that started two hours ago reads
        // End.
        for (var i = 0; i < 50 && (await Ok(Get, $"BookSession?bookSessionId={ended.id}", token: ended.patient.Token)).GetProperty("status").GetInt32() != (int)BookStatus.End; i++)
            await Task.Delay(100);
        Assert.Equal(BookStatus.End, (BookStatus)(await Ok(Get, $"BookSession?bookSessionId={ended.id}", token: ended.patient.Token)).GetProperty("status").GetInt32());
        // The upcoming session stays Active.
        Assert.Equal(BookStatus.Active, (BookStatus)(await Ok(Get, $"BookSession?bookSessionId={soon.id}", token: soon.patient.Token)).GetProperty("status").GetInt32());

        await Task.Delay(1000);
        jobs.refershChangeBookSessionStatus(null);
        // The count reads the folder once, without the retries in Mail, so this wait gives any
        // mail from the second run time to be written.
        await Task.Delay(1000);
        var folder = Path.Combine(ApiFactory.Root, "stubs", "mail");
        var reminders = Directory.GetFiles(folder, "*.eml").Select(f => MimeKit.MimeMessage.Load(f))
            .Count(m => m.To.Mailboxes.Any(a => a.Address == soon.patient.Email) && m.Subject == "Session reminder");
        // After both runs, exactly two reminder mails to this patient are in the folder.
        Assert.Equal(2, reminders);
    }
}
