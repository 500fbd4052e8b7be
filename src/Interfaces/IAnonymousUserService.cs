/*
 * Creates, signs in and lists anonymous users identified only by phone number.
 */
using OnlineClinic.DTO.UserDTOs;
using OnlineClinic.Entities;

namespace OnlineClinic.Interfaces;

public interface IAnonymousUserService
{
    Task<ResultSignInDTO> Create(string phone);
    
    Task<ResultSignInDTO> SignIn(string phone);

    Task<List<AnonymousUser>> GetAll();

}
