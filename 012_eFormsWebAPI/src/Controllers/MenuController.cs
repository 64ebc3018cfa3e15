/*
 * Returns the menus for the tenant named in a JSON body of string pairs, through one authorized
 * POST action. The request goes to the injected MenuManager, and its result is wrapped in a 200
 * response. Around that call the action writes start and end entries through NLogger's static
 * methods. These entries are written only when logging is on for the tenant and the user trace
 * check passes. On any exception it logs the details if exception logging is on for the tenant,
 * then rethrows.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Reflection;
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Options;
using eForms.Model.Common;
using eForms.Common;
using eForms.Logging;
using eForms.Data.Common;
using Microsoft.Extensions.Caching.Distributed;

namespace eForms.WebAPI.Controllers
{
    [Produces("application/json")]
    [Route("api/Menu")]
    public class MenuController : Controller
    {
        private MenuManager _objMenuManager;
        private readonly IDistributedCache _distributedCache;
        /// <summary>
        /// Holds the serialized action parameters once the start entry is built, so the exception
        /// path can reuse them instead of serializing again; it stays empty when the start entry
        /// was skipped.
        /// </summary>
        string methodInput = string.Empty;
        /// <summary>
        /// Recorded as the origin of every log entry this controller writes.
        /// </summary>
        string source = "API";

        #region public Constructors 
        /// <summary>
        ///  public Constructors 
        /// </summary>
        public MenuController(IOptions<DefaultSetting> defaultSetting, MenuManager objMenuManager, IDistributedCache distributedCache)
        {
            // Both the DefaultConfig and the NLogger built here are locals and are not kept; only
            // the manager and the cache are stored in fields.
            DefaultConfig defaultConfig = new DefaultConfig(defaultSetting);            
            _objMenuManager = objMenuManager;
            _distributedCache = distributedCache;
            NLogger iLogger = new NLogger(_distributedCache);
        }
        #endregion public Constructors 

        #region Public Method
        [Authorize]
        [HttpPost, Route("getMenus")]
        public ActionResult GetMenus([FromBody] Dictionary<string, string> dictionary)
        {
            ActionResult objRetMenu = null;

            try
            {
                // TenantCode is read by direct indexing, so it must be present. The user comes
                // from "currentUser" when present and non-null, otherwise an empty string. The
                // flag is computed once, so the start and end entries are either both written or
                // both skipped.
                bool logEnable = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (logEnable)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    // moduleId falls back to 0 when absent or null; otherwise Convert.ToInt16
                    // parses it, so "7" gives 7.
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                // Only TenantCode reaches the manager; every other entry in the body serves
                // logging alone.
                objRetMenu = Ok(_objMenuManager.GetMenus(dictionary["TenantCode"]));

                if (logEnable)
                {
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }

            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    // If the start entry was skipped, the parameters are serialized here so the
                    // exception entry still carries the request.
                    if (methodInput == string.Empty)
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    string data = NLogger.GetSerializedData(ex);
                    // Unlike the start and end entries, this entry takes the user from the
                    // "UserName" key.
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("UserName") && dictionary["UserName"] != null ? dictionary["UserName"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), data);
                }
                // A bare throw rethrows the original exception with its stack trace, so the caller
                // still sees the failure after it is logged.
                throw;
            }
            return objRetMenu;
        }
        #endregion Public Methods        
    }
}
