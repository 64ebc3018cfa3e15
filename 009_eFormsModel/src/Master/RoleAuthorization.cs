/*
 * Holds a role's rights on one menu entry: View, New, Edit, Delete and Authorize grants, a
 * nullable Enable flag for each, menu code, description and parent id, and audit fields.
 */
namespace eForms.Model.Master;

/// <summary>
///     Represents role authorization.
/// </summary>
public class RoleAuthorization
{
    public int RoleAuthorizationId { get; set; }
    public int RoleId { get; set; }
    public string RoleName { get; set; }
    public string RoleDescription { get; set; }
    public int RoleMenuId { get; set; }
    public bool View { get; set; }
    public bool New { get; set; }
    public bool Edit { get; set; }
    public bool Delete { get; set; }
    public bool Authorize { get; set; }
    public DateTime CreatedOn { get; set; }
    public string CreatedBy { get; set; }
    public DateTime? ModifiedOn { get; set; }
    public string ModifiedBy { get; set; }
    /// <summary>
    /// The Enable fields are bool?, so null is a third state beside true and false, and readers
    /// must decide how to treat it.
    /// </summary>
    public bool? EnableView { get; set; }
    public bool? EnableNew { get; set; }
    public bool? EnableEdit { get; set; }
    public bool? EnableDelete { get; set; }
    public bool? EnableAuthorize { get; set; }
    public string RoleMenuCode { get; set; }
    public string RoleMenuDescription { get; set; }
    public int ParentId { get; set; }
    public bool IsSysRole { get; set; }
}
