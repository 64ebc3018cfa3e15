// Sign-in jobs through the web front end: the login page with a password, a one-time passcode, client
// applications and a forgotten password.
using System.Data.SqlClient;
using System.Net;
using System.Text.RegularExpressions;
using eForms.Data.Local.Models;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eForms.Tests;

[Collection(WebApiCollection.Name)]
public class WebLoginJobTests(WebApiFixture api)
{
    const string Tenant = WebApiFixture.Tenant;
    /// <summary>
    /// Eight hex characters of a new GUID ("N" format has no dashes). xUnit builds a new class
    /// instance for each test, so each test gets its own suffix.
    /// </summary>
    readonly string unique = Guid.NewGuid().ToString("N")[..8];

    /// <summary>
    /// Sends the fields as a URL-encoded form and returns the body text, failing with the path and
    /// status code when the status is not a success. ToDictionary throws if a field name appears
    /// twice.
    /// </summary>
    static async Task<string> PostFormAsync(HttpClient browser, string path, params (string Name, string Value)[] fields)
    {
        var response = await browser.PostAsync(path, new FormUrlEncodedContent(fields.ToDictionary(f => f.Name, f => f.Value)));
        Assert.True(response.IsSuccessStatusCode, $"{path}: {(int)response.StatusCode}");
        return await response.Content.ReadAsStringAsync();
    }

    /// <summary>The mail as read: quoted-printable soft line breaks joined and =XX decoded.</summary>
    static string Decode(string mail) =>
        Regex.Replace(Regex.Replace(mail, "=\r?\n", ""), "=([0-9A-F]{2})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());

    void Execute(string sql, params (string Name, object Value)[] parameters)
    {
        using var connection = new SqlConnection(api.ConnectionString("eForms"));
        using var command = new SqlCommand(sql, connection);
        foreach (var (name, value) in parameters) command.Parameters.AddWithValue(name, value);
        connection.Open();
        command.ExecuteNonQuery();
    }

    [Fact]
    public async Task The_login_page_opens_and_the_password_leads_to_the_default_menu_page_or_back_with_the_message()
    {
        // NewBrowser does not follow redirects, so each sign-in below checks the Location header
        // itself.
        using var browser = api.Web.NewBrowser();
        // GetStringAsync throws on a failure status, so an unknown customer code must still answer
        // a success page that carries the message.
        Assert.Contains("Invalid Customer Code.", await browser.GetStringAsync("Login/Index?customer_code=NOSUCHTENANT"));
        Assert.Contains("name=\"Password\"", await browser.GetStringAsync($"Login/Index?customer_code={Tenant}"));

        // LoginAsync opens the tenant's login page before posting. A wrong password answers 302,
        // and the message appears on the page it points to.
        var refused = await api.Web.LoginAsync(browser, WebApiFixture.AdminUser, "wrong password");
        Assert.Equal(HttpStatusCode.Redirect, refused.StatusCode);
        Assert.Contains("Invalid user name or password.", await browser.GetStringAsync(refused.Headers.Location));

        var signedIn = await api.Web.LoginAsync(browser, WebApiFixture.AdminUser, WebApiFixture.AdminPassword);
        // OriginalString keeps the Location exactly as sent, here the relative "/Dashboard".
        Assert.Equal("/Dashboard", signedIn.Headers.Location.OriginalString);
        string dashboard = await browser.GetStringAsync("Dashboard");
        Assert.Contains("Main warehouse (WH1)", dashboard); // the default service center, described by the ERP
        Assert.Contains("data-item=\"Administration\"", dashboard);
    }

    [Fact]
    public async Task An_OTP_user_signs_in_with_the_mailed_passcode_and_a_wrong_or_expired_one_is_refused()
    {
        // The sink must listen on port 25 before GenerateOTP mails the passcode. Otherwise
        // LastMailToAsync waits its full 10 seconds and returns null.
        api.StartMail();
        using var browser = api.Web.NewBrowser();
        await browser.GetStringAsync($"Login/Index?customer_code={Tenant}");
        // The route answers the bare text "false" for an address with no OTP user, and "true" once
        // it has sent a passcode.
        Assert.Equal("false", await PostFormAsync(browser, "Login/GenerateOTP", ("email", "nobody@eforms.local"), ("customerCode", Tenant)));
        Assert.Equal("true", await PostFormAsync(browser, "Login/GenerateOTP", ("email", "otp.user@eforms.local"), ("customerCode", Tenant)));
        // Decode undoes quoted-printable so the six digits are matched whole. The first "passcode
        // is" followed by six digits wins.
        string otp = Regex.Match(Decode(await api.LastMailToAsync("otp.user@eforms.local")), @"passcode is (\d{6})").Groups[1].Value;

        Task<HttpResponseMessage> SignIn(string code) => browser.PostAsync("Login/Login", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["hdtxtCustCode"] = Tenant, ["UserName"] = "otpuser", ["Email"] = "otp.user@eforms.local", ["OTP"] = code,
        }));
        // The wrong code is picked to differ from the real one: if the mailed code is 123456, then
        // 654321 is sent instead.
        var wrong = await SignIn(otp == "123456" ? "654321" : "123456");
        Assert.Contains("Invalid or expired passcode.", await browser.GetStringAsync(wrong.Headers.Location));
        Assert.Equal("/Dashboard", (await SignIn(otp)).Headers.Location.OriginalString);

