/*
 * Tests doctors' availability: weekly slots have a day number, start time and length, and dated
 * slots are generated from them or created for a single date. Each test makes a fresh doctor with
 * NewUser and works only with that doctor's slots, so counts and Single checks stay exact. The
 * checks cover refusal of overlapping slots and the day numbering. They also cover deletes that
 * drop generated dated slots, owner-only changes, the accepted date range, and cancelling that
 * keeps the slot for later regeneration.
 */
using System.Text.Json;
using OnlineClinic.Entities;
using Xunit;

namespace OnlineClinic.Tests;

public class ScheduleTests : ApiTest
{
    public ScheduleTests(ApiFactory factory) : base(factory) { }

    /// <summary>The code's day numbers: Sunday is 1.</summary>
    public static int DayNumber(DateTime day) => (int)day.DayOfWeek + 1;

    /// <summary>
    /// Copies the array into a list so tests can index it and read Count.
    /// </summary>
    public static List<JsonElement> Slots(JsonElement slots) => slots.EnumerateArray().ToList();

    [Fact]
    public async Task WeekSchedule_GeneratesDatedSlotsAndRefusesClashAndNonDoctor()
    {
        var doctor = await NewUser(UserType.Doctor);
        // Two days ahead keeps the chosen weekday's first occurrence in the future.
        var day = DateTime.Today.AddDays(2);
        var slot = new { dayNumber = DayNumber(day), hour = 10, minute = 0, minutesDuration = 45 };
        await Ok(Post, "WeekSchedule", slot, doctor.Token);
        // A second route, CreateSchedule, also adds a weekly slot, so the weekly list holds hours
        // 10 and 14 once sorted.
        await Ok(Post, "WeekSchedule/CreateSchedule", new { dayNumber = DayNumber(day), hour = 14, minute = 30, minutesDuration = 30 }, doctor.Token);

        var weekly = Slots(await Ok(Get, $"WeekSchedule/GetDoctorSchedule/{doctor.Id}"));
        Assert.Equal(new[] { 10, 14 }, weekly.Select(w => w.GetProperty("hour").GetInt32()).Order());
        var dated = Slots(await Ok(Get, $"DoctorSchedule/GetDoctorScheduleBydoctorId?doctorId={doctor.Id}"));
        Assert.Contains(dated, d => d.GetProperty("start").GetDateTime() == day.AddHours(10));
        // Only this weekday has weekly slots, so every dated slot must fall on it.
        Assert.All(dated, d => Assert.Equal(day.DayOfWeek, d.GetProperty("start").GetDateTime().DayOfWeek));

        // Checked against the 10:00–10:45 slot: repeating it is refused and 9:50–10:20 overlaps
        // it. 10:50–11:20 starts after it ends and is accepted.
        await Refused(Post, "WeekSchedule", slot, doctor.Token);
        await Refused(Post, "WeekSchedule", new { dayNumber = DayNumber(day), hour = 9, minute = 50, minutesDuration = 30 }, doctor.Token);
        await Ok(Post, "WeekSchedule", new { dayNumber = DayNumber(day), hour = 10, minute = 50, minutesDuration = 30 }, doctor.Token);
        await Ok(Post, "WeekSchedule", new { dayNumber = DayNumber(day), hour = 12, minute = 50, minutesDuration = 30 }, doctor.Token);
        // 13:05–13:15 lies wholly inside the 12:50–13:20 slot just added, so it is refused.
        await Refused(Post, "WeekSchedule", new { dayNumber = DayNumber(day), hour = 13, minute = 5, minutesDuration = 10 }, doctor.Token);
        var patient = await NewUser(UserType.Patient);
        // A patient can neither create a weekly slot nor have a weekly schedule read by id.
        await Refused(Post, "WeekSchedule", new { dayNumber = 1, hour = 8, minute = 0, minutesDuration = 30 }, patient.Token);
        await Refused(Get, $"WeekSchedule/GetDoctorSchedule/{patient.Id}");
    }

    [Fact]
    public async Task WeekSchedule_ByDayAndDeletes()
    {
        var doctor = await NewUser(UserType.Doctor);
        // By DayNumber, 2 is Monday and 3 is Tuesday.
        await Ok(Post, "WeekSchedule", new { dayNumber = 2, hour = 9, minute = 0, minutesDuration = 30 }, doctor.Token);
        await Ok(Post, "WeekSchedule", new { dayNumber = 3, hour = 9, minute = 0, minutesDuration = 30 }, doctor.Token);
        var monday = Slots(await Ok(Get, "WeekSchedule/GetDoctorScheduleByDay?dayNumber=2", token: doctor.Token));
        Assert.Equal(2, Assert.Single(monday).GetProperty("dayNumber").GetInt32());

        await Ok(Delete, $"WeekSchedule?id={monday[0].GetProperty("id").GetInt32()}", token: doctor.Token);
        // Recreating the deleted Monday slot succeeds, so deleting it frees the time for the clash
        // check.
        await Ok(Post, "WeekSchedule", new { dayNumber = 2, hour = 9, minute = 0, minutesDuration = 30 }, doctor.Token);
        var again = Slots(await Ok(Get, "WeekSchedule/GetDoctorScheduleByDay?dayNumber=2", token: doctor.Token));
        await Ok(Delete, $"WeekSchedule?id={Assert.Single(again).GetProperty("id").GetInt32()}", token: doctor.Token);
        var left = Slots(await Ok(Get, $"WeekSchedule/GetDoctorSchedule/{doctor.Id}"));
        Assert.Equal(3, Assert.Single(left).GetProperty("dayNumber").GetInt32());
        // With both Monday weekly slots deleted, no generated dated slot on a Monday remains.
        Assert.DoesNotContain(Slots(await Ok(Get, $"DoctorSchedule/GetDoctorScheduleBydoctorId?doctorId={doctor.Id}")),
            d => d.GetProperty("start").GetDateTime().DayOfWeek == DayOfWeek.Monday);

        var other = await NewUser(UserType.Doctor);
        // Another doctor may not delete this doctor's slot. The owner's delete-all then empties
        // the weekly list.
        await Refused(Delete, $"WeekSchedule?id={left[0].GetProperty("id").GetInt32()}", token: other.Token);
        await Ok(Delete, "WeekSchedule/DeleteAllDoctorSchedule", token: doctor.Token);
        Assert.Empty(Slots(await Ok(Get, $"WeekSchedule/GetDoctorSchedule/{doctor.Id}")));
    }

