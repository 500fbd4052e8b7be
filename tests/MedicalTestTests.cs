/*
 * Covers medical tests: an admin creates a test with score ranges and a weighted question, and
 * results are looked up by score or by chosen answers. NewTest builds a fresh test per call and
 * returns its id with its single question, whose answer ids AnswerId looks up by English text.
 * Other tests check that updates replace ranges and answers and that deleted items are refused.
 * The last checks that a taken test is scored, mailed in the chosen language and, for a signed-in
 * patient, stored.
 */
using System.Text.Json;
using OnlineClinic.Entities;
using Xunit;

namespace OnlineClinic.Tests;

public class MedicalTestTests : ApiTest
{
    public MedicalTestTests(ApiFactory factory) : base(factory) { }

    /// <summary>A test with ranges 0-4 and 5-10 and one question whose answers weigh 1 and 6.</summary>
    private async Task<(Guid testId, JsonElement question)> NewTest()
    {
        // The random name lets the Single lookup by name find only this test.
        var name = "Anxiety " + Guid.NewGuid().ToString("N");
        var admin = (await Admin()).Token;
        await Ok(Post, "MedicalTest", new
        {
            name, nameAR = "قلق", description = "How anxious are you?",
            testRanges = new[]
            {
                new { from = 0, to = 4, resultDescription = "Low", resultDescriptionAR = "منخفض" },
                new { from = 5, to = 10, resultDescription = "High", resultDescriptionAR = "مرتفع" }
            }
        }, admin);
        var testId = (await Ok(Get, "MedicalTest")).EnumerateArray().Single(t => t.GetProperty("name").GetString() == name).GetProperty("id").GetGuid();
        await Ok(Post, "TestQuestion", new
        {
            question = "Do you worry?", questionAR = "هل تقلق؟", testId,
            answersDTO = new[] { new { answer = "never", answerAR = "أبدا", weight = 1 }, new { answer = "often", answerAR = "غالبا", weight = 6 } }
        }, admin);
        // Index 0 is this question because the test was just given exactly one.
        var question = (await Ok(Get, $"TestQuestion/GetQuestionByTestId?testId={testId}"))[0];
        return (testId, question);
    }

    /// <summary>
    /// Single throws if no answer, or more than one, has this English text.
    /// </summary>
    private static int AnswerId(JsonElement question, string answer) =>
        question.GetProperty("answers").EnumerateArray().Single(a => a.GetProperty("answer").GetString() == answer).GetProperty("id").GetInt32();

    [Fact]
    public async Task MedicalTest_CreatedWithRangesUpdatedAndDeleted()
    {
        var (testId, _) = await NewTest();
        var admin = (await Admin()).Token;
        // Creating without a token and deleting with a patient's token must both fail.
        await Denied(Post, "MedicalTest", new { name = "Anyone's" });
        await Denied(Delete, $"MedicalTest?testId={testId}", token: (await NewUser(UserType.Patient)).Token);
        var test = await Ok(Get, $"MedicalTest/GetById?testId={testId}");
        // Assert.Equal compares the sequences in order, so the ranges must come back as Low then
        // High.
        Assert.Equal(new[] { "Low", "High" }, test.GetProperty("testRanges").EnumerateArray().Select(r => r.GetProperty("resultDescription").GetString()));

        // The update sends a single range 0–20. Reading back one range shows the list is replaced,
        // not appended to.
        await Ok(Put, "MedicalTest", new { id = testId, name = "Renamed", nameAR = "قلق", testRanges = new[] { new { from = 0, to = 20, resultDescription = "Any", resultDescriptionAR = "أي" } } }, admin);
        test = await Ok(Get, $"MedicalTest/GetById?testId={testId}");
        Assert.Equal("Renamed", test.GetProperty("name").GetString());
        var range = Assert.Single(test.GetProperty("testRanges").EnumerateArray());

        await Ok(Delete, $"MedicalTest/DeleteRange?rangeId={range.GetProperty("id").GetInt32()}", token: admin);
        Assert.Empty((await Ok(Get, $"MedicalTest/GetById?testId={testId}")).GetProperty("testRanges").EnumerateArray());
        await Ok(Delete, $"MedicalTest?testId={testId}", token: admin);
        Assert.DoesNotContain((await Ok(Get, "MedicalTest")).EnumerateArray(), t => t.GetProperty("id").GetGuid() == testId);
        // Once the test is deleted, fetching it by id is refused.
        await Refused(Get, $"MedicalTest/GetById?testId={testId}");
    }

