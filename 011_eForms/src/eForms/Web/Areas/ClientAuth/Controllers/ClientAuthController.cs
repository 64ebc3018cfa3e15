/*
 * Authenticates an API client against a configured web service and records login and logout events
 * there. Authenticate posts the client id, secret and tenant code as JSON to the service, and on a
 * successful reply copies the returned user, token, name, tenant and culture into the session.
 * SaveLoginLogoutDetails cannot be reached as an action; it builds a session record from the
 * caller's IP address, host name and detected browser, and posts it to the same service. Both
 * methods create a new HttpClient for each call and block until the response arrives.
 */
using System.Security.Claims;
using eForms.Model.Master;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System.Text;
using System.Net;
using eForms.Model;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using eForms.Web.Models;
using System.Net.Http;
using System;
using System.Collections.Generic;
using eForms.Web.Areas.Client.Controllers;

using Shyjus.BrowserDetection;
using Microsoft.Extensions.Caching.Distributed;

namespace eForms.Web.Areas.ClientAuth.Controllers
{
    [Area("Client")]
    public class ClientAuthController : Controller
    {
        #region Platform Integration Authentication

        /// <summary>
        /// ServiceUrl from this configuration is the base address for every request this controller
        /// sends, and both methods read it on each call.
        /// </summary>
        private readonly IOptions<MyConfiguration> config;
        private IHttpContextAccessor _httpContextAccessor;
        /// <summary>
        /// Supplies the browser name, version, operating system and device type recorded for login
        /// and killed-session events.
        /// </summary>
        private readonly IBrowserDetector _browserDetector;
        private IDistributedCache _distributedCache;

        public ClientAuthController(IOptions<MyConfiguration> config, IHttpContextAccessor httpContextAccessor, IBrowserDetector browserDetector, IDistributedCache distributedCache)
        {
            this.config = config;
            this._httpContextAccessor = httpContextAccessor;
            this._browserDetector = browserDetector;
            this._distributedCache = distributedCache;
        }

        public IActionResult Index()
        {
            return View();
        }


        [HttpPost]
        public User Authenticate(string ClientId, string ClientSecretKey, string TenantCode)
        {
            User _User = null;
            try
            {
                // The three values go out as one flat JSON object, for example
                // {"ClientId":"a","ClientSecretKey":"b","TenantCode":"c"}.
                var dictionary = new Dictionary<string, string>();
                dictionary.Add("ClientId", ClientId);
                dictionary.Add("ClientSecretKey", ClientSecretKey);
                dictionary.Add("TenantCode", TenantCode);

                var json = JsonConvert.SerializeObject(dictionary);

                var data = new StringContent(json, Encoding.UTF8, "application/json");

                using (var httpClientHandler = new HttpClientHandler())
                {
                    using (HttpClient _httpClient = new HttpClient(httpClientHandler))
                    {
                        string _apiUrl = config.Value.ServiceUrl;
                        _httpClient.BaseAddress = new Uri(_apiUrl);
                        _httpClient.DefaultRequestHeaders.Clear();

                        HttpResponseMessage userDataResponse = _httpClient.PostAsync("api/User/Authenticate", data).Result;
                        if (userDataResponse.IsSuccessStatusCode)
                        {
                            string apiContent = userDataResponse.Content.ReadAsStringAsync().Result;
                            _User = JsonConvert.DeserializeObject<User>(apiContent);
                            // The forms this client opens next (Client/Forms/Template, EquipmentHistory) run in this session.
                            if (_User != null)
                            {
                                HttpContext.Session.SetString("eFormsWebApiUrl", _apiUrl);
                                HttpContext.Session.SetString("eFormsJwtToken", _User.JwtToken);
                                // The whole reply body is stored as received, so later readers of
                                // the session get every user field, not only the five copied out
                                // separately.
                                HttpContext.Session.SetString("eFormsUser", apiContent);
                                HttpContext.Session.SetString("eFormsUserName", _User.UserName);
                                HttpContext.Session.SetString("eFormsTenantCode", _User.TenantCode);
                                HttpContext.Session.SetString("eFormsUserCulture", _User.Culture);
                            }
                        }
                    }
                }
                return _User;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// NonAction keeps MVC routing from mapping requests to this method, so it runs only when
        /// other code calls it.
        /// </summary>
        [NonAction]
        public void SaveLoginLogoutDetails(string UserName, string TenentCode, string Reason)
        {
            try
            {
                string _apiUrl = config.Value.ServiceUrl;
                UserSessionDetails userSession = new UserSessionDetails();
                // Parsing the string form gives a separate IPAddress object. A null
                // RemoteIpAddress throws here, before any request is sent.
                System.Net.IPAddress remoteIpAddress = System.Net.IPAddress.Parse(this.HttpContext.Connection.RemoteIpAddress.ToString());
                HttpRequest request = _httpContextAccessor.HttpContext.Request;
                string _hostName = request.Host.Host;

                // Reason decides which fields are filled. An empty string fills only the login
                // fields, "logout" fills only the logout fields, and "sessionkilled" fills both.
                // Any other value, including null, sends only the user name and tenant code.
                if (Reason == string.Empty || Reason == "sessionkilled")
                {

                    string _browser = "";
                    IBrowser browserDetails = _browserDetector.Browser;
                    if (browserDetails != null)
                    {
                        _browser = "Browser Name- [" + browserDetails.Name + "], Version- [" + browserDetails.Version + "], OS- [" + browserDetails.OS + "], Device Type- [" + browserDetails.DeviceType + "]";
                    }
                    userSession.LoginIPAddr = Convert.ToString((object)remoteIpAddress);
                    // The value is the hash code of the connection object itself, not of any
                    // cookie.
                    userSession.CookieHash = Convert.ToInt32(this.Request.HttpContext.Connection.GetHashCode());
                    userSession.Reason = Reason;
                    userSession.LoginHostName = _hostName;
                    userSession.BrowserDetails = _browser;
                }
                if (Reason == "logout" || Reason == "sessionkilled")
                {

                    userSession.LogoutIPAddr = Convert.ToString((object)remoteIpAddress);
                    userSession.Reason = Reason;
                    userSession.LogoutHostName = _hostName;

                }
                userSession.UserName = UserName;
                userSession.TenantCode = TenentCode;
                var json = JsonConvert.SerializeObject(userSession);
                var data = new StringContent(json, Encoding.UTF8, "application/json");

                using (var httpClientHandler = new HttpClientHandler())
                {
                    using (HttpClient _httpClient = new HttpClient(httpClientHandler))
                    {
                        _httpClient.BaseAddress = new Uri(_apiUrl);
                        _httpClient.DefaultRequestHeaders.Clear();

                        // A non-success status is not raised; only exceptions from sending or
                        // reading reach the caller.
                        HttpResponseMessage userDataResponse = _httpClient.PostAsync("api/User/InsertUserSessionData/", data).Result;
                        if (userDataResponse.IsSuccessStatusCode)
                        {
                            string apiContent = userDataResponse.Content.ReadAsStringAsync().Result;

                        }
                    }
                }

            }
            catch (Exception)
            {
                // A bare throw rethrows the exception with its original stack trace intact.
                throw;
            }
        }
        #endregion
    }
}
