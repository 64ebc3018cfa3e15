// Web API and web jobs of the companies, service centres, equipment offices, employees and employee photos:
// the ERP look-ups run on the ERP sample rows of stubs/SqlServer/erp (companies 100 and 200).
using System.Data.SqlClient;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eForms.Tests;

/// <summary>
/// Tests that drive the Web API and the web front end through the shared fixture for organisation
/// data: companies, service centres and equipment offices read from the ERP sample rows, a user's
/// company and service-centre mappings and defaults, deactivating a service centre, paged employee
/// look-ups, codes and shifts, employee photos, and the dashboard's company switch. Each API call
/// carries a bearer token from an admin sign-in. AddMappedUser writes users and their mappings
/// straight into the tenant database, so each test builds its own rows. Because xUnit makes a new
/// class instance for every test, each test gets its own `unique` suffix, which keeps its user
/// names and service-centre codes apart from the seeded rows and from other tests.
/// </summary>
[Collection(WebApiCollection.Name)]
public class OrganisationJobTests(WebApiFixture api)
{
    const string Tenant = WebApiFixture.Tenant;
    /// <summary>
    /// Eight hex characters of a fresh GUID, appended to the user names and service-centre codes
    /// this instance creates so that assertions can filter on them.
    /// </summary>
    readonly string unique = Guid.NewGuid().ToString("N")[..8];


    /// <summary>A user of the tenant database mapped to the given company and service centres, the first its default.</summary>
    int AddMappedUser(string userName, string company, params string[] serviceCenters)
    {
        // One connection serves the user insert and every mapping insert that follows.
        using var connection = new SqlConnection(api.ConnectionString("eForms"));
        connection.Open();
        // Inserts an active, undeleted, non-admin user with RoleId 1 whose user name doubles as
        // employee code and employee name; OUTPUT INSERTED.UserId hands back the generated id,
        // which the mapping rows below need.
        using var user = new SqlCommand("INSERT INTO dbo.MstUser (UserName, EmployeeCode, EmployeeName, EmpCompany, Email, RoleId, Culture, IsActive, IsDelete, " +
            "IsADUser, IsAzureADUser, IsSuperAdmin, MobileView, CreatedOn, CreatedBy) OUTPUT INSERTED.UserId VALUES (@UserName, @UserName, @UserName, @Company, " +
            "@Email, 1, N'en-US', 1, 0, 0, 0, 0, 0, SYSUTCDATETIME(), N'test')", connection);
        user.Parameters.AddWithValue("@UserName", userName);
        user.Parameters.AddWithValue("@Company", company);
        user.Parameters.AddWithValue("@Email", userName + "@eforms.local");
        // ExecuteScalar reads the single value that the OUTPUT clause returns.
        int userId = Convert.ToInt32(user.ExecuteScalar());
        // Writes one mapping row per service centre given; with none, the user has no mapping and
        // serviceCenters[0] is never read.
        foreach (string serviceCenter in serviceCenters)
        {
            // Every row gets the same company as its DefaultCompany and the first listed service
            // centre as its DefaultServiceCenter; for example ("100", "WH2", "WH1") writes two
            // rows, both with default WH2.
            using var mapping = new SqlCommand("INSERT INTO dbo.MstCompanyAndServiceCenterDetail (UserId, Company, ServiceCenter, DefaultCompany, DefaultServiceCenter, " +
                "IsDelete, CreatedOn, CreatedBy) VALUES (@UserId, @Company, @ServiceCenter, @Company, @Default, 0, SYSUTCDATETIME(), N'test')", connection);
            mapping.Parameters.AddWithValue("@UserId", userId);
            mapping.Parameters.AddWithValue("@Company", company);
            mapping.Parameters.AddWithValue("@ServiceCenter", serviceCenter);
            mapping.Parameters.AddWithValue("@Default", serviceCenters[0]);
            mapping.ExecuteNonQuery();
        }
        return userId;
    }

