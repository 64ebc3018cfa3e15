/*
 * Serves the admin page that lists OTP users and accepts batched inserts, updates and deletes of
 * them, passing each request on to a backend API through RestClient POST calls. Both actions first
 * read the signed-in user from the "eFormsUser" session entry, stored as JSON, and then copy the
 * tenant code and user name into instance fields. When tracing is enabled, those fields drive
 * start and end log entries, and the catch block reads the same fields to log the exception and
 * rethrow it. Without a session, Index redirects to the Login page and UpdateOTPUsers returns the
 * JSON string "failure".
 */
using eForms.Common;
using eForms.Model.Master;
using eForms.Web.Common;
using eForms.Web.Models;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using eForms.Logging;
using System.Reflection;

namespace eForms.Web.Areas.Admin.Controllers
{
    [ServiceFilter(typeof(SessionTimeoutAttribute))]
    [Area("Admin")]
    public class OTPUserController : Controller
    {
        private readonly eForms.Web.Models.MyConfiguration myConfiguration;
        private IHttpContextAccessor httpContextAccessor;
        private readonly GlobalLocalization glob;
        private IDistributedCache _distributedCache;
        private AppConfigController configController;
        private UserCacheManager _userCacheManager;
        /// <summary>
        /// The menu code names this screen both in the View authorization filter on Index and in
        /// both lookups of the user's access rights.
        /// </summary>
        private const string _menuCode = "OTPUserManagement";
        private readonly EncryptQueryStringHelper _customQueryStringHelper;

        #region [NLog Implementation]
        /// <summary>
        /// Each read builds a new accessor, which returns the HttpContext of the current async flow
        /// rather than a stored one.
        /// </summary>
        public static HttpContext Current => new HttpContextAccessor().HttpContext;
        /// <summary>
        /// These fields stay empty until the session user is read, so an exception thrown before
        /// that point is checked and logged with an empty tenant code and user.
        /// </summary>
        private string tenantCode = System.String.Empty;
        private string currentUser = System.String.Empty;
        private string methodInput = System.String.Empty;
        private string source = "Web";
        /// <summary>
        /// This flag stays false on any path that leaves before the session user is read, so those
        /// paths write no start or end log entries.
        /// </summary>
        bool addNLog = false;
        #endregion

        
        /// <summary>
        /// The localization, config and user cache helpers are built for each controller instance
        /// over the same context accessor and distributed cache.
        /// </summary>
        public OTPUserController(IOptions<MyConfiguration> config, IHttpContextAccessor _httpContextAccessor, IDistributedCache distributedCache, EncryptQueryStringHelper customQueryStringHelper)
        {
            myConfiguration = config.Value;
            httpContextAccessor = _httpContextAccessor;
            _distributedCache = distributedCache;
            glob = new GlobalLocalization(httpContextAccessor, _distributedCache);
            configController = new AppConfigController(httpContextAccessor, _distributedCache);
            _userCacheManager = new UserCacheManager(httpContextAccessor, _distributedCache);
            _customQueryStringHelper = customQueryStringHelper;
        }

