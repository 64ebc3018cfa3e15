// Web API jobs of the users, roles, authorized apps, OTP users and licence administration.
using System.Data.SqlClient;
using System.Net;
using System.Text.RegularExpressions;
using eForms.Stubs.Partners;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http.Json;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eForms.Tests;

/// <summary>
/// Shares the xUnit collection and the WebApiFixture with the other API job tests, so its rows land
/// in the same database the other classes use.
/// </summary>
[Collection(WebApiCollection.Name)]
public class UserAdminJobTests(WebApiFixture api)
{
    const string Tenant = WebApiFixture.Tenant;
    /// <summary>
    /// Eight hex characters from a new Guid. xUnit makes a new instance for each test, so every
    /// test gets its own suffix. It is appended to each user, role, app and address it creates, for
    /// example "u" plus "3f9a0c1b". Searches by the suffix then find only that test's rows, even
    /// though the database is shared and keeps rows from earlier runs.
    /// </summary>
    readonly string unique = Guid.NewGuid().ToString("N")[..8];


    /// <summary>AddUser as its caller sends it: the user and its companies and service centers as JSON strings.</summary>
    Task<JToken> AddUserAsync(string token, string userName, string employeeCode, string email, string isAzureAD = "false", int roleId = 1) =>
        api.PostJsonAsync("api/User/AddUser", new Dictionary<string, string>
        {
            ["TenantCode"] = Tenant, ["currentUser"] = "admin", ["IsAD"] = "false", ["IsAzureAD"] = isAzureAD, ["Shift"] = "",
            ["CallBackUrl"] = "http://127.0.0.1:5070/Login/GeneratePassword",
            ["UserData"] = JsonConvert.SerializeObject(new
            {
                UserName = userName, EmployeeCode = employeeCode, EmployeeName = "Employee " + userName, RoleId = roleId, Culture = "en-US",
                TimeZone = "UTC", Email = email, IsActive = true, CreatedBy = "admin", TenantCode = Tenant, EmpCompany = "100",
                DefaultCompany = "100", DefaultServCenter = "WH1",
            }),
            ["LstObject"] = JsonConvert.SerializeObject(new[] { new { Company = "100", ServiceCenter = "WH1" } }),
        }, token);

    /// <summary>
    /// Only page 1 is ever requested, so pageSize caps how many rows can come back, and tests that
    /// must find a given row pass 1000. IsSuperAdmin travels as the text of bool.ToString(), "True"
    /// or "False".
    /// </summary>
    Task<JToken> GetUsersAsync(string token, string search, bool isSuperAdmin = true, string sorting = null, string sortOrder = null, int pageSize = 10) =>
        api.PostJsonAsync("api/User/GetUser", new
        {
            TenantCode = Tenant, PageIndex = 1, PageSize = pageSize, SearchCriteria = search, Sorting = sorting, SortOrder = sortOrder,
            IsSuperAdmin = isSuperAdmin.ToString(), currentUser = "admin",
        }, token);

