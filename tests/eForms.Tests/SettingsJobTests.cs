// Web API jobs of the tenant settings, the Azure AD app registration, client errors and the log browser, translations
// and languages, notification rules and message templates.
using System.Data.SqlClient;
using System.Net;
using eForms.WebAPI;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eForms.Tests;

/// <summary>
/// Shares the WebApiFixture through the xUnit collection, so tests in the collection run one after
/// another against the same host and database.
/// </summary>
[Collection(WebApiCollection.Name)]
public class SettingsJobTests(WebApiFixture api)
{
    const string Tenant = WebApiFixture.Tenant;
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own eight hex characters
    /// (the GUID's N format has no hyphens). They suffix keys, groups, service centres and
    /// messages, so rows left by earlier runs in the shared database never collide, and the LIKE
    /// and equality queries below find only this test's rows.
    /// </summary>
    readonly string unique = Guid.NewGuid().ToString("N")[..8];


    /// <summary>
    /// Reads one setting of the tenant without a bearer token, unlike the writes below. For an
    /// unknown key the tests expect an object whose key is null rather than an error.
    /// </summary>
    Task<JToken> SettingAsync(string key) =>
        api.PostJsonAsync("api/AppConfig/GetAppConfigByKey", new Dictionary<string, string> { ["tenantCode"] = Tenant, ["appConfigKey"] = key, ["currentUser"] = "admin" });

    /// <summary>
    /// Runs one statement with parameters and returns the first column of the first row as a boxed
    /// object. For DELETE and INSERT, which return no rows, ExecuteScalar gives null and callers
    /// ignore it. AddWithValue infers each SQL type from the .NET value.
    /// </summary>
    object Scalar(string sql, params (string Name, object Value)[] parameters)
    {
        using var connection = new SqlConnection(api.ConnectionString("eForms"));
        using var command = new SqlCommand(sql, connection);
        foreach (var (name, value) in parameters) command.Parameters.AddWithValue(name, value);
        connection.Open();
        return command.ExecuteScalar();
    }

    [Fact]
    public async Task Settings_are_read_all_with_their_choices_by_key_and_for_the_login()
    {
        var all = await api.PostJsonAsync("api/AppConfig/GetAllAppConfig", new Dictionary<string, string> { ["TenantCode"] = Tenant, ["currentUser"] = "admin" });
        var validationType = all["applicationConfigurations"].Single(c => (string)c["key"] == "ValidationType");
        // Choice lists come back in stored order, and ValidationType has exactly these two.
        // PageSize has an empty list rather than a missing one, because Assert.Empty would throw
        // on null.
        Assert.Equal(new[] { "username", "UserPrincipalName" }, validationType["enumList"].Select(e => (string)e["value"]));
        Assert.Empty(all["applicationConfigurations"].Single(c => (string)c["key"] == "PageSize")["enumList"]);

        var notifyBy = await SettingAsync("NotifyBy");
        Assert.Equal("Email", (string)notifyBy["value"]);
        // enumData is a JSON array carried as a string inside the JSON answer, so it is parsed a
        // second time; NotifyBy offers two choices.
        Assert.Equal(2, JArray.Parse((string)notifyBy["enumData"]).Count);
        Assert.Null((string)(await SettingAsync("NoSuchKey" + unique))["key"]);

        // The login call sends no user and no token. Its answer must carry CacheTimeOut but must
        // not carry the SMTP password setting.
        var login = await api.PostJsonAsync("api/AppConfig/GetAppConfigOnLogin", new Dictionary<string, string> { ["TenantCode"] = Tenant });
        Assert.Contains("CacheTimeOut", login.Select(c => (string)c["key"]));
        Assert.DoesNotContain("SMTPAuthPwd", login.Select(c => (string)c["key"]));
        Assert.Contains("eForms", (await api.PostJsonAsync("api/AppConfig/GetModules", new Dictionary<string, string> { ["TenantCode"] = Tenant, ["CurrentUser"] = "admin" },
            await api.SignInAsAdminAsync())).Select(m => (string)m["text"]));
    }

