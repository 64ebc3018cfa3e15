// Web API jobs: validate a tenant code, sign in (JWT), a new token, build the menu with the token.
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eForms.Tests;

/// <summary>
/// Groups this class with the other classes named by WebApiCollection.Name, so xUnit runs them one
/// after another against the WebApiFixture passed to the constructor.
/// </summary>
[Collection(WebApiCollection.Name)]
public class SignInJobTests(WebApiFixture api)
{
    [Fact]
    public async Task ValidateTenant_knows_the_seeded_tenant_only()
    {
        // The endpoint answers with the bare text true or false, so the body is compared as a
        // string and not parsed as JSON.
        Assert.Equal("true", await api.Client.GetStringAsync("api/Tenant/ValidateTenant/DEMO"));
        Assert.Equal("false", await api.Client.GetStringAsync("api/Tenant/ValidateTenant/NOSUCHTENANT"));
    }

    [Fact]
    public async Task ValidateUser_gives_a_token_for_the_right_password_only()
    {
        var user = JObject.Parse(await (await api.SignInAsync(WebApiFixture.AdminUser, WebApiFixture.AdminPassword)).Content.ReadAsStringAsync());
        Assert.Equal("admin", (string)user["userName"]);
        Assert.False(string.IsNullOrEmpty((string)user["jwtToken"]));
        // The token's header names the tenant only; the signing key stays on the server.
        Assert.Equal(WebApiFixture.Tenant, new System.IdentityModel.Tokens.Jwt.JwtSecurityTokenHandler().ReadJwtToken((string)user["jwtToken"]).Header.Kid);

        var refused = await api.SignInAsync(WebApiFixture.AdminUser, "wrong password");
        // A wrong password does not raise an error status. It comes back as 204 No Content, so
        // only the status code is checked.
        Assert.Equal(HttpStatusCode.NoContent, refused.StatusCode);
    }

    [Fact]
    public async Task A_token_from_GenerateJwtToken_opens_the_seeded_menus_and_a_wrong_or_missing_one_is_401()
    {
        var user = new Dictionary<string, string> { ["UserName"] = WebApiFixture.AdminUser, ["TenantCode"] = WebApiFixture.Tenant };
        // The token comes back as a JSON string literal, so it is deserialized to drop the quotes
        // before it is handed to PostAsync.
        string token = JsonConvert.DeserializeObject<string>(await (await api.PostAsync("api/User/generateJwtToken", user)).Content.ReadAsStringAsync());
        var body = new Dictionary<string, string> { ["TenantCode"] = WebApiFixture.Tenant, ["EmployeeCode"] = "ADMIN", ["currentUser"] = "admin" };
        var response = await api.PostAsync("api/Menu/getMenus", body, token);
        response.EnsureSuccessStatusCode();
        var menus = JArray.Parse(await response.Content.ReadAsStringAsync()).Select(m => (string)m["menuCode"]).ToList();
        // The menu codes are collected into a list, so the count and the three named codes are
        // checked regardless of the order the rows come in.
        Assert.Equal(9, menus.Count);
        Assert.Contains("SubParentDashboard", menus);
        Assert.Contains("Search", menus);
        Assert.Contains("Administration", menus);

        // Appending one character breaks the token's signature, and the server must answer 401
        // exactly as it does when no token is sent.
        Assert.Equal(HttpStatusCode.Unauthorized, (await api.PostAsync("api/Menu/getMenus", body, token + "x")).StatusCode);
        Assert.Equal(HttpStatusCode.Unauthorized, (await api.PostAsync("api/Menu/getMenus", body)).StatusCode);
    }
}
