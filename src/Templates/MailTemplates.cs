/*
 * Static builders that return HTML email bodies as strings for session bookings, cancellations and
 * reminders, a support acknowledgement, an email verification code, and assessment results in
 * English or Arabic. Every method is a pure string function with no shared state, so call order
 * does not matter. The session methods come in patient and doctor pairs that take the same three
 * arguments. Each of them HTML-encodes the supplied names with WebUtility.HtmlEncode and puts the
 * date and the time of day on separate lines.
 */
using System.Net;

namespace OnlineClinic.Templates;

public static class MailTemplates
{
    /// <summary>
    /// Patient-facing booking confirmation: the patient is greeted by name, and the doctor's name
    /// follows the booking notice.
    /// </summary>
    public static string emailBodyForUser(string patientName, string doctorName, DateTime date)
    {
        // date.Date.ToShortDateString() follows the current culture, while date.TimeOfDay prints a
        // TimeSpan, so a 14:30 session shows as 14:30:00, with seconds and no AM/PM.
        return @$"<p style=""line-height: 1; text-align: center;"">عزيزي {WebUtility.HtmlEncode(patientName)}</p>
<p style=""text-align: center;""><br></p>
<p style=""line-height: 1; text-align: center;"">تم حجز جلسه مع دكتور {WebUtility.HtmlEncode(doctorName)}</p>
<p style=""line-height: 1; text-align: center;"">تاريخ:{date.Date.ToShortDateString()}</p>
<h1 style=""line-height: 1; text-align: center;""><strong> الزمن :{date.TimeOfDay}</strong></h1>";

    }
    /// <summary>
    /// Doctor-facing counterpart of emailBodyForUser with the same argument order (patientName
    /// first), but here the doctor is greeted and the patient is named in the notice.
    /// </summary>
    public static string emailBodyForDoctor(string patientName, string doctorName, DateTime date)
    {
        return @$"<p style=""line-height: 1; text-align: center;"">عزيزي الدكتور {WebUtility.HtmlEncode(doctorName)}</p>
<p style=""text-align: center;""><br></p>
<p style=""line-height: 1; text-align: center;"">تم حجز جلسه مع العميل {WebUtility.HtmlEncode(patientName)}</p>
<p style=""line-height: 1; text-align: center;"">تاريخ:{date.Date.ToShortDateString()}</p>
<h1 style=""line-height: 1; text-align: center;""><strong> الزمن :{date.TimeOfDay}</strong></h1>";

    }

    /// <summary>
    /// Patient-facing cancellation notice; the layout and the date and time lines match the booking
    /// email, and only the wording changes.
    /// </summary>
    public static string emailBodyCancelSessionForUser(string patientName, string doctorName, DateTime date)
    {
        return @$"<p style=""line-height: 1; text-align: center;"">عزيزي  {WebUtility.HtmlEncode(patientName)}</p>
<p style=""text-align: center;""><br></p>
<p style=""line-height: 1; text-align: center;"">تم  إلغاء حجز جلسه مع دكتور {WebUtility.HtmlEncode(doctorName)}</p>
<p style=""line-height: 1; text-align: center;"">تاريخ:{date.Date.ToShortDateString()}</p>
<h1 style=""line-height: 1; text-align: center;""><strong> الزمن :{date.TimeOfDay}</strong></h1>";

    }
    /// <summary>
    /// Doctor-facing cancellation; the patient's name follows the cancellation wording directly,
    /// without the client label used in the other doctor emails.
    /// </summary>
    public static string emailBodyCancelSessionForDoctor(string patientName, string doctorName, DateTime date)
    {
        return @$"<p style=""line-height: 1; text-align: center;"">عزيزي الدكتور {WebUtility.HtmlEncode(doctorName)}</p>
<p style=""text-align: center;""><br></p>
<p style=""line-height: 1; text-align: center;""> تم إلغاء حجز الجلسه  {WebUtility.HtmlEncode(patientName)}</p>
<p style=""line-height: 1; text-align: center;"">تاريخ:{date.Date.ToShortDateString()}</p>
<h1 style=""line-height: 1; text-align: center;""><strong> الزمن :{date.TimeOfDay}</strong></h1>";

    }
    /// <summary>
    /// Day-before reminder for the patient; the body carries only the session's date and time, so
    /// when it goes out is decided by whoever calls it.
    /// </summary>
    public static string emailBodyReminderDayBeforeForUser(string patientName, string doctorName, DateTime date)
    {
        return @$"<p style=""line-height: 1; text-align: center;"">عزيزي {WebUtility.HtmlEncode(patientName)}</p>
<p style=""text-align: center;""><br></p>
<p style=""line-height: 1; text-align: center;"">تذكير لجلسه مع دكتور  {WebUtility.HtmlEncode(doctorName)}</p>
<p style=""line-height: 1; text-align: center;"">تاريخ:{date.Date.ToShortDateString()}</p>
<h1 style=""line-height: 1; text-align: center;""><strong> الزمن :{date.TimeOfDay}</strong></h1>";

    }
    public static string emailBodyReminderDayBeforeForDoctor(string patientName, string doctorName, DateTime date)
    {
        return @$"<p style=""line-height: 1; text-align: center;"">عزيزي الدكتور {WebUtility.HtmlEncode(doctorName)}</p>
<p style=""text-align: center;""><br></p>
<p style=""line-height: 1; text-align: center;"">تذكير لجلسه مع العميل {WebUtility.HtmlEncode(patientName)}</p>
<p style=""line-height: 1; text-align: center;"">تاريخ:{date.Date.ToShortDateString()}</p>
<h1 style=""line-height: 1; text-align: center;""><strong> الزمن :{date.TimeOfDay}</strong></h1>";

    }
    /// <summary>
    /// Differs from emailBodyReminderDayBeforeForUser only by one space in the reminder line, so
    /// the text itself does not say how far ahead the session is.
    /// </summary>
    public static string emailBodyReminderHourBeforeForUser(string patientName, string doctorName, DateTime date)
    {
        return @$"<p style=""line-height: 1; text-align: center;"">عزيزي {WebUtility.HtmlEncode(patientName)}</p>
<p style=""text-align: center;""><br></p>
<p style=""line-height: 1; text-align: center;"">تذكير لجلسه مع دكتور {WebUtility.HtmlEncode(doctorName)}</p>
<p style=""line-height: 1; text-align: center;"">تاريخ:{date.Date.ToShortDateString()}</p>
<h1 style=""line-height: 1; text-align: center;""><strong> الزمن :{date.TimeOfDay}</strong></h1>";

    }
    /// <summary>
    /// Returns exactly the same markup as emailBodyReminderDayBeforeForDoctor for the same
    /// arguments.
    /// </summary>
    public static string emailBodyReminderHourBeforeForDoctor(string patientName, string doctorName, DateTime date)
    {
        return @$"<p style=""line-height: 1; text-align: center;"">عزيزي الدكتور {WebUtility.HtmlEncode(doctorName)}</p>
<p style=""text-align: center;""><br></p>
<p style=""line-height: 1; text-align: center;"">تذكير لجلسه مع العميل {WebUtility.HtmlEncode(patientName)}</p>
<p style=""line-height: 1; text-align: center;"">تاريخ:{date.Date.ToShortDateString()}</p>
<h1 style=""line-height: 1; text-align: center;""><strong> الزمن :{date.TimeOfDay}</strong></h1>";

    }


