/*
 * Extends RoleAuthorization, so each user also carries one menu's rights and audit fields. It adds
 * identity and employee fields, culture, time zone and defaults, tenant, JWT token, image path and
 * bytes, paging values, and active and super-admin flags.
 */
namespace eForms.Model.Master;

/// <summary>
///     Represents a user.
/// </summary>
public class User : RoleAuthorization
{
    public int UserId { get; set; }
    public string UserName { get; set; }
    public string PrincipalName { get; set; }
    public string EmployeeCode { get; set; }
    public string EmployeeName { get; set; }
    /// <summary>
    /// RoleId hides RoleAuthorization.RoleId without new, so the two are separate values and the
    /// static type of the reference decides which is read.
    /// </summary>
    public int RoleId { get; set; }
    public string Culture { get; set; }
    public string TimeZone { get; set; }
    public string DefaultServCenter { get; set; }
    public string DefaultCompany { get; set; }
    public string TenantCode { get; set; }
    public DateTime? UtcTime { get; set; }
    public int Count { get; set; }
    public string Email { get; set; }
    public string JwtToken { get; set; }
    public DateTime? LastActivityDate { get; set; }
    public string VdPath { get; set; }
    public string UserImgPath { get; set; }
    public byte[] UserImgData { get; set; }
    public int? CurrentPageIndex { get; set; }
    public int PageSize { get; set; }
    public string SearchFilter { get; set; }
    public string ModuleId { get; set; }
    public string UserCompany { get; set; }
    public bool IsActive { get; set; }

    public string DefAdvSetUp { get; set; }
    public bool? IsSuperAdmin { get; set; }
    public string DefaultMenu { get; set; }
    public string currentUser { get; set; }
}
