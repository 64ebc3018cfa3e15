/*
 * Holds a role: name, description, audit fields, nullable active and system flags, a TotalCount,
 * and its list of RoleAuthorization entries.
 */
using eForms.Model.Common;

namespace eForms.Model.Master;

/// <summary>
///     Represents a role.
/// </summary>
public class Role
{
    public int RoleId { get; set; }
    public string RoleName { get; set; }
    public string RoleDescription { get; set; }
    public DateTime CreatedOn { get; set; }
    public string CreatedBy { get; set; }
    public DateTime? ModifiedOn { get; set; }
    public string ModifiedBy { get; set; }
    public bool? IsActive { get; set; }
    public int TotalCount { get; set; }
    public List<RoleAuthorization> lstRoleAuth { get; set; }
    public bool? IsSysRole { get; set; }
}
