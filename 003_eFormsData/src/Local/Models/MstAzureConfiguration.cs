/*
 * Carries one application registration's sign-in values as plain settable properties with no
 * logic; ServiceId is an int key, and every endpoint, path and secret is a free string.
 */
using System;

namespace eForms.Data.Local.Models
{
    /// <summary>
    /// The Azure AD application registered for one MstAzureServiceConfiguration.
    /// </summary>
    public class MstAzureConfiguration
    {
        public int AzureId { get; set; }
        public int ServiceId { get; set; }
        public string ApplicationName { get; set; }
        public string InstanceUrl { get; set; }
        public string DomainName { get; set; }
        public string ClientId { get; set; }
        public string ClientSecretId { get; set; }
        public string ClientSecreatValue { get; set; }
        public string CallbackPath { get; set; }
        public string SignedOutCallbackPath { get; set; }
        public string iOSRedirectURI { get; set; }
        public string AndroidRequest { get; set; }
        /// <summary>
        /// CreatedOn is a non-nullable DateTime and defaults to DateTime.MinValue when unset;
        /// ModifiedOn can stay without a value.
        /// </summary>
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    }
}
