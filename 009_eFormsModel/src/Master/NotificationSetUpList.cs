/*
 * Holds a list of NotificationSetUp rows with a Pager, current and previous sort field, sort
 * order, and string filters for module, action, type, company and service center.
 */
using eForms.Model.Common;

namespace eForms.Model.Master;

public class NotificationSetUpList
{
    public List<NotificationSetUp> listNotifications { get; set; }
    public Pager Pager { get; set; }

    public string SortBy { get; set; }
    public string SortOrder { get; set; }
    public string PrevSortBy { get; set; }

    public string ModuleId { get; set; }
    public string ActionId { get; set; }
    public string Type { get; set; }
    public string Company { get; set; }
    public string ServiceCenter { get; set; }
}
