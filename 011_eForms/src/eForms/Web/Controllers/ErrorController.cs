/*
 * Turns an unhandled exception, or a page opened without a session, into an error view. Index
 * reads the exception recorded by the ASP.NET Core exception handler and settles on a CustomError
 * in one of three ways. It can parse the message itself as a CustomError, use a generic code 999
 * text, or, for a signed-in user, ask the ErrorHandling API for the message matching the
 * exception's HResult. Access sends visitors without a session user to the login page and
 * otherwise shows its view. NLogger entries are written when tracing is on for the tenant and user
 * in session.
 */
using eForms.Common;
using eForms.Model.Common;
using eForms.Model.Master;
using eForms.Web.Common;
using eForms.Web.Models;
using Humanizer;
using Microsoft.AspNetCore.Diagnostics;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using eForms.Logging;
using System.Reflection;
using static eForms.Common.CommonConstants;

namespace eForms.Web.Controllers
{
	/// <summary>
	/// Error Handling Controller
	/// </summary>
	public class ErrorController : Controller
    {
        /// <summary>
        /// Supplies VdPath, which Index passes to the error view through ViewBag.
        /// </summary>
        private readonly MyConfiguration myConfiguration = null!;
        private IHttpContextAccessor httpContextAccessor;
        private IOptions<DefaultSetting> apiConfig = null!;
        private string tenantCode = string.Empty;
        private string currentUser = string.Empty;
        private string methodInput= string.Empty;
        private bool addNLog = false;
        private readonly string source = "Web";
        /// <summary>
        /// Built in the constructor from the accessor and the distributed cache, and used only to
        /// look up a localised text for configuration failures.
        /// </summary>
        private readonly GlobalLocalization glob;
        private readonly IDistributedCache _distributedCache;

        public ErrorController(IOptions<MyConfiguration> config, IHttpContextAccessor _httpContextAccessor, IOptions<DefaultSetting> _apiConfig, IDistributedCache distributedCache)
        {
            myConfiguration = config.Value;
            httpContextAccessor = _httpContextAccessor;
            _distributedCache = distributedCache;
            glob = new GlobalLocalization(_httpContextAccessor, _distributedCache);
            apiConfig = _apiConfig;
        }

