/*
 * Registers and signs in anonymous users by phone number. Create writes an AnonymousUser record,
 * then an Identity User of type Anonymous with the same phone, then hands over to
 * UserService.SignInAnonymous, which finds that account by phone and issues its token. SignIn goes
 * straight to that last step.
 */
using Microsoft.AspNetCore.Identity;
using OnlineClinic.DTO.UserDTOs;
using OnlineClinic.Entities;
using OnlineClinic.Interfaces;

namespace OnlineClinic.Services
{
    public class AnonymousUserService : IAnonymousUserService
    {
        private readonly IGenericRepository<AnonymousUser> _Repo;
        private readonly UserManager<User> _userManager;
        private readonly IUserService _userService;
        private readonly ILogger<AnonymousUserService> _Logger;

        public AnonymousUserService(IGenericRepository<AnonymousUser> repo, UserManager<User> userManager,
            IUserService userService, ILogger<AnonymousUserService> logger)
        {
            _Repo = repo;
            _userManager = userManager;
            _userService = userService;
            _Logger = logger;
        }

        public async Task<ResultSignInDTO> Create(string phone)
        {
            // The record is saved on its own, before the Identity account exists; if the account
            // is refused, Succeeded throws after this row is already written.
            _Repo.Insert(new AnonymousUser { PhoneNumber = phone, Phone = phone, CreatedDate = DateTime.UtcNow });
            _Repo.Save();
            // the account that a token names
            UserService.Succeeded(await _userManager.CreateAsync(new User
            {
                UserName = "Anonymous",
                PhoneNumber = phone,
                userType = UserType.Anonymous,
                Status = userStatus.Active,
                CreatedDate = DateTime.UtcNow
            }));
            _Logger.LogInformation("New Anonymous User Added {@Phone} {@Timestamp}", phone, DateTime.UtcNow);
            return await _userService.SignInAnonymous(phone);
        }

        public async Task<ResultSignInDTO> SignIn(string phone) => await _userService.SignInAnonymous(phone);

        /// <summary>
        /// Loads every anonymous record into memory.
        /// </summary>
        public async Task<List<AnonymousUser>> GetAll() => _Repo.GetAll().Value.ToList();
    }
}
