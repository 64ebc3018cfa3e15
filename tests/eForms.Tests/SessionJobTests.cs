// Session jobs of the web front end and the Web API: taking a session over, logging out, an expired
// session and the role filter, the side menu and its search, the error pages.
using System.Data.SqlClient;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eForms.Tests;

[Collection(WebApiCollection.Name)]
public class SessionJobTests(WebApiFixture api)
{
    const string Tenant = WebApiFixture.Tenant;

    /// <summary>
    /// Sends the pairs as an application/x-www-form-urlencoded body, as a browser posts a form.
    /// ToDictionary throws ArgumentException if two fields share a name.
    /// </summary>
    static Task<HttpResponseMessage> PostFormAsync(HttpClient browser, string path, params (string Name, string Value)[] fields) =>
        browser.PostAsync(path, new FormUrlEncodedContent(fields.ToDictionary(f => f.Name, f => f.Value)));

    /// <summary>
    /// Counts the session log rows for one user and reason. The table keeps rows from earlier tests
    /// and runs, so callers read the count before and after a step and compare the difference,
    /// never an absolute number.
    /// </summary>
    int SessionRows(string userName, string reason)
    {
        using var connection = new SqlConnection(api.ConnectionString("eForms"));
        using var command = new SqlCommand("SELECT COUNT(*) FROM dbo.TrnSessionLog WHERE UserName = @UserName AND Reason = @Reason", connection);
        command.Parameters.AddWithValue("@UserName", userName);
        command.Parameters.AddWithValue("@Reason", reason);
        connection.Open();
        // ExecuteScalar hands back COUNT(*) as a boxed object, and Convert.ToInt32 unboxes it for
        // the comparisons.
        return Convert.ToInt32(command.ExecuteScalar());
    }