    [Fact]
    public async Task Users_are_added_with_the_welcome_mail_listed_edited_and_deleted()
    {
        string token = await api.SignInAsAdminAsync();
        // Mail is started before AddUser, because AddUser is the call that sends the welcome mail
        // that LastMailToAsync reads afterwards.
        api.StartMail();
        var added = await AddUserAsync(token, "u" + unique, "E" + unique, $"u{unique}@eforms.local");
        int userId = (int)added["userId"];
        Assert.True(userId > 1);
        Assert.Null((string)added["errorMsg"]); // the welcome rule and template were found
        // The mail is returned as raw message text, so the subject and the link are matched as
        // plain substrings.
        string mail = await api.LastMailToAsync($"u{unique}@eforms.local");
        Assert.Contains("Subject: Welcome to eForms, Employee u" + unique, mail);
        // A quoted-printable soft line break is "=" followed by CRLF. Removing those joins a link
        // that was wrapped across lines before it is searched.
        Assert.Contains("/Login/GeneratePassword?userId=3D", mail.Replace("=\r\n", "")); // quoted-printable: "=" is "=3D"

        // Searching by the unique suffix matches only the user just added, so exactly one row is
        // expected. Its role name follows from the default roleId of 1 that AddUserAsync sends.
        var listed = Assert.Single(await GetUsersAsync(token, unique));
        Assert.Equal("u" + unique, (string)listed["userName"]);
        Assert.Equal("Administrator", (string)listed["roleName"]);

        // Edit sends the whole user again with a new culture, a new default service center and a
        // second company row. The read-back can then show that both a plain field and the
        // service-center list changed.
        await api.PostJsonAsync("api/User/Edit", new Dictionary<string, string>
        {
            ["TenantCode"] = Tenant, ["currentUser"] = "admin",
            ["UserData"] = JsonConvert.SerializeObject(new
            {
                UserId = userId, UserName = "u" + unique, EmployeeCode = "E" + unique, RoleId = 1, Culture = "de-DE", TimeZone = "UTC",
                Email = $"u{unique}@eforms.local", IsActive = true, ModifiedBy = "admin", TenantCode = Tenant, EmpCompany = "100",
                DefaultCompany = "100", DefaultServCenter = "WH2",
            }),
            ["LstObject"] = JsonConvert.SerializeObject(new[] { new { Company = "100", ServiceCenter = "WH1" }, new { Company = "100", ServiceCenter = "WH2" } }),
        }, token);
        var edited = await api.PostJsonAsync("api/User/GetUserById", new Dictionary<string, string>
        {
            ["TenantCode"] = Tenant, ["UserId"] = userId.ToString(), ["currentUser"] = "admin", ["CheckUserPrincipleFlag"] = "false",
        }, token);
        Assert.Equal("de-DE", (string)edited["culture"]);
        // The service centers are sorted before comparing, so the test does not depend on the
        // order the answer lists them in.
        Assert.Equal(new[] { "WH1", "WH2" }, edited["listComServCentr"].Select(c => (string)c["serviceCenter"]).OrderBy(s => s));

        // GetUserNames matches on a prefix, and the unique suffix makes this user the only match.
        var names = await api.PostJsonAsync("api/User/GetUserNames", new Dictionary<string, string> { ["TenantCode"] = Tenant, ["Prefix"] = "u" + unique }, token);
        Assert.Equal(userId, (int)Assert.Single(names)["userId"]);

        await api.PostJsonAsync("api/User/DeleteUser", new Dictionary<string, string>
        {
            ["tenantCode"] = Tenant, ["userId"] = userId.ToString(), ["DeleteDate"] = "2026-01-02", ["currentUser"] = "admin",
        }, token);
        // After DeleteUser the same search finds nothing, so a deleted user is no longer listed.
        Assert.Empty(await GetUsersAsync(token, unique));
        // GetCount takes the bare tenant code as its whole body and is called without a token. At
        // least one user must still be counted after the delete.
        Assert.True((int)await api.PostJsonAsync("api/User/GetCount", Tenant, null) >= 1);
    }

    [Fact]
    public async Task A_user_without_a_welcome_rule_is_added_with_the_missing_setup_named()
    {
        string token = await api.SignInAsAdminAsync();
        // Azure AD users get functional point 4, for which the demo tenant holds no notification rule.
        var added = await AddUserAsync(token, "az" + unique, "AZ" + unique, $"az{unique}@eforms.local", isAzureAD: "true");
        // A missing notification setup does not stop the add. The user still gets an id, and the
        // gap is reported in errorMsg instead of as a failed call.
        Assert.Equal("NotifSetupMissing", (string)added["errorMsg"]);
        Assert.True((int)added["userId"] > 1);
    }

    [Fact]
    public async Task The_user_list_hides_super_admins_from_others_sorts_and_pages()
    {
        string token = await api.SignInAsAdminAsync();
        // Both users carry the same suffix and differ only in their first letters, pa and pb,
        // which gives a known order when sorting by user name.
        await AddUserAsync(token, "pa" + unique, "PA" + unique, $"pa{unique}@eforms.local");
        await AddUserAsync(token, "pb" + unique, "PB" + unique, $"pb{unique}@eforms.local");

        // The admin row shows up when the caller is a super admin and is left out when not. A page
        // size of 1000 gives the admin row room on the first page.
        Assert.Contains(await GetUsersAsync(token, null, isSuperAdmin: true, pageSize: 1000), u => (string)u["userName"] == "admin");
        Assert.DoesNotContain(await GetUsersAsync(token, null, isSuperAdmin: false, pageSize: 1000), u => (string)u["userName"] == "admin");

        // Sorting by username in descending order must put pb before pa.
        var sorted = await GetUsersAsync(token, unique, sorting: "username", sortOrder: "desc");
        Assert.Equal(new[] { "pb" + unique, "pa" + unique }, sorted.Select(u => (string)u["userName"]));
        // With one row per page in ascending order, only pa comes back. totalCount still reports
        // both matches: 2 rows in all at 1 per page.
        var page = Assert.Single(await GetUsersAsync(token, unique, sorting: "username", sortOrder: "asc", pageSize: 1));
        Assert.Equal("pa" + unique, (string)page["userName"]);
        Assert.Equal(2, (int)page["totalCount"]);
    }