		/// <summary>
		/// IExceptionHandlerPathFeature is set when the exception handler re-executes this action
		/// after an exception, and it is null when the page is requested directly.
		/// </summary>
		public IActionResult Index()
        {           
            var exceptionHandlerPathFeature = HttpContext.Features.Get<IExceptionHandlerPathFeature>();
            CustomError error = new CustomError();
            try
            {
                // An exception whose message contains the text ErrorDescription is treated as a
                // serialised CustomError, so code that throws with such a JSON message decides
                // exactly what the view shows.
                if (exceptionHandlerPathFeature != null && exceptionHandlerPathFeature.Error != null && exceptionHandlerPathFeature.Error.Message != null && exceptionHandlerPathFeature.Error.Message.Contains("ErrorDescription"))
                {
                    error = JsonConvert.DeserializeObject<CustomError>(exceptionHandlerPathFeature.Error.Message!)!;
                }
                else if (exceptionHandlerPathFeature == null)
                {
                    error = new CustomError { ErrorCode = 999, ErrorDescription = "Something went wrong.Please contact system administrator." };
                }
                else
                {
                    // Reached only with the feature set; a page opened directly is handled above.
                    var sessionData = HttpContext.Session.GetString(CommonConstants.EFORMS_USER);
                    // Computed before tenantCode and currentUser are read from session, so it uses
                    // their empty values. This result governs logging in the no-session branch
                    // below.
                    addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_EFORMS);
                    if (sessionData != null)
                    {
                        User userDetails = JsonConvert.DeserializeObject<User>(sessionData);
                        // The serialised exception carries the user's name, default company,
                        // service centre and time zone for the log entry.
                        var s = NLogger.GetSerializedData(exceptionHandlerPathFeature.Error, Convert.ToString(userDetails.UserName), userDetails.DefaultCompany, userDetails.DefaultServCenter, userDetails.TimeZone);
                        tenantCode = userDetails.TenantCode;
                        currentUser = userDetails.UserName;
                        addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_EFORMS);
                        if (addNLog)
                        {
                            NLogger.AddLogDetails(0, tenantCode, currentUser, MethodInfo.GetCurrentMethod()!.DeclaringType!.Name + "." + MethodInfo.GetCurrentMethod()!.Name, LoggingConstants.MSG_METHOD_EXCEPTION, exceptionHandlerPathFeature.Error.Source, string.Empty, string.Empty, Convert.ToString(exceptionHandlerPathFeature.Error.Message), Convert.ToString(exceptionHandlerPathFeature.Error.StackTrace), s);
                        }

                        ExceptionHandling errorCodeRequest = new ExceptionHandling();
                        errorCodeRequest.CreatedBy = (userDetails.UserName);
                        // The exception's HResult, as decimal text, is the key the backend uses to
                        // choose the custom message, and its reply replaces the default error.
                        errorCodeRequest.SystemErrorCode = (exceptionHandlerPathFeature.Error.HResult.ToString());
                        errorCodeRequest.TenantCode = (userDetails.TenantCode);
                        var json = JsonConvert.SerializeObject(errorCodeRequest);
                        RestClient apiCaller = new RestClient(httpContextAccessor);
                        var result = apiCaller.MakeRequestPost(json, "api/ErrorHandling/GetCustomError");                        
                        error = JsonConvert.DeserializeObject<CustomError>(result);
                    }
                    else
                    {
                        var s = NLogger.GetSerializedData(exceptionHandlerPathFeature.Error);
                        if (addNLog)
                        {
                            NLogger.AddLogDetails(0, tenantCode, currentUser, MethodInfo.GetCurrentMethod()!.DeclaringType!.Name + "." + MethodInfo.GetCurrentMethod()!.Name, LoggingConstants.MSG_METHOD_EXCEPTION, exceptionHandlerPathFeature.Error.Source, string.Empty, string.Empty, Convert.ToString(exceptionHandlerPathFeature.Error.Message), Convert.ToString(exceptionHandlerPathFeature.Error.StackTrace), s);
                        }
                        // A message containing "Unable to obtain configuration" gets a
                        // setup-specific text. If GetCultureValue returns the key itself, no
                        // translation was found, so the built-in English sentence is used instead.
                        if (exceptionHandlerPathFeature.Error.Message.Contains("Unable to obtain configuration"))
                        {
                            error = new CustomError { ErrorCode = 999, ErrorDescription = glob.GetCultureValue(CommonConstants.INVALIDAZURESETUP) == CommonConstants.INVALIDAZURESETUP ? "Azure AD configuration values are invalid in eService +.Please contact the system administrator." : glob.GetCultureValue(CommonConstants.INVALIDAZURESETUP) };
                        }
                        else
                        {
                            error = new CustomError { ErrorCode = 999, ErrorDescription = "Something went wrong.Please contact system administrator." };
                        }
                    }
                }
                // VdPath reaches the view through ViewBag on all three paths.
                ViewBag.VdPath =myConfiguration.VdPath;
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodInfo.GetCurrentMethod()!.DeclaringType!.Name + "." + MethodInfo.GetCurrentMethod()!.Name, LoggingConstants.MSG_METHOD_END, source, string.Empty);
                }
            }
            catch (Exception)
            {
                throw;
            }
            return View(error);
        }

		/// <summary>
		/// Without a session user, redirects to the login Index action with the customer code
		/// stored in TempData under urlCustomerCode, or an empty string if there is none. Reading
		/// TempData this way marks the entry for removal at the end of the request. With a session
		/// user, it returns the default view.
		/// </summary>
		public IActionResult Access()
        {            
            var sessionData = HttpContext.Session.GetString(eForms.Common.CommonConstants.EFORMS_USER);
            if (sessionData == null)
            {
                // tenantCode and currentUser are still empty here, so the logging checks run
                // without a tenant or user.
                addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_EFORMS);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod()!);
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodInfo.GetCurrentMethod()!.DeclaringType!.Name + "." + MethodInfo.GetCurrentMethod()!.Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                var customerCode = TempData["urlCustomerCode"];
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodInfo.GetCurrentMethod()!.DeclaringType!.Name + "." + MethodInfo.GetCurrentMethod()!.Name, LoggingConstants.MSG_METHOD_END, source, string.Empty);
                }
                return this.RedirectToAction(CommonConstants.INDEX, CommonConstants.LOGIN, new { returnUrl = "", customerCode = customerCode == null ? "" : customerCode.ToString() });
            }
            try
            {
                return View();
            }
            catch (Exception Ex)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod()!);
                    }
                    var s = NLogger.GetSerializedData(Ex, currentUser);
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodInfo.GetCurrentMethod()!.DeclaringType!.Name + "." + MethodInfo.GetCurrentMethod()!.Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(Ex.Message), Convert.ToString(Ex.StackTrace), s);
                }
                throw;
            }
        }

		/// <summary>
		/// Renders the Index error view with a blank CustomError.
		/// </summary>
		public IActionResult LogJavascriptError(string name, string message, string stack)
        {
            CustomError error = new CustomError();
            return View("Index", error);
        }
    }
}
