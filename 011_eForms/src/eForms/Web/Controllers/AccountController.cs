/*
 * Runs OpenID Connect sign-in and sign-out for a tenant and passes the signed-in identity on to
 * the Login controller. SignIn picks a culture from the Accept-Language header and asks the
 * configuration service whether Azure AD authentication is enabled for the tenant. If that setting
 * no longer matches the flag the login page left in TempData, SignIn sends the user back to the
 * login page; otherwise it issues an OpenID Connect challenge whose callback is CheckSignIn.
 * SignOut ends both the cookie and OpenID Connect sessions and returns through SignedOut to the
 * tenant's login page. The tenant code moves between requests in TempData under "urlCustomerCode",
 * and the configured TenantCode is used when it is absent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using System.Text;
using eForms.Model.Master;
using eForms.Web.Areas.Admin.Controllers;
using eForms.Web.Common;
using eForms.Web.Models;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Authentication.OpenIdConnect;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Localization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Options;
using Microsoft.Net.Http.Headers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace eForms.Web.Controllers
{
    public class AccountController : Controller
    {
        /// <summary>
        /// Built per controller instance from the accessor and cache; SignIn uses it to look up the
        /// localized text shown when the authentication setup has changed.
        /// </summary>
        private GlobalLocalization glob;
        private IHttpContextAccessor httpContextAccessor;
        IDistributedCache _distributedCache;
        /// <summary>
        /// Supplies the fallback TenantCode when TempData has none, and the ServiceUrl base address
        /// for the configuration service.
        /// </summary>
        private readonly IOptions<MyConfiguration> _config;

        public AccountController(IOptions<MyConfiguration> config, IHttpContextAccessor _httpContextAccessor, IDistributedCache distributedCache)
        {
            _config = config;
            httpContextAccessor = _httpContextAccessor;
            _distributedCache = distributedCache;
            glob = new GlobalLocalization(httpContextAccessor, _distributedCache);
        }
        [HttpGet]
        public IActionResult SignIn()
        {
           
            try
            {
                // Kept when the header is missing or empty, or when CreateSpecificCulture rejects
                // the name; the inner catch swallows that error so sign-in goes on.
                string culture = "en-US";
                try
                {
                    var feature = Request.HttpContext.Features.Get<IRequestCultureFeature>();
                    // Entries are sorted by quality, with a missing quality counted as 1. For
                    // "fr-FR;q=0.8, de", "de" comes first, and CreateSpecificCulture turns that
                    // neutral name into a specific one such as "de-DE".
                    var cultures = Request.GetTypedHeaders().AcceptLanguage?.OrderByDescending(x => x.Quality ?? 1).Select(x => x.Value.ToString()).ToArray() ?? Array.Empty<string>();
                    if (cultures != null && cultures.Count() > 0)
                    {
                        culture = Convert.ToString(CultureInfo.CreateSpecificCulture(cultures.FirstOrDefault())) ?? "en-US";
                    }
                }
                catch (Exception) { culture = "en-US"; }
                

                string tenantCode = string.Empty;
                string serviceUrl = string.Empty;
                if (TempData["urlCustomerCode"] !=null)
                {
                    tenantCode = TempData["urlCustomerCode"].ToString();
                }
                else
                {
                    tenantCode = this._config.Value.TenantCode;
                }
                serviceUrl = this._config.Value.ServiceUrl;

                // This is null only when the configured TenantCode is null; the service check is
                // then skipped and the challenge is issued directly.
                if (tenantCode != null )
                {
                    CompSCAppConViewModel appViewModel = new CompSCAppConViewModel();
                    Dictionary<string, string> details = new Dictionary<string, string>
                   {
                       { "TenantCode", tenantCode },
                       { "UserCulture", culture }
                   };

                    string jsonData = JsonConvert.SerializeObject(details);

                    using (var handler = new HttpClientHandler())
                    {
                        using (HttpClient client = new HttpClient(handler))
                        {
                            client.BaseAddress = new Uri(serviceUrl);
                            client.DefaultRequestHeaders.Clear();
                            var details1 = new Dictionary<string, string>
                               {
                               { "TenantCode", tenantCode},
                               { "UserCulture", culture }   };

                            string jsonData1 = JsonConvert.SerializeObject(details1);

                            StringContent requestContent = new StringContent(jsonData1, Encoding.UTF8, "application/json");
                            // Blocks on the POST result. A non-success status skips the setting
                            // comparison and falls through to the challenge.
                            HttpResponseMessage responseMessage = client.PostAsync("api/AppConfig/GetConfigLocalizeValues/", requestContent).Result;
                            if (responseMessage.IsSuccessStatusCode)
                            {
                                var responseContent = responseMessage.Content.ReadAsStringAsync().Result;
                                appViewModel = JsonConvert.DeserializeObject<CompSCAppConViewModel>(responseContent);
                                string enableAzureADAuth = appViewModel.listAppConfig.FirstOrDefault(x => x.Key == "EnableAzureADAuthentication").Value;
                                string enableAzureADAuthFromTemp = "false";
                                if (TempData["enableAzureADAuthentication"] != null)
                                {
                                    enableAzureADAuthFromTemp = TempData["enableAzureADAuthentication"].ToString();
                                }

                                // Only the service value is lower-cased; the TempData value is
                                // compared as stored. Service "True" with TempData "true" passes,
                                // while a missing TempData flag counts as "false", so an
                                // AD-enabled tenant is sent back to login.
                                if (enableAzureADAuth.ToLower() != enableAzureADAuthFromTemp)
                                {
                                    string redirectMessage = glob.GetCultureValue("AuthSetupRedirectMessage");
                                    // Getting the key itself back is treated as having no
                                    // translation, and the English text is used instead.
                                    if (redirectMessage == "AuthSetupRedirectMessage")
                                    {
                                        redirectMessage = "The authentication setup has been modified by the administrator of this application. Please re-login.";
                                    }
                                    TempData["RedirectMessage"] = redirectMessage;

                                    // Passing the tenant code as customer_code makes the login
                                    // page reload for the same tenant, where the user can sign in
                                    // again with the current setup.
                                    return this.RedirectToAction("Index", "Login", new { customer_code = tenantCode });
                                }
                            }
                        }
                    }
                }

                // The callback is an absolute URL in the current scheme, so the OpenID Connect
                // handler can return the user to CheckSignIn after the provider signs them in.
                var callbackurl = Url.Action(nameof(CheckSignIn), "Account", null, Request.Scheme);
                return Challenge(new AuthenticationProperties { RedirectUri = callbackurl }, OpenIdConnectDefaults.AuthenticationScheme);
            }
            catch (Exception)
            {
                throw;
            }

        }

        public IActionResult CheckSignIn()
        {
            try
            {
                // FindFirst gives null when the claim is absent, so reading Value throws, and the
                // catch turns that into a 400 response.
                var accessToken = this.HttpContext.User.FindFirst("access_token").Value;
                string tenantCode = string.Empty;
                if (TempData["urlCustomerCode"] != null)
                {
                    tenantCode = TempData["urlCustomerCode"].ToString();
                }
                else
                {
                    tenantCode = this._config.Value.TenantCode;
                }

                if (User.Identity.IsAuthenticated)
                {
                    Login login = new Login();
                    login.UserName = User.Identity.Name;
                    login.TenantCode = tenantCode;
                    // The token goes to Login through TempData, so it stays out of the redirect
                    // URL's query string, which carries the rest of the Login object.
                    TempData["azureAdToken"] = accessToken;
                    // RedirectToAction turns the Login object's properties into route values, so
                    // the user name and tenant code go in the query string.
                    return RedirectToAction("Login", "Login", login);
                }
                else
                {
                    return RedirectToAction("Index", "Login");
                }

            }
            catch (Exception)
            {
                return new BadRequestResult();
            }
        }


        [HttpGet]
        public IActionResult SignOut(string customer_code)
        {
            // An explicit customer_code wins and is stored in TempData. TempData is read only when
            // none is passed. If both are null, TempData is set to null.
            if(TempData["urlCustomerCode"] != null && customer_code==null)
            {
                customer_code = TempData["urlCustomerCode"].ToString();
            }
            else
            {
                TempData["urlCustomerCode"] = customer_code;
            }
            var callbackUrl = Url.Action(nameof(SignedOut), "Account", new { customer_code = customer_code }, Request.Scheme);

            // Signs out of both the cookie and the OpenID Connect schemes. The OpenID Connect
            // handler uses RedirectUri as the return address after the provider's sign-out.
            return SignOut(
                new AuthenticationProperties
                {
                    RedirectUri = callbackUrl
                }, "Cookies", "OpenIdConnect");

        }

        [HttpGet]
        public IActionResult SignedOut(string customer_code)
        {

            if (User.Identity.IsAuthenticated)
            {
                // Redirect to home page if the user is authenticated.
                return RedirectToAction("Index", "Home");

            }
            else
            {
                // Stored again so a later SignIn can read the tenant code after the login page is
                // shown.
                TempData["urlCustomerCode"] = customer_code;
                return RedirectToAction("Index", "Login", new { customer_code = customer_code });

            }
        }

        [HttpGet]
        public IActionResult AccessDenied()
        {
            return View();
        }
    }
}