    [Fact]
    public async Task Duplicate_checks_find_the_user_name_employee_and_email_but_not_the_user_itself()
    {
        string token = await api.SignInAsAdminAsync();
        int userId = (int)(await AddUserAsync(token, "d" + unique, "D" + unique, $"d{unique}@eforms.local"))["userId"];
        string id = userId.ToString();

        // Check adds the tenant and the current user to each body before posting it to the named
        // User route, so each assertion lists only the fields under test.
        Task<JToken> Check(string route, Dictionary<string, string> body)
        {
            body["TenantCode"] = Tenant;
            body["currentUser"] = "admin";
            return api.PostJsonAsync("api/User/" + route, body, token);
        }
        Assert.True((bool)await Check("CheckDuplicateUser", new() { ["UserName"] = "d" + unique }));
        Assert.False((bool)await Check("CheckDuplicateUser", new() { ["UserName"] = "nobody" + unique }));
        // The employee check looks within one company and ignores the user named by UserId. An
        // empty UserId in company 100 finds the code, the user's own id hides it, and company 200
        // holds no such employee.
        Assert.True((bool)await Check("CheckDuplicateEmp", new() { ["EmpCode"] = "D" + unique, ["Company"] = "100", ["UserId"] = "" }));
        Assert.False((bool)await Check("CheckDuplicateEmp", new() { ["EmpCode"] = "D" + unique, ["Company"] = "100", ["UserId"] = id }));
        Assert.False((bool)await Check("CheckDuplicateEmp", new() { ["EmpCode"] = "D" + unique, ["Company"] = "200", ["UserId"] = "" }));
        // The email check also ignores the user named by UserId. With "0" the user's own address
        // is reported as taken, and with the user's id it is not.
        Assert.True((bool)await Check("CheckDuplicateEmail", new() { ["Email"] = $"d{unique}@eforms.local", ["UserId"] = "0" }));
        Assert.False((bool)await Check("CheckDuplicateEmail", new() { ["Email"] = $"d{unique}@eforms.local", ["UserId"] = id }));
    }

    [Fact]
    public async Task The_user_notification_is_sent_again_for_a_known_user_only()
    {
        string token = await api.SignInAsAdminAsync();
        api.StartMail();
        int userId = (int)(await AddUserAsync(token, "r" + unique, "R" + unique, $"r{unique}@eforms.local"))["userId"];
        Assert.NotNull(await api.LastMailToAsync($"r{unique}@eforms.local"));
        var body = new Dictionary<string, string> { ["TenantCode"] = Tenant, ["UserId"] = userId.ToString(), ["CurrentUser"] = "admin", ["ModuleId"] = "0" };
        // With ModuleId 0, SendNotification sends the welcome mail again to the user named by
        // UserId. It answers with that user's name and a null errorMsg.
        var resent = await api.PostJsonAsync("api/Notification/SendNotification", body, token);
        Assert.Null((string)resent["errorMsg"]);
        Assert.Equal("r" + unique, (string)resent["userName"]);
        // The add already sent one mail to this address, so the resent welcome is the second one,
        // and 2 is passed to LastMailToAsync to read it.
        Assert.Contains("Subject: Welcome to eForms, Employee r" + unique, await api.LastMailToAsync($"r{unique}@eforms.local", 2));

        // Only UserId changes in the reused body. An id the test never created makes the resend
        // fail, and the failure message is checked.
        body["UserId"] = "32000";
        await api.AssertFailsAsync("api/Notification/SendNotification", body, token, "Object reference not set to an instance of an object");
    }

    [Fact]
    public async Task Cultures_and_Ixberia_distributors_are_listed()
    {
        string token = await api.SignInAsAdminAsync();
        var tenant = new Dictionary<string, string> { ["TenantCode"] = Tenant };
        // Both cultures must be offered: en-US is the one AddUserAsync sends, and de-DE is the one
        // the user edit test switches to.
        var cultures = (await api.PostJsonAsync("api/User/GetCulture", tenant, token)).Select(c => (string)c["cultureCode"]).ToList();
        Assert.Contains("en-US", cultures);
        Assert.Contains("de-DE", cultures);
        var distributors = (await api.PostJsonAsync("api/User/GetIxberiaDistributors", tenant, token)).Select(d => (string)d["distributor"]).ToList();
        Assert.Contains("Ixberia North", distributors);
        Assert.Contains("Ixberia South", distributors);
    }