    [Fact]
    public async Task A_second_browser_takes_the_open_session_over_with_the_right_password()
    {
        using var first = api.Web.NewBrowser();
        Assert.Equal("/Dashboard", (await api.Web.LoginAsync(first, "designer", "Designer#1")).Headers.Location.OriginalString);
        // The baseline is taken before either takeover attempt, so the check at the end sees only
        // what the two posts below added.
        int killed = SessionRows("designer", "sessionkilled");

        using var second = api.Web.NewBrowser();
        await second.GetStringAsync($"Login/Index?customer_code={Tenant}");
        // The JSON is built by interpolation without escaping, so only plain names such as the two
        // below fit. The answer is the raw body, "true" or "false".
        async Task<string> Exists(string userName) => await (await second.PostAsync("Login/CheckLoginExist",
            new StringContent($"{{\"UserName\":\"{userName}\",\"TenantCode\":\"{Tenant}\"}}", Encoding.UTF8, "application/json"))).Content.ReadAsStringAsync();
        Assert.Equal("true", await Exists("designer"));
        Assert.Equal("false", await Exists("nobody"));

        // A wrong password sends the second browser back to the tenant's login root and must not
        // end the first browser's session.
        var refused = await PostFormAsync(second, "Login/SetSessionKill", ("hdn_customer_code", Tenant), ("hdn_userName", "designer"), ("hdn_password", "wrong"), ("hdn_rememberMe", "false"));
        Assert.Equal("/?customer_code=DEMO", refused.Headers.Location.OriginalString);
        var taken = await PostFormAsync(second, "Login/SetSessionKill", ("hdn_customer_code", Tenant), ("hdn_userName", "designer"), ("hdn_password", "Designer#1"), ("hdn_rememberMe", "false"));
        Assert.Equal("/Home", taken.Headers.Location.OriginalString);
        // The redirects are read off the responses themselves: Home forwards to the dashboard,
        // which then renders for the session the second browser took over.
        Assert.Equal("/Dashboard/Index", (await second.GetAsync("Home")).Headers.Location.OriginalString);
        Assert.Contains("North workshop (WH2)", await second.GetStringAsync("Dashboard/Index"));
        // One more row, not two: with the baseline taken above, this shows the refused attempt
        // logged nothing and the accepted one killed the first session exactly once.
        Assert.Equal(killed + 1, SessionRows("designer", "sessionkilled"));

        // The super-user check that the Azure AD sign-in asks for
        Assert.Equal("true", await (await PostFormAsync(second, "Login/ValidateSuperUser", ("userName", "admin"), ("customerCode", Tenant))).Content.ReadAsStringAsync());
        Assert.Equal("false", await (await PostFormAsync(second, "Login/ValidateSuperUser", ("userName", "designer"), ("customerCode", Tenant))).Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task Logout_records_the_end_of_the_session_and_the_pages_go_back_to_the_login()
    {
        using var browser = api.Web.NewBrowser();
        await api.Web.LoginAsync(browser, WebApiFixture.AdminUser, WebApiFixture.AdminPassword);
        // While signed in, the endpoint returns the user name as a JSON string, hence the quotes;
        // after logout it returns the JSON literal null.
        Assert.Equal("\"admin\"", await browser.GetStringAsync("Common/CheckUserSessionExpired"));
        int logouts = SessionRows("admin", "logout");

        var loggedOut = await browser.GetAsync("Login/Logout");
        // Only the start of the location is checked, not the value of q.
        Assert.StartsWith("/Login/Index?q=", loggedOut.Headers.Location.OriginalString);
        Assert.Contains("name=\"Password\"", await browser.GetStringAsync(loggedOut.Headers.Location));
        Assert.Equal(logouts + 1, SessionRows("admin", "logout"));
        Assert.Equal("null", await browser.GetStringAsync("Common/CheckUserSessionExpired"));
        Assert.Equal(HttpStatusCode.Redirect, (await browser.GetAsync("Dashboard/Index")).StatusCode);
    }

    [Fact]
    public async Task Without_a_session_pages_go_to_the_login_and_a_role_without_the_right_to_Error_Access()
    {
        using var expired = api.Web.NewBrowser();
        // This browser only loads the login page and never signs in, so every later request it
        // sends has no user session.
        await expired.GetStringAsync($"Login/Index?customer_code={Tenant}");
        var page = await expired.PostAsync("Admin/OTPUser/UpdateOTPUsers", null);
        Assert.Equal("/?customer_code=DEMO&sessionExpired=true", page.Headers.Location.OriginalString);
        Assert.Contains("Your session has timed out.", await expired.GetStringAsync(page.Headers.Location));
        // The same post, marked as a script call by the X-Requested-With header, gets 401 with the
        // login URL as its body instead of a redirect, leaving the navigation to the calling
        // script.
        var ajax = new HttpRequestMessage(HttpMethod.Post, "Admin/OTPUser/UpdateOTPUsers");
        ajax.Headers.Add("X-Requested-With", "XMLHttpRequest");
        var script = await expired.SendAsync(ajax);
        Assert.Equal(HttpStatusCode.Unauthorized, script.StatusCode);
        Assert.Equal("/Login/Index?customer_code=DEMO&sessionExpired=true", await script.Content.ReadAsStringAsync());

        using var designer = api.Web.NewBrowser();
        await api.Web.LoginAsync(designer, "designer", "Designer#1");
        Assert.Equal(HttpStatusCode.OK, (await designer.GetAsync("Dashboard/Index")).StatusCode);
        // The designer role may open the dashboard but not the authorized apps page, which
        // redirects to the access error page.
        Assert.Equal("/Error/Access", (await designer.GetAsync("Admin/AuthorizedApps/Index")).Headers.Location.OriginalString);
        Assert.Contains("Access denied", await designer.GetStringAsync("Error/Access"));
        // The access error page itself needs a session: the browser without one is redirected away
        // from it.
        Assert.Equal(HttpStatusCode.Redirect, (await expired.GetAsync("Error/Access")).StatusCode);
    }

    [Fact]
    public async Task The_side_menu_and_its_search_show_only_what_the_role_may_view()
    {
        using var admin = api.Web.NewBrowser();
        await api.Web.LoginAsync(admin, WebApiFixture.AdminUser, WebApiFixture.AdminPassword);
        string adminMenu = await admin.GetStringAsync("Dashboard/Index");
        Assert.Contains("id=\"txtSearchBox\"", adminMenu);
        Assert.Contains("Authorized Apps", adminMenu);
        // Posts the search text as a form field and returns the rendered HTML fragment, which the
        // asserts scan for menu links or the no-result text.
        async Task<string> Search(HttpClient browser, string text) =>
            await (await PostFormAsync(browser, "Common/LoadMenuSearchComponent", ("searchText", text))).Content.ReadAsStringAsync();
        string reports = await Search(admin, "report");
        Assert.Contains("/ReportLayout/Index", reports);
        Assert.Contains("/ReportBannerConfiguration/Index", reports);
        Assert.Contains("No menu found.", await Search(admin, "nothing like this"));
        Assert.Contains("/Admin/AuthorizedApps/Index", await Search(admin, "apps"));

        using var designer = api.Web.NewBrowser();
        await api.Web.LoginAsync(designer, "designer", "Designer#1");
        // Both the rendered menu and the search hide the authorized apps entry from the designer
        // role, so the search is filtered by role as well as the page.
        Assert.DoesNotContain("Authorized Apps", await designer.GetStringAsync("Dashboard/Index"));
        Assert.Contains("No menu found.", await Search(designer, "apps"));

        // The role's authorization matrix (Web API)
        var matrix = JArray.Parse(await (await api.PostAsync("api/Role/RoleAuthorization",
            new Dictionary<string, string> { ["RoleId"] = "1000", ["TenantCode"] = Tenant, ["currentUser"] = "designer" }, await api.SignInAsAdminAsync())).Content.ReadAsStringAsync());
        // The codes are sorted before comparing, so the order the API returns rows in does not
        // matter; exactly these four menus must appear for the role.
        Assert.Equal(new[] { "ReportBannerConfiguration", "ReportLayout", "ReportManagement", "SubParentDashboard" },
            matrix.Select(r => (string)r["roleMenuCode"]).OrderBy(c => c));
        // Single throws if ReportLayout appears twice or not at all, so this also checks that it
        // occurs once.
        Assert.False((bool)matrix.Single(r => (string)r["roleMenuCode"] == "ReportLayout")["delete"]);
    }

    [Fact]
    public async Task An_error_shows_the_tenant_text_for_a_signed_in_user_and_the_general_text_without()
    {
        using var browser = api.Web.NewBrowser();
        await api.Web.LoginAsync(browser, WebApiFixture.AdminUser, WebApiFixture.AdminPassword);
        // SetSessionKill without its form fields: a NullReferenceException, which the tenant names.
        var missing = await browser.GetAsync("Login/SetSessionKill");
        // The page still answers 500, but for the signed-in admin its body carries the tenant's
        // own wording rather than the general text checked below.
        Assert.Equal(HttpStatusCode.InternalServerError, missing.StatusCode);
        Assert.Contains("A value this page needs is missing.", await missing.Content.ReadAsStringAsync());

        using var anonymous = api.Web.NewBrowser();
        // The same failing request from a browser with no session falls back to the general text.
        string general = await (await anonymous.GetAsync("Login/SetSessionKill")).Content.ReadAsStringAsync();
        Assert.Contains("Something went wrong.Please contact system administrator.", general);

        // The account controller's access denied page answers a browser without a session
        // directly, unlike Error/Access above.
        Assert.Contains("Access denied", await anonymous.GetStringAsync("Account/AccessDenied"));
    }
}
