/*
 * Message contract. CreateByUser differs from Create only by taking a separate user id.
 */
using OnlineClinic.DTO.MessageDTOs;

namespace OnlineClinic.Interfaces;

public interface IMessageService
{
     Task Create(CreateMessageDTO messageDTO);

     Task CreateByUser(CreateMessageDTO messageDTO,string userId);

     Task<List<MessageDTO>> GetAll();

     Task<MessageDTO> GetById(int MessageId);
}