    [Fact]
    public async Task Settings_are_added_edited_grouped_and_deleted()
    {
        string key = "Test" + unique, group = "Group" + unique;
        string token = await api.SignInAsAdminAsync();
        // CreatedOn is sent in UTC. The id in the answer must be above zero and is used at the end
        // to delete the row.
        var added = await api.PostJsonAsync("api/AppConfig/Add", new { TenantCode = Tenant, Key = key, Value = "one", ControlType = "TextBox", GroupType = group,
            CreatedBy = "admin", CreatedOn = DateTime.UtcNow, IsVisible = true, IsEditable = true }, token);
        Assert.True((int)added["applicationConfigurationId"] > 0);

        // Edit takes an array of settings, so even a single change is wrapped in one.
        await api.PostJsonAsync("api/AppConfig/Edit", new[] { new { TenantCode = Tenant, Key = key, Value = "two", ModifiedBy = "admin", ModifiedOn = DateTime.UtcNow } }, token);
        Assert.Equal("two", (string)(await SettingAsync(key))["value"]);
        // With directory sign-in switched on, the directory is checked first; it can't be reached, so nothing is saved and the
        // error reaches the caller (the test server hands it on as it is).
        await Assert.ThrowsAnyAsync<Exception>(() => api.PostAsync("api/AppConfig/Edit", new[]
        {
            new { TenantCode = Tenant, Key = "EnableADAuthentication", Value = "true", ModifiedBy = "admin", ModifiedOn = DateTime.UtcNow },
            new { TenantCode = Tenant, Key = key, Value = "three", ModifiedBy = "admin", ModifiedOn = DateTime.UtcNow },
        }, token));
        Assert.Equal("two", (string)(await SettingAsync(key))["value"]);
        Assert.Equal("false", (string)(await SettingAsync("EnableADAuthentication"))["value"]);

        // AddSettings also takes an array. The b setting joins the same group as the first, so the
        // group operations below touch both.
        await api.PostJsonAsync("api/AppConfig/AddSettings", new[] { new { TenantCode = Tenant, Key = key + "b", Value = "b", GroupType = group, CreatedBy = "admin" } }, token);
        // Apart from TenantCode and CreatedBy, each dictionary entry is a setting key mapped to
        // its new value, here key b set to b2.
        await api.PostJsonAsync("api/AppConfig/UpdateAppSettings", new Dictionary<string, string> { ["TenantCode"] = Tenant, ["CreatedBy"] = "admin", [key + "b"] = "b2" }, token);
        Assert.Equal("b2", (string)(await SettingAsync(key + "b"))["value"]);
        // With IsDelete false, the request renames GroupName to NewName for the settings in that
        // group; the answer is a bool.
        var rename = new Dictionary<string, string> { ["TenantCode"] = Tenant, ["GroupName"] = group, ["IsDelete"] = "false", ["NewName"] = group + "x", ["ModifiedBy"] = "admin" };
        Assert.True((bool)await api.PostJsonAsync("api/AppConfig/UpdateConfigGroup", rename, token));
        Assert.Equal(group + "x", (string)(await SettingAsync(key + "b"))["groupType"]);
        // A copy of the rename request, pointed at the renamed group with IsDelete true, deletes
        // the group. The settings stay: the next check finds the first key with a null groupType,
        // which shows the rename had moved that key as well.
        Assert.True((bool)await api.PostJsonAsync("api/AppConfig/UpdateConfigGroup", new Dictionary<string, string>(rename) { ["GroupName"] = group + "x", ["IsDelete"] = "true" }, token));
        Assert.Null((string)(await SettingAsync(key))["groupType"]);

        // The id arrives as a JSON number, and the string cast turns it into the form value. After
        // deletion the lookup returns an object with a null key.
        await api.PostJsonAsync("api/AppConfig/Delete", new Dictionary<string, string> { ["TenantCode"] = Tenant, ["AppConfigId"] = (string)added["applicationConfigurationId"], ["currentUser"] = "admin" }, token);
        Assert.Null((string)(await SettingAsync(key))["key"]);
    }

    [Fact]
    public async Task The_test_mail_reaches_the_SMTP_sink_and_a_malformed_address_fails()
    {
        api.StartMail();
        string token = await api.SignInAsAdminAsync();
        // The unique address lets LastMailToAsync pick this test's message out of whatever the
        // sink holds.
        string address = $"t{unique}@eforms.local";
        var mail = new Dictionary<string, string>
        {
            ["TenantCode"] = Tenant, ["isSSL"] = "false", ["From"] = "eforms@eforms.local", ["UserName"] = "eforms@eforms.local", ["Password"] = "secret",
            ["EmailId"] = address, ["Host"] = "127.0.0.1", ["Port"] = "25", ["CurrentUser"] = "admin", ["ISSMTPAuth"] = "false", ["tenantId"] = "", ["ClientId"] = "", ["ClientSecretKey"] = "",
        };
        Assert.True((bool)await api.PostJsonAsync("api/AppConfig/TestMail", mail, token));
        string sent = await api.LastMailToAsync(address);
        // The raw message is searched, so the subject is matched as its header line.
        Assert.Contains("Subject: Requests from eforms@eforms.local are now setup & ready to use", sent);

        // A copy of the same request with only the address changed; a malformed address yields
        // false instead of an exception.
        Assert.False((bool)await api.PostJsonAsync("api/AppConfig/TestMail", new Dictionary<string, string>(mail) { ["EmailId"] = "not an address" }, token));
    }

