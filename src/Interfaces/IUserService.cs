/*
 * User account contract behind UserController, covering creation, sign-in, codes, passwords,
 * updates, ratings, pictures, status, blocking and lookups. GetEntity, GetDoctors, GetUserByPhone,
 * GetUserById and GetAllUsers are synchronous, and the rest return tasks. CreateUser, SignIN,
 * ConfirmCode, SignInAnonymous and ChangePassowrd each return ResultSignInDTO.
 */
using Microsoft.AspNetCore.Http;
using OnlineClinic.DTO;
using OnlineClinic.DTO.UserDTOs;
using OnlineClinic.Entities;

namespace OnlineClinic.Interfaces;

public interface  IUserService
{
    Task<CreatePatientDTO> CreatePatient(CreatePatientDTO request);
    
    Task<ResultSignInDTO> CreateUser(CreateUserDTO request);

    Task<ResultSignInDTO> SignIN(RequestSignInDTO userDTO);

    Task<UserDTO> GetUserDTO(string id);

    User GetEntity(string id);        

    List<User> GetDoctors();

    List<UserDTO> GetAllUsers(UserType? type);

    Task<ResultSignInDTO> ConfirmCode(ConfirmCodeDTO codeDTO);

    Task<ResultSignInDTO> SignInAnonymous(string phone);

    User GetUserByPhone(string phone);

    Task BlockUser(string userId);

    Task UpdateDoctor(UpdateDoctorDTO doctor);
    Task UpdateUser(UpdateUserDTO user);
    Task UpdateRate(string id, double rate);

    Task UploadProfilePicture(IFormFile image, string userId);

    User GetUserById(string id);
    Task ChangeStatus(string email, userStatus status);

    Task<List<DoctorDTO>> FilterDoctors(RequestfilterDoctorsDTO filterRequest);
    Task RequestNewCode(string userEmail);

    Task<ResultSignInDTO> ChangePassowrd(RequestChangePasswordDTO changePasswordDTO);

}
