/*
 * Extends User with technician, employee, device, shift, paging and directory-user details, lists
 * of ComServCentr and Culture entries, and status fields such as UserExists, ValidateLnk and
 * ErrorMsg.
 */
using eForms.Model.Common;

using Microsoft.AspNetCore.Mvc.Rendering;

namespace eForms.Model.Master;

public class UserDetails : User
{
    public string TechnicianType { get; set; }
    /// <summary>
    /// Email, IsActive, LastActivityDate, EmployeeName, DefaultMenu and IsSuperAdmin hide the
    /// same-named User members, and CreatedOn through ModifiedBy hide those of RoleAuthorization. A
    /// reference typed as User or RoleAuthorization reads the hidden copies, not these.
    /// </summary>
    public string Email { get; set; }
    public bool IsActive { get; set; }
    public string IxberiaDistributerId { get; set; }
    public string IxberiaUserId { get; set; }
    public bool? MobileView { get; set; }
    public string MobileDeviceToken { get; set; }
    public string MobileDeviceType { get; set; }
    public DateTime? LastActivityDate { get; set; }
    public DateTime CreatedOn { get; set; }
    public string CreatedBy { get; set; }
    public DateTime? ModifiedOn { get; set; }
    public string ModifiedBy { get; set; }
    public int TotalCount { get; set; }
    public Pager Pager { get; set; }
    public List<ComServCentr> listComServCentr { get; set; }
    public List<Culture> ListCulture { get; set; }
    public string EmployeeName { get; set; }
    public string EmpCompany { get; set; }
    public bool IsNonServiceEmp { get; set; }
    public string Shift { get; set; }
    public bool? IsADUser { get; set; }
    public bool UserExists { get; set; }
    public bool ValidateLnk { get; set; }
    public string DefaultMenu { get; set; }
    public string ErrorMsg { get; set; }
    public bool? IsAzureADUser { get; set; }
    public bool? IsSuperAdmin { get; set; }
}
