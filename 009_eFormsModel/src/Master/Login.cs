/*
 * Carries a sign-in request: user name, password, email, tenant and module, an OTP, a remember-me
 * flag, last activity time and an Azure AD token.
 */
using System;

namespace eForms.Model.Master
{
    public class Login
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string TenantCode { get; set; }
        public string Email { get; set; }
        public DateTime LastActivityDate { get; set; }
        public bool RememberMe { get; set; }
        public string OTP { get; set; }
        public int ModuleId { get; set; }
        public string azureAdToken { get; set; }
    }
}
