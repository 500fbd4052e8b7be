/*
 * Handles accounts through ASP.NET Core Identity: registration, password sign-in, e-mail
 * confirmation codes, password change, anonymous sign-in by phone, status changes, profile updates
 * and profile pictures. Every path that signs someone in ends in GetSignInResult, which refuses
 * blocked users and issues a seven-day token from SecurityJwtHelper. Account writes go through
 * Update, which saves with UserManager and turns an Identity failure into an exception via
 * Succeeded. Plain reads use the generic repository on the same scoped context.
 */
using System.Security.Cryptography;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Identity;
using OnlineClinic.DTO.EmailDTOs;
using OnlineClinic.DTO.UserDTOs;
using OnlineClinic.Entities;
using OnlineClinic.Helpers;
using OnlineClinic.Interfaces;
using OnlineClinic.Templates;

namespace OnlineClinic.Services
{
    public class UserService : IUserService
    {
        private readonly IGenericRepository<User> _Repo;
        private readonly UserManager<User> _userManager;
        private readonly IBookSessionService _bookService;
        private readonly IUserTestService _userTestService;
        private readonly IMailService _mailService;
        private readonly SecurityJwtHelper _securityJwt;
        private readonly IWebHostEnvironment _HostingEnvironment;
        private readonly ILogger<UserService> _Logger;

        public UserService(IGenericRepository<User> repo,
            UserManager<User> userManager,
            IBookSessionService bookService,
            IUserTestService userTestService,
            IMailService mailService,
            SecurityJwtHelper securityJwt,
            IWebHostEnvironment webHostEnvironment,
            ILogger<UserService> logger)
        {
            _Repo = repo;
            _userManager = userManager;
            _bookService = bookService;
            _userTestService = userTestService;
            _mailService = mailService;
            _securityJwt = securityJwt;
            _HostingEnvironment = webHostEnvironment;
            _Logger = logger;
        }

        public async Task<CreatePatientDTO> CreatePatient(CreatePatientDTO request)
        {
            // the account and its password
            User entity = request.createUserDTO().GetEntity();
            // the patient's profile
            User profile = request.GetEntity();
            // Profile values are copied onto the account built from createUserDTO, so one row
            // holds both; the profile object itself is never saved.
            entity.userType = profile.userType;
            entity.Gender = profile.Gender;
            entity.BirthDay = profile.BirthDay;
            entity.PhoneNumber = profile.PhoneNumber;
            entity.MaritalStatus = profile.MaritalStatus;
            await CreateAccount(entity, request.password);
            // The request itself is returned, and no token is issued for a new patient.
            return request;
        }

        public async Task<ResultSignInDTO> CreateUser(CreateUserDTO request)
        {
            User entity = request.GetEntity();
            await CreateAccount(entity, request.password);
            return GetSignInResult(entity);
        }

        private async Task CreateAccount(User entity, string password)
        {
            // CreateAsync hashes the password and stores the user, refusing passwords that break
            // Identity's rules.
            Succeeded(await _userManager.CreateAsync(entity, password));
            _Logger.LogInformation("New User Added {@UserId} {@UserType} {@Timestamp}", entity.Id, entity.userType, DateTime.UtcNow);
        }

        // Identity's refusals (such as its password rules) become the service's exception
        internal static void Succeeded(IdentityResult result)
        {
            if (!result.Succeeded)
            {
                // For example, two errors "A." and "B." become the single message "A. B.".
                throw new Exception(string.Join(" ", result.Errors.Select(e => e.Description)));
            }
        }

        public async Task<ResultSignInDTO> SignIN(RequestSignInDTO userDTO)
        {
            User user = await _userManager.FindByEmailAsync(userDTO.email);
            // A missing account and a wrong password give the same message.
            if (user == null || !await _userManager.CheckPasswordAsync(user, userDTO.password))
            {
                throw new Exception("Wrong email or password");
            }
            return GetSignInResult(user);
        }

