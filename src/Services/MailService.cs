/*
 * Builds and sends one HTML email over SMTP using host, port and credentials from the bound
 * MailSettings. Attachments are read fully into memory before the message body is built.
 * Connection or authentication failures are logged and rethrown. Sending is awaited afterwards,
 * and the connection is closed only after a send that did not throw.
 */
using MailKit.Net.Smtp;
using Microsoft.Extensions.Options;
using MimeKit;
using OnlineClinic.DTO.EmailDTOs;
using OnlineClinic.Interfaces;
using SmtpClient = MailKit.Net.Smtp.SmtpClient;

namespace OnlineClinic.Services
{
    public class MailService : IMailService
    {
        private readonly ILogger<MailService> _Logger;
        private readonly MailSettings _mailSettings;

        public MailService(IOptions<MailSettings> mailSettings, ILogger<MailService> logger)
        {
            _mailSettings = mailSettings.Value;
            _Logger = logger;
        }
        public async Task SendEmailAsync(MailRequest mailRequest)
        {
            var email = new MimeMessage();
            // The Sender header and the SMTP login both use the configured account address.
            email.Sender = MailboxAddress.Parse(_mailSettings.Mail);
            email.To.Add(MailboxAddress.Parse(mailRequest.ToEmail));
            email.Subject = mailRequest.Subject;
            var builder = new BodyBuilder();
            if (mailRequest.Attachments != null)
            {
                foreach (var file in mailRequest.Attachments)
                {
                    // Zero-length uploads are skipped rather than attached as empty parts.
                    if (file.Length > 0)
                    {
                        byte[] fileBytes;
                        using (var ms = new MemoryStream())
                        {
                            file.CopyTo(ms);
                            fileBytes = ms.ToArray();
                        }

                        // The content type comes from the upload's own ContentType, so a malformed
                        // value makes ContentType.Parse throw.
                        builder.Attachments.Add(file.FileName, fileBytes, ContentType.Parse(file.ContentType));
                    }
                }
            }
            // From is a fixed no-reply mailbox, separate from the Sender set above.
            email.From.Add(new MailboxAddress("no-reply", "no-reply@clinic-mail.example"));
            builder.HtmlBody = mailRequest.Body;
            email.Body = builder.ToMessageBody();
            using var smtp = new SmtpClient();
            try
            {
                // SecureSocketOptions.Auto lets MailKit choose SSL or STARTTLS based on the port
                // and server.
                smtp.Connect(_mailSettings.Host, _mailSettings.Port, MailKit.Security.SecureSocketOptions.Auto);
                smtp.Authenticate(_mailSettings.Mail, _mailSettings.Password);
            }
            catch (Exception es)
            {
                _Logger.LogError("Fail To Send Email : {@Error}, {@Reciever}, {@Subject}, {@Timestamp}",
                    es.Message,
                    mailRequest.ToEmail, mailRequest.Subject, DateTime.UtcNow);
                // Only the original message is kept. The original exception type and stack trace
                // are not carried into the rethrow.
                throw new Exception(es.Message);
            }

            // Failures during SendAsync are not caught or logged here and go straight to the
            // caller.
            await smtp.SendAsync(email);
            _Logger.LogInformation("Email Sent Successfully :{@Reciever}, {@Subject}, {@Timestamp}",
                    mailRequest.ToEmail, mailRequest.Subject, DateTime.UtcNow);
            // Passing true sends QUIT so the server ends the session cleanly.
            smtp.Disconnect(true);
        }
    }
}
