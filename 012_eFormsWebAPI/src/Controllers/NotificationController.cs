/*
 * Resends a notification for the request described by a JSON body of string pairs, through one
 * authorized POST action, and returns the UserDetails that UserManager produces. The whole body is
 * handed to the manager. Start and end log entries are written around that call only when logging
 * is enabled for the tenant and the user trace check passes. On failure the exception is logged
 * when exception logging is on for the tenant, then rethrown. This controller reads the
 * capitalized keys "CurrentUser" and "ModuleId".
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Reflection;
using System;
using eForms.Master;
using eForms.Model.Master;
using System.Collections.Generic;
using Microsoft.Extensions.Caching.Distributed;
using eForms.Logging;

namespace eForms.WebAPI.Controllers
{
    [Produces("application/json")]
    [Route("api/Notification")]
    public class NotificationController : Controller
    {
        private UserManager _userManager;
        /// <summary>
        /// Caches the serialized request once the start entry is built, so the exception path does
        /// not serialize it a second time.
        /// </summary>
        string methodInput = string.Empty;
        string source = "API";

        private readonly IDistributedCache _distributedCache;

        #region constructor
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="userManager"></param>
        /// <param name="distributedCache"></param>
        public NotificationController(UserManager userManager, IDistributedCache distributedCache)
        {
            _userManager = userManager;
            _distributedCache = distributedCache;
            // The NLogger created here is a local and is not kept; later logging goes through
            // static NLogger methods.
            NLogger _iLogger = new NLogger(_distributedCache);

        }
        #endregion
        /// <summary>
        /// this function will send the notification 
        /// </summary>
        /// <param name="reqDictionary"></param>
        /// <returns></returns>
        [Authorize]
        [HttpPost, Route("SendNotification")]
        public UserDetails SendNotification([FromBody] Dictionary<string, string> reqDictionary)
        {
            try
            {
                UserDetails userDetails = new UserDetails();

                // Both TenantCode and CurrentUser are read by direct indexing, so each must be
                // present in the body. The flag is evaluated once and governs both the start and
                // end entries.
                bool logEnable = NLogger.CheckEnableNLog(reqDictionary["TenantCode"], "api") && NLogger.CheckUserTraceNLog(reqDictionary["TenantCode"], reqDictionary["CurrentUser"], LoggingConstants.CALL_FROM_COMMON);                
                if (logEnable)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { reqDictionary });
                    // ModuleId defaults to 0 when absent or null; a value such as "3" is parsed by
                    // Convert.ToInt16 to 3.
                    NLogger.AddLogDetails(reqDictionary.ContainsKey("ModuleId") && reqDictionary["ModuleId"] != null ? Convert.ToInt16(reqDictionary["ModuleId"]) : 0, reqDictionary["TenantCode"], reqDictionary["CurrentUser"], MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, string.Empty, string.Empty, string.Empty, string.Empty);
                }
                // The manager receives the entire dictionary, and its result replaces the empty
                // UserDetails created above; that result is returned unchanged.
                userDetails = _userManager.ResendNotification(reqDictionary);

                if (logEnable)
                {
                    // The end entry guards CurrentUser with ContainsKey and a null check, falling
                    // back to an empty string.
                    NLogger.AddLogDetails(reqDictionary.ContainsKey("ModuleId") && reqDictionary["ModuleId"] != null ? Convert.ToInt16(reqDictionary["ModuleId"]) : 0, reqDictionary["TenantCode"].ToString(), reqDictionary.ContainsKey("CurrentUser") && reqDictionary["CurrentUser"] != null ? reqDictionary["CurrentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                return userDetails;

            }
            catch (Exception exception)
            {
                if (NLogger.CheckExceptionNLog(reqDictionary["TenantCode"].ToString(), "api"))
                {
                    // Reuses the parameters captured at start; when the start entry was skipped,
                    // they are serialized here instead.
                    if (methodInput == string.Empty)
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { reqDictionary });
                    string data = NLogger.GetSerializedData(exception);
                    NLogger.AddLogDetails(reqDictionary.ContainsKey("ModuleId") && reqDictionary["ModuleId"] != null ? Convert.ToInt16(reqDictionary["ModuleId"]) : 0, reqDictionary["TenantCode"].ToString(), reqDictionary.ContainsKey("CurrentUser") && reqDictionary["CurrentUser"] != null ? reqDictionary["CurrentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, Convert.ToString(exception.Message), Convert.ToString(exception.StackTrace), data);
                }
                // Rethrows the original exception with its stack trace after logging, so the
                // failure still reaches the caller.
                throw;
            }
        }
    }
}