    [Fact]
    public async Task Roles_are_saved_with_their_rights_updated_listed_and_deleted_unless_held()
    {
        string token = await api.SignInAsAdminAsync();
        // Role posts to any Role route with the admin token. Bodies are dictionaries or anonymous
        // objects, in whichever shape each action takes.
        Task<JToken> Role(string route, object body) => api.PostJsonAsync("api/Role/" + route, body, token);

        // Add does not save anything. It returns the menus a new role can be given rights on, and
        // AuthorizedApps must be among them.
        var menus = await Role("Add", new Dictionary<string, string> { ["TenantCode"] = Tenant, ["currentUser"] = "admin" });
        Assert.Contains(menus, m => (string)m["roleMenuCode"] == "AuthorizedApps");
        Assert.False((bool)await Role("CheckDuplicateRole", new Dictionary<string, string> { ["TenantCode"] = Tenant, ["Role"] = "Inspector" + unique }));

        // Save takes the rights as a JSON string in lstRoleAuth, one entry per menu id with its
        // flags, and answers with the new role's id.
        int inspector = (int)await Role("Save", new
        {
            TenantCode = Tenant, RoleName = "Inspector" + unique, RoleDescription = "Fills forms", currentUser = "admin",
            lstRoleAuth = JsonConvert.SerializeObject(new[] { new { RoleMenuId = 1, View = true }, new { RoleMenuId = 6, View = true } }),
        });
        int reviewer = (int)await Role("Save", new
        {
            TenantCode = Tenant, RoleName = "Reviewer" + unique, RoleDescription = "Reads reports", currentUser = "admin",
            lstRoleAuth = JsonConvert.SerializeObject(new[] { new { RoleMenuId = 2, View = true } }),
        });
        // The duplicate check ignores letter case: INSPECTOR plus the suffix matches the Inspector
        // role saved above.
        Assert.True((bool)await Role("CheckDuplicateRole", new Dictionary<string, string> { ["TenantCode"] = Tenant, ["Role"] = "INSPECTOR" + unique }));

        // Update sends a new rights list for the role. Menu 1 no longer appears, menu 6 gains New
        // and Edit, and menu 7 is view only. The answer is the role's id.
        Assert.Equal(inspector, (int)await Role("Update", new
        {
            TenantCode = Tenant, RoleId = inspector, RoleName = "Inspector" + unique, RoleDescription = "Fills and edits forms", currentUser = "admin",
            lstRoleAuth = JsonConvert.SerializeObject(new[] { new { RoleMenuId = 6, View = true, New = true, Edit = true }, new { RoleMenuId = 7, View = true, New = false, Edit = false } }),
        }));
        // Edit answers with one row per menu, keyed here by menu code. Each row also carries the
        // role's description and its view, edit and delete flags.
        var rights = (await Role("Edit", new Dictionary<string, string> { ["TenantCode"] = Tenant, ["RoleId"] = inspector.ToString(), ["currentUser"] = "admin" }))
            .ToDictionary(r => (string)r["roleMenuCode"]);
        Assert.Equal("Fills and edits forms", (string)rights["AuthorizedApps"]["roleDescription"]);
        Assert.True((bool)rights["AuthorizedApps"]["edit"]);
        // Delete was never sent for any menu, so it reads false even where Edit was granted.
        Assert.False((bool)rights["AuthorizedApps"]["delete"]);
        Assert.True((bool)rights["OTPUserManagement"]["view"]);
        Assert.False((bool)rights["ReportLayout"]["view"]); // a menu without a rights row comes unset

        // Filtered by the suffix and sorted by name in ascending order, the list must hold exactly
        // the two roles, Inspector first.
        var roles = (await Role("GetRoles", new { TenantCode = Tenant, PageIndex = 1, PageSize = 1000, SearchCriteria = unique, Sorting = "rolename", SortOrder = "asc", IsSuperAdmin = "true", currentUser = "admin" }))
            .Select(r => (string)r["roleName"]).ToList();
        Assert.Equal(new[] { "Inspector" + unique, "Reviewer" + unique }, roles);

        // A role that a user holds stays; a free one goes.
        await AddUserAsync(token, "ri" + unique, "RI" + unique, $"ri{unique}@eforms.local", roleId: inspector);
        // The Inspector role is now held by the user added above, so Delete answers false. The
        // free Reviewer role is deleted (true), after which its name is no longer a duplicate.
        Assert.False((bool)await Role("Delete", new Dictionary<string, string> { ["TenantCode"] = Tenant, ["RoleId"] = inspector.ToString(), ["currentUser"] = "admin" }));
        Assert.True((bool)await Role("Delete", new Dictionary<string, string> { ["TenantCode"] = Tenant, ["RoleId"] = reviewer.ToString(), ["currentUser"] = "admin" }));
        Assert.False((bool)await Role("CheckDuplicateRole", new Dictionary<string, string> { ["TenantCode"] = Tenant, ["Role"] = "Reviewer" + unique }));
    }