    [Fact]
    public async Task The_ERP_lists_companies_and_a_companys_service_centres_and_equipment_offices()
    {
        string token = await api.SignInAsAdminAsync();
        // The company list is a GET with the tenant in the route, so the bearer header is set by
        // hand rather than through PostJsonAsync.
        var request = new HttpRequestMessage(HttpMethod.Get, $"api/Common/getCompanyList/{Tenant}");
        request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
        var companies = JArray.Parse(await (await api.Client.SendAsync(request)).Content.ReadAsStringAsync());
        // Only the two ERP sample companies come back, 100 before 200.
        Assert.Equal(new[] { "100", "200" }, companies.Select(c => (string)c["companyId"]));

        // An empty ServiceCenterList applies no filter, so all of company 100's service centres
        // are returned.
        var all = await api.PostJsonAsync("api/Common/getServiceCenterList", new Dictionary<string, string>
        {
            ["TenantCode"] = Tenant, ["Company"] = "100", ["ServiceCenterList"] = "",
        }, token);
        Assert.Equal(new[] { "WH1", "WH2" }, all.Select(s => (string)s["servCntr"]));
        Assert.Equal("Main warehouse", (string)all[0]["servCntrDesc"]);
        // A filter value carries its own single quotes; 'WH2' narrows the list to that one centre.
        var listed = await api.PostJsonAsync("api/Common/getServiceCenterList", new Dictionary<string, string>
        {
            ["TenantCode"] = Tenant, ["Company"] = "100", ["ServiceCenterList"] = "'WH2'",
        }, token);
        Assert.Equal("WH2", (string)listed.Single()["servCntr"]);

        // Company 200 has exactly one equipment office in the sample rows.
        var offices = await api.PostJsonAsync("api/Common/getEquipOfficeList", new Dictionary<string, string>
        {
            ["TenantCode"] = Tenant, ["Company"] = "200", ["EquipmentOfficeList"] = "",
        }, token);
        Assert.Equal("South depot yard", (string)offices.Single()["equipOfficeDesc"]);
        // An unknown company gives an empty list, not an error.
        Assert.Empty(await api.PostJsonAsync("api/Common/getEquipOfficeList", new Dictionary<string, string>
        {
            ["TenantCode"] = Tenant, ["Company"] = "999", ["EquipmentOfficeList"] = "",
        }, token));
    }

    [Fact]
    public async Task A_users_companies_service_centres_and_defaults_come_from_the_mapping_and_the_ERP()
    {
        string token = await api.SignInAsAdminAsync();
        // Maps the new user to WH2 and WH1 of company 100, which makes WH2 its default.
        int userId = AddMappedUser("c" + unique, "100", "WH2", "WH1");
        var body = new Dictionary<string, string> { ["TenantCode"] = Tenant, ["UserId"] = userId.ToString(), ["currentUser"] = "admin" };

        // This endpoint takes a typed body rather than the string dictionary; one row comes back
        // per mapping written above.
        var mappings = await api.PostJsonAsync("api/ComServCentr/GetComSerCentr", new { UserId = userId, TenantCode = Tenant, UserName = "admin" }, token);
        Assert.Equal(2, mappings.Count());
        Assert.Equal("100", (string)((JArray)await api.PostJsonAsync("api/ComServCentr/GetCompanyByUser", body, token)).Single()["defaultCompany"]);

        var serviceCenters = await api.PostJsonAsync("api/ComServCentr/GetServiceCenterList", body, token);
        // The order of the returned centres is not asserted, so they are sorted before comparison.
        Assert.Equal(new[] { "WH1", "WH2" }, serviceCenters.Select(s => (string)s["servCntr"]).OrderBy(s => s));
        // Exactly one centre is flagged selected: the default WH2, whose ERP description is North
        // workshop.
        Assert.Equal("North workshop", (string)serviceCenters.Single(s => (bool)s["selected"])["servCntrDesc"]);

        // The shared body is copied before Company and CallFrom are added, so later requests still
        // get the original.
        var byUser = await api.PostJsonAsync("api/ComServCentr/GetServiceCentersByUser", new Dictionary<string, string>(body) { ["Company"] = "100", ["CallFrom"] = "Dashboard" }, token);
        Assert.Equal(2, byUser.Count());
        // The user has no mapping in company 200, so nothing is listed for it.
        Assert.Empty(await api.PostJsonAsync("api/ComServCentr/GetServiceCentersByUser", new Dictionary<string, string>(body) { ["Company"] = "200", ["CallFrom"] = "Dashboard" }, token));

        var defaults = await api.PostJsonAsync("api/ComServCentr/GetDefaultCompSerCenterUser", body, token);
        // Only membership is asserted: company 200 appears among the listed company/service-centre
        // pairs, and PageSize appears among the app-config keys.
        Assert.Contains("200", defaults["listCompServiceCenters"].Select(c => (string)c["company"]));
        Assert.Contains("PageSize", defaults["listAppConfig"].Select(c => (string)c["key"]));
    }

