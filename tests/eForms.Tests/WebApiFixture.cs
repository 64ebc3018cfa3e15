// Shared fixture of the Web API job tests: the SQL Server stand-in started in-process on a free port with a new data
// folder, the seeded tenant's connection strings pointed at that port and its files root into that folder, and the Web
// API built over its own Startup.
using System.Data.SqlClient;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using eForms.Model.Master;
using eForms.Stubs.Partners;
using eForms.Stubs.SqlServer;
using eForms.WebAPI;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http.Json;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eForms.Tests;

[CollectionDefinition(Name)]
public sealed class WebApiCollection : ICollectionFixture<WebApiFixture>
{
    public const string Name = "Web API";
}

public sealed class WebApiFixture : IDisposable
{
    public const string Tenant = "DEMO", AdminUser = "admin", AdminPassword = "eForms#Demo1";
    static readonly string[] ConnStringColumns = { "eServicePlusConnString", "ERPConnString", "eSchedulerConnString",
        "eServiceTechConnString", "eServiceJobConnString", "HangFireConnString", "BramevanAuditConnString", "eFormsConnString",
        "eInspectionConnString", "eInspectionPlusConnString", "eFormsNLogConnString" };
    readonly string dataFolder = Path.Combine(Path.GetTempPath(), "eforms-tests-" + Guid.NewGuid().ToString("N"));

    public SqlServerStandIn Sql { get; }
    /// <summary>The files root of the tests' store, in place of the seed's /tmp/eforms.</summary>
    public string FilesRoot { get; }
    /// <summary>The address of the stand-ins of stubs/Partners, on a free port: the eHappiness audit that the Web API
    /// reports its errors to, and the IDM, eInspectionPlus, BDE integrator, eServiceTech and URL shortener services.</summary>
    public string PartnersAddress { get; }
    readonly WebApplication partners;
    public WebApplicationFactory<Startup> Factory { get; }
    public HttpClient Client { get; }
    readonly Lazy<WebFrontEnd> web;
    readonly Lazy<SmtpSink> smtp;

    /// <summary>The web front end over this Web API, started on first use (see WebFrontEnd).</summary>
    public WebFrontEnd Web => web.Value;

    /// <summary>The mails sent, kept by the SMTP sink of stubs/Partners on port 25 (the port the mail code sends to
    /// without SSL), started on first use.</summary>
    public MailStore Mail { get; }