    [Fact]
    public async Task Dependent_rights_follow_a_checked_or_unchecked_right()
    {
        string token = await api.SignInAsAdminAsync();
        // Dependants asks which other rights on menu 6 follow when one right is checked (Chk
        // "true") or unchecked (Chk "false").
        Task<JToken> Dependants(string action, string chk) => api.PostJsonAsync("api/Role/GetDependantValues",
            new Dictionary<string, string> { ["TenantCode"] = Tenant, ["Action"] = action, ["RoleMenuId"] = "6", ["Chk"] = chk }, token);
        // Checking New pulls in View alone. Unchecking View clears Delete, Edit and New, which are
        // sorted here so their order is not relied on. Checking View pulls in nothing.
        Assert.Equal("View", (string)Assert.Single(await Dependants("New", "true"))["dependentRoleActionName"]);
        Assert.Equal(new[] { "Delete", "Edit", "New" }, (await Dependants("View", "false")).Select(d => (string)d["dependentRoleActionName"]).OrderBy(s => s));
        Assert.Empty(await Dependants("View", "true"));
    }

    [Fact]
    public async Task Authorized_apps_are_added_once_per_name_edited_used_to_sign_in_and_deleted()
    {
        string token = await api.SignInAsAdminAsync();
        var tenant = new Dictionary<string, string> { ["TenantCode"] = Tenant, ["currentUser"] = "admin" };
        // Save starts from the object that AuthorizedApps/Add returns and changes only the name
        // and the description. Every other field Add filled in is posted back unchanged.
        async Task<JToken> Save(string clientName)
        {
            var app = (JObject)await api.PostJsonAsync("api/AuthorizedApps/Add", tenant, token);
            app["ClientName"] = clientName;
            app["Description"] = "App " + clientName;
            return await api.PostJsonAsync("api/AuthorizedApps/Save", new { AuthorizedApps = app }, token);
        }
        var scanner = await Save("Scanner" + unique);
        var reporting = await Save("Reporting" + unique);
        // The first save of a name is not flagged. Two apps get different secret keys. Saving a
        // name that already exists is reported in chkDuplicateRecord and does not fail the call.
        Assert.False((bool)scanner["chkDuplicateRecord"]);
        Assert.NotEqual((string)scanner["clientSecretKey"], (string)reporting["clientSecretKey"]);
        Assert.True((bool)(await Save("Scanner" + unique))["chkDuplicateRecord"]);

        // new Dictionary(tenant) copies the shared tenant body, so adding AuthAppsId here does not
        // change it for the later calls.
        var edited = (JObject)await api.PostJsonAsync("api/AuthorizedApps/Edit", new Dictionary<string, string>(tenant) { ["AuthAppsId"] = (string)scanner["id"] }, token);
        edited["Description"] = "Warehouse scanner";
        edited["ModifiedBy"] = "admin";
        // Update takes the app as a JSON string under the AuthorizedApps key, whereas Save took it
        // as a nested object.
        var updated = await api.PostJsonAsync("api/AuthorizedApps/Update", new Dictionary<string, string> { ["AuthorizedApps"] = edited.ToString() }, token);
        Assert.Equal("Warehouse scanner", (string)updated["description"]);

        // The list request nests its paging and sorting fields inside MasterRequest, next to a
        // UserId.
        var list = await api.PostJsonAsync("api/AuthorizedApps/GetAuthorizedAppsList", new
        {
            UserId = 1, MasterRequest = new { TenantCode = Tenant, PageIndex = 1, PageSize = 1000, currentUser = "admin", Sorting = "clientname", SortOrder = "asc" },
        }, token);
        Assert.Contains(list, a => (string)a["clientName"] == "Scanner" + unique && (string)a["description"] == "Warehouse scanner");

        var credentials = new Dictionary<string, string>
        {
            ["TenantCode"] = Tenant, ["ClientId"] = (string)scanner["clientId"], ["ClientSecretKey"] = (string)scanner["clientSecretKey"],
        };
        // No token is sent. The saved app's client id and secret key alone must be enough to get a
        // JWT.
        var signedIn = await api.PostJsonAsync("api/User/Authenticate", credentials, null);
        Assert.False(string.IsNullOrEmpty((string)signedIn["jwtToken"]));

        await api.PostJsonAsync("api/AuthorizedApps/Delete", new Dictionary<string, string>(tenant) { ["AuthAppsId"] = (string)scanner["id"] }, token);
        // Once the app is deleted, the same credentials no longer get an OK answer.
        Assert.NotEqual(HttpStatusCode.OK, (await api.PostAsync("api/User/Authenticate", credentials)).StatusCode);
    }