    [Fact]
    public async Task Deactivating_a_service_centre_unmaps_its_users_and_drops_its_notification_rules()
    {
        string token = await api.SignInAsAdminAsync();
        // A fresh service-centre code means deactivating it touches only this test's mappings and
        // rule.
        string serviceCenter = "T" + unique;
        // One user has the new centre as its default and the other has it second; both are also
        // mapped to RS1, which survives the deactivation.
        AddMappedUser("d" + unique, "200", serviceCenter, "RS1");
        AddMappedUser("e" + unique, "200", "RS1", serviceCenter);
        // A notification rule scoped to company 200 and the new centre, which the deactivation
        // should remove.
        var rule = new { TenantCode = Tenant, UserId = 1, ModuleId = 0, ActionId = 2, IsDefault = false, Company = "200", ServiceCenter = serviceCenter,
            CreatedBy = "admin", CreatedOn = DateTime.UtcNow, ListNotifAdv = new[] { new { SendToId = 1, Email = "Immediate" } } };
        // Save expects the whole rule serialized as a JSON string in one form field.
        await api.PostJsonAsync("api/NotificationSetUp/Save", new Dictionary<string, string> { ["NotificationSetUp"] = JsonConvert.SerializeObject(rule) }, token);
        var place = new Dictionary<string, string> { ["TenantCode"] = Tenant, ["Company"] = "200", ["ServiceCenter"] = serviceCenter, ["currentUser"] = "admin" };

        var mapped = await api.PostJsonAsync("api/DeactivateServiceCenter/GetMappedEmployees", place, token);
        Assert.Equal(new[] { "d" + unique, "e" + unique }, mapped.Select(e => (string)e["userName"]).OrderBy(n => n));
        // A deactivated user is no employee of the company, whichever service centre is asked for.
        int inactive = AddMappedUser("f" + unique, "200", "RS1");
        // Clears IsActive directly in the database through the SQL helper of the form-filling
        // tests.
        new FormFillingJobTests(api).Sql("UPDATE dbo.MstUser SET IsActive = 0 WHERE UserId = @UserId", ("@UserId", inactive));
        // selectAllSC asks for every employee of the company; the list is narrowed to this test's
        // suffix because other tests add users to company 200 too.
        var company = await api.PostJsonAsync("api/DeactivateServiceCenter/GetMappedEmployees", new Dictionary<string, string>(place) { ["ServiceCenter"] = "selectAllSC" }, token);
        Assert.Equal(new[] { "d" + unique, "e" + unique }, company.Select(e => (string)e["userName"]).Where(n => n.EndsWith(unique)).OrderBy(n => n));
        // mapped[0] may be either user, since both are mapped to RS1; each employee's
        // mappedDetails carries the ERP description of every centre it is mapped to.
        Assert.Equal("South rental depot", (string)mapped[0]["mappedDetails"].Single(m => (string)m["servCntr"] == "RS1")["servCntrDesc"]);

        Assert.Equal(2, (int)await api.PostJsonAsync("api/DeactivateServiceCenter/DeactivateServiceCenter", place, token)); // the mappings and the rules
        Assert.Empty(await api.PostJsonAsync("api/DeactivateServiceCenter/GetMappedEmployees", place, token));
        // GetNotifList takes paging and tenant as a serialized MasterRequest plus separate filter
        // fields.
        var rules = await api.PostJsonAsync("api/NotificationSetUp/GetNotifList", new Dictionary<string, string>
        {
            ["MasterRequest"] = JsonConvert.SerializeObject(new { PageIndex = 1, PageSize = 10, TenantCode = Tenant, currentUser = "admin" }),
            ["ModuleId"] = "0", ["ActionId"] = "0", ["Company"] = "200", ["ServiceCenter"] = serviceCenter, ["UserId"] = "1",
        }, token);
        // The single returned row reports a totalCount of 0, so the rule saved earlier is gone.
        Assert.Equal(0, (int)rules.Single()["totalCount"]);
        // The users keep their other service centre; nothing is left to deactivate, and without a company nothing is.
        Assert.Equal(2, (await api.PostJsonAsync("api/DeactivateServiceCenter/GetMappedEmployees", new Dictionary<string, string>(place) { ["ServiceCenter"] = "RS1" }, token))
            .Count(e => ((string)e["userName"]).EndsWith(unique)));
        // A second deactivation finds nothing left to remove and returns 0.
        Assert.Equal(0, (int)await api.PostJsonAsync("api/DeactivateServiceCenter/DeactivateServiceCenter", place, token));
        Assert.Equal(0, (int)await api.PostJsonAsync("api/DeactivateServiceCenter/DeactivateServiceCenter", new Dictionary<string, string>(place) { ["Company"] = "" }, token));
    }

