/*
 * Exposes two authorized POST endpoints that read and update OTP user records for a tenant, taking
 * all input as a JSON dictionary and handing it to the injected OTPUserManager. Each action
 * follows the same pattern: decide whether tracing is on for the tenant and user, log a start
 * entry with the serialized parameters, call the manager, then log an end entry. On failure,
 * exception logging is checked separately, the parameters are serialized if tracing had not
 * already done so, and the exception is rethrown. The methodInput field carries the serialized
 * parameters from the trace step into the catch block.
 */
using eForms.Data.Common;
using eForms.Model.Common;
using eForms.Model.Master;
using eForms.Logging;
using eForms.Master;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Extensions.Caching.Distributed;
using eForms.ErrorHandling;


namespace eForms.WebAPI.Controllers
{
    /// <summary>
    /// OTPUser controller
    /// </summary>
    [Produces("application/json")]
    [Route("api/OTPUser")]
    public class OTPUserController : Controller
    {
        /// <summary>
        /// Set only in the constructor; both actions delegate their data work to it.
        /// </summary>
        private OTPUserManager _OTPUserManager;
        private readonly IDistributedCache _distributedCache;
        /// <summary>
        /// Holds the serialized request parameters for the current call so the catch block can
        /// reuse them instead of serializing again; it stays empty when tracing was off.
        /// </summary>
        string methodInput = string.Empty;
        private string source = "API";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="defaultSetting"></param>
        /// <param name="OTPUserManager"></param>
        /// <param name="roleAuthManager"></param>
        /// <param name="distributedCache"></param>
        public OTPUserController(IOptions<DefaultSetting> defaultSetting, OTPUserManager OTPUserManager, RoleAuthorizationManager roleAuthManager, IDistributedCache distributedCache)
        {
            // Any exception while building the configuration or logger is rethrown unchanged, so
            // the controller is not created.
            try
            {
                DefaultConfig config = new DefaultConfig(defaultSetting);
                _OTPUserManager = OTPUserManager;
                _distributedCache = distributedCache;
                NLogger nLogger = new NLogger(_distributedCache);
            }
            catch (System.Exception) { throw; }
        }

        /// <summary>
        /// Get OTPUsers
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        [Authorize]
        [HttpPost]
        [Route("GetAllOTPUser")]
        public List<OTPUserDetails> GetAllOTPUser([FromBody] Dictionary<string, string> dictionary)
        {
            List<eForms.Model.Master.OTPUserDetails> list = null;
            try
            {
                // Tracing needs both the tenant-level API check and the per-user check; because of
                // &&, the user check is skipped when the tenant check fails. A missing or null
                // currentUser is passed to logging as an empty string.
                bool enableNLOGTrace = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), ((dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty), LoggingConstants.CALL_FROM_COMMON);
                if (enableNLOGTrace)
                {
                    // Serialized once here and kept in methodInput for the catch block.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), ((dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                // Unlike the logging calls, this indexes currentUser without a ContainsKey guard,
                // so a request lacking that key throws KeyNotFoundException, which is then logged
                // and rethrown below.
                list = _OTPUserManager.GetOTPUsers(dictionary["TenantCode"], dictionary["currentUser"]);
                if (enableNLOGTrace)
                {
                    // The end entry is written only after the manager returns, so a failed call
                    // leaves a start entry with no matching end.
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), ((dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (System.Exception ex)
            {
                // Exception logging has its own tenant check, so failures can be recorded even
                // when tracing was disabled.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    // methodInput is non-empty only if the trace step ran, so parameters are
                    // serialized here just when they were not captured earlier.
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string? serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), ((dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                // Rethrowing with throw; keeps the original stack trace and lets the framework
                // produce the error response.
                throw;
            }
            return list;
        }

        /// <summary>
        /// UpdateOTPUserDetails
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        [Authorize]
        [HttpPost]
        [Route("UpdateOTPUsers")]
        public string UpdateOTPUsers([FromBody] Dictionary<string, object> dictionary)
        {
            // Stays empty if the manager call throws, though the rethrow means it is never
            // returned in that case.
            string result = "";
            try
            {
                // Here the user identity for tracing comes from the UserName key rather than
                // currentUser; values are objects, so ToString converts them before the checks.
                bool enableNLOGTrace = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), ((dictionary.ContainsKey("UserName") && dictionary["UserName"] != null) ? dictionary["UserName"].ToString() : string.Empty), LoggingConstants.CALL_FROM_COMMON);
                if (enableNLOGTrace)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), ((dictionary.ContainsKey("UserName") && dictionary["UserName"] != null) ? dictionary["UserName"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                // The whole dictionary is passed through, and whatever string the manager returns
                // becomes the response body.
                result = _OTPUserManager.UpdateOTPUsers(dictionary);
                if (enableNLOGTrace)
                {
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), ((dictionary.ContainsKey("UserName") && dictionary["UserName"] != null) ? dictionary["UserName"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (System.Exception ex)
            {
                // As in GetAllOTPUser, exception logging depends only on the tenant check, not on
                // tracing.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string? serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), ((dictionary.ContainsKey("UserName") && dictionary["UserName"] != null) ? dictionary["UserName"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                // The logged exception is rethrown unchanged to the caller.
                throw;
            }
            return result;
        }
    }
}