        /// <summary>
        /// Passes the menu code and the View right to UserRoleAuthorization as constructor
        /// arguments, so Index runs only when that filter lets the request through.
        /// </summary>
        [TypeFilter(typeof(UserRoleAuthorization), Arguments = new object[] { _menuCode, "View" })]
        public IActionResult Index()
        {
            try
            {
                string userdet = HttpContext.Session.GetString("eFormsUser");
                if (userdet != null)
                {
                    User UserDetails = JsonConvert.DeserializeObject<User>(userdet);
                    tenantCode = UserDetails.TenantCode; currentUser = UserDetails.UserName;
                    // Tracing needs both the tenant-wide "api" log switch and the per-user trace
                    // check; because of the && operator, the user check is skipped when the tenant
                    // switch is off.
                    addNLog = eForms.Logging.NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_AD);
                    if (addNLog)
                    {
                        String currentMethodName = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name;
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod());
                        NLogger.AddLogDetails(0, tenantCode, currentUser, currentMethodName, LoggingConstants.MSG_METHOD_START, source, methodInput);
                    }
                    // SingleOrDefault yields null when the user has no entry for this menu and
                    // throws when there is more than one, which sends control to the catch block.
                    ViewData["roleAuth"] = _userCacheManager.GetUserAccessDetails(_menuCode).SingleOrDefault();
                    Dictionary<string, string> dictrequest = new Dictionary<string, string>();
                    dictrequest.Add("TenantCode", UserDetails.TenantCode);
                    dictrequest.Add("currentUser", UserDetails.UserName);
                    List<OTPUserDetails> OTPUserDetail = new List<OTPUserDetails>();
                    RestClient client = new RestClient(httpContextAccessor);
                    // The backend receives only the tenant code and the current user name as a
                    // flat JSON object.
                    string json = JsonConvert.SerializeObject(dictrequest);
                    string result = client.MakeRequestPost(json, "api/OTPUser/GetAllOTPUser/", 100);
                    // If the API answers with JSON null, the list is null and the view receives a
                    // null model.
                    OTPUserDetail = JsonConvert.DeserializeObject<List<OTPUserDetails>>(result);
                    if (addNLog)
                    {
                        String currentMethodName = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name;
                        NLogger.AddLogDetails(0, tenantCode, currentUser, currentMethodName, LoggingConstants.MSG_METHOD_END, source);
                    }
                    return View(OTPUserDetail);
                }
                if (addNLog)
                {
                    String currentMethodName = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name;
                    NLogger.AddLogDetails(0, tenantCode, currentUser, currentMethodName, LoggingConstants.MSG_METHOD_END, source);
                }
               // Reading TempData by indexer marks the value for removal. LocalRedirect accepts
               // only a local URL, so the encrypted Login path must start from the virtual
               // directory path.
               return LocalRedirect(myConfiguration.VdPath + _customQueryStringHelper.EncryptString("", "Index", "Login", new { customerCode = TempData["urlCustomerCode"].ToString() }));
            }
            catch (Exception ex)
            {
                #region [Exception Logger]
                if (NLogger.CheckExceptionNLog(tenantCode, "api")) 
                {
                    // If the start log entry already captured the parameters, they are reused
                    // instead of being read again.
                    if (methodInput == System.String.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod());
                    }
                    String serializedEx = NLogger.GetSerializedData(ex, currentUser);
                    NLogger.AddLogDetails(0, tenantCode, currentUser, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, String.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedEx);
                }
                #endregion
                // A bare throw rethrows the exception with its original stack trace once it has
                // been logged.
                throw;
            }
        }

        [HttpPost]
        public IActionResult UpdateOTPUsers(List<OTPUserDetails> newOTPUserList, List<OTPUserDetails> updateOTPUserList, List<string> deleteOTPUserList)
        {
            try
            {
                string userdet = HttpContext.Session.GetString("eFormsUser");
                if (userdet != null)
                {
                    // The access rights are looked up before the session user is deserialized, so
                    // a request without View rights leaves before any tenant fields or tracing are
                    // set.
                    RoleAuthorization roleAuth = _userCacheManager.GetUserAccessDetails(_menuCode).SingleOrDefault();
                    ViewData["roleAuth"] = roleAuth;
                    // Checked here and not by a filter, so that a script call without a session
                    // still gets the session timeout answer.
                    if (roleAuth == null || !roleAuth.View)
                    {
                        return Json("failure");
                    }
                    User UserDetails = JsonConvert.DeserializeObject<User>(userdet);
                    tenantCode = UserDetails.TenantCode; currentUser = UserDetails.UserName;
                    addNLog = eForms.Logging.NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_AD);
                    if (addNLog)
                    {
                        String currentMethodName = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name;
                        // The three change lists are passed along so that the logged input records
                        // the whole batch.
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), newOTPUserList, updateOTPUserList, deleteOTPUserList);
                        NLogger.AddLogDetails(0, tenantCode, currentUser, currentMethodName, LoggingConstants.MSG_METHOD_START, source, methodInput);
                    }
                    if (UserDetails != null)
                    {
                        // Values are typed dynamic so that each list and the timestamp serialize
                        // in their own JSON shape inside one request object.
                        Dictionary<string, dynamic> dictrequest = new Dictionary<string, dynamic>();
                        dictrequest.Add("TenantCode", UserDetails.TenantCode);
                        dictrequest.Add("newOTPUserList", newOTPUserList);
                        dictrequest.Add("updateOTPUserList", updateOTPUserList);
                        dictrequest.Add("deleteOTPUserList", deleteOTPUserList);
                        dictrequest.Add("UserName", UserDetails.UserName);
                        // The modification time is stamped in UTC on the web server, not taken
                        // from the client.
                        dictrequest.Add("ModifiedOn", DateTime.UtcNow);
                        string json = JsonConvert.SerializeObject(dictrequest);
                        RestClient client = new RestClient(httpContextAccessor);
                        string result = client.MakeRequestPost(json, "api/OTPUser/UpdateOTPUsers", 100);
                        // The response body is a JSON-encoded string holding pipe-separated
                        // counts, so it is deserialized to a plain string before being split.
                        string resultStatus = JsonConvert.DeserializeObject<string>(result);
                        string[] resultSet = resultStatus.Split('|');
                        // With a result of 3|1|2, the message reads Inserted Rows: 3, Updated
                        // Rows: 1, Deleted Rows: 2. A result with fewer than three parts throws
                        // IndexOutOfRangeException, which is logged and rethrown.
                        TempData["UpdateSuccess"] = "Data updated successfully. Inserted Rows: " + resultSet[0] + ", Updated Rows: " + resultSet[1] + ", Deleted Rows: " + resultSet[2];
                        if (addNLog)
                        {
                            String currentMethodName = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name;
                            NLogger.AddLogDetails(0, tenantCode, currentUser, currentMethodName, LoggingConstants.MSG_METHOD_END, source);
                        }
                        // The client only gets "success"; the count message is held in TempData
                        // and shown on a later request.
                        return Json("success");
                    }
                }
                // This point is reached when there is no session user, so the response is
                // "failure".
                if (addNLog)
                {
                    String currentMethodName = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name;
                    NLogger.AddLogDetails(0, tenantCode, currentUser, currentMethodName, LoggingConstants.MSG_METHOD_END, source);
                }
                return Json("failure");
            }
            catch (Exception ex)
            {
                #region [Exception Logger]
                if (NLogger.CheckExceptionNLog(tenantCode, "api")) 
                {
                    if (methodInput == System.String.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), newOTPUserList, updateOTPUserList, deleteOTPUserList);
                    }
                    String serializedEx = NLogger.GetSerializedData(ex, currentUser);
                    NLogger.AddLogDetails(0, tenantCode, currentUser, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, String.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedEx);
                }
                #endregion
                throw;
            }
        }
    }
}
