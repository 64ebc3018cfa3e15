/*
 * Sets up the eForms web front end's services and request pipeline. ConfigureServices registers
 * MVC, an in-memory session, the settings sections and the helpers that controllers take by
 * injection. It also registers two sign-in schemes, cookie and OpenID Connect, whose Azure AD
 * settings ApplyAzureADSetup fetches from the Web API. Configure orders the middleware so that
 * session and authentication are ready before any controller runs.
 */
using eForms.Common;
using eForms.Model.Common;
using eForms.Model.Master;
using eForms.Web.Common;
using eForms.Web.Models;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Authentication.OpenIdConnect;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Protocols.OpenIdConnect;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Security.Claims;
using System.Text;
using System.Threading.Tasks;

namespace eForms.Web
{
    public class Startup
    {
        public Startup(IConfiguration configuration)
        {
            Configuration = configuration;
        }

        public IConfiguration Configuration { get; }

        public void ConfigureServices(IServiceCollection services)
        {
            services.AddControllersWithViews();
            // Session data lives in this in-process cache, so sessions are lost when the
            // application restarts and are not shared between servers.
            services.AddDistributedMemoryCache();
            services.AddSession(options =>
            {
                // A session idle for 20 minutes is dropped, and the next request finds no
                // "eFormsUser" entry.
                options.IdleTimeout = TimeSpan.FromMinutes(20);
                options.Cookie.HttpOnly = true;
                // IsEssential lets the session cookie be written even when a cookie-consent policy
                // has no consent.
                options.Cookie.IsEssential = true;
            });
            services.AddHttpContextAccessor();
            services.Configure<MyConfiguration>(Configuration.GetSection("MyConfiguration"));
            services.Configure<DefaultSetting>(Configuration.GetSection("DefaultSettings"));
            services.AddScoped<SessionTimeoutAttribute>();
            // One instance serves every request, so this helper must hold no per-request state.
            services.AddSingleton<EncryptQueryStringHelper>();
            services.AddScoped<GlobalLocalization>();
            services.AddScoped<UserCacheManager>();
            services.AddBrowserDetection();

            // Local sign-in keeps the user in the session; the cookie scheme holds an Azure AD sign-in,
            // which AccountController starts with the OpenID Connect scheme.
            services.AddAuthentication(options =>
            {
                options.DefaultScheme = CookieAuthenticationDefaults.AuthenticationScheme;
                // A bare Challenge() starts an Azure AD sign-in, while authenticating and signing
                // in use the cookie.
                options.DefaultChallengeScheme = OpenIdConnectDefaults.AuthenticationScheme;
            })
            .AddCookie(options => options.AccessDeniedPath = "/Account/AccessDenied")
            .AddOpenIdConnect(options =>
            {
                // Keeps the received tokens in the cookie's authentication properties.
                options.SaveTokens = true;
                // Makes User.Identity.Name return the preferred_username claim.
                options.TokenValidationParameters.NameClaimType = "preferred_username";
                options.Events.OnTokenValidated = context =>
                {
                    // AccountController.CheckSignIn hands this token to the Web API's ValidateUser.
                    ((ClaimsIdentity)context.Principal.Identity).AddClaim(new Claim("access_token", context.SecurityToken.RawData));
                    return Task.CompletedTask;
                };
            });
            // This runs when the OpenID Connect options are first built, after MyConfiguration is
            // bound, and the handler then uses what ApplyAzureADSetup set.
            services.AddOptions<OpenIdConnectOptions>(OpenIdConnectDefaults.AuthenticationScheme)
                .Configure<IOptions<MyConfiguration>>((options, config) => ApplyAzureADSetup(options, config.Value));
        }

        public void Configure(IApplicationBuilder app, IWebHostEnvironment env)
        {
            // Placed first so exceptions from every later middleware and controller reach
            // /Error/Index.
            app.UseExceptionHandler("/Error/Index");
            app.UseStaticFiles();
            app.UseRouting();
            // Comes before the endpoints so that HttpContext.Session is usable in every action and
            // filter.
            app.UseSession();
            app.UseAuthentication();
            app.UseAuthorization();
            app.UseEndpoints(endpoints =>
            {
                // The area route is tried first: "/Client/Forms/Template" matches it, while "/"
                // falls to the default route and reaches LoginController.Index.
                endpoints.MapControllerRoute("areas", "{area:exists}/{controller=Home}/{action=Index}/{id?}");
                endpoints.MapControllerRoute("default", "{controller=Login}/{action=Index}/{id?}");
            });
        }

        /// <summary>
        /// The OpenID Connect settings come from the Azure AD setup of the configured tenant, read from the
        /// Web API when the scheme is first used (the first request) and kept until the application restarts
        /// (Admin/Service/Index restarts it after the setup changes). Without a setup, or when the Web API
        /// can't be reached then, the scheme has an empty provider configuration and an Azure AD sign-in fails.
        /// </summary>
        private static void ApplyAzureADSetup(OpenIdConnectOptions options, MyConfiguration config)
        {
            AzureConfiguration azure = null;
            try
            {
                using (var httpClient = new HttpClient { BaseAddress = new Uri(config.ServiceUrl), Timeout = TimeSpan.FromSeconds(10) })
                {
                    var request = new Dictionary<string, string> { { "TenantCode", config.TenantCode } };
                    var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
                    // Blocks until the answer arrives. A non-success status leaves azure null, and
                    // a timeout after 10 seconds or any other failure lands in the catch.
                    HttpResponseMessage response = httpClient.PostAsync("api/AzureADConfig/GetAzureADConfig", content).Result;
                    if (response.IsSuccessStatusCode)
                    {
                        azure = JsonConvert.DeserializeObject<AzureConfiguration>(response.Content.ReadAsStringAsync().Result);
                    }
                }
            }
            catch (Exception)
            {
                azure = null;
            }

            // InstanceURL, TenantID and ClientID are all required here; ClientSecretValue and the
            // two callback paths are not.
            if (azure != null && !string.IsNullOrEmpty(azure.InstanceURL) && !string.IsNullOrEmpty(azure.TenantID) && !string.IsNullOrEmpty(azure.ClientID))
            {
                // TrimEnd avoids a double slash: an InstanceURL of "X/" or "X" with TenantID "T"
                // gives "X/T/v2.0" either way.
                options.Authority = azure.InstanceURL.TrimEnd('/') + "/" + azure.TenantID + "/v2.0";
                options.ClientId = azure.ClientID;
                options.ClientSecret = azure.ClientSecretValue;
                // An empty path keeps the handler's default path.
                if (!string.IsNullOrEmpty(azure.CallbackPath))
                {
                    options.CallbackPath = azure.CallbackPath;
                }
                if (!string.IsNullOrEmpty(azure.SignedOutCallbackPath))
                {
                    options.SignedOutCallbackPath = azure.SignedOutCallbackPath;
                }
            }
            else
            {
                // A non-empty ClientId and a ready Configuration let the scheme pass its option
                // checks without contacting any authority. Local sign-in keeps working, and only
                // an Azure AD sign-in fails.
                options.ClientId = "none";
                options.Configuration = new OpenIdConnectConfiguration();
            }
        }
    }
}
