/*
 * Holds one tenant's identity values as plain settable properties with no logic; TenantId and
 * PrimaryDomain are strings, and the nullable ModifiedOn lets an unchanged row carry no edit time.
 */
using System;

namespace eForms.Data.Local.Models
{
    /// <summary>
    /// The Azure AD tenant that users sign in with.
    /// </summary>
    public class MstAzureServiceConfiguration
    {
        public int ServiceId { get; set; }
        public string ServiceName { get; set; }
        public string TenantName { get; set; }
        public string TenantId { get; set; }
        public string PrimaryDomain { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    }
}
