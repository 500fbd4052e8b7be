/*
 * Stores contact messages and emails an acknowledgement to the sender. Create takes every field
 * from the DTO. CreateByUser fills the contact fields from the user's profile and accepts only
 * patients. In both paths the message is inserted and saved before the mail is sent. A failed send
 * therefore reaches the caller as an exception after the message is already stored.
 */
using OnlineClinic.DTO.EmailDTOs;
using OnlineClinic.DTO.MessageDTOs;
using OnlineClinic.DTO.UserDTOs;
using OnlineClinic.Entities;
using OnlineClinic.Interfaces;

namespace OnlineClinic.Services
{
    public class MessageService : IMessageService
    {
        private readonly IGenericRepository<Message> _Repo;
        private readonly IUserService _UserService;
        private readonly IMailService _mailService;

        public MessageService(IGenericRepository<Message> repo, IUserService userService, IMailService mailService)
        {
            _Repo = repo;
            _UserService = userService;
            _mailService = mailService;
        }
        public async Task Create(CreateMessageDTO messageDTO)
        {
            Message entity = messageDTO.GetEntity();
            _Repo.Insert(entity);
            _Repo.Save();
            await SendMail(entity);
        }

        public async Task CreateByUser(CreateMessageDTO messageDTO, string userId)
        {
            // Only the user id, title and body come from the DTO; AddUserToMessage then fills in
            // the email, phone, name and gender.
            Message entity = new Message() { UserId = userId, Title = messageDTO.title, Body = messageDTO.body };
            entity = await AddUserToMessage(entity);
            _Repo.Insert(entity);
            _Repo.Save();
            await SendMail(entity);


        }

        private async Task<Message> AddUserToMessage(Message message)
        {
            UserDTO user = await _UserService.GetUserDTO(message.UserId);
            // The user type is compared with the enum member's name as a string. Non-patients
            // throw here, before anything is inserted.
            if (user.type != nameof(UserType.Patient))
                throw new Exception("Cannot send , please contact with admin");
            message.Email = user.email;
            message.Phone = user.phoneNumber;
            message.Name = user.name;
            message.Gender = user.gender;
            return message;
        }

        private async Task SendMail(Message entity)
        {
            try
            {
                // The mail goes to the message's Email, with a body built from the sender's Name.
                MailRequest mailRequest = new MailRequest()
                {
                    ToEmail = entity.Email,
                    Subject = "Your message have been recieved",
                    Body = Templates.MailTemplates.productTeamSupport(entity.Name)
                };
                 await _mailService.SendEmailAsync(mailRequest);
            }
            catch (Exception)
            {

                // The bare throw rethrows with the original stack trace, so mail errors reach
                // Create or CreateByUser unchanged.
                throw;
            }
           
        }

        public async Task<List<MessageDTO>> GetAll()
        {
            // No IsDeleted or user filter is applied, so every stored message is returned.
            return _Repo.GetAll().Value.Select(m => new MessageDTO().GetDTO(m)).ToList();
        }

        public async Task<MessageDTO> GetById(int MessageId)
        {
            Message message = _Repo.GetById(MessageId);
            return new MessageDTO().GetDTO(message);
        }
    }
}