    [Fact]
    public async Task Result_ByScoreAndByAnswersAndNoRangeRefused()
    {
        var (testId, question) = await NewTest();
        // Range ends are inclusive: 4 is the top of 0–4 and 5 the bottom of 5–10. A score of 11
        // falls in no range and is refused.
        Assert.Equal("Low", (await Ok(Get, $"MedicalTest/GetResultByScore?score=4&testId={testId}")).GetProperty("resultDescription").GetString());
        Assert.Equal("High", (await Ok(Get, $"MedicalTest/GetResultByScore?score=5&testId={testId}")).GetProperty("resultDescription").GetString());
        await Refused(Get, $"MedicalTest/GetResultByScore?score=11&testId={testId}");

        // Answering often, weight 6, gives a score of 6, inside 5–10, so the High range's Arabic
        // text is expected.
        var often = new[] { new { value = AnswerId(question, "often"), text = "often", question = "Do you worry?" } };
        var result = await Ok(Post, $"MedicalTest/GetResultByAnswers?testId={testId}", often);
        Assert.Equal("مرتفع", result.GetProperty("resultDescriptionAR").GetString());
    }

    [Fact]
    public async Task Questions_ListedUpdatedAndDeleted()
    {
        var (testId, question) = await NewTest();
        var admin = (await Admin()).Token;
        var questionId = question.GetProperty("id").GetInt32();
        var one = await Ok(Get, $"TestQuestion?questionId={questionId}");
        // Both answers come back, and the choices list gives their Arabic texts in order.
        Assert.Equal(2, one.GetProperty("answers").GetArrayLength());
        var choices = (await Ok(Get, $"TestQuestion/GetChoicesByTestId?testId={testId}"))[0];
        Assert.Equal(new[] { "أبدا", "غالبا" }, choices.GetProperty("choicesAR").EnumerateArray().Select(c => c.GetProperty("text").GetString()));

        // The update carries a single answer, yes with weight 2, and afterwards only that answer
        // remains.
        await Ok(Put, "TestQuestion", new { id = questionId, question = "Do you sleep?", questionAR = "هل تنام؟", testId, answers = new[] { new { answer = "yes", answerAR = "نعم", weight = 2 } } }, admin);
        var updated = (await Ok(Get, $"TestQuestion/GetQuestionByTestId?testId={testId}"))[0];
        Assert.Equal("Do you sleep?", updated.GetProperty("question").GetString());
        Assert.Equal("yes", Assert.Single(updated.GetProperty("answers").EnumerateArray()).GetProperty("answer").GetString());

        // Deleting without a token fails. After the admin's delete, the question list is empty and
        // the lookup by id is refused.
        await Denied(Delete, $"TestQuestion?questionId={questionId}");
        await Ok(Delete, $"TestQuestion?questionId={questionId}", token: admin);
        Assert.Empty((await Ok(Get, $"TestQuestion/GetQuestionByTestId?testId={testId}")).EnumerateArray());
        await Refused(Get, $"TestQuestion?questionId={questionId}");
    }

    [Fact]
    public async Task UserTest_ByEmailAndSignedIn_ScoredStoredAndMailedInTheChosenLanguage()
    {
        var (testId, question) = await NewTest();
        var email = NewEmail();
        // Anonymous path: never weighs 1, so a score of 1 falls in 0–4 and the English mail must
        // mention Low.
        await Ok(Post, "UserMedicalTest/CreateUserTestByEmail", new { testId, lang = "en", email, answers = new[] { new { value = AnswerId(question, "never") } } });
        Assert.Contains("Low", (await Mail(email, "Results of")).HtmlBody);
        // The same request with the address prefixed by typo and a space is refused.
        await Refused(Post, "UserMedicalTest/CreateUserTestByEmail", new { testId, lang = "en", email = "typo " + email, answers = new[] { new { value = AnswerId(question, "never") } } });

        var patient = await NewUser(UserType.Patient, "Tested Patient");
        // Signed-in path with lang ar: often weighs 6, so the mail carries the High range's Arabic
        // text and the patient's name.
        await Ok(Post, "UserMedicalTest", new { testId, lang = "ar", answers = new[] { new { value = AnswerId(question, "often") } } }, patient.Token);
        var mail = await Mail(patient.Email, "Results of");
        Assert.Contains("مرتفع", mail.HtmlBody);
        Assert.Contains("Tested Patient", mail.HtmlBody);
        // The stored result, read with the patient's token, gives the English description even
        // though the mail was in Arabic.
        var result = Assert.Single((await Ok(Get, "User/GetUserByToken", token: patient.Token)).GetProperty("testResultDTOs").EnumerateArray());
        Assert.Equal("High", result.GetProperty("resultDescription").GetString());
    }
}
