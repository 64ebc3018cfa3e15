/*
 * Runs the sign-in flow of the web front end: it shows a tenant's login page, checks tenant codes,
 * credentials and one-time codes against a backend web API, and turns a validated user into
 * session values, cookies and distributed-cache entries before redirecting to that user's default
 * menu page. Each backend call builds its own HttpClient on ServiceUrl, sends JSON, waits on
 * .Result, and reads the response only on a success status. State passes between requests in three
 * ways: TempData (customer code, authentication flags, user id and tenant for a password reset),
 * session keys mostly prefixed eForms, and cache keys built from tenant, user name and culture.
 * The authentication flags that Index stores are compared on sign-in only when Index ran first
 * with a valid tenant. SetUserSessionData stores the JWT before GetRoleAutorizations sends it, and
 * the reset flow runs GenerateLinkForgotPassword, then GeneratePassword from the link, then
 * UpdateNewPassword.
 */
using eForms.Common;
using eForms.Model.Common;
using eForms.Model.Master;
using eForms.Web.Common;
using eForms.Web.Models;
using eForms.Data.Local.Models;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Microsoft.Net.Http.Headers;
using Newtonsoft.Json;
using Shyjus.BrowserDetection;
using System;
using System.Linq;
using eForms.Logging;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http.Extensions;
using System.Reflection;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography;
using System.Text;

namespace eForms.Web.Controllers
{
    /// <summary>
    /// MVC creates a controller per request, so Baseurl, addNLog and methodInput hold values for a
    /// single action call and are never shared between users.
    /// </summary>
    public class LoginController : Controller
    {
        /// <summary>
        /// Bound settings read on every call: ServiceUrl is the backend base address, VdPath is the
        /// virtual directory prefixed to local redirects, and Version, Patch and VersionCode make
        /// up the script and style version string.
        /// </summary>
        private readonly IOptions<MyConfiguration> config;

        private IHttpContextAccessor httpContextAccessor;
        //Culture value from resource using globalization
        private GlobalLocalization glob;
        /// <summary>
        /// Assigned from ServiceUrl only in Index; most other methods declare a local Baseurl of
        /// the same name, which hides this field.
        /// </summary>
        private string Baseurl = "";
        /// <summary>
        /// Decrypts the authCookie value in Index and encrypts the password written to that cookie
        /// in SetUserSessionData, so both directions go through this one GeneratePassword instance
        /// type.
        /// </summary>
        private GeneratePassword pwrdEncrypt = new GeneratePassword();
        /// <summary>
        /// Resets the session at the start of Index and loads the user's menus after sign-in; Login
        /// reads its GetMenus result to find the default landing URL.
        /// </summary>
        private UserCacheManager _userCacheManager;
        //To access the Distributed caches
        private IDistributedCache _distributedCache;
        //To detect the browser type and version used by the user
        private readonly IBrowserDetector _browserDetector;
        /// <summary>
        /// Supplies the environment name stored in the session and the WebRootPath that receives
        /// user images. Its IsDevelopment result decides, in every certificate callback, whether
        /// TLS errors are accepted.
        /// </summary>
        private IWebHostEnvironment _hostingEnvironment;
        /// <summary>
        /// Absolute base of this site in the form {scheme}://{host}{pathbase}/, built once in the
        /// constructor and prefixed to the user image path in SetUserSessionData.
        /// </summary>
        private string ImageBaseUrl = "";
        /// <summary>
        /// Turns an action, a controller and route values into the query string used by the
        /// LocalRedirect calls back to Index, which carries the DecryptQueryString attribute.
        /// </summary>
        private readonly EncryptQueryStringHelper _customQueryStringHelper;

        #region NLog

        /// <summary>
        /// Set at the start of each traced action from the two NLog checks. When false, start and
        /// end entries are skipped; the catch blocks test exception logging separately.
        /// </summary>
        private bool addNLog = false;
        /// <summary>
        /// Parameter text captured for the start entry and reused by the exception entry; a catch
        /// block rebuilds it only while it is still empty.
        /// </summary>
        private string methodInput = string.Empty;
        private string source = "Web";
        /// <summary>
        /// Request body for the two app-config-by-key methods; it is a field, and each call
        /// overwrites it.
        /// </summary>
        private Dictionary<string, string> generalDictionary;

        #endregion

        #region Constructor

