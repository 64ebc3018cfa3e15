/*
 * Holds a list of Role rows with a Pager, a search string, current and previous sort field, and
 * sort order.
 */
using eForms.Model.Common;

namespace eForms.Model.Master;

/// <summary>
///     Represents a role list.
/// </summary>
public class RoleList
{
    public List<Role> listRoleDetails { get; set; }
    public Pager Pager { get; set; }
    public string Search { get; set; }
    public string SortBy { get; set; }
    public string PrevSortBy { get; set; }
    public string SortOrder { get; set; }
}