    [Fact]
    public async Task OTP_users_are_added_updated_and_deleted_in_one_call()
    {
        string token = await api.SignInAsAdminAsync();
        // Update sends the added, updated and deleted lists in a single UpdateOTPUsers call. Each
        // deleted entry is a key of the form email|user name.
        Task<JToken> Update(object[] added, object[] updated, string[] deleted) => api.PostJsonAsync("api/OTPUser/UpdateOTPUsers", new
        {
            TenantCode = Tenant, UserName = "admin", newOTPUserList = added, updateOTPUserList = updated, deleteOTPUserList = deleted,
        }, token);
        string first = $"otp1{unique}@eforms.local", second = $"otp2{unique}@eforms.local";

        // The answer gives the counts as inserted|updated|deleted. Two new users give 2|0|0. The
        // next call updates one user and deletes the other, giving 0|1|1.
        Assert.Equal("2|0|0", (string)await Update(new object[]
        {
            new { Email = first, Phone = "+100", UserName = "admin", IsActive = true },
            new { Email = second, UserName = "admin", IsActive = true },
        }, [], []));
        Assert.Equal("0|1|1", (string)await Update([], new object[] { new { Email = first, Phone = "+200", UserName = "admin", IsActive = false } }, [second + "|admin"]));

        // The read-back shows the new phone and the inactive flag from the update, and no row for
        // the deleted address.
        var otpUsers = await api.PostJsonAsync("api/OTPUser/GetAllOTPUser", new Dictionary<string, string> { ["TenantCode"] = Tenant, ["currentUser"] = "admin" }, token);
        var kept = Assert.Single(otpUsers, u => (string)u["email"] == first);
        Assert.Equal("+200", (string)kept["phone"]);
        Assert.Equal("admin", (string)kept["userName"]);
        Assert.False((bool)kept["isActive"]);
        Assert.DoesNotContain(otpUsers, u => (string)u["email"] == second);
        // Without a token, UpdateOTPUsers is refused with 401.
        Assert.Equal(HttpStatusCode.Unauthorized, (await api.PostAsync("api/OTPUser/UpdateOTPUsers", new { TenantCode = Tenant, UserName = "admin" })).StatusCode);
    }

    [Fact]
    public async Task The_licence_server_refuses_and_the_refusal_is_passed_on()
    {
        // The licence server stand-in of stubs/Partners, on a free port, named by the tenant's LMSApi setting.
        var builder = WebApplication.CreateBuilder();
        // Port 0 lets the operating system choose a free port. The real address is read from
        // IServerAddressesFeature once StartAsync has run.
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        // A null naming policy keeps the JSON property names exactly as the types declare them,
        // instead of the camel-casing that is applied by default.
        builder.Services.Configure<JsonOptions>(o => o.SerializerOptions.PropertyNamingPolicy = null);
        await using var lms = builder.Build();
        Partners.Map(lms);
        await lms.StartAsync();
        string address = lms.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
        // The tenant's LMSApi configuration row is pointed at this server's ValidateLicense route,
        // which is where ValidateLic sends its check.
        using (var connection = new SqlConnection(api.ConnectionString("eForms")))
        using (var command = new SqlCommand("UPDATE dbo.MstApplicationConfiguration SET Value = @Value WHERE [Key] = N'LMSApi'", connection))
        {
            command.Parameters.AddWithValue("@Value", address + "/lms/ValidateLicense");
            connection.Open();
            command.ExecuteNonQuery();
        }

        string token = await api.SignInAsAdminAsync();
        var body = new Dictionary<string, string> { ["TenantCode"] = Tenant, ["currentUser"] = "admin" };
        // The licence refusal reaches the caller as the text False, not as an error status.
        Assert.Equal("False", (string)await api.PostJsonAsync("api/User/ValidateLic", body, token));
        Assert.Equal(HttpStatusCode.Unauthorized, (await api.PostAsync("api/User/ValidateLic", body)).StatusCode);

        // The last entry of the JSON array served at /lms is read as the check just made. It names
        // the customer code and a user count of at least one.
        var check = JArray.Parse(await new HttpClient().GetStringAsync(address + "/lms")).Last;
        Assert.Equal("DEMO", (string)check["customerCode"]);
        Assert.True(int.Parse((string)check["currentUserCount"]) >= 1);
    }

