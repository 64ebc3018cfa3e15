/*
 * Plain settable properties with no logic; identity, employee, role, locale and device values sit
 * side by side in one object.
 */
using System;

namespace eForms.Data.Local.Models
{
    /// <summary>
    /// One user of the tenant: sign-in name, employee link, role and the device and display settings
    /// kept per user.
    /// </summary>
    public class MstUser
    {
        public int UserId { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string PrincipalName { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public string EmpCompany { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// RoleId is a non-nullable int, so a user object created without a role carries 0.
        /// </summary>
        public int RoleId { get; set; }
        public string Culture { get; set; }
        public string TimeZone { get; set; }
        public string TechnicianType { get; set; }
        public string Shift { get; set; }
        public string DefaultMenu { get; set; }
        public bool IsActive { get; set; }
        public bool IsDelete { get; set; }
        /// <summary>
        /// DeletedDate and InActiveDate are nullable, so a user can leave both empty alongside the
        /// IsDelete and IsActive flags.
        /// </summary>
        public DateTime? DeletedDate { get; set; }
        public DateTime? InActiveDate { get; set; }
        /// <summary>
        /// IsADUser and IsAzureADUser are nullable bools with three states: true, false or no
        /// value; IsSuperAdmin is a plain bool that defaults to false.
        /// </summary>
        public bool? IsADUser { get; set; }
        public bool? IsAzureADUser { get; set; }
        public bool IsSuperAdmin { get; set; }
        public string IxberiaDistributerId { get; set; }
        public string IxberiaUserId { get; set; }
        public bool? MobileView { get; set; }
        public string MobileDeviceToken { get; set; }
        public string MobileDeviceType { get; set; }
        public DateTime? LastActivityDate { get; set; }
        public DateTime? ForgotPwdLinkDate { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    }
}