    [Fact]
    public async Task DoctorSchedule_CreatesDatedOrWeeklySlotWithinSixtyDays()
    {
        var doctor = await NewUser(UserType.Doctor);
        var day = DateTime.Today.AddDays(3);
        // A non-repeatable slot becomes one dated entry at the date plus time, here 15:30, flagged
        // as not from the week schedule.
        await Ok(Post, "DoctorSchedule/CreateSchedule", new { start = day, isRepeatable = false, time = "15:30", minutesDuration = 30 }, doctor.Token);
        var byDay = Slots(await Ok(Post, "DoctorSchedule/GetDoctorScheduleByDay", new { doctorId = doctor.Id, day = day.Day, month = day.Month, year = day.Year }));
        var dated = Assert.Single(byDay);
        Assert.Equal(day.AddHours(15).AddMinutes(30), dated.GetProperty("start").GetDateTime());
        Assert.False(dated.GetProperty("isWeekSchedule").GetBoolean());

        // A repeatable slot becomes a weekly slot on the date's weekday. Single also shows the
        // earlier non-repeatable call added no weekly slot.
        await Ok(Post, "DoctorSchedule/CreateSchedule", new { start = day, isRepeatable = true, time = "17:00", minutesDuration = 30 }, doctor.Token);
        var weekly = Assert.Single(Slots(await Ok(Get, $"WeekSchedule/GetDoctorSchedule/{doctor.Id}")));
        Assert.Equal(DayNumber(day), weekly.GetProperty("dayNumber").GetInt32());
        Assert.Equal(17, weekly.GetProperty("hour").GetInt32());

        // Yesterday and 62 days ahead are both refused, while 3 days ahead was accepted.
        await Refused(Post, "DoctorSchedule/CreateSchedule", new { start = DateTime.Today.AddDays(-1), isRepeatable = false, time = "10:00", minutesDuration = 30 }, doctor.Token);
        await Refused(Post, "DoctorSchedule/CreateSchedule", new { start = DateTime.Today.AddDays(62), isRepeatable = false, time = "10:00", minutesDuration = 30 }, doctor.Token);
    }

    [Fact]
    public async Task DoctorSchedule_CancelOwnSlotAndRegenerate()
    {
        var doctor = await NewUser(UserType.Doctor);
        var day = DateTime.Today.AddDays(2);
        await Ok(Post, "WeekSchedule", new { dayNumber = DayNumber(day), hour = 11, minute = 0, minutesDuration = 30 }, doctor.Token);
        // This weekly slot is the doctor's only one, so every dated slot is one of its occurrences
        // and the first is taken.
        var slot = Slots(await Ok(Get, $"DoctorSchedule/GetDoctorScheduleBydoctorId?doctorId={doctor.Id}"))[0];
        var slotId = slot.GetProperty("id").GetInt32();

        var other = await NewUser(UserType.Doctor);
        await Refused(Delete, $"DoctorSchedule?doctorScheduleId={slotId}", token: other.Token);
        // Only the owning doctor may cancel. Cancelling keeps the slot in the list and sets
        // isCanceled.
        await Ok(Delete, $"DoctorSchedule?doctorScheduleId={slotId}", token: doctor.Token);
        Assert.True(Slots(await Ok(Get, $"DoctorSchedule/GetDoctorScheduleBydoctorId?doctorId={doctor.Id}"))
            .Single(s => s.GetProperty("id").GetInt32() == slotId).GetProperty("isCanceled").GetBoolean());

        var before = Slots(await Ok(Get, $"DoctorSchedule/GetDoctorScheduleBydoctorId?doctorId={doctor.Id}")).Count;
        // Another doctor is denied regeneration up to 60 days. The owner's run must add slots and
        // keep the cancelled slot's id.
        await Denied(Post, "DoctorSchedule", new { doctorId = doctor.Id, untilDay = 60 }, other.Token);
        await Ok(Post, "DoctorSchedule", new { doctorId = doctor.Id, untilDay = 60 }, doctor.Token);
        var after = Slots(await Ok(Get, $"DoctorSchedule/GetDoctorScheduleBydoctorId?doctorId={doctor.Id}"));
        Assert.True(after.Count > before, $"{after.Count} slots after, {before} before");
        Assert.Contains(after, s => s.GetProperty("id").GetInt32() == slotId);
    }
}
