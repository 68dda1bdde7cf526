/*
 * Shapes for sign-in. LoginService posts LoginRequest to login/login and RefreshTokenRequest to
 * login/refresh as JSON. Both calls deserialize a LoginReply, or give null on a non-success
 * status, and Identity describes the signed-in member inside that reply.
 */
using System;
using Solnenia_MobileApiModels.Shared;

namespace Solnenia_MobileApiModels.AuthModels
{
    public class Identity
    {
        public int CustomerID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Company { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Two-letter ISO country code.
        /// </summary>
        public string Country { get; set; }
        public int CustomerTypeID { get; set; }
    }

    public class LoginRequest
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Sent on both sign-in and refresh, together with Environment.
        /// </summary>
        public int AppBuildVersion { get; set; }
        public EnvironmentType Environment { get; set; }
    }

    public class RefreshTokenRequest
    {
        public string Token { get; set; }
        public int AppBuildVersion { get; set; }
        public EnvironmentType Environment { get; set; }
    }

    public class LoginReply
    {
        public StatusReply Status { get; set; }
        public Identity Identity { get; set; }
        public string Token { get; set; }
        public string RefreshToken { get; set; }
        /// <summary>
        /// Read by Newtonsoft from the reply's date text; DateTime.MinValue when the field is
        /// absent.
        /// </summary>
        public DateTime SlidingExpiration { get; set; }
        public EnvironmentType Environment { get; set; }
    }
}