        private ResultSignInDTO GetSignInResult(User user)
        {
            // Every token path passes through here, so a blocked user gets no token from sign-in,
            // registration, password change or anonymous sign-in.
            if (user.Status == userStatus.Block)
            {
                throw new Exception("User is blocked");
            }
            // expiresIn is the same instant written into the token's expiry: seven days from now,
            // in UTC.
            DateTime expires = DateTime.UtcNow.AddDays(7);
            return new ResultSignInDTO
            {
                authToken = _securityJwt.GenerateAccessToken(user.Id, user.userType.ToString(), expires),
                expiresIn = expires,
                userType = user.userType.ToString(),
                userName = user.UserName,
                phoneNumber = user.PhoneNumber,
                email = user.Email
            };
        }

        public async Task<UserDTO> GetUserDTO(string id)
        {
            User entity = GetEntity(id);
            if (entity == null)
            {
                // An unknown id yields null rather than an exception.
                return null;
            }
            UserDTO result = new UserDTO().GetDTO(entity);
            // Two further queries add booking counts and test results.
            result.BookSessionInfo = await _bookService.GetUserBookSessionInfo(id);
            result.testResultDTOs = await _userTestService.GetUserTestResults(id);
            return result;
        }

        public User GetEntity(string id) => _Repo.GetById(id);

        public User GetUserById(string id) => GetEntity(id);

        public List<User> GetDoctors() => _Repo.GetAll(u => u.userType == UserType.Doctor).Value.ToList();

        public List<UserDTO> GetAllUsers(UserType? type)
        {
            // A null type lists every user.
            return _Repo.GetAll(u => type == null || u.userType == type).Value.ToList()
                .Select(u => new UserDTO().GetDTO(u)).ToList();
        }

        public async Task<List<DoctorDTO>> FilterDoctors(RequestfilterDoctorsDTO filterRequest)
        {
            // Both rate bounds are inclusive, and gender and specialty are tested only when given;
            // this query runs before the experience test.
            var doctors = _Repo.GetAll(u => u.userType == UserType.Doctor
                && u.DoctorRate >= filterRequest.rateFrom && u.DoctorRate <= filterRequest.rateTo
                && (filterRequest.gender == null || u.Gender == filterRequest.gender)
                && (filterRequest.specialty == null || u.DoctorSpecialty == filterRequest.specialty)).Value.ToList();
            // With 2 as the number, a doctor who started 3 years and a day ago passes, because the
            // start plus 3 years already lies in the past; one who started 2 years 11 months ago
            // does not. Doctors without a start date are dropped, and the comparison uses local
            // time.
            if (filterRequest.yearsOfExpreinceMoreThan != null)
            {
                // whole years of experience more than the given number
                doctors = doctors.Where(d => d.DoctorStartExperience != null &&
                    d.DoctorStartExperience.Value.AddYears(filterRequest.yearsOfExpreinceMoreThan.Value + 1) <= DateTime.Now).ToList();
            }
            return doctors.Select(d => new DoctorDTO().GetDTO(d)).ToList();
        }

        public async Task<ResultSignInDTO> ConfirmCode(ConfirmCodeDTO codeDTO)
        {
            User user = await GetUserByCode(codeDTO.email, codeDTO.code);
            user.EmailConfirmed = true;
            // The confirmation is saved before SignIN checks the password, so a right code with a
            // wrong password still leaves the e-mail confirmed.
            await Update(user);
            return await SignIN(new RequestSignInDTO { email = codeDTO.email, password = codeDTO.password });
        }

        private async Task<User> GetUserByCode(string email, string code)
        {
            User user = await _userManager.FindByEmailAsync(email);
            // A stored code that is null or empty never matches, so an empty code cannot pass.
            if (user == null || string.IsNullOrEmpty(user.confirmCode) || user.confirmCode != code)
            {
                throw new Exception("Wrong code");
            }
            return user;
        }

