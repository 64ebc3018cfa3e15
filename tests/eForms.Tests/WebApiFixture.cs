// Shared fixture of the Web API job tests: the SQL Server stand-in started in-process on a free port with a new data
// folder, the seeded tenant's connection strings pointed at that port, and the Web API built over its own Startup.
using System.Data.SqlClient;
using System.Net.Http.Headers;
using System.Text;
using eForms.Model.Master;
using eForms.Stubs.SqlServer;
using eForms.WebAPI;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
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
    public WebApplicationFactory<Startup> Factory { get; }
    public HttpClient Client { get; }

    public WebApiFixture()
    {
        Sql = SqlServerStandIn.Start(0, dataFolder);
        string sets = string.Join(", ", ConnStringColumns.Select(c => $"{c} = REPLACE({c}, @seeded, @started)"));
        using (var connection = new SqlConnection(ConnectionString("eFormsCentral")))
        using (var command = new SqlCommand($"UPDATE dbo.MstTenant SET {sets}", connection))
        {
            command.Parameters.AddWithValue("@seeded", "Server=127.0.0.1,14330;");
            command.Parameters.AddWithValue("@started", $"Server=127.0.0.1,{Sql.Port};");
            connection.Open();
            command.ExecuteNonQuery();
        }
        // Production, as dotnet run starts it (no launch settings).
        Factory = new WebApplicationFactory<Startup>().WithWebHostBuilder(builder => builder.UseEnvironment("Production")
            .ConfigureAppConfiguration((_, config) => config.AddInMemoryCollection(new Dictionary<string, string>
            {
                ["DefaultSettings:DefaultConnectionString"] = ConnectionString("eFormsCentral"),
                ["DefaultSettings:NLogConnectionString"] = ConnectionString("eFormsNLog"),
            })));
        Client = Factory.CreateClient();
    }

    /// <summary>A connection string to the started stand-in.</summary>
    public string ConnectionString(string database) =>
        $"Server=127.0.0.1,{Sql.Port};Database={database};User Id=sa;Password=sa;Encrypt=False;";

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
        Client.Dispose();
        Factory.Dispose();
        Sql.Dispose();
        SqlConnection.ClearAllPools();
        try { Directory.Delete(dataFolder, true); } catch (IOException) { }
    }
}