        /// <summary>
        /// Reads HttpContext.Request directly, so it can only run inside a request.
        /// GlobalLocalization and UserCacheManager are created here over the same accessor and
        /// distributed cache rather than injected.
        /// </summary>
        public LoginController(IOptions<MyConfiguration> config, IHttpContextAccessor _httpContextAccessor, IDistributedCache distributedCache, IWebHostEnvironment environment, IBrowserDetector browserDetector, EncryptQueryStringHelper customQueryStringHelper)
        {
            try
            {
                this.config = config;
                httpContextAccessor = _httpContextAccessor;
                //Distributed caches initialization
                _distributedCache = distributedCache;
                //Resource initialization
                glob = new GlobalLocalization(httpContextAccessor, _distributedCache);
                //Adding dependency injection to the constructor
                _hostingEnvironment = environment;
                // With path base /forms this gives {scheme}://{host}/forms/. The trailing slash
                // lets UserImgPath be appended directly.
                ImageBaseUrl = $"{httpContextAccessor.HttpContext.Request.Scheme}://{httpContextAccessor.HttpContext.Request.Host}{httpContextAccessor.HttpContext.Request.PathBase}/";
                _userCacheManager = new UserCacheManager(_httpContextAccessor, _distributedCache);
                //Adding dependency injection to the constructor
                _browserDetector = browserDetector;

                _customQueryStringHelper = customQueryStringHelper;
                NLogger _logger = new(_distributedCache);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region Index
        /// <summary>
        /// Returns login view for HTTP GET method
        /// </summary>
        /// <returns></returns>
        [Microsoft.AspNetCore.Mvc.HttpGet]
        [DecryptQueryString]
        public IActionResult Index([FromQuery] string customer_code, string userName, string sessionExpired, Login log)
        {

            try
            {
                //Assign the deatils to NLog variables
                addNLog = NLogger.CheckEnableNLog(customer_code, "api") && NLogger.CheckUserTraceNLog(customer_code, userName != null ? userName : string.Empty, LoggingConstants.CALL_FROM_EFORMS);

                // The start entry is written only when tracing is enabled for this tenant and for
                // this user name. Its input lists the login model fields first and the query
                // values after them.
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), new object[] { log.Email, log.UserName, log.OTP, customer_code, userName, sessionExpired });
                    NLogger.AddLogDetails(0, customer_code, userName, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                // Starts from a clean user session on every visit to the login page, before any of
                // the session values below are written.
                _userCacheManager.ResetSession();
                // The customer code survives redirects in TempData: a code in the query replaces
                // the stored one, and without one the stored code is used. Reading TempData marks
                // the entry for deletion, which is why it is kept further down.
                if (customer_code != null)
                {
                    TempData["urlCustomerCode"] = customer_code;
                }
                else if (TempData["urlCustomerCode"] != null)
                {
                    customer_code = TempData["urlCustomerCode"].ToString();
                }

                TempData["Version"] = config.Value.Version;
                ViewBag.vdPath = config.Value.VdPath;
                HttpContext.Session.SetString("eFormsEnvironmentName", _hostingEnvironment.EnvironmentName);
                // Joins the three parts with underscores; Version 5.2, Patch 3 and VersionCode 17
                // give 5.2_3_17.
                HttpContext.Session.SetString("eFormsJsCssVer", config.Value.Version + "_" + config.Value.Patch + "_" + config.Value.VersionCode);

                #region Get Browser Culture
                // Picks the culture from Accept-Language. Entries are sorted by quality, with a
                // missing quality counting as 1, and the first one is resolved with
                // CreateSpecificCulture. For fr-CA;q=0.8, en-GB the order is en-GB, fr-CA, so the
                // result is en-GB, while a neutral de becomes de-DE. Any failure, such as an
                // unknown tag, falls back to en-US.
                string browserCulture = "en-US";
                try
                {
                    IList<StringWithQualityHeaderValue> acceptLanguage = Request.GetTypedHeaders().AcceptLanguage;

                    // OrderByDescending is stable, so tags with equal quality keep their header
                    // order.
                    string[] userLanguages = acceptLanguage?.OrderByDescending(x => x.Quality ?? 1)
                                                            .Select(x => x.Value.ToString())
                                                             .ToArray() ?? Array.Empty<string>();

                    if (userLanguages != null && userLanguages.Count() > 0)
                    {
                        browserCulture = Convert.ToString(CultureInfo.CreateSpecificCulture(userLanguages.FirstOrDefault()))??"en-US";
                    }
                    else
                        browserCulture = "en-US";
                }
                catch (Exception)
                {
                    browserCulture = "en-US";
                }
                #endregion

                #region MFA authentication with Email

                // Passed to the view unchanged so the page can show the expiry notice.
                ViewBag.sessionExpired = sessionExpired;

                #endregion

                // The user name comes from the query first and is then replaced by userCookie when
                // a remember-me cookie exists.
                Login objLogin = new Login
                {
                    UserName = userName
                };

                if (Request.Cookies["userCookie"] != null)
                {
                    string strValue = Request.Cookies["userCookie"];
                    objLogin.UserName = Request.Cookies["userCookie"].ToString();
                }

                // authCookie holds the password that SetUserSessionData encrypted when Remember me
                // was ticked; it is decrypted here to prefill the form.
                if (Request.Cookies["authCookie"] != null)
                {
                    try
                    {
                        objLogin.Password = pwrdEncrypt.Decrypt(Request.Cookies["authCookie"].ToString());
                    }
                    catch (Exception)
                    {
                        //Password from cookie could be old value and can not be decrypted now. 
                        //In that case, decryption error can be ignored as new password will be updated in cookie later.
                        objLogin.Password = string.Empty;
                    }
                }

                ViewBag.Config = config.Value;

                // Without any customer code the page is shown at once, prefilled only from the
                // cookies, and no tenant check or settings load happens.
                if (customer_code != null)
                {
                    HttpContext.Session.SetString("eFormsurlCustomerCode", customer_code);
                }
                else
                {
                    return View(objLogin);
                }

                #region To Validate User belongs to certain Tenant

                // An invalid tenant sets an error and clears the stored code, but the view still
                // renders. The settings block below is skipped for it, and so is the script of
                // messages.
                bool isValidTenant = ValidateTenant(customer_code);
                if (!isValidTenant)
                {

                    TempData["error"] = "Invalid Customer Code.";
                    TempData["urlCustomerCode"] = null;
                    ViewBag.enableAzureADAuthentication = null;
                }

                #endregion

                // Keeps the code that was read or written above for the Login post that follows.
                TempData.Keep("urlCustomerCode");

                Baseurl = config.Value.ServiceUrl;

                #region Get AppVar Grid
                // Loads tenant settings and login-page texts in one call. The results go to the
                // view bag for this render and to the session for later pages. The two
                // authentication flags also go to TempData so that RedirectToLogin can compare
                // them with fresh values on sign-in.
                if (!string.IsNullOrEmpty(customer_code) & isValidTenant)
                {
                    CompSCAppConViewModel appConfigModel = new();
                    // CurrentUser is the user name from the query and may be null; the name taken
                    // from userCookie above is not sent.
                    Dictionary<string, string> general = new()
                    {
                            { "TenantCode", customer_code },
                            { "UserCulture",browserCulture },
                            { "CurrentUser",userName }
                        };
                   
                    var json = JsonConvert.SerializeObject(general);

                    using (HttpClientHandler clientHandler = new())
                    {
                        // Accepts the server certificate when it has no policy errors, or with any
                        // errors when the host runs in Development.
                        clientHandler.ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                        {
                            return errors == SslPolicyErrors.None || _hostingEnvironment.IsDevelopment();
                        };

                        using var client = new HttpClient(clientHandler);
                        client.BaseAddress = new Uri(Baseurl);
                        client.DefaultRequestHeaders.Clear();

                        string container = JsonConvert.SerializeObject(general);
                        var httpContent = new StringContent(container, Encoding.UTF8, "application/json");
                        // Synchronous wait on the POST. A non-success status leaves appConfigModel
                        // empty, and none of the flags or session values below are set.
                        HttpResponseMessage response = client.PostAsync("api/AppConfig/GetConfigLocalizeValues/", httpContent).Result;

                        if (response.IsSuccessStatusCode)
                        {
                            var resContent = response.Content.ReadAsStringAsync().Result;
                            //Get both app config list and localization data in one API call.
                            appConfigModel = JsonConvert.DeserializeObject<CompSCAppConViewModel>(resContent);
                            // The culture is stored only after a successful load, so later pages
                            // use the culture the texts were fetched for.
                            HttpContext.Session.SetString("eFormsUserCulture", browserCulture);
                            // Hands listlocal to GlobalLocalization for this culture before
                            // SetJavascriptMessages reads texts through the same glob instance.
                            glob.GetLocalizationForLogin(browserCulture, appConfigModel.listlocal);
                            // Each setting is found by its Key in listAppConfig. Values stay
                            // strings, such as the true or false text that RedirectToLogin later
                            // compares.
                            ViewBag.enableADAuthentication = appConfigModel.listAppConfig.FirstOrDefault(x => (x.Key == "EnableADAuthentication")).Value;
                            TempData["enableADAuthentication"] = appConfigModel.listAppConfig.FirstOrDefault(x => (x.Key == "EnableADAuthentication")).Value;
                            
                            ViewBag.ValidationType = appConfigModel.listAppConfig.FirstOrDefault(x => (x.Key == "ValidationType")).Value;
                            ViewBag.MessageDelay = appConfigModel.listAppConfig.FirstOrDefault(x => (x.Key == "MessageDelay")).Value;

                            // The same AD flag is also kept in the session so that pages after
                            // this request can read it without TempData.
                            HttpContext.Session.SetString("eFormsEnableAdAuthentication", appConfigModel.listAppConfig.FirstOrDefault(x => (x.Key == "EnableADAuthentication")).Value);

                            ViewBag.enableAzureADAuthentication = appConfigModel.listAppConfig.FirstOrDefault(x => (x.Key == "EnableAzureADAuthentication")).Value;
                            TempData["enableAzureADAuthentication"] = appConfigModel.listAppConfig.FirstOrDefault(x => (x.Key == "EnableAzureADAuthentication")).Value;
                            HttpContext.Session.SetString("InspEnableAzureAdAuthentication", appConfigModel.listAppConfig.FirstOrDefault(x => (x.Key == "EnableAzureADAuthentication")).Value);

                            // Message delay and show-password settings are kept in the session;
                            // ForgotPassword reads the delay from there.
                            HttpContext.Session.SetString("eFormsPopMessageDelay", appConfigModel.listAppConfig.FirstOrDefault(x => (x.Key == "MessageDelay")).Value);
                            HttpContext.Session.SetString("eFormsShowPassword", appConfigModel.listAppConfig.FirstOrDefault(x => (x.Key == "ShowPassword")).Value);
                            ViewBag.ShowPassword = appConfigModel.listAppConfig.FirstOrDefault(x => (x.Key == "ShowPassword")).Value;

                            // OTP expiry, allowed user domains and the OTP switch go to the view
                            // only, for this render.
                            ViewBag.OTPExpireMins = appConfigModel.listAppConfig.FirstOrDefault(x => (x.Key == "OTPExpireMins")).Value;
                            ViewBag.OTPUserDomains = appConfigModel.listAppConfig.FirstOrDefault(x => (x.Key == "OTPUserDomains")).Value;
                            ViewBag.OTPLoginEnabled = appConfigModel.listAppConfig.FirstOrDefault(x => (x.Key == "OTPLoginEnabled")).Value;
                        }
                    }
                    // Builds ViewBag.JavascriptMsg only for a valid tenant. It runs after the
                    // localization load so the texts match the chosen culture.
                    SetJavascriptMessages();
                }
                #endregion

                //Log the end of a method
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, customer_code, userName, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "");
                }

                return View(objLogin);
            }

            catch (Exception ex)
            {
                // Exception logging has its own switch, independent of addNLog. The input is
                // rebuilt only when no start entry captured it, here with the query values listed
                // first. The exception is then rethrown with its stack.
                if (NLogger.CheckExceptionNLog(customer_code, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), new object[] { customer_code, userName, sessionExpired, log.Email, log.UserName, log.OTP, customer_code, userName });
                    }

