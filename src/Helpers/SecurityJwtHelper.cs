/*
 * Creates and parses the signed bearer tokens for the API. GenerateAccessToken puts the user id
 * under the "id" claim and the user type under the role claim, then signs with HMAC-SHA256 using a
 * key made from the configured secret. Program gives the same SigningKey to JWT bearer validation,
 * so tokens issued here pass validation there. GetUserIdByAccessToken reads the "id" claim back
 * out.
 */
using System.Security.Claims;
using System.Text;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

namespace OnlineClinic.Helpers
{
    /// <summary>
    /// Issues and reads the HS256 access tokens keyed by SettingsHelper.Secret.
    /// </summary>
    public class SecurityJwtHelper
    {
        public const string UserIdClaim = "id";
        private readonly SettingsHelper _settings;
        private readonly JsonWebTokenHandler _handler = new JsonWebTokenHandler();

        public SecurityJwtHelper(IOptions<SettingsHelper> settings)
        {
            _settings = settings.Value;
        }

        /// <summary>
        /// Built anew from the secret's UTF-8 bytes on each read; the same secret always yields the
        /// same key.
        /// </summary>
        public SymmetricSecurityKey SigningKey => new SymmetricSecurityKey(Encoding.UTF8.GetBytes(_settings.Secret));

        public string GenerateAccessToken(string userId, string role, DateTime expires)
        {
            return _handler.CreateToken(new SecurityTokenDescriptor
            {
                Subject = new ClaimsIdentity(new[] { new Claim(UserIdClaim, userId), new Claim(ClaimTypes.Role, role) }),
                Expires = expires,
                SigningCredentials = new SigningCredentials(SigningKey, SecurityAlgorithms.HmacSha256)
            });
        }

        public string GetUserIdByAccessToken(string accessToken)
        {
            // GetClaim throws when the token carries no claim named "id".
            return _handler.ReadJsonWebToken(accessToken).GetClaim(UserIdClaim).Value;
        }
    }
}