        public async Task RequestNewCode(string userEmail)
        {
            User user = await _userManager.FindByEmailAsync(userEmail);
            if (user == null)
            {
                throw new Exception("User not found");
            }
            // The upper bound is exclusive, so the code is a six-digit number from 100000 to
            // 999999, drawn from the cryptographic generator.
            user.confirmCode = RandomNumberGenerator.GetInt32(100000, 1000000).ToString();
            // The code is saved before the mail goes out, so a failed mail still leaves the new
            // code in force.
            await Update(user);
            await _mailService.SendEmailAsync(new MailRequest
            {
                ToEmail = user.Email,
                Subject = "Confirmation code",
                Body = MailTemplates.userEmailBody(user.UserName, user.confirmCode)
            });
        }

        public async Task<ResultSignInDTO> ChangePassowrd(RequestChangePasswordDTO changePasswordDTO)
        {
            User user = await GetUserByCode(changePasswordDTO.userEmail, changePasswordDTO.confirmCode);
            // AddPasswordAsync refuses an account that still has a password, so the old one is
            // removed first; the new password must meet Identity's rules.
            await _userManager.RemovePasswordAsync(user);
            Succeeded(await _userManager.AddPasswordAsync(user, changePasswordDTO.newPassword));
            _Logger.LogInformation("Password Changed {@UserId} {@Timestamp}", user.Id, DateTime.UtcNow);
            return GetSignInResult(user);
        }

        public async Task<ResultSignInDTO> SignInAnonymous(string phone)
        {
            User user = GetUserByPhone(phone);
            if (user == null)
            {
                throw new Exception("User not found");
            }
            return GetSignInResult(user);
        }

        /// <summary>
        /// Only accounts of type Anonymous are matched by phone.
        /// </summary>
        public User GetUserByPhone(string phone) =>
            _Repo.GetAll(u => u.PhoneNumber == phone && u.userType == UserType.Anonymous).Value.FirstOrDefault();

        public async Task BlockUser(string userId)
        {
            User user = GetEntity(userId);
            // Blocking takes effect at the next token request, through GetSignInResult.
            user.Status = userStatus.Block;
            await Update(user);
        }

        public async Task ChangeStatus(string email, userStatus status)
        {
            User user = await _userManager.FindByEmailAsync(email);
            user.Status = status;
            await Update(user);
        }

        public async Task UpdateDoctor(UpdateDoctorDTO doctor)
        {
            // UpdateEntity applies the DTO's values onto the tracked user loaded by id, and Update
            // saves them.
            await Update(doctor.UpdateEntity(GetEntity(doctor.id)));
        }

        public async Task UpdateUser(UpdateUserDTO user)
        {
            await Update(user.UpdateEntity(GetEntity(user.id)));
        }

        public async Task UpdateRate(string id, double rate)
        {
            User doctor = GetEntity(id);
            doctor.DoctorRate = rate;
            await Update(doctor);
        }

        public async Task UploadProfilePicture(IFormFile image, string userId)
        {
            User user = GetEntity(userId);
            // For example, user u1 uploading photo.png gets images/profile/, then the
            // dd-MM-yyyy-HH-mm stamp, then -u1-photo.png. GetFileName drops any folders in the
            // client's file name, and a second upload with the same name in the same minute
            // overwrites the file.
            string filePath = Path.Combine("images", "profile", DateTime.Now.ToString("dd-MM-yyyy-HH-mm")) + $"-{userId}-{Path.GetFileName(image.FileName)}";
            // The images/profile folder must already exist under the web root, because FileStream
            // does not create folders.
            string fullPath = Path.Combine(_HostingEnvironment.WebRootPath, filePath);
            using (FileStream fileStream = new FileStream(fullPath, FileMode.Create))
            {
                await image.CopyToAsync(fileStream);
            }
            // The stored path is relative to the web root, which UseStaticFiles serves.
            user.ProfilePicture = filePath;
            await Update(user);
        }

        private async Task Update(User user)
        {
            // UpdateAsync writes the whole user; on failure Succeeded throws and the log line is
            // skipped.
            Succeeded(await _userManager.UpdateAsync(user));
            _Logger.LogInformation("User Updated {@UserId} {@Timestamp}", user.Id, DateTime.UtcNow);
        }
    }
}
