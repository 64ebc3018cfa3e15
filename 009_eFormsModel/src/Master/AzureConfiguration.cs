/*
 * Holds one Azure AD application registration: tenant and domain details, application name, client
 * ID and secret fields, sign-in and sign-out callback paths, iOS and Android redirect settings,
 * and a flag for whether Azure authentication is used, plus audit fields.
 */
using System;

namespace eForms.Model.Master
{
    public class AzureConfiguration
    {
        public int ServiceID { get; set; }
        public int AzureID { get; set; }
        public string InstanceURL { get; set; }
        public string ServiceName { get; set; }
        public string TenantName { get; set; }
        public string TenantID { get; set; }
        public string PrimaryDomain { get; set; }
        public string DomainName { get; set; }
        public string ApplicationName { get; set; }
        public string ClientID { get; set; }
        public string ClientSecretID { get; set; }
        public string ClientSecretValue { get; set; }
        public string CallbackPath { get; set; }
        public string SignedOutCallbackPath { get; set; }
        public DateTime CreatedOn { get; set; }

        public string CreatedBy { get; set; }
        /// <summary>
        /// Nullable so a record with no modification time can leave it unset, while CreatedOn
        /// always holds a value.
        /// </summary>
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
        public bool IsAzureAuthentication { get; set; }
        public string iOSRedirectURI { get; set; }  
        public string AndroidRequest { get; set; }  
    }
}