        // OTPExpireMins is 10: the same passcode, sent 11 minutes ago, is refused.
        Execute("UPDATE dbo.TrnOTPHistory SET CreatedOn = DATEADD(minute, -11, CreatedOn) WHERE OTPUserDetailId = 1000");
        // The same code that just signed in is sent again after CreatedOn was moved back 11
        // minutes. It now redirects back to Login/Index with a q query, not to the dashboard.
        Assert.StartsWith("/Login/Index?q=", (await SignIn(otp)).Headers.Location.OriginalString);
    }

    [Fact]
    public async Task Client_applications_sign_in_with_their_id_and_secret_on_the_ClientAuth_page()
    {
        using var browser = api.Web.NewBrowser();
        Assert.Contains("ClientSecretKey", await browser.GetStringAsync("Client/ClientAuth/Index"));
        // Each client id and secret pair maps to a user of its own: the field app signs in as
        // designer and the reporting app as admin. The answer carries userName and jwtToken.
        var field = JObject.Parse(await PostFormAsync(browser, "Client/ClientAuth/Authenticate",
            ("ClientId", "demo-field-app"), ("ClientSecretKey", "field-app-secret-1"), ("TenantCode", Tenant)));
        var reporting = JObject.Parse(await PostFormAsync(browser, "Client/ClientAuth/Authenticate",
            ("ClientId", "demo-reporting-app"), ("ClientSecretKey", "reporting-app-secret-1"), ("TenantCode", Tenant)));
        Assert.Equal("designer", (string)field["userName"]);
        Assert.Equal("admin", (string)reporting["userName"]);

        // The client's token is sent through the fixture's own Web API client, a different host
        // from the one the web front end calls. It is accepted, and getMenus answers 200.
        var menus = await api.PostAsync("api/Menu/getMenus", new Dictionary<string, string>
            { ["TenantCode"] = Tenant, ["EmployeeCode"] = "DES1", ["currentUser"] = "designer" }, (string)field["jwtToken"]);
        Assert.Equal(HttpStatusCode.OK, menus.StatusCode);

        // A valid id with another client's secret answers 204 No Content. PostFormAsync would pass
        // that as a success, so the raw status is checked here.
        var refused = await browser.PostAsync("Client/ClientAuth/Authenticate", new FormUrlEncodedContent(new Dictionary<string, string>
            { ["ClientId"] = "demo-field-app", ["ClientSecretKey"] = "reporting-app-secret-1", ["TenantCode"] = Tenant }));
        Assert.Equal(HttpStatusCode.NoContent, refused.StatusCode);
    }

    [Fact]
    public async Task A_forgotten_password_is_set_again_through_the_mailed_link_and_changed_with_a_token()
    {
        api.StartMail();
        string userName = "reset" + unique, email = userName + "@eforms.local";
        // Seeds the user with role 1000, plus a company and service center row found by the new
        // user's name. The password is stored as GeneratePassword().Encrypt gives it, so a sign-in
        // with Old#Pass1 can match it.
        Execute("INSERT INTO dbo.MstUser (UserName, Password, EmployeeCode, EmployeeName, Email, RoleId, Culture, TimeZone, DefaultMenu, IsActive, IsDelete, IsADUser, IsAzureADUser, IsSuperAdmin, CreatedOn, CreatedBy) " +
            "VALUES (@UserName, @Password, @UserName, @UserName, @Email, 1000, N'en-US', N'UTC', N'SubParentDashboard', 1, 0, 0, 0, 0, GETUTCDATE(), N'test'); " +
            "INSERT INTO dbo.MstCompanyAndServiceCenterDetail (UserId, Company, ServiceCenter, DefaultCompany, DefaultServiceCenter, IsDelete, CreatedOn, CreatedBy) " +
            "SELECT UserId, N'100', N'WH1', N'100', N'WH1', 0, GETUTCDATE(), N'test' FROM dbo.MstUser WHERE UserName = @UserName",
            ("@UserName", userName), ("@Password", new GeneratePassword().Encrypt("Old#Pass1")), ("@Email", email));

        using var browser = api.Web.NewBrowser();
        await browser.GetStringAsync($"Login/Index?customer_code={Tenant}");
        Assert.Contains("Send link", await browser.GetStringAsync("Login/ForgotPassword"));
        // Both lookups answer JSON with userExists: false for an unknown name, true for the seeded
        // one, which triggers the mail.
        var unknown = JObject.Parse(await PostFormAsync(browser, "Login/GenerateLinkForgotPassword", ("userName", "nobody" + unique), ("tenantCode", Tenant)));
        Assert.False((bool)unknown["userExists"]);
        var known = JObject.Parse(await PostFormAsync(browser, "Login/GenerateLinkForgotPassword", ("userName", userName), ("tenantCode", Tenant)));
        Assert.True((bool)known["userExists"]);

        // Takes the first href in the decoded mail. Only its path and query are requested, so the
        // browser's own base address is used whatever host the link names.
        string link = Regex.Match(Decode(await api.LastMailToAsync(email)), "href=\"([^\"]+)\"").Groups[1].Value;
        // The UpdateNewPassword posts below name no user, so they depend on what this visit left
        // in the browser's cookies.
        Assert.Contains(userName, await browser.GetStringAsync(new Uri(link).PathAndQuery));
        // Differing passwords redirect to a page with the mismatch message; the second post then
        // saves.
        var mismatch = await browser.PostAsync("Login/UpdateNewPassword", new FormUrlEncodedContent(new Dictionary<string, string> { ["newPassword"] = "New#Pass2", ["confirmPassword"] = "Other#Pass2" }));
        Assert.Contains("The passwords do not match.", await browser.GetStringAsync(mismatch.Headers.Location));
        var saved = await browser.PostAsync("Login/UpdateNewPassword", new FormUrlEncodedContent(new Dictionary<string, string> { ["newPassword"] = "New#Pass2", ["confirmPassword"] = "New#Pass2" }));
        Assert.Contains("Your password has been set.", await browser.GetStringAsync(saved.Headers.Location));

        // A new browser for each sign-in keeps the reset browser's cookies out. The old password
        // no longer reaches the dashboard.
        Assert.NotEqual("/Dashboard", (await api.Web.LoginAsync(api.Web.NewBrowser(), userName, "Old#Pass1")).Headers.Location.OriginalString);
        Assert.Equal("/Dashboard", (await api.Web.LoginAsync(api.Web.NewBrowser(), userName, "New#Pass2")).Headers.Location.OriginalString);

        // Change password (Web API, signed in)
        var user = JObject.Parse(await (await api.SignInAsync(userName, "New#Pass2")).Content.ReadAsStringAsync());
        var change = new Dictionary<string, string> { ["UserId"] = (string)user["userId"], ["TenantCode"] = Tenant, ["NewPassword"] = "Third#Pass3" };
        // Without the bearer token ChangePassword answers 401; with the token from SignInAsync it
        // answers 200.
        Assert.Equal(HttpStatusCode.Unauthorized, (await api.PostAsync("api/User/ChangePassword", change)).StatusCode);
        Assert.Equal(HttpStatusCode.OK, (await api.PostAsync("api/User/ChangePassword", change, (string)user["jwtToken"])).StatusCode);
        // After the change, a Web API sign-in with the replaced password answers 204 rather than
        // an error status.
        Assert.Equal(HttpStatusCode.NoContent, (await api.SignInAsync(userName, "New#Pass2")).StatusCode);
        Assert.Equal(HttpStatusCode.OK, (await api.SignInAsync(userName, "Third#Pass3")).StatusCode);
    }
}