    [Fact]
    public async Task Employee_names_are_not_synchronised_and_an_unknown_tenant_fails()
    {
        var body = new Dictionary<string, string> { ["TenantCode"] = Tenant, ["CurrentUser"] = "admin" };
        // SyncEmployeeName is called without a token and answers false for the demo tenant.
        Assert.False((bool)await api.PostJsonAsync("api/User/SyncEmployeeName", body, null));
        body["TenantCode"] = "NOSUCHTENANT";
        // Changing only the tenant code to an unknown one turns the answer into the API's error
        // answer.
        await api.AssertFailsAsync("api/User/SyncEmployeeName", body, null, "Object reference not set to an instance of an object");
    }

    [Fact]
    public async Task Directory_look_ups_need_a_token_and_reach_no_directory_here()
    {
        var body = new Dictionary<string, string> { ["TenantCode"] = Tenant, ["currentUser"] = "admin", ["SearchUser"] = "j", ["FilterByRoot"] = "true" };
        // Without a token the directory look-up is refused with 401 before any directory is
        // reached.
        Assert.Equal(HttpStatusCode.Unauthorized, (await api.PostAsync("api/User/GetADUserList", body)).StatusCode);
        // LDAP (System.DirectoryServices) runs on Windows only; the look-up ends in the API's error answer.
        await api.AssertFailsAsync("api/User/GetADUserList", body, await api.SignInAsAdminAsync(), "System.DirectoryServices is not supported");
    }

    /// <summary>The named fields of the first form of a page with their values, as the browser posts them.</summary>
    static Dictionary<string, string> FormFields(string page)
    {
        // Singleline lets .*? span line breaks, and the lazy match stops at the first </form>
        // after the form whose id is frmAuthorizedApp.
        string form = Regex.Match(page, "<form id=\"frmAuthorizedApp\".*?</form>", RegexOptions.Singleline).Value;
        // Only inputs written as name then value, in that order and with double quotes, are
        // collected. Values are HTML-decoded the way a browser would post them. A name given twice
        // makes ToDictionary throw.
        return Regex.Matches(form, "name=\"(\\w+)\" value=\"([^\"]*)\"").ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
    }

    /// <summary>The link of an action in the list row of a client name.</summary>
    static string RowLink(string index, string clientName, string action) => WebUtility.HtmlDecode(
        Regex.Match(index, $"<td>{clientName}</td>.*?href=\"/(Admin/AuthorizedApps/{action}\\?q=[^\"]+)\"", RegexOptions.Singleline).Groups[1].Value);

