/*
 * Holds one service's Azure AD sign-in setup as plain properties: tenant and domain, application
 * client ID and secret, sign-in and sign-out callback paths, audit stamps and a switch for Azure
 * authentication.
 */
using System;

namespace eForms.Model.Master
{
    public class AzureADConfiguration
    {
        public int ServiceID { get; set; }
        public int AzureADID { get; set; }
        public string InstanceURL { get; set; }
        public string ServiceName { get; set; }
        public string? TenantName { get; set; }
        public string? TenantID { get; set; }
        public string? PrimaryDomain { get; set; }
        public string DomainName { get; set; } = null!;
        public string ApplicationName { get; set; } = null!;
        public string ClientID { get; set; } = null!;
        public string? ClientSecretID { get; set; }
        public string? ClientSecretValue { get; set; }
        public string? CallbackPath { get; set; }
        public string? SignedOutCallbackPath { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; } = null!;
        /// <summary>
        /// Nullable, unlike CreatedOn, so a record can carry no modification time or author.
        /// </summary>
        public DateTime? ModifiedOn { get; set; }
        public string? ModifiedBy { get; set; }
        /// <summary>
        /// Defaults to false when not set.
        /// </summary>
        public bool IsAzureAuthentication { get; set; }
    }
}
