/*
 * Exercises the clip API: clips are created as multipart forms with an MP3 part and a base64
 * data-URL cover, then read back, updated, rated, reviewed and deleted. NewClip makes a fresh clip
 * per test with an admin token and finds it again in the public list by a unique title. The tests
 * check that the stored files are served byte for byte, that updates and deletes succeed only with
 * the admin's token, and that ratings and reviews are kept per category.
 */
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using OnlineClinic.Entities;
using Xunit;

namespace OnlineClinic.Tests;

public class ClipTests : ApiTest
{
    public ClipTests(ApiFactory factory) : base(factory) { }

    /// <summary>
    /// These payloads are compared with the bytes served back after upload, so they must match what
    /// is posted.
    /// </summary>
    private static readonly byte[] Audio = Encoding.ASCII.GetBytes("ID3 audio bytes");
    private static readonly byte[] Cover = Encoding.ASCII.GetBytes("PNG cover bytes");

    /// <summary>
    /// Every form gets the same cover as a data URL built from Cover, including the update forms,
    /// so callers pass only the text fields.
    /// </summary>
    private static MultipartFormDataContent Form(params (string name, string value)[] fields)
    {
        var form = new MultipartFormDataContent();
        foreach (var (name, value) in fields) form.Add(new StringContent(value), name);
        form.Add(new StringContent("data:image/png;base64," + Convert.ToBase64String(Cover)), "CoverURL");
        return form;
    }

    private async Task<JsonElement> NewClip()
    {
        // Format N gives 32 hex digits with no dashes, so the Single lookup below matches only
        // this clip even when the list holds clips from other tests.
        var title = "Calm " + Guid.NewGuid().ToString("N");
        var form = Form(("Title", title), ("Description", "Breathing"), ("Text", "Breathe in"), ("VideoURL", "video"));
        var audio = new ByteArrayContent(Audio);
        audio.Headers.ContentType = new MediaTypeHeaderValue("audio/mpeg");
        form.Add(audio, "audioFile", "calm.mp3");
        await Ok(Post, "Clip", form, (await Admin()).Token);
        // The create call's response is ignored, so the id and file URLs come only from this
        // token-less listing.
        return (await Ok(Get, "Clip")).EnumerateArray().Single(c => c.GetProperty("title").GetString() == title);
    }

    [Fact]
    public async Task Clip_CreatedWithFilesUpdatedListedAndDeleted()
    {
        var clip = await NewClip();
        var id = clip.GetProperty("id").GetInt32();
        var admin = (await Admin()).Token;
        // The URLs come back as relative paths, hence the leading slash.
        Assert.Equal(Audio, await Client.GetByteArrayAsync("/" + clip.GetProperty("audioURL").GetString()));
        Assert.Equal(Cover, await Client.GetByteArrayAsync("/" + clip.GetProperty("coverURL").GetString()));

        // The update is first sent with no token and must fail.
        await Denied(Post, "Clip/Update", Form(("Id", id.ToString()), ("Title", "Anyone's")));
        // No new audio part is sent, only the current audioURL, and the read below expects that
        // URL unchanged.
        await Ok(Post, "Clip/Update", Form(("Id", id.ToString()), ("Title", "Renamed " + id), ("Description", "Updated"), ("Text", "t"), ("VideoURL", "v"),
            ("AudioURL", clip.GetProperty("audioURL").GetString())), admin);
        var updated = await Ok(Get, $"Clip/GetById?clipId={id}");
        Assert.Equal("Updated", updated.GetProperty("description").GetString());
        Assert.Equal(clip.GetProperty("audioURL").GetString(), updated.GetProperty("audioURL").GetString());
        Assert.Contains("Renamed " + id, (await Ok(Get, "Clip/GetClipNames")).EnumerateArray().Select(n => n.GetString()));
        // The image upload takes a plain string here and answers with the literal body done.
        Assert.Equal("done", await (await Call(Post, "Clip/UploadImg", "image")).Content.ReadAsStringAsync());

        // Deleting is tried with no token, then with a patient's token, and only then with the
        // admin's.
        await Denied(Delete, $"Clip?clipId={id}");
        await Denied(Delete, $"Clip?clipId={id}", token: (await NewUser(UserType.Patient)).Token);
        await Ok(Delete, $"Clip?clipId={id}", token: admin);
        Assert.DoesNotContain((await Ok(Get, "Clip")).EnumerateArray(), c => c.GetProperty("id").GetInt32() == id);
        Assert.DoesNotContain("Renamed " + id, (await Ok(Get, "Clip/GetClipNames")).EnumerateArray().Select(n => n.GetString()));
    }

    [Fact]
    public async Task Rate_AveragesTheRatedCategoryOnly()
    {
        var id = (await NewClip()).GetProperty("id").GetInt32();
        // Ratings are posted without a token. Audio rated 4 and 5 averages (4 + 5) / 2 = 4.5,
        // video's single 2 stays 2, and text, never rated, reads 0.
        await Ok(Post, "ClipRate", new { category = ClipCategory.video, clipId = id, rate = 2 });
        await Ok(Post, "ClipRate", new { category = ClipCategory.audio, clipId = id, rate = 4 });
        await Ok(Post, "ClipRate", new { category = ClipCategory.audio, clipId = id, rate = 5 });
        var clip = await Ok(Get, $"Clip/GetById?clipId={id}");
        Assert.Equal(4.5, clip.GetProperty("audioRate").GetDouble());
        Assert.Equal(2, clip.GetProperty("videoRate").GetDouble());
        Assert.Equal(0, clip.GetProperty("textRate").GetDouble());
    }

    [Fact]
    public async Task Review_ShownByClipOnlyOnceApproved()
    {
        var id = (await NewClip()).GetProperty("id").GetInt32();
        var text = "Helpful " + id;
        // The per-clip list stays empty for this review until it is approved, yet GetAll lists it
        // with or without the approved=false filter.
        await Ok(Post, "ClipReview", new { clipCategory = ClipCategory.text, clipId = id, review = text });
        Assert.Empty((await Ok(Get, $"ClipReview/GetByClip?clipId={id}&category=text")).EnumerateArray());
        var review = (await Ok(Get, "ClipReview/GetAll?approved=false")).EnumerateArray().Single(r => r.GetProperty("review").GetString() == text);
        Assert.Contains((await Ok(Get, "ClipReview/GetAll")).EnumerateArray(), r => r.GetProperty("review").GetString() == text);

        // Approval without a token fails. After the admin approves it, the review shows only under
        // the text category it was filed in and leaves the unapproved list.
        await Denied(Put, $"ClipReview/ApproveReview?reviewId={review.GetProperty("reviewId").GetInt32()}");
        await Ok(Put, $"ClipReview/ApproveReview?reviewId={review.GetProperty("reviewId").GetInt32()}", token: (await Admin()).Token);
        Assert.Equal(text, Assert.Single((await Ok(Get, $"ClipReview/GetByClip?clipId={id}&category=text")).EnumerateArray()).GetProperty("review").GetString());
        Assert.Empty((await Ok(Get, $"ClipReview/GetByClip?clipId={id}&category=audio")).EnumerateArray());
        Assert.DoesNotContain((await Ok(Get, "ClipReview/GetAll?approved=false")).EnumerateArray(), r => r.GetProperty("review").GetString() == text);
    }
}
