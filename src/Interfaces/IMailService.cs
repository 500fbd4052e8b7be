/*
 * Sends one email described by a MailRequest, asynchronously.
 */
using OnlineClinic.DTO.EmailDTOs;

namespace OnlineClinic.Interfaces;

public interface IMailService
{
    Task SendEmailAsync(MailRequest mailRequest);
}