                    var errInputData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(0, customer_code, userName, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), errInputData);
                }

                throw;
            }
        }
        #endregion

        #region Login
        /// <summary>
        /// Validates user access and logs the user into application
        /// </summary>
        /// <param name="login"></param>
        /// <param name="txtCustCode"></param>
        /// <param name="isCustomerCodePanelActive"></param>
        /// <param name="hdtxtCustCode"></param>
        /// <returns></returns>
        public IActionResult Login(Login login, string txtCustCode, bool isCustomerCodePanelActive, string hdtxtCustCode = "")
        {
            try
            {
                // Resolves the customer code by precedence: hidden field, then text box, then the
                // TenantCode inside the posted model. With the hidden field empty, the text box
                // blank and a model TenantCode of ACME, ACME is used.
                txtCustCode = !string.IsNullOrEmpty(hdtxtCustCode) ? hdtxtCustCode : txtCustCode;
                if (string.IsNullOrEmpty(txtCustCode))
                {
                    txtCustCode = login.TenantCode;
                }

                #region To Validate User belongs to certain Tenant

                // Stops before any credential check. The error goes to TempData and
                // urlCustomerCode is cleared, so the Index redirect shows the bare page without
                // tenant settings.
                if (!ValidateTenant(txtCustCode))
                {

                    TempData["error"] = "Invalid Customer Code.";
                    TempData["urlCustomerCode"] = null;
                    ViewBag.enableAzureADAuthentication = null;
                    return RedirectToAction("Index");
                }

                #endregion

                #region To decide whether the user needs to be redirected to login page or not

                // These flags were set by Index, and reading them marks them for deletion. They
                // are null when the login page was not rendered through Index with a valid tenant.
                string enableAzureADAuthentication = null;

                if (TempData["enableAzureADAuthentication"] != null)
                {
                    enableAzureADAuthentication = TempData["enableAzureADAuthentication"].ToString();
                }

                string enableADAuthentication = null;

                if (TempData["enableADAuthentication"] != null)
                {
                    enableADAuthentication = TempData["enableADAuthentication"].ToString();
                }

                // A changed authentication setup sends the user back to the tenant's login page,
                // which reloads the current flags and shows the message RedirectToLogin stored.
                if (RedirectToLogin(txtCustCode, enableADAuthentication, enableAzureADAuthentication, isCustomerCodePanelActive))
                {
                    return RedirectToAction("Index", "Login", new { customer_code = txtCustCode });
                }
                #endregion

                //Assign the deatils to NLog variables
                addNLog = NLogger.CheckEnableNLog(txtCustCode, "api") && NLogger.CheckUserTraceNLog(txtCustCode, login.UserName != null ? login.UserName : string.Empty, LoggingConstants.CALL_FROM_EFORMS);

                // Tracing is decided only after the tenant and setup checks, so attempts rejected
                // above leave no start entry.
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), new object[] { login.UserName, login.OTP, login.Email, login.RememberMe, txtCustCode });
                    NLogger.AddLogDetails(0, txtCustCode, login.UserName, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                string Baseurl = config.Value.ServiceUrl;
                string VdPath = config.Value.VdPath;

                // The Azure AD token is taken from TempData before the Clear below, which would
                // drop it. A token already on the posted model wins.
                login.azureAdToken ??= TempData["azureAdToken"]?.ToString();
                // Drops every TempData entry left from earlier requests, then stores this attempt.
                // Logout later reads UserName from here, and urlCustomerCode lets Index find the
                // tenant again after a redirect.
                TempData.Clear();
                TempData["UserName"] = login.UserName;
                TempData["Pwd"] = login.Password;
                TempData["CustCode"] = txtCustCode;
                TempData["urlCustomerCode"] = txtCustCode;
                TempData["RememberMe"] = login.RememberMe;
                TempData["Version"] = config.Value.Version;

                //OTP Details
                TempData["Email"] = login.Email;
                // The email and OTP entries let the login page refill the code form after a
                // redirect.
                TempData["OTP"] = login.OTP;

                #region MFA authentication with Email
                //Email is known but the OTP is not keyed, hence the user is sent back to the login page
                if (!string.IsNullOrEmpty(login.Email) && string.IsNullOrEmpty(login.OTP))
                {
                    if (addNLog)
                    {
                        NLogger.AddLogDetails(0, txtCustCode, login.UserName, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "");
                    }
                    TempData["OTPErrorMsg"] = glob.GetCultureValue("OTPErrorMsg");
                    // The encrypted query carries tenant, user name and email back to Index so the
                    // OTP form can be shown again with the error.
                    return LocalRedirect(VdPath + _customQueryStringHelper.EncryptString("", "Index", "Login", new { customer_code = txtCustCode, userName = login.UserName, email = login.Email }));
                }
                // Password sign-in path; its end entry is written before the field checks. Empty
                // fields are rejected only when TempData held exactly false for Azure AD and the
                // customer code panel is not active. When the flag is missing, both checks are
                // skipped and the empty values go to the API.
                if (string.IsNullOrEmpty(login.Email))
                {
                    if (addNLog)
                    {
                        NLogger.AddLogDetails(0, txtCustCode, login.UserName, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "");
                    }
                    if (enableAzureADAuthentication == "false" && !isCustomerCodePanelActive)
                    {
                        // The user name is checked before the password, so when both are empty
                        // only UserNameError is set.
                        if (string.IsNullOrEmpty(login.UserName))
                        {
                            TempData["UserNameError"] = glob.GetCultureValue("UserNameRqd");
                            return LocalRedirect(VdPath + _customQueryStringHelper.EncryptString("", "Index", "Login", new { customer_code = txtCustCode, userName = login.UserName, txtpwrd = login.Password }));
                        }
                        if (string.IsNullOrEmpty(login.Password))
                        {
                            TempData["PwrdError"] = glob.GetCultureValue("PwdRqd");
                            return LocalRedirect(VdPath + _customQueryStringHelper.EncryptString("", "Index", "Login", new { customer_code = txtCustCode, userName = login.UserName, txtpwrd = login.Password }));
                        }
                    }
                }
                #endregion

                // The resolved code is written back so that the API receives it inside the
                // serialized login.
                login.TenantCode = txtCustCode;
                ViewData["ServiceUrl"] = Baseurl;
                // The service URL is kept in the session for the pages that follow sign-in.
                HttpContext.Session.SetString("eFormsBaseurl", Baseurl);
                User objUserModel = new();

                Dictionary<string, string> general = new();
                // The login is serialized twice: its JSON becomes a string value, giving
                // {"Login":"{\"UserName\":...}"}. ValidateUserCredentials sends the same shape.
                general.Add("Login", JsonConvert.SerializeObject(login));

                var json = JsonConvert.SerializeObject(general);

                var httpContent = new StringContent(json, Encoding.UTF8, "application/json");

                using (var handler = new HttpClientHandler())
                {
                    handler.ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                    {
                        return errors == SslPolicyErrors.None || _hostingEnvironment.IsDevelopment();
                    };
                    using var httpClient = new HttpClient(handler);
                    httpClient.BaseAddress = new Uri(Baseurl);
                    httpClient.DefaultRequestHeaders.Clear();

                    // When the POST fails, objUserModel keeps the empty instance created above
                    // rather than null and goes on to the non-null branch below. A success body of
                    // null gives null.
                    HttpResponseMessage response = httpClient.PostAsync("api/User/ValidateUser/", httpContent).Result;

                    if (response.IsSuccessStatusCode)
                    {
                        var resContent = response.Content.ReadAsStringAsync().Result;
                        objUserModel = JsonConvert.DeserializeObject<User>(resContent);
                    }
                }
                // A null user while an OTP was entered means the code was rejected, so the error
                // is reported on the OTP form.
                if ((objUserModel == null) && login.OTP != null && login.OTP != "")
                {
                    if (addNLog)
                    {
                        NLogger.AddLogDetails(0, txtCustCode, login.UserName, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "");
                    }
                    TempData["OTPErrorMsg"] = glob.GetCultureValue("OTPErrorMsg");
                    return LocalRedirect(VdPath + _customQueryStringHelper.EncryptString("", "Index", "Login", new { customer_code = txtCustCode, userName = login.UserName, email = login.Email }));
                }

                if (objUserModel != null)
                {
                    // For an inactive account the message goes to the OTP form when an email was
                    // posted, otherwise to the general error.
                    if (!objUserModel.IsActive)
                    {
                        if (addNLog)
                        {
                            NLogger.AddLogDetails(0, txtCustCode, login.UserName, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "");
                        }
                        if (login.Email != null && login.Email != "")
                        {
                            TempData["OTPErrorMsg"] = glob.GetCultureValue("InActiveUsr");
                        }
                        else
                        {
                            TempData["error"] = glob.GetCultureValue("InActiveUsr");
                        }
                        // The redirect carries the customer code, so Index reloads that tenant's
                        // settings.
                        return RedirectToAction("Index", "Login", new { customer_code = txtCustCode });
                    }

                    // A user without a default service center cannot sign in. Both message slots
                    // are set so that whichever form is showing displays it.
                    if ((string.IsNullOrEmpty(objUserModel.DefaultServCenter)))
                    {
                        if (addNLog)
                        {
                            NLogger.AddLogDetails(0, txtCustCode, login.UserName, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "");
                        }
                        TempData["OTPErrorMsg"] = glob.GetCultureValue("DefaultSCNotMapped");
                        TempData["error"] = glob.GetCultureValue("DefaultSCNotMapped");
                        return RedirectToAction("Index", "Login", new { customer_code = txtCustCode });
                    }

                    // Order matters. SetUserSessionData writes the session and rebuilds the menu
                    // cache that GetMenus reads just below, and the login record is saved only
                    // after it returns.
                    SetUserSessionData(objUserModel, login);

                    // An empty reason makes SaveLoginLogoutDetails fill the login fields. The user
                    // name is trimmed for the record.
                    SaveLoginLogoutDetails(login.UserName.Trim(), login.TenantCode, string.Empty);

                    // The menu entry flagged IsDefault gives the landing URL.
                    string defaultUrl = _userCacheManager.GetMenus().Where(x => x.IsDefault == true).Select(x => x.Url).FirstOrDefault();

                    // Slashes at both ends are trimmed before splitting, so /Home/ yields the
                    // single part Home.
                    string[] controllerMethods = defaultUrl.Trim('/').Split("/");

                    if (addNLog)
                    {
                        NLogger.AddLogDetails(0, txtCustCode, login.UserName, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "");
                    }

                    // Maps by part count. Home gives Index on Home. Reports/Summary gives Summary
                    // on Reports, and an empty second part falls back to Index. Admin/Users/List
                    // gives List on Users in area Admin. With three or more parts, an empty
                    // controller part becomes Welcome, and the area is Admin only when the first
                    // part is admin in any letter case, otherwise empty.
                    if (controllerMethods.Length == 1)
                    {
                        //Redirect to index of the controller specified
                        return RedirectToAction("Index", controllerMethods[0]);
                    }
                    else if (controllerMethods.Length == 2)
                    {
                        //Redirect to specific method and controller specified
                        return RedirectToAction(!string.IsNullOrEmpty(controllerMethods[1]) ? controllerMethods[1] : "Index", controllerMethods[0]);
                    }
                    else
                    {
                        //Redirect to welcome controller with area set to controller specified in URL and with able to redirect to specific method
                        return RedirectToAction(controllerMethods.Length > 2 ? (!string.IsNullOrEmpty(controllerMethods[2]) ? controllerMethods[2] : "Index") : "Index",
                                                !string.IsNullOrEmpty(controllerMethods[1]) ? controllerMethods[1] : "Welcome",
                                                new { area = controllerMethods[0].ToLower() == "admin" ? "Admin" : "" });
                    }
                }
                else
                {
                    // Wrong credentials. No message is set while the customer code panel is
                    // active. Otherwise the text depends on the Azure flag: anything but the exact
                    // text false, including a missing flag, gives the Azure message.
                    if (!isCustomerCodePanelActive)
                    {
                        if (enableAzureADAuthentication == "false")
                            TempData["error"] = glob.GetCultureValue("InvalidUsrOrPwrd");
                        else
                            TempData["error"] = glob.GetCultureValue("InvalidAzureUsrOrPwrd");
                    }
                }

                if (addNLog)
                {
                    NLogger.AddLogDetails(0, txtCustCode, login.UserName, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "");
                }

                // Reached after failed validation; Index reloads the tenant page with whatever
                // messages were set.
                return RedirectToAction("Index", "Login", new { customer_code = txtCustCode });
            }
            catch (Exception ex)
            {
                // Uses the same exception logging as Index, with the login fields as input, then
                // rethrows.
                if (NLogger.CheckExceptionNLog(txtCustCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), new object[] { login.UserName, login.OTP, login.Email, login.RememberMe, txtCustCode });
                    }

                    var errInputData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(0, txtCustCode, login.UserName, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), errInputData);                    
                }

                throw;
            }
        }
        #endregion Login

        #region RedirectToLogin
        /// <summary>
        /// Holds logic to decide whether the user needs to be redirected to login page or not
        /// </summary>
        /// <param name="txtCustCode"></param>
        /// <param name="enableADAuthentication"></param>
        /// <param name="enableAzureADAuthentication"></param>
        /// <returns>bool</returns>
        public bool RedirectToLogin(string txtCustCode, string enableADAuthentication, string enableAzureADAuthentication, bool isCustomerCodePanelActive)
        {
            try
            {
                string Baseurl = config.Value.ServiceUrl;
                string VdPath = config.Value.VdPath;

                // An empty customer code returns false without any call.
                if (!string.IsNullOrEmpty(txtCustCode))
                {
                    #region Get Browser Culture
                    // Picks the culture the same way as Index but has no inner fallback, so an
                    // unknown tag throws out of this method and the Login post fails.
                    string browserCulture = "en-US";
                    var requestCulture = Request.HttpContext.Features.Get<Microsoft.AspNetCore.Localization.IRequestCultureFeature>();
                    IList<Microsoft.Net.Http.Headers.StringWithQualityHeaderValue> acceptLanguage = Request.GetTypedHeaders().AcceptLanguage;

                    string[] userLanguages = acceptLanguage?.OrderByDescending(x => x.Quality ?? 1)
                                                            .Select(x => x.Value.ToString())
                                                             .ToArray() ?? Array.Empty<string>();

                    if (userLanguages != null && userLanguages.Count() > 0)
                    {
                        browserCulture = Convert.ToString(CultureInfo.CreateSpecificCulture(userLanguages.FirstOrDefault()))??"en-US";
                    }
                    else
                        browserCulture = "en-US";

                    #endregion

                    #region Checks for Switch login configuration.
                    // Sends only TenantCode and UserCulture, without CurrentUser.
                    CompSCAppConViewModel appConfigModel = new();
                    Dictionary<string, string> inputs = new()
                    {
                        { "TenantCode", txtCustCode },
                        { "UserCulture", browserCulture },
                        
                    };
                    
                    var json = JsonConvert.SerializeObject(inputs);
                    using (HttpClientHandler clientHandler = new HttpClientHandler())
                    {
                        clientHandler.ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                        {
                            return errors == SslPolicyErrors.None || _hostingEnvironment.IsDevelopment();
                        };

                        using var client = new HttpClient(clientHandler);
                        client.BaseAddress = new Uri(Baseurl);
                        client.DefaultRequestHeaders.Clear();

                        string container = JsonConvert.SerializeObject(inputs);
                        var httpContent = new StringContent(container, Encoding.UTF8, "application/json");
                        HttpResponseMessage response = client.PostAsync("api/AppConfig/GetConfigLocalizeValues/", httpContent).Result;

                        if (response.IsSuccessStatusCode)
                        {
                            var resContent = response.Content.ReadAsStringAsync().Result;
                            //Get both app config list and localization data in one API call.
                            appConfigModel = JsonConvert.DeserializeObject<CompSCAppConViewModel>(resContent);

                            // These are the backend's current values, which are compared with the
                            // ones Index stored.
                            var azure = appConfigModel.listAppConfig.FirstOrDefault(x => (x.Key == "EnableAzureADAuthentication")).Value;
                            var ad = appConfigModel.listAppConfig.FirstOrDefault(x => (x.Key == "EnableADAuthentication")).Value;

                            // The comparison happens only when both stored flags exist. The
                            // session gets culture, tenant and API URL first, even when no
                            // redirect follows.
                            if (!string.IsNullOrEmpty(enableADAuthentication) && !string.IsNullOrEmpty(enableAzureADAuthentication))
                            {
                                HttpContext.Session.SetString("eFormsUserCulture", browserCulture);
                                HttpContext.Session.SetString("eFormsTenantCode", txtCustCode);
                                HttpContext.Session.SetString("eFormsWebApiUrl", Baseurl);

                                if (!isCustomerCodePanelActive)
                                {
                                    // Azure is compared after lowercasing, AD as sent. Suppose
                                    // Index stored false for Azure and an administrator then
                                    // turned it on, so the API now returns True: lowercased to
                                    // true, it differs from false, and the user is sent back with
                                    // the message. Matching values or a failed response give
                                    // false.
                                    if (azure.ToLower() != enableAzureADAuthentication || ad != enableADAuthentication)
                                    {
                                        var msg = glob.GetCultureValue("AuthSetupRedirectMessage");
                                        // The text counts as missing when the lookup returns the
                                        // key itself; a fixed English message is used instead.
                                        if (msg == "AuthSetupRedirectMessage")
                                        {
                                            msg = "The authentication setup has been modified by the administrator of this application. Please re-login.";
                                        }
                                        TempData["RedirectMessage"] = msg;
                                        return true;
                                    }
                                }

                            }
                        }
                    }

                    #endregion
                }

            }
            catch (Exception)
            {
                throw;
            }
            return false;
        }
        #endregion

        #region ValidateTenant
        /// <summary>
        /// Validate if user belongs to certain Tenant
        /// </summary>
        /// <param name="tenantCode"></param>
        /// <returns>boolean</returns>
        public bool ValidateTenant(string tenantCode)
        {
            try
            {
                // Starts as true and becomes false only when the API answers with a success status
                // and a body of exactly false. A failed status or any other body, such as False or
                // a quoted "false", leaves it true.
                bool Validate = true;

                using (HttpClientHandler clientHandler = new HttpClientHandler())
                {
                    clientHandler.ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                    {
                        return errors == SslPolicyErrors.None || _hostingEnvironment.IsDevelopment();
                    };

                    using var client = new HttpClient(clientHandler);
                    client.BaseAddress = new Uri(config.Value.ServiceUrl);
                    client.DefaultRequestHeaders.Clear();

                    // The code is appended to the path as given, without URL encoding.
                    HttpResponseMessage response = client.GetAsync("api/Tenant/ValidateTenant/" + tenantCode).Result;
                    if (response.IsSuccessStatusCode)
                    {
                        var resContent = response.Content.ReadAsStringAsync().Result;

                        if (resContent == "false")
                        {
                            Validate = false;
                        }
                    }
                }

                return Validate;
            }

            catch (Exception ex)
            {
                throw (ex);
            }

        }
        #endregion

        #region UpdateNewPassword
        /// <summary>
        /// Updates the new password provided by the user in application database.
        /// </summary>
        /// <param name="newPassword"></param>
        /// <param name="confirmPassword"></param>
        /// <returns></returns>
        [Microsoft.AspNetCore.Mvc.HttpPost]
        public IActionResult UpdateNewPassword(string newPassword, string confirmPassword)
        {
            string Baseurl = config.Value.ServiceUrl;
            string VDPath = config.Value.VdPath;
            string tenantCode = string.Empty;
            string userName = string.Empty;

            try
            {
                #region USERASSIGNMENT
                // The user id and tenant come from the TempData that GeneratePassword kept.
                // Without them both stay empty, and so does the logged user name.
                if (TempData["UserId"] != null)
                {
                    userName = Convert.ToString(TempData["UserId"]);
                }
                #endregion

                #region NLOG
                if (TempData["TenantCode"] != null)
                {
                    tenantCode = Convert.ToString(TempData["TenantCode"]);
                    addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, TempData["UserId"] != null ? TempData["UserId"].ToString() : string.Empty, LoggingConstants.CALL_FROM_EFORMS);

                    if (addNLog)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), new object[] { string.Empty, string.Empty });
                        NLogger.AddLogDetails(0, tenantCode, TempData["UserId"] != null ? TempData["UserId"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                    }
                }
                #endregion

                // Checks run in order: new password empty, confirmation empty, mismatch. Each
                // failure returns to GeneratePassword with the id and tenant encrypted again, so
                // that page can decrypt them and refill TempData.
                GeneratePassword gp = new();
                if (string.IsNullOrEmpty(newPassword))
                {
                    TempData["NewPwrdError"] = glob.GetCultureValue("NewPwrdEmtyMsg");
                    return RedirectToAction("GeneratePassword", new { userId = gp.Encrypt(Convert.ToString(TempData["UserId"])), customerCode = gp.Encrypt(Convert.ToString(TempData["TenantCode"])) });
                }
                if (string.IsNullOrEmpty(confirmPassword))
                {
                    TempData["ConPwrdError"] = glob.GetCultureValue("ConfirmPwrdEmtyMsg");
                    return RedirectToAction("GeneratePassword", new { userId = gp.Encrypt(Convert.ToString(TempData["UserId"])), customerCode = gp.Encrypt(Convert.ToString(TempData["TenantCode"])) });
                }
                if (newPassword != confirmPassword)
                {
                    TempData["GenPwrdError"] = glob.GetCultureValue("PasswordNotMatchMsg");
                    return RedirectToAction("GeneratePassword", new { userId = gp.Encrypt(Convert.ToString(TempData["UserId"])), customerCode = gp.Encrypt(Convert.ToString(TempData["TenantCode"])) });
                }

                // Sends the user id, tenant and new password. The success message is set only on a
                // success status, but the redirect to Index happens either way.
                Dictionary<string, string> general = new();
                general.Add("UserId", Convert.ToString(TempData["UserId"]));
                general.Add("TenantCode", Convert.ToString(TempData["TenantCode"]));
                general.Add("NewPassword", newPassword);

                var json = JsonConvert.SerializeObject(general);

                var httpContent = new StringContent(json, Encoding.UTF8, "application/json");
                using (var handler = new HttpClientHandler())
                {
                    handler.ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                    {
                        return errors == SslPolicyErrors.None || _hostingEnvironment.IsDevelopment();
                    };
                    using var httpClient = new HttpClient(handler);
                    httpClient.BaseAddress = new Uri(Baseurl);
                    httpClient.DefaultRequestHeaders.Clear();

                    HttpResponseMessage response = httpClient.PostAsync("api/User/UpdateNewPassword/", httpContent).Result;
                    if (response.IsSuccessStatusCode)
                    {
                        TempData["PassGenSuccess"] = glob.GetCultureValue("PwrdGenMsg");
                    }
                }

                #region NLOG
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, tenantCode, TempData["UserId"] != null ? TempData["UserId"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "");
                }
                #endregion NLOG

                // tenantCode is empty when TempData lacked it; Index then uses its own stored code
                // or shows the bare page.
                return RedirectToAction("Index", "Login", new { customer_code = tenantCode });
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), new object[] { tenantCode, userName });
                    }

                    var errInputData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(0, tenantCode, userName, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), errInputData);
                }

                throw;
            }

        }
        #endregion

        #region GenerateOTP
        /// <summary>
        /// Generate OTP
        /// </summary>
        /// <param name="email"></param>
        /// <returns>bool</returns>
        [Microsoft.AspNetCore.Mvc.HttpPost]
        public bool GenerateOTP(string email, string customerCode)
        {
            bool IsSuccess = false;
            try
            {
                #region NLOG

                // The email serves as the user name for the trace check and the start entry.
                addNLog = NLogger.CheckEnableNLog(customerCode, "api") && NLogger.CheckUserTraceNLog(customerCode, email != null ? email : string.Empty, LoggingConstants.CALL_FROM_EFORMS);

                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), new object[] { email, customerCode });
                    NLogger.AddLogDetails(0, customerCode, email, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                #endregion

                Dictionary<string, string> general = new();
                // The culture is fixed to en-US; the browser header is not read here.
                string browserCulture = "en-US";
                general.Add("Email", email);
                general.Add("TenantCode", customerCode);
                general.Add("BrowserCulture", browserCulture);

                var json = JsonConvert.SerializeObject(general);

                var httpContent = new StringContent(json, Encoding.UTF8, "application/json");

                using (var handler = new HttpClientHandler())
                {
                    handler.ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                    {
                        return errors == SslPolicyErrors.None || _hostingEnvironment.IsDevelopment();
                    };

                    using var httpClient = new HttpClient(handler);
                    string Baseurl = config.Value.ServiceUrl;
                    httpClient.BaseAddress = new Uri(Baseurl);
                    httpClient.DefaultRequestHeaders.Clear();

                    // The result is the boolean the API returns in its body; a failed status
                    // leaves false.
                    HttpResponseMessage response = httpClient.PostAsync("api/User/GenerateOTP", httpContent).Result;

                    if (response.IsSuccessStatusCode)
                    {
                        var resContent = response.Content.ReadAsStringAsync().Result;
                        IsSuccess = JsonConvert.DeserializeObject<bool>(resContent);
                    }
                }

                #region NLOG

                if (addNLog)
                {
                    // The end entry names TempData's UserId rather than the email used for the
                    // start entry.
                    NLogger.AddLogDetails(0, customerCode, TempData["UserId"] != null ? TempData["UserId"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "");
                }

                #endregion
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(customerCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), new object[] { customerCode, email });
                    }

                    var errInputData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(0, customerCode, email, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), errInputData);
                }

                throw;
            }
            return IsSuccess;
        }
        #endregion

        #region ValidateSuperUser
        /// <summary>
        /// Validate SuperUser
        /// </summary>
        /// <param name="userName"></param>
        /// <returns>bool</returns>
        [Microsoft.AspNetCore.Mvc.HttpPost]
        public bool ValidateSuperUser(string userName, string customerCode)
        {
            bool IsSuccess = false;

            try
            {
                #region NLOG
                // Traced like GenerateOTP, but this method writes no end entry.
                addNLog = NLogger.CheckEnableNLog(customerCode, "api") && NLogger.CheckUserTraceNLog(customerCode, userName != null ? userName : string.Empty, LoggingConstants.CALL_FROM_EFORMS);

                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), new object[] { userName, customerCode });
                    NLogger.AddLogDetails(0, customerCode, userName, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                #endregion

                // Sends user name and tenant. The result is true only when a success response
                // deserializes to true.
                Dictionary<string, string> general = new();
                general.Add("UserName", userName);
                general.Add("TenantCode", customerCode);
                var json = JsonConvert.SerializeObject(general);

                var httpContent = new StringContent(json, Encoding.UTF8, "application/json");
                using (var handler = new HttpClientHandler())
                {
                    handler.ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                    {
                        return errors == SslPolicyErrors.None || _hostingEnvironment.IsDevelopment();
                    };
                    using var httpClient = new HttpClient(handler);
                    string Baseurl = config.Value.ServiceUrl;
                    httpClient.BaseAddress = new Uri(Baseurl);
                    httpClient.DefaultRequestHeaders.Clear();

                    HttpResponseMessage response = httpClient.PostAsync("api/User/ValidateSuperUser", httpContent).Result;

                    if (response.IsSuccessStatusCode)
                    {
                        var resContent = response.Content.ReadAsStringAsync().Result;
                        IsSuccess = JsonConvert.DeserializeObject<bool>(resContent);
                    }
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(customerCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), new object[] { customerCode, userName });
                    }

                    var errInputData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(0, customerCode, userName, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), errInputData);
                }

                throw;
            }
            return IsSuccess;
        }
        #endregion

        #region SetJavascriptMessages
        /// <summary>
        /// Populates javscript messages from the resource using culture key's
        /// </summary>
        public void SetJavascriptMessages()
        {
            try
            {
                // Builds one script of global assignments in the form Key="text";, using texts
                // from the culture loaded before the call. For the key RememberMe with the text
                // Remember me, this appends RememberMe="Remember me";.
                StringBuilder sb = new();
                string cultureKey;
                string script;

                #region MFA authentication with Email

                cultureKey = "PasswordNotMatchMsg";
                script = glob.GetCultureValue(cultureKey);
                sb.Append(cultureKey + "=\"" + script + "\";");

                cultureKey = "NewPwrdEmtyMsg";
                script = glob.GetCultureValue(cultureKey);
                sb.Append(cultureKey + "=\"" + script + "\";");

                cultureKey = "ConfirmPwrdEmtyMsg";
                script = glob.GetCultureValue(cultureKey);
                sb.Append(cultureKey + "=\"" + script + "\";");

                cultureKey = "FogotPwrdLinkMsg";
                script = glob.GetCultureValue(cultureKey);
                sb.Append(cultureKey + "=\"" + script + "\";");

                cultureKey = "UserNameEmpty";
                script = glob.GetCultureValue(cultureKey);
                sb.Append(cultureKey + "=\"" + script + "\";");

                cultureKey = "InvalidUsrName";
                script = glob.GetCultureValue(cultureKey);
                sb.Append(cultureKey + "=\"" + script + "\";");

                cultureKey = "ResetPwdSuccessMsg";
                script = glob.GetCultureValue(cultureKey);
                sb.Append(cultureKey + "=\"" + script + "\";");

                cultureKey = "UnableResetPwd";
                script = glob.GetCultureValue(cultureKey);
                sb.Append(cultureKey + "=\"" + script + "\";");

                cultureKey = "PasswordEmptyMsg";
                script = glob.GetCultureValue(cultureKey);
                sb.Append(cultureKey + "=\"" + script + "\";");

                cultureKey = "ConfirmPwrdEmtyMsg";
                script = glob.GetCultureValue(cultureKey);
                sb.Append(cultureKey + "=\"" + script + "\";");

                cultureKey = "PwrdGenMsg";
                script = glob.GetCultureValue(cultureKey);
                sb.Append(cultureKey + "=\"" + script + "\";");

                cultureKey = "UsrNotExistMsg";
                script = glob.GetCultureValue(cultureKey);
                sb.Append(cultureKey + "=\"" + script + "\";");

                cultureKey = "RememberMe";
                script = glob.GetCultureValue(cultureKey);
                sb.Append(cultureKey + "=\"" + script + "\";");
                #endregion

                // Wraps the assignments in a script element. The extra semicolon before the
                // closing tag is an empty statement.
                ViewBag.JavascriptMsg = "<script>" + sb.ToString() + ";</script>";


            }
            catch (Exception ex)
            {
                throw;
            }

        }
        #endregion

        #region Get Application Configuration List By Key
        /// <summary>
        ///  To retrieve the specific key from Application Configurations list.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="tenantCode"></param>
        /// <param name="currentUser"></param>
        /// <returns></returns>
        public ApplicationConfiguration GetApplicationConfigurationListByKey(string key, string tenantCode, string currentUser)
        {
            try
            {
                // Goes through RestClient built on the accessor instead of a local HttpClient. The
                // body carries key, tenant and current user, and the returned text is deserialized
                // directly.
                RestClient restClient = new(httpContextAccessor);
                generalDictionary = new Dictionary<string, string>
                {
                    { "appConfigKey", key },
                    { "tenantCode", tenantCode },
                    { "currentUser",currentUser }
                };
                ApplicationConfiguration appConfig;
                var dataContainer = JsonConvert.SerializeObject(generalDictionary);
                var model = (restClient.MakeRequestPost(dataContainer, "api/AppConfig/GetAppConfigByKey", 100));
                appConfig = JsonConvert.DeserializeObject<ApplicationConfiguration>(model);
                return appConfig;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Sends the same request without a current user, over a plain HttpClient with no
        /// Authorization header. A failed status returns an empty ApplicationConfiguration instead
        /// of null.
        /// </summary>
        public ApplicationConfiguration GetAppConfigByKeyWithoutJWT(string key, string tenantCode)
        {
            try
            {
                ApplicationConfiguration model = new();
                generalDictionary = new Dictionary<string, string>
                {
                    { "appConfigKey", key },
                    { "tenantCode", tenantCode }
                };

                var dataContainer = JsonConvert.SerializeObject(generalDictionary);
                var httpContent = new StringContent(dataContainer, Encoding.UTF8, "application/json");

                using (var handler = new HttpClientHandler())
                {
                    handler.ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                    {
                        return errors == SslPolicyErrors.None || _hostingEnvironment.IsDevelopment();
                    };

                    using HttpClient httpClient = new(handler);
                    httpClient.BaseAddress = new Uri(config.Value.ServiceUrl);
                    httpClient.DefaultRequestHeaders.Clear();

                    HttpResponseMessage response;
                    response = httpClient.PostAsync("api/AppConfig/GetAppConfigByKey", httpContent).Result;

                    if (response.IsSuccessStatusCode)
                    {
                        var resContent = response.Content.ReadAsStringAsync().Result;
                        model = JsonConvert.DeserializeObject<ApplicationConfiguration>(resContent);
                    }
                }

                return model;
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region Get RoleAuthorizations
        /// <summary>
        /// Get RoleAuthorizations for the login user
        /// </summary>
        /// <param name="roleId"></param>
        /// <param name="user"></param>
        /// <param name="tenantCode"></param>

        [NonAction]
        public void GetRoleAutorizations(int roleId, string user, string tenantCode)
        {
            try
            {
                // The role id is sent as text, along with tenant and user.
                Dictionary<string, string> Data = new()
                {
                    { "RoleId", roleId.ToString() },
                    { "TenantCode", tenantCode },
                    { "currentUser",user }
                };
                var Input = JsonConvert.SerializeObject(Data);

                List<RoleAuthorization> roleAuth = new();
                var httpContent = new StringContent(Input, Encoding.UTF8, "application/json");
                using (var handler = new HttpClientHandler())
                {
                    handler.ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                    {
                        return errors == SslPolicyErrors.None || _hostingEnvironment.IsDevelopment();
                    };
                    using HttpClient httpClient = new(handler);
                    string Baseurl = config.Value.ServiceUrl;
                    httpClient.BaseAddress = new Uri(Baseurl);
                    // Sends the eFormsJwtToken that SetUserSessionData writes before calling this
                    // method.
                    httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", HttpContext.Session.GetString("eFormsJwtToken"));
                    HttpResponseMessage response = httpClient.PostAsync("api/Role/RoleAuthorization/", httpContent).Result;
                    if (response.IsSuccessStatusCode)
                    {
                        var resContent = response.Content.ReadAsStringAsync().Result;
                        roleAuth = JsonConvert.DeserializeObject<List<RoleAuthorization>>(resContent);
                    }
                }
                // Caches the result even when the call fails, as an empty list [], under RoleAuth
                // + user + tenant; user1 and ACME give RoleAuthuser1ACME. SetUserSessionData
                // removes this same key before calling.
                _distributedCache.SetString("RoleAuth" + user + tenantCode, JsonConvert.SerializeObject(roleAuth));

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region GenerateLinkForgotPassword
        /// <summary>
        /// Generate Link Forgot Password
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="tenantCode"></param>
        /// <returns></returns>
        public IActionResult GenerateLinkForgotPassword(string userName, string tenantCode)
        {
            string Baseurl = config.Value.ServiceUrl;
            string VDPath = config.Value.VdPath;
            // Stored before the tenant check so the login page keeps the code even when this call
            // returns early.
            TempData["urlCustomerCode"] = tenantCode;
            UserDetails user = new();
            try
            {
                SetJavascriptMessages();
                // An empty tenant only sets an error and returns null instead of a result.
                if (string.IsNullOrEmpty(tenantCode))
                {
                    TempData["error"] = glob.GetCultureValue("CustomerCodeEmptyMsg");
                    return null;
                }
                Dictionary<string, string> general = new()
                {
                    { "UserName", userName },
                    { "TenantCode", tenantCode }
                };

                var dataRequest = httpContextAccessor.HttpContext.Request;

                // Builds the address of the reset page from the current request. Port -1 leaves
                // the port out, so a request without an explicit port gives none. For VdPath
                // /forms the path is /forms/Login/GeneratePassword with an empty query.
                var databuilder = new UriBuilder
                {
                    Scheme = dataRequest.Scheme,
                    Host = dataRequest.Host.Host,
                    Port = dataRequest.Host.Port ?? -1,
                    Path = VDPath + "/Login/GeneratePassword",
                    Query = string.Empty
                };

                var link = databuilder.Uri.ToString();

                // The link goes to the API together with the user name and tenant.
                general.Add("Link", link);

                var json = JsonConvert.SerializeObject(general);
                var httpContent = new StringContent(json, Encoding.UTF8, "application/json");
                using (var handler = new HttpClientHandler())
                {
                    handler.ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                    {
                        return errors == SslPolicyErrors.None || _hostingEnvironment.IsDevelopment();
                    };
                    using var httpClient = new HttpClient(handler);
                    httpClient.BaseAddress = new Uri(Baseurl);
                    httpClient.DefaultRequestHeaders.Clear();

                    HttpResponseMessage response = httpClient.PostAsync("api/User/GenerateLinkForgotPassword", httpContent).Result;

                    if (response.IsSuccessStatusCode)
                    {
                        var resContent = response.Content.ReadAsStringAsync().Result;
                        user = JsonConvert.DeserializeObject<UserDetails>(resContent);
                    }
                }
                // Keeps the tenant for the reset flow and drops any old UserId, which
                // GeneratePassword sets again from the link.
                TempData["TenantCode"] = tenantCode;
                TempData.Remove("UserId");
                TempData.Keep("TenantCode");
                // Returns the API's UserDetails as JSON, or an empty one when the call failed.
                return Json(user); ;
            }
            catch (Exception)
            {
                throw;
            }

        }
        #endregion GenerateLinkForgotPassword

        #region GeneratePassword
        /// <summary>
        /// Generate Password
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="customerCode"></param>
        /// <returns></returns>
        public IActionResult GeneratePassword([FromQuery] string userId, [FromQuery] string customerCode)
        {
            try
            {
                TempData["Version"] = config.Value.Version;
                string Baseurl = config.Value.ServiceUrl; ;
                // Stores the API URL in the session before any user is signed in, for use by the
                // reset page.
                HttpContext.Session.SetString("eFormsWebApiUrl", config.Value.ServiceUrl);
                GeneratePassword gp = new();
                // Both query values are decrypted. TempData gets them URL-decoded and kept for the
                // UpdateNewPassword post, while the API request below uses the decrypted text
                // without decoding.
                TempData["TenantCode"] = System.Web.HttpUtility.UrlDecode(gp.Decrypt(customerCode));
                TempData["UserId"] = System.Web.HttpUtility.UrlDecode(gp.Decrypt(userId));
                TempData.Keep("TenantCode");
                TempData.Keep("UserId");
                Dictionary<string, string> requestData = new Dictionary<string, string>();
                requestData.Add("TenantCode", gp.Decrypt(customerCode));
                requestData.Add("UserId", gp.Decrypt(userId));
                UserDetails userdetail = new UserDetails();
                RestClient restClient;
                using (var handler = new HttpClientHandler())
                {
                    handler.ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                    {
                        return errors == SslPolicyErrors.None || _hostingEnvironment.IsDevelopment();
                    };

                    using HttpClient httpClient = new(handler);
                    httpClient.BaseAddress = new Uri(Baseurl);
                    httpClient.DefaultRequestHeaders.Clear();

                    var dataContainer = JsonConvert.SerializeObject(requestData);
                    var httpContent = new StringContent(dataContainer, Encoding.UTF8, "application/json");
                    // The first call fetches the user's culture. Only on success, the same client
                    // makes a second call with UserId swapped for UserCulture to read the
                    // ShowPassword setting.
                    HttpResponseMessage response = httpClient.PostAsync("api/User/GetCultureForUser", httpContent).Result;

                    if (response.IsSuccessStatusCode)
                    {
                        var resContent = response.Content.ReadAsStringAsync().Result;
                        userdetail = JsonConvert.DeserializeObject<UserDetails>(resContent);
                        // The tenant from the link is set on the user before it is stored in the
                        // session.
                        userdetail.TenantCode = gp.Decrypt(customerCode);
                        HttpContext.Session.SetString("eFormsUser", JsonConvert.SerializeObject(userdetail));
                        HttpContext.Session.SetString("eFormsUserCulture", userdetail.Culture);
                        requestData.Remove("UserId");
                        requestData.Add("UserCulture", userdetail.Culture);
                        var dataContainer1 = JsonConvert.SerializeObject(requestData);
                        var httpContent1 = new StringContent(dataContainer1, Encoding.UTF8, "application/json");
                        HttpResponseMessage response1 = httpClient.PostAsync("api/AppConfig/GetConfigLocalizeValues/", httpContent1).Result;

                        if (response1.IsSuccessStatusCode)
                        {
                            var resContent1 = response1.Content.ReadAsStringAsync().Result;
                            CompSCAppConViewModel appConfigModel = JsonConvert.DeserializeObject<CompSCAppConViewModel>(resContent1);
                            ViewBag.ShowPassword = appConfigModel.listAppConfig.FirstOrDefault(x => (x.Key == "ShowPassword")).Value;
                        }
                    }
                }
                // RefreshToken runs after the HTTP block, once the session user has been stored.
                restClient = new(httpContextAccessor);
                restClient.RefreshToken();
                if (userdetail != null)
                {
                    // Loads texts for the user's culture and tenant before SetJavascriptMessages
                    // reads them.
                    glob.GetLocalization(userdetail.Culture, gp.Decrypt(customerCode));
                }
                SetJavascriptMessages();

                // The view gets the user details, or the empty instance created above when the
                // first call failed.
                return View(userdetail);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion  GeneratePassword

        #region Logout
        /// <summary>
        /// Destroys all active sessions and redirects to login page
        /// </summary>
        /// <returns></returns>
        [Microsoft.AspNetCore.Mvc.HttpGet]
        public IActionResult Logout()
        {
            try
            {
                // Tenant and super-admin flag are read before Session.Clear removes them. The flag
                // is the lowercased text that SetUserSessionData stored, or empty when the session
                // lacks it.
                string isSuperAdmin = string.Empty;
                string urlCustCode = HttpContext.Session.GetString("eFormsTenantCode");

                if (HttpContext.Session.GetString("eFormsIsSuperAdmin") != null)
                {
                    isSuperAdmin = HttpContext.Session.GetString("eFormsIsSuperAdmin").ToLower();
                }

                // Records the logout with the user name that the Login post left in TempData.
                SaveLoginLogoutDetails(Convert.ToString(TempData["UserName"]), urlCustCode, "logout");
                //Clears the session values
                this.HttpContext.Session.Clear();
                //Deletes all the cookies
                foreach (var cookie in Request.Cookies.Keys)
                {
                    // The three remember-me cookies survive logout, so the login page is still
                    // prefilled afterwards.
                    if (cookie != "userCookie" && cookie != "authCookie" && cookie != "tenantCookie")
                    {
                        Response.Cookies.Delete(cookie);
                    }
                }
                //Clears the TempData values
                TempData.Clear();

                //Redirects to Login Page
                if (User.Identity.IsAuthenticated && isSuperAdmin == "false")
                {
                    // Takes the external sign-out only for an authenticated identity whose flag is
                    // exactly false. A super admin or an empty flag gets the local redirect to the
                    // tenant's login page.
                    return RedirectToAction("SignOut", "Account", new { customer_code = urlCustCode });
                }
                // The tenant was read before the session was cleared, so the login page opens for
                // the same tenant.
                return LocalRedirect(config.Value.VdPath + _customQueryStringHelper.EncryptString("", "Index", "Login", new { customer_code = urlCustCode }));
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region SaveLoginLogoutDetails

        /// <summary>
        /// To persist User Login and logout details
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="TenentCode"></param>
        /// <param name="Reason"></param>
        [NonAction]
        public void SaveLoginLogoutDetails(string UserName, string TenentCode, string Reason)
        {
            try
            {
                string Baseurl = config.Value.ServiceUrl;
                UserSessionDetails user = new();

                // Parsing the remote address and printing it again gives its normal text form.
                string remoteIpAddr = System.Net.IPAddress.Parse(HttpContext.Connection.RemoteIpAddress.ToString()).ToString();
                var dataRequest = httpContextAccessor.HttpContext.Request;
                string remoteHostName = dataRequest.Host.Host;


                // The reason selects the fields: empty fills the login fields and browser details,
                // logout fills the logout fields, and sessionkilled fills both. Any other reason
                // sends only user name and tenant.
                if (Reason == string.Empty || Reason == "sessionkilled")
                {
                    #region Get Browser details
                    var browserDetails = "";

                    #region Get Browser details
                    var browser = _browserDetector.Browser;
                    if (browser != null)
                    {
                        // Browser details are stored as one labelled text, for example Browser
                        // Name- [Chrome], Version- [120], OS- [Windows], Device Type- [Desktop].
                        browserDetails = "Browser Name- [" + browser.Name + "]" + ", Version- [" + browser.Version + "]" + ", OS- [" + browser.OS + "]" + ", Device Type- [" + browser.DeviceType + "]";
                    }
                    #endregion
                    #endregion

                    #region User login details

                    user.LoginIPAddr = Convert.ToString(remoteIpAddr);
                    // CookieHash is the hash code of this request's connection object.
                    user.CookieHash = Convert.ToInt32(Request.HttpContext.Connection.GetHashCode());
                    user.Reason = Reason;
                    user.LoginHostName = remoteHostName;
                    user.BrowserDetails = browserDetails;
                    #endregion
                }

                if (Reason == "logout" || Reason == "sessionkilled")
                {
                    #region User logout details

                    user.LogoutIPAddr = Convert.ToString(remoteIpAddr);
                    user.Reason = Reason;
                    user.LogoutHostName = remoteHostName;

                    #endregion

                }

                // User name and tenant are always set, whatever the reason.
                user.UserName = UserName;
                user.TenantCode = TenentCode;
                var json = JsonConvert.SerializeObject(user);
                var httpContent = new StringContent(json, Encoding.UTF8, "application/json");

                using (var handler = new HttpClientHandler())
                {
                    handler.ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                    {
                        return errors == SslPolicyErrors.None || _hostingEnvironment.IsDevelopment();
                    };

                    using var httpClient = new HttpClient(handler);
                    httpClient.BaseAddress = new Uri(Baseurl);
                    httpClient.DefaultRequestHeaders.Clear();
                    // The caller gets no result, and a failed status is not reported.
                    HttpResponseMessage response = httpClient.PostAsync("api/User/InsertUserSessionData/", httpContent).Result;

                    if (response.IsSuccessStatusCode)
                    {
                        var resContent = response.Content.ReadAsStringAsync().Result;
                    }
                }

            }
            catch (Exception ex)
            {
                throw;
            }
        }

        #endregion

        #region CheckLoginExist
        /// <summary>
        /// Reads the login from the JSON body and asks the API whether that user exists. The result
        /// is true only for a success body of exactly 1; any other text, such as 0 or true, gives
        /// false.
        /// </summary>
        public bool CheckLoginExist([FromBody] Login loginReq)
        {
            bool IsExist = false;
            try
            {

                Dictionary<string, string> general = new();
                general.Add("UserName", loginReq.UserName);
                general.Add("TenantCode", loginReq.TenantCode);
                var json = JsonConvert.SerializeObject(general);

                var httpContent = new StringContent(json, Encoding.UTF8, "application/json");

                using (var handler = new HttpClientHandler())
                {
                    handler.ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                    {
                        return errors == SslPolicyErrors.None || _hostingEnvironment.IsDevelopment();
                    };
                    using var httpClient = new HttpClient(handler);

                    string Baseurl = config.Value.ServiceUrl;
                    httpClient.BaseAddress = new Uri(Baseurl);
                    httpClient.DefaultRequestHeaders.Clear();

                    HttpResponseMessage response = httpClient.PostAsync("api/User/CheckLoginExist/", httpContent).Result;

                    if (response.IsSuccessStatusCode)
                    {
                        var resContent = response.Content.ReadAsStringAsync().Result;
                        if (resContent == "1")
                        {
                            IsExist = true;
                        }
                        else
                        {
                            IsExist = false;
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return IsExist;
        }
        #endregion

        #region SetSessionKill
        /// <summary>
        /// Takes a session over from another browser. The hidden fields carry the login, the
        /// credentials are checked again, and the User that SetUserSessionData cached under tenant
        /// plus lowercased user name is restored into this session.
        /// </summary>
        public IActionResult SetSessionKill(string hdn_customer_code, string hdn_userName, string hdn_password, string hdn_rememberMe)
        {
            // Trimmed so that the code matches the cache key and the session record.
            hdn_customer_code = hdn_customer_code.Trim();

            TempData["UserName"] = hdn_userName;
            TempData["CustCode"] = hdn_customer_code;

            Login loginData = new Login();
            loginData.UserName = hdn_userName;
            loginData.Password = hdn_password;
            // An empty field counts as false; any other value must be true or false, in any letter
            // case, for Convert.ToBoolean.
            loginData.RememberMe = Convert.ToBoolean(hdn_rememberMe == string.Empty ? "false" : hdn_rememberMe);
            loginData.TenantCode = hdn_customer_code;

            // Tenant ACME and user User1 give the key ACMEuser1, the same form SetUserSessionData
            // writes.
            var sessionUserData = _distributedCache.GetString(hdn_customer_code + hdn_userName.ToLower());

            // All four conditions must hold, and && stops early, so the credential call is made
            // only when the cache entry exists. The restored user is the cached one, not the fresh
            // validation result.
            if (hdn_customer_code != string.Empty && hdn_userName != string.Empty && !string.IsNullOrEmpty(sessionUserData)
                && ValidateUserCredentials(loginData) != null)
            {
                var objUserModel = JsonConvert.DeserializeObject<User>(sessionUserData);
                SetUserSessionData(objUserModel, loginData);
                // Records the takeover with reason sessionkilled, which fills both the login and
                // logout fields.
                SaveLoginLogoutDetails(hdn_userName.Trim(), hdn_customer_code, "sessionkilled");
                return RedirectToAction("Index", "Home");
            }
            // Any failed condition sends the user to the tenant's login page.
            return RedirectToAction("Index", "Login", new { customer_code = hdn_customer_code });
        }

        /// <summary>
        /// Sends the same ValidateUser request as Login. It returns null on a failed status,
        /// otherwise the deserialized user, which may also be null.
        /// </summary>
        private User ValidateUserCredentials(Login login)
        {
            Dictionary<string, string> general = new();
            general.Add("Login", JsonConvert.SerializeObject(login));
            var httpContent = new StringContent(JsonConvert.SerializeObject(general), Encoding.UTF8, "application/json");

            using var handler = new HttpClientHandler();
            handler.ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
            {
                return errors == SslPolicyErrors.None || _hostingEnvironment.IsDevelopment();
            };
            using var httpClient = new HttpClient(handler);
            httpClient.BaseAddress = new Uri(config.Value.ServiceUrl);
            httpClient.DefaultRequestHeaders.Clear();

            HttpResponseMessage response = httpClient.PostAsync("api/User/ValidateUser/", httpContent).Result;
            if (!response.IsSuccessStatusCode)
            {
                return null;
            }
            return JsonConvert.DeserializeObject<User>(response.Content.ReadAsStringAsync().Result);
        }
        #endregion

        #region SetUserSessionData
        /// <summary>
        /// Update user session data
        /// </summary>
        /// <param name="objUserModel"></param>
        /// <returns></returns>
        /// 
        [NonAction]
        public void SetUserSessionData(User objUserModel, Login login)
        {
            try
            {
                // The token is written first because GetRoleAutorizations sends it at the end.
                // Session values are strings, so ids and flags are converted, and IsSuperAdmin is
                // lowercased to true or false for Logout.
                HttpContext.Session.SetString("eFormsJwtToken", objUserModel.JwtToken);
                HttpContext.Session.SetString("eFormsUser", JsonConvert.SerializeObject(objUserModel));
                HttpContext.Session.SetString("eFormsUserName", objUserModel.UserName);
                HttpContext.Session.SetString("eFormsEmail", objUserModel.Email);
                HttpContext.Session.SetString("eFormsTenantCode", objUserModel.TenantCode);
                HttpContext.Session.SetString("eFormsUserCulture", objUserModel.Culture);
                HttpContext.Session.SetString("eFormsTimeZone", objUserModel.TimeZone);
                // Without a stored last activity the current UTC time is used. Either way the
                // value is converted to the user's time zone and saved as text.
                if (!objUserModel.LastActivityDate.HasValue)
                {
                    HttpContext.Session.SetString("eFormsLastActivityDate", Common.UserTimezone.GetLocalDateTime(DateTime.UtcNow, objUserModel.TimeZone).ToString());
                }
                else
                {
                    HttpContext.Session.SetString("eFormsLastActivityDate", Common.UserTimezone.GetLocalDateTime((DateTime)(objUserModel.LastActivityDate), objUserModel.TimeZone).ToString());
                }
                // The default menu, paths and company settings follow as plain session strings.
                HttpContext.Session.SetString("eFormsDefaultMenu", objUserModel.DefaultMenu);
                HttpContext.Session.SetString("eFormsVdPath", config.Value.VdPath);
                HttpContext.Session.SetString("eFormsWebApiUrl", config.Value.ServiceUrl);
                HttpContext.Session.SetString("eFormsUserCompany", objUserModel.DefaultCompany);
                HttpContext.Session.SetString("eFormsDefaultSC", objUserModel.DefaultServCenter);
                HttpContext.Session.SetString("eFormsRoleId", Convert.ToString(objUserModel.RoleId));
                HttpContext.Session.SetString("eFormsUserId", Convert.ToString(objUserModel.UserId));
                HttpContext.Session.SetString("eFormsIsSuperAdmin", Convert.ToString(objUserModel.IsSuperAdmin).ToLower());

                #region Set User Image Path
                // Runs only with an image path. The employeeImages folder under WebRootPath is
                // created if absent. When File.Exists is false for filePath, the bytes of
                // UserImgData are written to a file of the same name in the image path's folder
                // under WebRootPath; FileMode.Create replaces any file already there.
                if (!string.IsNullOrEmpty(objUserModel.UserImgPath))
                {
                    string fileName = Path.GetFileName(objUserModel.UserImgPath);
                    // filePath joins ImageBaseUrl, the image folder and the file name with
                    // backslashes.
                    string filePath = string.Format(ImageBaseUrl + Path.GetDirectoryName(objUserModel.UserImgPath) + "\\" + fileName.Replace("/", "\\"));

                    //If not exists create directory
                    if (!Directory.Exists(_hostingEnvironment.WebRootPath + "/employeeImages"))
                    {
                        Directory.CreateDirectory(_hostingEnvironment.WebRootPath + "/employeeImages");
                    }

                    //If Not exists Move files from user images folder to wwwRoot
                    if (!string.IsNullOrEmpty(objUserModel.UserImgPath) && !System.IO.File.Exists(filePath))
                    {

                        string path = string.Format(Path.GetDirectoryName(_hostingEnvironment.WebRootPath + "\\" + objUserModel.UserImgPath) + "\\" + fileName.Replace("/", "\\"));
                        using (var output = new FileStream(path, FileMode.Create))
                        {
                            output.Write(objUserModel.UserImgData, 0, objUserModel.UserImgData.Length);
                        }
                    }
                }
                // The session image URL is ImageBaseUrl plus the stored path, or empty when there
                // is no path.
                HttpContext.Session.SetString("eFormsUserImg", !string.IsNullOrEmpty(objUserModel.UserImgPath) ? (ImageBaseUrl + objUserModel.UserImgPath) : string.Empty);
                #endregion Set User Image Path

                // Keeps the tenant for the next login page visit.
                TempData["urlCustomerCode"] = objUserModel.TenantCode;
                TempData.Keep("urlCustomerCode");

                #region Get SCAdd and SCCity and SCState

                CommonController commonController = new(httpContextAccessor);
                // The service center code is wrapped in single quotes before it is passed. The
                // first result's description is used, or empty when none comes back.
                var serviceCenters = commonController.GetServiceCenter(objUserModel.TenantCode, objUserModel.DefaultCompany, "'" + objUserModel.DefaultServCenter + "'", login.UserName);

                var scCityStateAdd = serviceCenters != null && serviceCenters.Count() > 0 ? serviceCenters[0].ServCntrDesc : string.Empty;

                #endregion

                // Stored as the description followed by the code in brackets, for example North
                // Depot (SC01). With no match it becomes a space followed by (SC01).
                HttpContext.Session.SetString("eFormsDefaulSCWithDesc", scCityStateAdd + " (" + objUserModel.DefaultServCenter + ")");

                // A new GlobalLocalization loads texts for the user's culture and tenant.
                GlobalLocalization glob = new(httpContextAccessor, _distributedCache);
                glob.GetLocalization(objUserModel.Culture, objUserModel.TenantCode);
                #region RememberMe
                // With Remember me the three cookies are replaced. They last 3600 minutes, that is
                // 60 hours, are HttpOnly, and are Secure only when the request is HTTPS. Without
                // it they are deleted.
                if (login.RememberMe)
                {
                    //Cookie will not be deleted after browser closed
                    this.Response.Cookies.Delete("userCookie");
                    this.Response.Cookies.Delete("authCookie");
                    this.Response.Cookies.Delete("tenantCookie");
                    CookieOptions options = new CookieOptions()
                    {
                        Expires = DateTime.Now.AddMinutes(3600),
                        HttpOnly = true,
                        Secure = Request.IsHttps

                    };

                    // The password is encrypted in place, so the caller's login object holds the
                    // encrypted value from here on.
                    login.Password = pwrdEncrypt.Encrypt(login.Password);

                    this.Response.Cookies.Append("userCookie", login.UserName, options);
                    this.Response.Cookies.Append("authCookie", login.Password, options);
                    this.Response.Cookies.Append("tenantCookie", login.TenantCode, options);
                }
                //Cookie will be deleted after browser closed
                else
                {
                    //Clear cookies
                    this.Response.Cookies.Delete("userCookie");
                    this.Response.Cookies.Delete("authCookie");
                    this.Response.Cookies.Delete("tenantCookie");
                }
                #endregion RememberMe
                
                //The signed-in user, for SetSessionKill when the same user takes this session over from another browser
                _distributedCache.SetString(login.TenantCode + login.UserName.ToLower(), JsonConvert.SerializeObject(objUserModel));
                // Drops the cached menus, role rights, app settings and service center list for
                // this user so the next reads load fresh data; GetMenus and GetRoleAutorizations
                // below refill the menu and role entries. The menu key includes the culture, for
                // example Menu + ACME + user1 + en-US.
                _distributedCache.Remove("Menu" + objUserModel.TenantCode + objUserModel.UserName + objUserModel.Culture);
                _distributedCache.Remove("RoleAuth" + objUserModel.UserName + objUserModel.TenantCode);
                _distributedCache.Remove("AppSettings" + objUserModel.TenantCode);
                _distributedCache.Remove("eFormsUserSCList" + objUserModel.UserName + objUserModel.TenantCode);
                _userCacheManager.GetMenus();
                // Runs last because it sends the JWT stored at the start of this method.
                GetRoleAutorizations(objUserModel.RoleId, objUserModel.UserName.ToString(), objUserModel.TenantCode);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        #endregion SetUserSessionData

        #region ForgotPassword
        /// <summary>
        /// Forgot Password
        /// </summary>
        /// <returns></returns>
        public IActionResult ForgotPassword()
        {
            try
            {
                // The page texts come from whatever culture is currently loaded in glob.
                SetJavascriptMessages();
                TempData["Version"] = config.Value.Version;
                ViewBag.vdPath = config.Value.VdPath;
                // The message delay is the session value that Index stored for the tenant; it is
                // null when Index did not load the settings.
                ViewBag.MessageDelay = HttpContext.Session.GetString("eFormsPopMessageDelay");
                return View();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion
    }
}