    [Fact]
    public async Task The_ERP_lists_employees_by_page_their_codes_and_shifts()
    {
        string token = await api.SignInAsAdminAsync();
        // Four employees match across WH1 and WH2; with three per page sorted by code, page 2
        // holds only the fourth, E1004.
        var page = await api.PostJsonAsync("api/Employee/GetAllEmployees", new Dictionary<string, string>
        {
            ["TenantCode"] = Tenant, ["PageNumber"] = "2", ["PageSize"] = "3", ["Filter"] = "", ["Sorting"] = "EmployeeCode asc",
            ["Company"] = "100", ["ServiceCenterList"] = "WH1','WH2",
        }, token);
        Assert.Equal("E1004", (string)page.Single()["employeeCode"]);
        // totalCount is the unpaged match count, repeated on the returned row.
        Assert.Equal(4, (int)page[0]["totalCount"]);
        var found = await api.PostJsonAsync("api/Employee/GetAllEmployees", new Dictionary<string, string>
        {
            ["TenantCode"] = Tenant, ["PageNumber"] = "1", ["PageSize"] = "10", ["Filter"] = "maes", ["Sorting"] = "",
            ["Company"] = "100", ["ServiceCenterList"] = "WH2",
        }, token);
        Assert.Empty(found); // Sofie Maes works at WH1

        // A prefix search over employee codes of company 100; all four sample employees start with
        // E100.
        var codes = await api.PostJsonAsync("api/Employee/GetEmpCode", new Dictionary<string, string> { ["TenantCode"] = Tenant, ["Prefix"] = "E100", ["CompName"] = "100" }, token);
        Assert.Equal(4, codes.Count());
        // E1004 is the one flagged as a non-service employee.
        Assert.Equal(1, (int)codes.Single(c => (string)c["employeeCode"] == "E1004")["nonServiceEmployee"]);

        var shifts = new Dictionary<string, string> { ["TenantCode"] = Tenant, ["DefCompany"] = "100", ["DefServiceCen"] = "WH1", ["EmpCode"] = "E1002" };
        // E1002 has shifts 1 and 2 at WH1, while E1001 on the next line has only shift 1.
        Assert.Equal(new[] { 1, 2 }, (await api.PostJsonAsync("api/Employee/GetShifts", shifts, token)).Select(s => (int)s["shiftID"]));
        Assert.Equal(new[] { 1 }, (await api.PostJsonAsync("api/Employee/GetShifts", new Dictionary<string, string>(shifts) { ["EmpCode"] = "E1001" }, token)).Select(s => (int)s["shiftID"]));
    }