    [Fact]
    public async Task The_Azure_AD_registration_is_saved_read_by_service_and_switches_modern_mail()
    {
        // The service name, unique per test, is also the key the registration is read back by.
        string service = "Service" + unique, token = await api.SignInAsAdminAsync();
        var registration = new { ServiceID = 0, ServiceName = service, TenantName = "eforms", TenantID = "tenant-" + unique, ClientID = "client-1", ClientSecretValue = "secret-1",
            InstanceURL = "https://login.microsoftonline.com/", IsAzureAuthentication = true };
        // The registration travels as a JSON string in the AzureAdConfig field and is saved from
        // ServiceID 0; the ids the server gives it are read back below. IsAzureAuthentication true
        // must turn the IsSMTPModernAuth setting to true.
        await api.PostJsonAsync("api/AzureADConfig/UpdateAzureADConfig", new Dictionary<string, string>
        {
            ["TenantCode"] = Tenant, ["CurrentUser"] = "admin", ["AzureAdConfig"] = JsonConvert.SerializeObject(registration),
        }, token);
        Assert.Equal("true", (string)(await SettingAsync("IsSMTPModernAuth"))["value"]);
        // GetAzureADConfig takes the service name in its serviceID field and is called without a
        // token.
        var saved = await api.PostJsonAsync("api/AzureADConfig/GetAzureADConfig", new Dictionary<string, string> { ["TenantCode"] = Tenant, ["serviceID"] = service });
        Assert.Equal("client-1", (string)saved["clientID"]);

        // The second save passes the serviceID and azureID read back, so it targets the stored
        // registration. Switching IsAzureAuthentication off must turn IsSMTPModernAuth back to
        // false.
        await api.PostJsonAsync("api/AzureADConfig/UpdateAzureADConfig", new Dictionary<string, string>
        {
            ["TenantCode"] = Tenant, ["CurrentUser"] = "admin", ["AzureAdConfig"] = JsonConvert.SerializeObject(new
            {
                ServiceID = (int)saved["serviceID"], AzureID = (int)saved["azureID"], ServiceName = service, TenantName = "eforms", TenantID = "tenant-" + unique,
                ClientID = "client-2", ClientSecretValue = "secret-2", IsAzureAuthentication = false,
            }),
        }, token);
        Assert.Equal("client-2", (string)(await api.PostJsonAsync("api/AzureADConfig/GetAzureADConfig", new Dictionary<string, string> { ["TenantCode"] = Tenant, ["serviceID"] = service }))["clientID"]);
        Assert.Equal("false", (string)(await SettingAsync("IsSMTPModernAuth"))["value"]);
        // PostAsync returns the raw response: an unknown service name answers 204 No Content
        // instead of a body.
        Assert.Equal(HttpStatusCode.NoContent, (await api.PostAsync("api/AzureADConfig/GetAzureADConfig", new Dictionary<string, string> { ["TenantCode"] = Tenant, ["serviceID"] = "none" + unique })).StatusCode);
    }