    public WebApiFixture()
    {
        Sql = SqlServerStandIn.Start(0, dataFolder);
        // In the statements given, @seeded becomes @started.
        void Replace(string database, string statements, string seeded, string started)
        {
            using var connection = new SqlConnection(ConnectionString(database));
            using var command = new SqlCommand(statements, connection);
            command.Parameters.AddWithValue("@seeded", seeded);
            command.Parameters.AddWithValue("@started", started);
            connection.Open();
            command.ExecuteNonQuery();
        }
        Replace("eFormsCentral", "UPDATE dbo.MstTenant SET " + string.Join(", ", ConnStringColumns.Select(c => $"{c} = REPLACE({c}, @seeded, @started)")),
            "Server=127.0.0.1,14330;", $"Server=127.0.0.1,{Sql.Port};");
        // The folders the seed gives under /tmp/eforms (the demo's) moved into the data folder.
        FilesRoot = Path.Combine(dataFolder, "eforms");
        Replace("eForms", "UPDATE dbo.MstApplicationConfiguration SET Value = REPLACE(Value, @seeded, @started); " +
            "UPDATE dbo.MstDRASAVELDetails SET DRASAVELPath = REPLACE(DRASAVELPath, @seeded, @started); " +
            "UPDATE dbo.MstActivityTypes SET DRASAVELPath = REPLACE(DRASAVELPath, @seeded, @started)", "/tmp/eforms", FilesRoot);
        var builder = WebApplication.CreateBuilder();
        // The test's folder holds the Web API's appsettings.json, whose Kestrel endpoint would win over UseUrls.
        builder.Configuration["Kestrel:Endpoints:Http:Url"] = "http://127.0.0.1:0";
        builder.Services.Configure<JsonOptions>(o => o.SerializerOptions.PropertyNamingPolicy = null);
        partners = builder.Build();
        Idm.Map(partners);
        EInspectionPlus.Map(partners);
        BdeIntegrator.Map(partners);
        Partners.Map(partners);
        partners.StartAsync().Wait();
        PartnersAddress = partners.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
        // Production, as dotnet run starts it (no launch settings).
        Factory = new WebApplicationFactory<Startup>().WithWebHostBuilder(builder => builder.UseEnvironment("Production")
            .ConfigureAppConfiguration((_, config) => config.AddInMemoryCollection(new Dictionary<string, string>
            {
                ["DefaultSettings:DefaultConnectionString"] = ConnectionString("eFormsCentral"),
                ["DefaultSettings:NLogConnectionString"] = ConnectionString("eFormsNLog"),
                ["DefaultSettings:eHappinessServiceUrl"] = PartnersAddress + "/ehappiness/",
            })));
        Client = Factory.CreateClient();
        web = new Lazy<WebFrontEnd>(() => new WebFrontEnd(this));
        Mail = new MailStore(Path.Combine(dataFolder, "mail"));
        smtp = new Lazy<SmtpSink>(() =>
        {
            var sink = new SmtpSink(Mail, 25, NullLogger<SmtpSink>.Instance);
            sink.StartAsync(CancellationToken.None).Wait();
            // The sink listens from a background task: wait until it answers.
            for (int i = 0; i < 50; i++)
            {
                try { using var probe = new TcpClient("127.0.0.1", 25); break; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            return sink;
        });
    }

    /// <summary>Starts the SMTP sink if it is not running yet.</summary>
    public void StartMail() => _ = smtp.Value;

    /// <summary>The newest mail (headers and body, as received) sent to the address, once the sink holds count of them;
    /// the mail code sends in the background (SmtpClient.SendAsync), so this waits up to 10 seconds. Null when they did
    /// not come.</summary>
    public async Task<string> LastMailToAsync(string address, int count = 1)
    {
        for (int i = 0; i < 100; i++)
        {
            var mails = Directory.GetFiles(Mail.Folder, "*.eml").OrderBy(f => f).Select(File.ReadAllText)
                .Where(m => m.Contains("X-Envelope-To: " + address, StringComparison.OrdinalIgnoreCase)).ToList();
            if (mails.Count >= count) return mails.Last();
            await Task.Delay(100);
        }
        return null;
    }

    /// <summary>A connection string to the started stand-in.</summary>
    public string ConnectionString(string database) =>
        $"Server=127.0.0.1,{Sql.Port};Database={database};User Id=sa;Password=sa;Encrypt=False;";

    /// <summary>Posts and returns the parsed JSON answer (null for an empty one), asserting a success status.</summary>
    public async Task<JToken> PostJsonAsync(string path, object body, string token = null)
    {
        var response = await PostAsync(path, body, token);
        Assert.True(response.IsSuccessStatusCode, $"{path}: {(int)response.StatusCode}");
        string text = await response.Content.ReadAsStringAsync();
        return text.Length == 0 ? null : JToken.Parse(text);
    }

    /// <summary>POSTs body as JSON, with the bearer token when one is given.</summary>
    public Task<HttpResponseMessage> PostAsync(string path, object body, string token = null)
    {
        var request = new HttpRequestMessage(HttpMethod.Post, path)
        {
            Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json"),
        };
        if (token != null) request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        return Client.SendAsync(request);
    }

    /// <summary>The route refuses the request with the Web API's error answer: 500 and the error that the eHappiness audit
    /// logged for it (its ErrorId), of an exception whose message holds the given text.</summary>
    public async Task AssertFailsAsync(string path, object body, string token, string message)
    {
        var response = await PostAsync(path, body, token);
        Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
        int errorId = (int)JObject.Parse(await response.Content.ReadAsStringAsync())["ErrorId"];
        using var client = new HttpClient();
        var logged = JArray.Parse(await client.GetStringAsync(PartnersAddress + "/ehappiness/api/Exceptionlog")).Single(a => (int)a["LogID"] == errorId);
        Assert.Contains(message, (string)logged["ErrorMessage"]);
    }

    /// <summary>Signs in as the web front end does: api/User/ValidateUser with {"Login": "&lt;Login as JSON&gt;"}.</summary>
    public Task<HttpResponseMessage> SignInAsync(string userName, string password) =>
        PostAsync("api/User/ValidateUser", new Dictionary<string, string>
        {
            ["Login"] = JsonConvert.SerializeObject(new Login { UserName = userName, Password = password, TenantCode = Tenant }),
        });

    /// <summary>Signs in as the seeded administrator and returns the JWT.</summary>
    public async Task<string> SignInAsAdminAsync()
    {
        var response = await SignInAsync(AdminUser, AdminPassword);
        response.EnsureSuccessStatusCode();
        return (string)JObject.Parse(await response.Content.ReadAsStringAsync())["jwtToken"];
    }

    public void Dispose()
    {
        if (web.IsValueCreated) web.Value.Dispose();
        if (smtp.IsValueCreated) smtp.Value.StopAsync(CancellationToken.None).Wait();
        Client.Dispose();
        Factory.Dispose();
        partners.StopAsync().Wait();
        Sql.Dispose();
        SqlConnection.ClearAllPools();
        try { Directory.Delete(dataFolder, true); } catch (IOException) { }
    }
}

/// <summary>The web front end (011) over the fixture's Web API, as the README starts them: the Web API on a free port of
/// its own (the web calls it with HttpClient) and the web on another, each through its own Startup.</summary>
public sealed class WebFrontEnd : IDisposable
{
    readonly WebApplicationFactory<Startup> api;
    readonly WebApplicationFactory<eForms.Web.Startup> web;
    public Uri BaseAddress { get; }

    public WebFrontEnd(WebApiFixture fixture)
    {
        string apiUrl = $"http://127.0.0.1:{FreePort()}/";
        api = fixture.Factory.WithWebHostBuilder(builder => builder.ConfigureAppConfiguration((_, config) =>
            config.AddInMemoryCollection(new Dictionary<string, string> { ["Kestrel:Endpoints:Http:Url"] = apiUrl })));
        api.UseKestrel();
        api.StartServer();
        BaseAddress = new Uri($"http://127.0.0.1:{FreePort()}/");
        web = new WebApplicationFactory<eForms.Web.Startup>().WithWebHostBuilder(builder => builder.UseEnvironment("Production")
            .ConfigureAppConfiguration((_, config) => config.AddInMemoryCollection(new Dictionary<string, string>
            {
                ["Kestrel:Endpoints:Http:Url"] = BaseAddress.ToString(),
                ["MyConfiguration:ServiceUrl"] = apiUrl,
            })));
        web.UseKestrel();
        web.StartServer();
    }

    /// <summary>A new browser: its own cookies; redirects are not followed.</summary>
    public HttpClient NewBrowser() =>
        new(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false }) { BaseAddress = BaseAddress };

    /// <summary>Opens the tenant's login page and posts the password form, as a browser does. Returns the redirect.</summary>
    public async Task<HttpResponseMessage> LoginAsync(HttpClient browser, string userName, string password)
    {
        (await browser.GetAsync($"Login/Index?customer_code={WebApiFixture.Tenant}")).EnsureSuccessStatusCode();
        return await browser.PostAsync("Login/Login", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["hdtxtCustCode"] = WebApiFixture.Tenant, ["isCustomerCodePanelActive"] = "false", ["UserName"] = userName, ["Password"] = password,
        }));
    }

    /// <summary>Signalled when the web application is told to stop.</summary>
    public CancellationToken Stopping => Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions
        .GetRequiredService<Microsoft.Extensions.Hosting.IHostApplicationLifetime>(web.Services).ApplicationStopping;

    static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public void Dispose()
    {
        web.Dispose();
        api.Dispose();
    }
}