    [Fact]
    public async Task Authorized_apps_screens_add_edit_download_and_delete_an_app()
    {
        var browser = api.Web.NewBrowser();
        // A successful login answers with a redirect, and the browser keeps the session for the
        // calls that follow.
        Assert.Equal(HttpStatusCode.Redirect, (await api.Web.LoginAsync(browser, WebApiFixture.AdminUser, WebApiFixture.AdminPassword)).StatusCode);
        async Task<HttpResponseMessage> Save(string clientName)
        {
            // Each save starts from a freshly loaded Add page, so its hidden fields are posted
            // back as the page gave them.
            var form = FormFields(await browser.GetStringAsync("Admin/AuthorizedApps/Add"));
            form["ClientName"] = clientName;
            form["Description"] = "App " + clientName;
            return await browser.PostAsync("Admin/AuthorizedApps/Save", new FormUrlEncodedContent(form));
        }
        // A saved app answers with a redirect. A duplicate name re-renders the page with 200 and
        // the message shown in it.
        Assert.Equal(HttpStatusCode.Redirect, (await Save("WebScanner" + unique)).StatusCode);
        Assert.Equal(HttpStatusCode.Redirect, (await Save("WebReporting" + unique)).StatusCode);
        var duplicate = await Save("WebScanner" + unique);
        Assert.Equal(HttpStatusCode.OK, duplicate.StatusCode);
        Assert.Contains("An authorized app with this client name already exists.", await duplicate.Content.ReadAsStringAsync());

        string index = await browser.GetStringAsync("Admin/AuthorizedApps/Index?SortBy=clientname&SortOrder=desc");
        // Sorted by client name in descending order, the WebScanner row must come before the
        // WebReporting row.
        Assert.True(index.IndexOf("<td>WebScanner" + unique) < index.IndexOf("<td>WebReporting" + unique));
        // RowLink takes the Edit link from that app's row, and the loaded edit form becomes the
        // body for both Update and Download.
        var app = FormFields(await browser.GetStringAsync(RowLink(index, "WebScanner" + unique, "Edit")));
        app["Description"] = "Warehouse scanner";
        Assert.Equal(HttpStatusCode.Redirect, (await browser.PostAsync("Admin/AuthorizedApps/Update", new FormUrlEncodedContent(app))).StatusCode);

        // Download posts the same form and returns a file whose name starts with
        // AuthorizedAppCredentials. Its text holds the client id, the secret key and the
        // Authenticate endpoint.
        var download = await browser.PostAsync("Admin/AuthorizedApps/Download", new FormUrlEncodedContent(app));
        Assert.StartsWith("AuthorizedAppCredentials", download.Content.Headers.ContentDisposition.FileNameStar);
        string credentials = await download.Content.ReadAsStringAsync();
        Assert.Contains($"'clientId':'{app["ClientId"]}'", credentials);
        Assert.Contains($"'clientSercretKey':'{app["ClientSecretKey"]}'", credentials);
        Assert.Contains("'serviceEndpoint':'api/User/Authenticate'", credentials);

        index = await browser.GetStringAsync("Admin/AuthorizedApps/Index?SortBy=clientname&SortOrder=desc");
        Assert.Contains("<td>Warehouse scanner</td>", index);
        // Following the Delete link from the row answers with a redirect, and afterwards the name
        // is gone from the list.
        Assert.Equal(HttpStatusCode.Redirect, (await browser.GetAsync(RowLink(index, "WebReporting" + unique, "Delete"))).StatusCode);
        Assert.DoesNotContain("WebReporting" + unique, await browser.GetStringAsync("Admin/AuthorizedApps/Index?SortBy=clientname&SortOrder=desc"));
    }

    [Fact]
    public async Task OTP_users_screen_adds_and_deletes_OTP_users()
    {
        var browser = api.Web.NewBrowser();
        await api.Web.LoginAsync(browser, WebApiFixture.AdminUser, WebApiFixture.AdminPassword);
        string email = $"webotp{unique}@eforms.local";
        // Post returns the raw body. UpdateOTPUsers answers with the JSON string "success", quotes
        // included.
        async Task<string> Post(Dictionary<string, string> form) =>
            await (await browser.PostAsync("Admin/OTPUser/UpdateOTPUsers", new FormUrlEncodedContent(form))).Content.ReadAsStringAsync();

        // Names such as newOTPUserList[0].Email use the indexed form that ASP.NET Core model
        // binding turns into a list of objects.
        Assert.Equal("\"success\"", await Post(new()
        {
            ["newOTPUserList[0].Email"] = email, ["newOTPUserList[0].Phone"] = "+100", ["newOTPUserList[0].UserName"] = "admin", ["newOTPUserList[0].IsActive"] = "true",
        }));
        string index = await browser.GetStringAsync("Admin/OTPUser/Index");
        // The index page then reports the counts from the last update and lists the row under the
        // key email|admin.
        Assert.Contains("Inserted Rows: 1, Updated Rows: 0, Deleted Rows: 0", index);
        Assert.Contains($"data-key=\"{email}|admin\"", index);

        // The delete list takes plain keys, so its entries carry no property names.
        Assert.Equal("\"success\"", await Post(new() { ["deleteOTPUserList[0]"] = email + "|admin" }));
        index = await browser.GetStringAsync("Admin/OTPUser/Index");
        Assert.Contains("Deleted Rows: 1", index);
        Assert.DoesNotContain(email, index);
    }

    [Fact]
    public async Task The_service_page_stops_the_web_application()
    {
        // The using declaration disposes this separate front end when the test ends.
        using var web = new WebFrontEnd(api); // its own web front end, as this one stops
        var browser = web.NewBrowser();
        Assert.Equal(HttpStatusCode.Redirect, (await browser.GetAsync("Admin/Service/Index?customer_code=DEMO")).StatusCode); // no session
        await web.LoginAsync(browser, WebApiFixture.AdminUser, WebApiFixture.AdminPassword);
        var page = await browser.GetAsync("Admin/Service/Index?customer_code=DEMO");
        Assert.Contains("The Azure AD settings have been saved. The service restarts now.", await page.Content.ReadAsStringAsync());
        // Opening the page with a session must set the front end's Stopping token to cancelled.
        Assert.True(web.Stopping.IsCancellationRequested);
    }
}
