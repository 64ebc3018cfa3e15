namespace eForms.Web.Models
{
    /// <summary>
    /// The web front end's settings (appsettings.json, section "MyConfiguration").
    /// </summary>
    public class MyConfiguration
    {
        /// <summary>
        /// Tenant used when no customer code comes with the request (Azure AD sign-in).
        /// </summary>
        public string TenantCode { get; set; }

        /// <summary>
        /// Base address of the Web API, ending with "/".
        /// </summary>
        public string ServiceUrl { get; set; }

        /// <summary>
        /// Virtual directory the site runs under: "" at the root, else "/name".
        /// </summary>
        public string VdPath { get; set; }

        public string Version { get; set; }
        public string Patch { get; set; }
        public string VersionCode { get; set; }

        /// <summary>
        /// Base address of the eHappiness audit service, ending with "/".
        /// </summary>
        public string eHappinessServiceUrl { get; set; }
    }
}