    /// <summary>
    /// English support acknowledgement; only the patient's name is interpolated, and it is
    /// HTML-encoded.
    /// </summary>
    public static string productTeamSupport(string patientName)
    {
        return @$" <html><p> Dear {WebUtility.HtmlEncode(patientName)},</p> <p> Product team will reponse to your message soon. </p>  <p> Warm regards</p></html>";
    }

    /// <summary>
    /// Verification email: name is HTML-encoded, while code is inserted into the h1 heading as
    /// given.
    /// </summary>
    public static string userEmailBody(string name, string code)
    {

        return @$"<html>

                      <body>

                      <p>Dear {WebUtility.HtmlEncode(name)},</p>

                      <p>Thank you for your interest in our services.

              To continue using your account, please use this code below to verify your email address first.</p>
</hr>
<h1>{code} </h1>
                      <p>Best Wishes</p>

                      </body>

                      </html>

                     ";

    }

    /// <summary>
    /// Two verbatim literals are joined with +, and only the first is interpolated, so braces in
    /// the closing paragraphs would print literally. userName is encoded, but testName and result
    /// are inserted as given, so any markup in result renders as HTML.
    /// </summary>
    public static string userTestEmailBodyEn(string result, string testName, string userName = "")
    {

        return @$"<html> 
<body> 
<p>Dear {WebUtility.HtmlEncode(userName)},</p> 
<p>I hope this email finds you well. 

 Following your recent completion of {testName} , we're sharing the results of the assessment with you.</p> 
 </hr> 
<h2>{result} </h2> </p> " + @"<p>Please remember that the results of this test are just one aspect of understanding your mental health.<p>

Additionally, please remember that your results will remain private and secure.</p><p>Thank you for your participation and your commitment to your mental well-being.</p><p>Warm regards,</p></body> </html>";
    }

    /// <summary>
    /// Arabic counterpart of userTestEmailBodyEn; the html element sets direction: rtl for
    /// right-to-left layout, and the trailing closing text is an ordinary literal with no
    /// interpolation.
    /// </summary>
    public static string userTestEmailBodyAr(string resultAr, string testNameAr, string userName = "")
    {
        return @$"<html style="" direction: rtl;""> <body> <p> عزيزي {WebUtility.HtmlEncode(userName)}
</p> 
 <p> بعد الانتهاء مؤخرًا من {testNameAr}، فإننا نشارك نتائج التقييم معك.
</p> <p><h2> {resultAr} </h2></p>" + "يرجى تذكر أن نتائج هذا الاختبار ليست سوى جانب واحد من فهم صحتك العقلية.<p>بالإضافة إلى ذلك، يرجى تذكر أن نتائجك ستظل خاصة وآمنة.</p><p>أشكركم على مشاركتكم والتزامكم بسلامتكم النفسية. </p> <p>تحياتي حارة، </p>";
    }
}
