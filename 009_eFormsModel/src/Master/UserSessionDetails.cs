/*
 * Records a user session: login and logout IP address and host name, browser details, a reason, an
 * int cookie hash, tenant and module.
 */
namespace eForms.Model.Master;

public class UserSessionDetails
{
    public string LoginIPAddr { get; set; }
    public int CookieHash { get; set; }
    public string Reason { get; set; }
    public string LoginHostName { get; set; }
    public string BrowserDetails { get; set; }
    public string UserName { get; set; }
    public string LogoutIPAddr { get; set; }
    public string LogoutHostName { get; set; }
    public string TenantCode { get; set; }
    public int ModuleId { get; set; }
}