    [Fact]
    public async Task Employee_photos_are_uploaded_listed_replaced_and_cleared()
    {
        string token = await api.SignInAsAdminAsync();
        // An array of an anonymous type, so that `with` can later produce a changed copy for the
        // same employee.
        var photos = new[]
        {
            new { EmployeeCode = "E2001", Company = "200", ServiceCenter = "RS1", Image = new byte[] { 1, 2, 3 }, ImagePath = "E2001.png" },
        };
        // The upload returns how many images it stored: one here.
        Assert.Equal(1, (int)await api.PostJsonAsync("api/EmployeeImage/UploadImages", new { TenantCode = Tenant, User = "1", EmployeeImages = photos }, token));
        var list = new Dictionary<string, string>
        {
            ["TenantCode"] = Tenant, ["PageIndex"] = "1", ["PageSize"] = "10", ["SearchCriteria"] = "", ["Sorting"] = "EmployeeCode", ["SortOrder"] = "asc",
            ["Company"] = "200", ["ServiceCenter"] = "RS1", ["currentUser"] = "admin",
        };
        // The company 200 / RS1 list holds exactly one photo row; the employee name comes from the
        // ERP sample rows.
        var listed = (await api.PostJsonAsync("api/EmployeeImage/GetEmployeeImages", list, token)).Single();
        Assert.Equal("Marc Dubois", (string)listed["employeeName"]);
        // The request sent User "1", yet createdBy reads admin.
        Assert.Equal("admin", (string)listed["createdBy"]);

        // Same employee, company and centre with new bytes and path, so the second upload replaces
        // the photo rather than adding one; it still reports 1.
        photos[0] = photos[0] with { Image = new byte[] { 9, 9 }, ImagePath = "E2001b.png" };
        Assert.Equal(1, (int)await api.PostJsonAsync("api/EmployeeImage/UploadImages", new { TenantCode = Tenant, User = "1", EmployeeImages = photos }, token));
        var byCode = new Dictionary<string, string> { ["TenantCode"] = Tenant, ["UserId"] = "1", ["EmployeeCode"] = "E2001" };
        var replaced = await api.PostJsonAsync("api/EmployeeImage/GetImageByEmployeeCode", byCode, token);
        // The image comes back Base64-encoded in the JSON, so the expected bytes are encoded the
        // same way before comparing.
        Assert.Equal(Convert.ToBase64String(new byte[] { 9, 9 }), (string)replaced["image"]);
        // After the replacement the listed row reports modifiedBy as admin.
        Assert.Equal("admin", (string)(await api.PostJsonAsync("api/EmployeeImage/GetEmployeeImages", list, token)).Single()["modifiedBy"]);

        // The image id is read from the replaced photo, so the clear targets that row.
        var clear = new Dictionary<string, string> { ["TenantCode"] = Tenant, ["ImageId"] = (string)replaced["imageId"], ["User"] = "1" };
        Assert.Equal(1, (int)await api.PostJsonAsync("api/EmployeeImage/ClearImage", clear, token));
        // Once cleared, the employee's imagePath is an empty string.
        Assert.Equal("", (string)(await api.PostJsonAsync("api/EmployeeImage/GetImageByEmployeeCode", byCode, token))["imagePath"]);
    }

    [Fact]
    public async Task The_dashboard_switches_company_and_lists_the_users_of_a_service_centre()
    {
        // A user mapped only to WH2 of company 100, expected in that centre's user table on the
        // dashboard and absent from WH1's.
        AddMappedUser("w" + unique, "100", "WH2");
        using var browser = api.Web.NewBrowser();
        // Before login the dashboard answers with a redirect.
        Assert.Equal(HttpStatusCode.Redirect, (await browser.GetAsync("Dashboard/Index")).StatusCode);
        await api.Web.LoginAsync(browser, WebApiFixture.AdminUser, WebApiFixture.AdminPassword);

        string dashboard = await browser.GetStringAsync("Dashboard/Index?company=100&serviceCenter=WH2");
        Assert.Contains("<option value=\"100\" selected=\"selected\">100</option>", dashboard);
        Assert.Contains("<td>w" + unique + "</td>", dashboard);
        Assert.Contains("100: North workshop (WH2)", dashboard);
        Assert.DoesNotContain("<td>w" + unique + "</td>", await browser.GetStringAsync("Dashboard/Index?company=100&serviceCenter=WH1"));

        // With moduleId 1, ChangeComp returns service-centre options for the company, with WH1
        // preselected for company 100.
        string serviceCenters = await browser.GetStringAsync("Common/ChangeComp?company=100&callFrom=Dashboard&userId=1&moduleId=1");
        Assert.Contains("<option value=\"WH1\" selected=\"selected\">Main warehouse (WH1)</option>", serviceCenters);
        // For company 200 the same call shows the empty-list message instead of options.
        Assert.Contains("No service center found.", await browser.GetStringAsync("Common/ChangeComp?company=200&callFrom=Dashboard&userId=1&moduleId=1"));
        // With moduleId 2 the call lists equipment offices instead, here company 200's EO9.
        string offices = await browser.GetStringAsync("Common/ChangeComp?company=200&callFrom=Dashboard&userId=1&moduleId=2");
        Assert.Contains("<option value=\"EO9\">South depot yard (EO9)</option>", offices);
    }
}
