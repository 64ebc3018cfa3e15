/*
 * Holds UserDetails rows with a Pager, a search string, current and previous sort field, sort
 * order, and a CurrentRole string.
 */
using eForms.Model.Common;

namespace eForms.Model.Master;

/// <summary>
///     Represents a user list.
/// </summary>
public class UserList
{
    public List<UserDetails> listUserDetails { get; set; }
    public Pager Pager { get; set; }
    public string SortBy { get; set; }
    public string SortOrder { get; set; }
    public string Search { get; set; }
    public string PrevSortBy { get; set; }
    public string CurrentRole { get; set; }
}
