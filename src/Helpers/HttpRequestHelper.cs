/*
 * Reads the bearer token from the current request's Authorization header and resolves the caller's
 * user id through SecurityJwtHelper. IsSelfOrAdmin checks that id against the given users, then
 * falls back to an Admin role check on the request's principal.
 */
using OnlineClinic.Entities;

namespace OnlineClinic.Helpers
{
    public class HttpRequestHelper
    {
        private readonly IHttpContextAccessor HttpContextAccessor;
        private readonly SecurityJwtHelper SecurityJwt;

        public HttpRequestHelper(IHttpContextAccessor httpContextAccessor, SecurityJwtHelper securityJwt)
        {
            HttpContextAccessor = httpContextAccessor;
            SecurityJwt = securityJwt;
        }

        /// <summary>
        /// Expects a header shaped like a scheme, a space and a token; a missing header or one
        /// without a space throws here.
        /// </summary>
        public string GetUserAccessToken()
        {
            string authHeader = HttpContextAccessor.HttpContext.Request.Headers["Authorization"];
            return authHeader.Split(" ")[1];
        }
        /// <summary>
        /// Parses the token again on every access, because nothing is cached.
        /// </summary>
        public string CurrentUserId => SecurityJwt.GetUserIdByAccessToken(GetUserAccessToken());

        /// <summary>
        /// True when the signed-in user is one of the given users or an admin.
        /// </summary>
        public bool IsSelfOrAdmin(params string[] userIds) =>
            userIds.Contains(CurrentUserId) || HttpContextAccessor.HttpContext.User.IsInRole(nameof(UserType.Admin));

    }
}