    [Fact]
    public async Task A_client_error_is_logged_and_mapped_to_the_tenants_message()
    {
        string token = await api.SignInAsAdminAsync();
        // Builds one client error report; only the message and the system error code vary between
        // the calls below.
        object Error(string message, string code) => new { TenantCode = Tenant, Message = message, Source = "web", SystemErrorCode = code, CreatedBy = "admin", CreatedOn = DateTime.UtcNow };

        // A code the tenant has a text for returns that text, and the logged row carries the
        // custom ErrorId asserted next.
        var known = await api.PostJsonAsync("api/ErrorHandling/addError", Error("missing " + unique, "-2146232969"), token);
        Assert.Equal("A value the request needs is missing.", (string)known["errorDescription"]);
        Assert.Equal(3002, Convert.ToInt32(Scalar("SELECT ErrorId FROM dbo.TrnExceptionHandling WHERE Message = @m", ("@m", "missing " + unique))));
        // The test expects 999 for a system code with no tenant text.
        Assert.Equal(999, (int)(await api.PostJsonAsync("api/ErrorHandling/addError", Error("odd " + unique, "5550001"), token))["errorCode"]);
        // This uses the same system code as the first call, but the message contains IDMDown. The
        // answer is 888, so the message is checked as well as the code.
        Assert.Equal(888, (int)(await api.PostJsonAsync("api/ErrorHandling/addError", Error("IDMDown " + unique, "-2146232969"), token))["errorCode"]);
        // All three messages so far end with the unique suffix, so the LIKE pattern counts exactly
        // this test's rows: one logged per call.
        Assert.Equal(3, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM dbo.TrnExceptionHandling WHERE Message LIKE @m", ("@m", "%" + unique))));
        Assert.Equal(999, (int)(await api.PostJsonAsync("api/ErrorHandling/addError", Error("no code " + unique, ""), token))["errorCode"]);
        // A tenant without error texts still logs the error and gives the general answer.
        var texts = new List<object[]>();
        // Copies every row of the error text table into memory before the table is emptied, so the
        // finally block can put them back even when an assertion inside the try fails.
        using (var connection = new SqlConnection(api.ConnectionString("eForms")))
        {
            connection.Open();
            // Reads the four columns by position, in the order the INSERT below writes them back.
            using var reader = new SqlCommand("SELECT ErrorId, ErrorCode, ErrorDescription, SystemErrorCode FROM dbo.MstCustomError", connection).ExecuteReader();
            while (reader.Read()) texts.Add(new object[] { reader[0], reader[1], reader[2], reader[3] });
        }
        Scalar("DELETE FROM dbo.MstCustomError");
        try
        {
            Assert.Equal(999, (int)(await api.PostJsonAsync("api/ErrorHandling/addError", Error("untexted " + unique, "-2146232969"), token))["errorCode"]);
            Assert.Equal(1, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM dbo.TrnExceptionHandling WHERE Message = @m", ("@m", "untexted " + unique))));
        }
        finally
        {
            // Restores each saved row with its original ErrorId, so ids such as the 3002 asserted
            // above hold again for later tests.
            foreach (var text in texts)
                Scalar("INSERT INTO dbo.MstCustomError (ErrorId, ErrorCode, ErrorDescription, SystemErrorCode) VALUES (@i, @c, @d, @s)", ("@i", text[0]), ("@c", text[1]), ("@d", text[2]), ("@s", text[3]));
        }

        // GetCustomError is called without a token and returns the tenant text for a system code;
        // an empty code gives 999, as addError does.
        Assert.Equal("The database could not be reached. Please try again later.",
            (string)(await api.PostJsonAsync("api/ErrorHandling/GetCustomError", new { TenantCode = Tenant, SystemErrorCode = "-2146232060", CreatedBy = "admin" }))["errorDescription"]);
        Assert.Equal(999, (int)(await api.PostJsonAsync("api/ErrorHandling/GetCustomError", new { TenantCode = Tenant, SystemErrorCode = "", CreatedBy = "admin" }))["errorCode"]);
        // addError without a token is refused with 401.
        Assert.Equal(HttpStatusCode.Unauthorized, (await api.PostAsync("api/ErrorHandling/addError", Error("x", "1"))).StatusCode);
    }

    [Fact]
    public async Task The_exception_handler_answers_with_the_tenants_message_from_the_local_table_or_the_eHappiness_audit()
    {
        // With AppConfigId -1, the Delete call fails on the server in both hosts below.
        var failing = new Dictionary<string, string> { ["TenantCode"] = Tenant, ["AppConfigId"] = "-1", ["currentUser"] = "admin" };
        string token = await api.SignInAsAdminAsync();
        // WithSettings builds a second host from the fixture's factory with the local exception
        // log switched on; await using disposes that host when the block ends.
        await using (var local = WithSettings(("DefaultSettings:ExceptionLogInLocalDB", "true")))
        {
            using var client = local.CreateClient();
            // This client comes from the second host rather than the fixture helpers, so the
            // bearer token is set on it by hand.
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
            var response = await client.PostAsync("api/AppConfig/Delete", new StringContent(JsonConvert.SerializeObject(failing), System.Text.Encoding.UTF8, "application/json"));
            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            var error = JObject.Parse(await response.Content.ReadAsStringAsync());
            // The newest TrnExceptionHandling row for a Delete referrer must carry the ErrorId
            // from the answer, which ties the 500 body to the row it logged.
            Assert.Equal((int)error["ErrorId"], Convert.ToInt32(Scalar("SELECT TOP 1 ErrorId FROM dbo.TrnExceptionHandling WHERE Referrer LIKE N'%/api/AppConfig/Delete' ORDER BY ExceptionHandlingId DESC")));
            Assert.False(string.IsNullOrEmpty((string)error["ErrorDescription"]));
        }

        // As started: the fixture's eHappiness audit (stubs/Partners) logs the error and answers with its reference.
        await api.AssertFailsAsync("api/AppConfig/Delete", failing, token, "Value cannot be null. (Parameter 'entity')");
    }

    /// <summary>
    /// Configuration sources added here come after the host's own, so an in-memory key overrides
    /// the same key from earlier sources. ToDictionary throws on a repeated key.
    /// </summary>
    WebApplicationFactory<Startup> WithSettings(params (string Key, string Value)[] settings) => api.Factory.WithWebHostBuilder(builder =>
        builder.ConfigureAppConfiguration((_, config) => config.AddInMemoryCollection(settings.ToDictionary(s => s.Key, s => s.Value))));

    [Fact]
    public async Task The_log_browser_pages_and_searches_what_NLogger_wrote()
    {
        string token = await api.SignInAsAdminAsync();
        // The key does not exist and the answer is dropped; the call only serves to put a trace
        // row holding the unique text into the log.
        await SettingAsync("Traced" + unique); // traced with its input
        var request = new { TenantCode = Tenant, CurrentUser = "admin", PageIndex = 1, PageSize = 10, SearchText = "Traced" + unique, Sorting = "", SortOrder = "" };
        var found = await api.PostJsonAsync("api/ErrorHandling/getErrorLogs", request, token);
        // recordsTotal counts every match, and each returned row must hold the search text in its
        // traced input.
        Assert.True((int)found["recordsTotal"] >= 1);
        Assert.All(found["data"], d => Assert.Contains("Traced" + unique, (string)d["methodInputInformation"]));
        Assert.Contains("AppConfigController.GetAppConfigByKey", found["data"].Select(d => (string)d["targetSite"]));

        // The with expression copies the anonymous request with PageSize 1 and no search text. The
        // page holds one row while recordsTotal still counts everything logged.
        var page = await api.PostJsonAsync("api/ErrorHandling/getErrorLogs", request with { PageSize = 1, SearchText = "" }, token);
        Assert.Single(page["data"]);
        Assert.True((int)page["recordsTotal"] > 1);
        // A search for what was never logged finds only the search itself, which is traced with its input.
        Assert.All((await api.PostJsonAsync("api/ErrorHandling/getErrorLogs", request with { SearchText = "Nothing" + unique }, token))["data"],
            d => Assert.Equal("ErrorHandlingController.GetErrorLogs", (string)d["targetSite"]));
    }

    [Fact]
    public async Task Translations_are_read_by_culture_and_changed_since_a_date()
    {
        var english = await api.PostJsonAsync("api/Localization/GetLocalization", new Dictionary<string, string> { ["userCulture"] = "en-US", ["tenantCode"] = Tenant });
        Assert.Equal("Dashboard", (string)english.Single(l => (string)l["resourceKey"] == "SubParentDashboard")["resourceValue"]);

        // An empty LastSyncDate returns every translation of the language. A date one day ahead,
        // in the sortable "s" format, returns none because nothing changed after it.
        var since = new Dictionary<string, string> { ["TenantCode"] = Tenant, ["LanguageCode"] = "en-US", ["LastSyncDate"] = "" };
        Assert.Contains("SubParentDashboard", (await api.PostJsonAsync("api/Localization/GetLocalizationData", since)).Select(l => (string)l["resourceKey"]));
        Assert.Empty(await api.PostJsonAsync("api/Localization/GetLocalizationData", new Dictionary<string, string>(since) { ["LastSyncDate"] = DateTime.UtcNow.AddDays(1).ToString("s") }));
    }

    [Fact]
    public async Task Translations_are_saved_in_every_language_updated_deleted_and_a_language_is_added()
    {
        string token = await api.SignInAsAdminAsync();
        string key = "Key" + unique, other = "Other" + unique;
        // LanguageData is a JSON string. Each ResourceValueList holds one value per language
        // column in column order; the reads below show the second is de-DE.
        var saved = await api.PostJsonAsync("api/Localization/Save", new Dictionary<string, object>
        {
            ["TenantCode"] = Tenant, ["InsertedBy"] = "admin",
            ["LanguageData"] = JsonConvert.SerializeObject(new[]
            {
                new { ResourceKey = key, ResourceValueList = new[] { "Hello", "Hallo" }, IsForMobileWeb = 1 },
                new { ResourceKey = other, ResourceValueList = new[] { "Other", "" }, IsForMobileWeb = 0 },
            }),
        }, token);
        // The first figure is 3: two rows for the first key (Hello and Hallo) and one for the
        // other key, whose empty German value is not stored.
        Assert.Equal("3|0|0", (string)saved);
        // Reads the whole culture and picks one key; SingleOrDefault with ?. gives null when the
        // key has no row in that culture.
        async Task<string> TextAsync(string culture, string resourceKey) => (string)(await api.PostJsonAsync("api/Localization/GetLocalization",
            new Dictionary<string, string> { ["userCulture"] = culture, ["tenantCode"] = Tenant })).SingleOrDefault(l => (string)l["resourceKey"] == resourceKey)?["resourceValue"];
        Assert.Equal("Hallo", await TextAsync("de-DE", key));
        // Null here confirms that the empty value above wrote nothing for de-DE.
        Assert.Null(await TextAsync("de-DE", other));

        // NewLangList is an empty JSON array. The update and delete lists are JSON strings too,
        // and the delete list holds bare keys.
        var changes = await api.PostJsonAsync("api/Localization/UpdateLangaugeKeys", new Dictionary<string, object>
        {
            ["TenantCode"] = Tenant, ["UserName"] = "admin",
            ["NewLangList"] = "[]",
            ["UpdateLangList"] = JsonConvert.SerializeObject(new[] { new { ResourceKey = key, ResourceValueList = new[] { "Hello", "Guten Tag" } } }),
            ["DeleteLangList"] = JsonConvert.SerializeObject(new[] { other }),
        }, token);
        Assert.Equal("0|2|1", (string)changes); // both rows of the key are marked for the web again; the other key had one row
        Assert.Equal("Guten Tag", await TextAsync("de-DE", key));
        Assert.Null(await TextAsync("en-US", other));

        var all = await api.PostJsonAsync("api/Localization/GetAllLocalData", new Dictionary<string, string> { ["TenantCode"] = Tenant }, token);
        // langColumns and each resourceValueList line up by index, so the de-DE value is found at
        // that column's position.
        var columns = all["langColumns"].Select(c => (string)c["value"]).ToList();
        var values = all["locals"].Single(l => (string)l["resourceKey"] == key)["resourceValueList"].Select(v => (string)v).ToList();
        Assert.Equal("Guten Tag", values[columns.IndexOf("de-DE")]);

        var language = new Dictionary<string, string> { ["TenantCode"] = Tenant, ["UserName"] = "admin", ["ERPLanguageCode"] = "4", ["GMAPLanguageCode"] = "fr",
            ["LanguageCode"] = "x-" + unique, ["Description"] = "Language " + unique };
        // Adding the new code answers 1, and a repeat of the identical request answers 2.
        Assert.Equal(1, (int)await api.PostJsonAsync("api/Localization/AddNewLangauge", language, token));
        Assert.Equal(2, (int)await api.PostJsonAsync("api/Localization/AddNewLangauge", language, token));
        var master = await api.PostJsonAsync("api/Localization/GetLocalMasterData", new Dictionary<string, string> { ["TenantCode"] = Tenant, ["Company"] = "100" }, token);
        // The new language is appended as the last column, and the key saved earlier has an empty
        // value in it.
        Assert.Equal("x-" + unique, (string)master["langColumns"].Last()["value"]);
        Assert.Contains("French (4)", master["erpLanguageList"].Select(l => (string)l["text"]));
        Assert.Equal("", (string)master["locals"].Single(l => (string)l["resourceKey"] == key)["resourceValueList"].Last());
    }

    [Fact]
    public async Task Notification_rules_are_kept_per_point_company_and_service_centre()
    {
        string token = await api.SignInAsAdminAsync();
        string serviceCenter = "N" + unique;
        // Add returns the lookup lists for a new rule, checked here by display text: the actions
        // and the recipient kinds.
        var add = await api.PostJsonAsync("api/NotificationSetUp/Add", new Dictionary<string, string> { ["TenantCode"] = Tenant, ["UserId"] = "1", ["currentUser"] = "admin" }, token);
        Assert.Contains("Password reset", add["actions"].Select(a => (string)a["text"]));
        Assert.Contains("General Cc", add["sendToList"].Select(s => (string)s["text"]));

        // ActionId 3 is the action the list below names Password reset. The unique service centre
        // keeps this rule apart from every other, and ListNotifAdv adds two recipient rows.
        var rule = new { TenantCode = Tenant, UserId = 1, ModuleId = 0, ActionId = 3, IsDefault = false, Company = "100", ServiceCenter = serviceCenter, EmailGenTo = "ops@eforms.local",
            CreatedBy = "admin", CreatedOn = DateTime.UtcNow, ListNotifAdv = new[] { new { SendToId = 1, Email = "Immediate" }, new { SendToId = 5, Email = "Immediate" } } };
        // The rule is sent as a JSON string inside the NotificationSetUp field.
        var save = new Dictionary<string, string> { ["NotificationSetUp"] = JsonConvert.SerializeObject(rule) };
        Assert.False((bool)(await api.PostJsonAsync("api/NotificationSetUp/Save", save, token))["chkDuplicateRecord"]);
        // Saving the identical rule a second time reports a duplicate.
        Assert.True((bool)(await api.PostJsonAsync("api/NotificationSetUp/Save", save, token))["chkDuplicateRecord"]);

        var filter = new Dictionary<string, string>
        {
            ["MasterRequest"] = JsonConvert.SerializeObject(new { PageIndex = 1, PageSize = 10, TenantCode = Tenant, currentUser = "admin" }),
            ["ModuleId"] = "0", ["ActionId"] = "3", ["Company"] = "100", ["ServiceCenter"] = serviceCenter, ["UserId"] = "1",
        };
        // Single throws unless exactly one rule matches the filter, which the unique service
        // centre ensures.
        var listed = (await api.PostJsonAsync("api/NotificationSetUp/GetNotifList", filter, token)).Single();
        Assert.Equal("Password reset", (string)listed["actionName"]);
        int id = (int)listed["notifSetUpId"];

        var edit = await api.PostJsonAsync("api/NotificationSetUp/Edit", new Dictionary<string, string> { ["TenantCode"] = Tenant, ["UserId"] = "1", ["NotifSetUpId"] = id.ToString(), ["currentUser"] = "admin" }, token);
        // Edit returns the two recipient rows saved with the rule. Their ids go into the update,
        // so those same rows change; that is why exactly 2 Delayed rows are counted below.
        var advanced = edit["listNotifAdv"].ToObject<List<JObject>>();
        Assert.Equal(2, advanced.Count);
        var update = new { TenantCode = Tenant, NotifSetUpId = id, ModuleId = 0, ActionId = 3, IsDefault = false, Company = "100", ServiceCenter = serviceCenter, EmailGenTo = "desk@eforms.local",
            ModifiedBy = "admin", ModifiedOn = DateTime.UtcNow, ListNotifAdv = advanced.Select(a => new { NotifSetupAdvId = (int)a["notifSetupAdvId"], SendToId = (short)a["sendToId"], Email = "Delayed", EmailTime = "30" }) };
        await api.PostJsonAsync("api/NotificationSetUp/Update", new Dictionary<string, string> { ["NotificationSetUp"] = JsonConvert.SerializeObject(update) }, token);
        // Scalar returns the column as a boxed string, which Assert.Equal compares by value.
        Assert.Equal("desk@eforms.local", Scalar("SELECT EmailGenTo FROM dbo.TrnNotifSetup WHERE NotifSetupId = @id", ("@id", id)));
        Assert.Equal(2, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM dbo.TrnNotifSetupAdvanced WHERE NotifSetupId = @id AND Email = N'Delayed'", ("@id", id))));

        // Delete takes the date as a sortable string. Afterwards the list still answers with one
        // row, whose totalCount is 0.
        await api.PostJsonAsync("api/NotificationSetUp/Delete", new Dictionary<string, string> { ["TenantCode"] = Tenant, ["NotifSetUpId"] = id.ToString(), ["DeleteDate"] = DateTime.UtcNow.ToString("s"), ["currentUser"] = "admin" }, token);
        Assert.Equal(0, (int)(await api.PostJsonAsync("api/NotificationSetUp/GetNotifList", filter, token)).Single()["totalCount"]);
        // Without a token, the list is refused with 401.
        Assert.Equal(HttpStatusCode.Unauthorized, (await api.PostAsync("api/NotificationSetUp/GetNotifList", filter)).StatusCode);
    }

    [Fact]
    public async Task Message_templates_are_kept_per_point_language_and_recipient_with_their_placeholders()
    {
        string token = await api.SignInAsAdminAsync();
        string serviceCenter = "M" + unique;
        // The placeholders for action 3 by email come back in this order, each wrapped in <% and
        // %>.
        var attributes = await api.PostJsonAsync("api/TemplateSetUp/GetTemplateAttributes", new Dictionary<string, string> { ["TenantCode"] = Tenant, ["FunctId"] = "3", ["Type"] = "Email", ["IsSummarized"] = "false" }, token);
        Assert.Equal(new[] { "<%EmployeeName%>", "<%UserName%>", "<%Link%>", "<%Time%>" }, attributes["tempAttrib"].Select(a => (string)a["attributeValue"]));
        var add = await api.PostJsonAsync("api/TemplateSetUp/Add", new Dictionary<string, string> { ["TenantCode"] = Tenant, ["UserId"] = "1", ["currentUser"] = "admin" }, token);
        Assert.Equal(new[] { "Email", "SMS" }, add["types"].Select(t => (string)t["value"]));
        Assert.Contains("Password reset", (await api.PostJsonAsync("api/TemplateSetUp/GetAction", new Dictionary<string, string> { ["TenantCode"] = Tenant, ["ModuleId"] = "0" }, token))["actions"].Select(a => (string)a["text"]));

        // A de-DE email template for SendToId 1, with placeholders in its subject and body; the
        // unique service centre keeps it apart from other templates.
        var template = new { TenantCode = Tenant, UserId = 1, ModuleId = 0, ActionId = 3, IsDefault = false, Company = "100", ServiceCenter = serviceCenter, Type = "Email",
            LanguageCode = "de-DE", SendToId = 1, IsSummarized = false, Subject = "Neues Passwort für <%UserName%>", TemplateBody = "<p><%Link%></p>", CreatedBy = "admin", CreatedOn = DateTime.UtcNow, IsActive = true };
        // The template is sent as a JSON string inside the TemplateSetUp field.
        var save = new Dictionary<string, string> { ["TemplateSetUp"] = JsonConvert.SerializeObject(template) };
        Assert.False((bool)(await api.PostJsonAsync("api/TemplateSetUp/Save", save, token))["chkDuplicateRecord"]);
        Assert.True((bool)(await api.PostJsonAsync("api/TemplateSetUp/Save", save, token))["chkDuplicateRecord"]);
        // Without a service centre the template stands for all of them, and a second one is a duplicate too.
        string anySubject = "Mot de passe " + unique;
        // The with expression copies the anonymous template. ServiceCenter is cast to string so
        // the copied property keeps its type, and the language and subject change, so the first
        // save of this copy is not a duplicate.
        var anyCentre = new Dictionary<string, string> { ["TemplateSetUp"] = JsonConvert.SerializeObject(template with { ServiceCenter = (string)null, LanguageCode = "fr-FR", Subject = anySubject }) };
        Assert.False((bool)(await api.PostJsonAsync("api/TemplateSetUp/Save", anyCentre, token))["chkDuplicateRecord"]);
        Assert.True((bool)(await api.PostJsonAsync("api/TemplateSetUp/Save", anyCentre, token))["chkDuplicateRecord"]);
        // The unique subject finds the row, and Edit must return that subject.
        int anyId = Convert.ToInt32(Scalar("SELECT TemplateSetupId FROM dbo.TrnNotifTemplateSetup WHERE Subject = @s", ("@s", anySubject)));
        Assert.Equal(anySubject, (string)(await api.PostJsonAsync("api/TemplateSetUp/Edit",
            new Dictionary<string, string> { ["TenantCode"] = Tenant, ["UserId"] = "1", ["TemplateSetUpId"] = anyId.ToString(), ["currentUser"] = "admin" }, token))["subject"]);
        // IsDelete = 0 picks the live template of this test's service centre.
        int id = Convert.ToInt32(Scalar("SELECT TemplateSetupId FROM dbo.TrnNotifTemplateSetup WHERE ServiceCenter = @sc AND IsDelete = 0", ("@sc", serviceCenter)));

        // The filter gives Type in lower case although the template was saved as Email, and the
        // test expects it to match all the same.
        var filter = new Dictionary<string, string>
        {
            ["MasterRequest"] = JsonConvert.SerializeObject(new { PageIndex = 1, PageSize = 10, TenantCode = Tenant, currentUser = "admin" }),
            ["ModuleId"] = "0", ["ActionId"] = "3", ["Type"] = "email", ["Company"] = "100", ["ServiceCenter"] = serviceCenter, ["UserId"] = "1", ["TenantCode"] = Tenant,
        };
        // Single shows the list returns exactly the one template of this centre.
        Assert.Equal(id, (int)(await api.PostJsonAsync("api/TemplateSetUp/GetTemplatesList", filter, token)).Single()["templateSetUpId"]);
        Assert.Equal("Neues Passwort für <%UserName%>", (string)(await api.PostJsonAsync("api/TemplateSetUp/Edit",
            new Dictionary<string, string> { ["TenantCode"] = Tenant, ["UserId"] = "1", ["TemplateSetUpId"] = id.ToString(), ["currentUser"] = "admin" }, token))["subject"]);

        var update = template with { Subject = "Passwort zurücksetzen" };
        // The update copies the template's fields by name, adds TemplateSetUpId and the modified
        // fields, and leaves out the created ones.
        await api.PostJsonAsync("api/TemplateSetUp/Update", new Dictionary<string, string>
        {
            ["TemplateSetUp"] = JsonConvert.SerializeObject(new { update.TenantCode, TemplateSetUpId = id, update.ModuleId, update.ActionId, update.IsDefault, update.Company, update.ServiceCenter,
                update.Type, update.LanguageCode, update.SendToId, update.Subject, update.TemplateBody, ModifiedBy = "admin", ModifiedOn = DateTime.UtcNow, update.IsActive }),
        }, token);
        Assert.Equal("Passwort zurücksetzen", Scalar("SELECT Subject FROM dbo.TrnNotifTemplateSetup WHERE TemplateSetupId = @id", ("@id", id)));

        await api.PostJsonAsync("api/TemplateSetUp/Delete", new Dictionary<string, string> { ["TenantCode"] = Tenant, ["TemplateSetUpId"] = id.ToString(), ["DeleteDate"] = DateTime.UtcNow.ToString("s"), ["currentUser"] = "admin" }, token);
        // Delete only flags the row: it stays in the table with IsDelete true.
        Assert.True(Convert.ToBoolean(Scalar("SELECT IsDelete FROM dbo.TrnNotifTemplateSetup WHERE TemplateSetupId = @id", ("@id", id))));
    }
}
