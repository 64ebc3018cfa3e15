/*
 * Links a role menu action to a dependent menu and action, with a DependentEnable flag and
 * DependentSetValue text; every id here is a string.
 */
namespace eForms.Model.Master;

public class RoleDependentValues
{
    public string RoleAuthorizationId { get; set; }
    public string RoleMenuId { get; set; }
    public string ActionId { get; set; }
    public bool DependentEnable { get; set; }
    public string DependentSetValue { get; set; }
    public string ActionName { get; set; }
    public string DependentRoleMenuId { get; set; }
    public string DependentActionId { get; set; }
    public string DependentRoleActionName { get; set; }
}
