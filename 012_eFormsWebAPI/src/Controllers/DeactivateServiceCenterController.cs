/*
 * Exposes two authorized POST endpoints under api/DeactivateServiceCenter, each taking a JSON body
 * bound to a string-keyed dictionary and passing it whole to DeactivateServiceCenterManager. Each
 * action wraps the manager call in the same logging pattern: a start entry and an end entry when
 * tenant logging and user tracing are both on, and an exception entry when exception logging is on
 * for the tenant. The TenantCode key is required on every path. The optional currentUser and
 * moduleId keys fall back to an empty string and 0. The serialized input captured for the start
 * entry is kept so the exception entry can reuse it.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Distributed;
using eForms.Master;
using System.Reflection;
using eForms.Logging;
using Newtonsoft.Json;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Diagnostics;

namespace eForms.WebAPI.Controllers
{
    /// <summary>
    /// Deactivate ServiceCenter controller class
    /// </summary>
    [Produces("application/json")]
    [Route("api/DeactivateServiceCenter")]
    public class DeactivateServiceCenterController : Controller
    {
        /// <summary>
        /// Performs the actual lookup and deactivation; the controller only adds logging around it.
        /// </summary>
        private DeactivateServiceCenterManager _Manager;
        private readonly IDistributedCache _distributedCache;
        /// <summary>
        /// Serialized request parameters; set by the start-log step and read again in the catch
        /// block, so a failing call logs its input without serializing it twice.
        /// </summary>
        private string methodInput = string.Empty;
        /// <summary>
        /// Written into every log entry as its source, separating these entries from entries made
        /// elsewhere.
        /// </summary>
        private string source = "API";
        /// <summary>
        /// Deactivate ServiceCenter controller class constructor
        /// </summary>
        /// <param name="Manager"></param>
        /// <param name="distributedCache"></param>
        public DeactivateServiceCenterController(DeactivateServiceCenterManager Manager, IDistributedCache distributedCache)
        {
            _Manager = Manager;
            _distributedCache = distributedCache;
            NLogger nLogger = new NLogger(_distributedCache);
        }

        /// <summary>
        /// To get the employees mapped to a service center
        /// </summary>
        /// <param name="dictionary">serializedObject</param>
        /// <returns>List</returns>
        [Authorize]
        [HttpPost]
        [Route("GetMappedEmployees")]
        public List<eForms.Model.Master.EmployeeSCDetails> GetMappedEmployees([FromBody] Dictionary<string, object> dictionary)
        {
            List<eForms.Model.Master.EmployeeSCDetails> Result = null;
            try
            {
                // Start logging needs both switches for the tenant: API logging enabled and
                // tracing enabled for this user. A missing TenantCode key makes the indexer throw
                // KeyNotFoundException, so TenantCode is required.
                if (NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), LoggingConstants.CALL_FROM_COMMON))
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    // The entry name is built by reflection as declaring type plus method, giving
                    // "DeactivateServiceCenterController.GetMappedEmployees". A moduleId that is
                    // absent or null is logged as 0; otherwise it must convert to a 16-bit
                    // integer, and 40000 would throw OverflowException.
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + '.' + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, this.source, methodInput, "", "", "", "");
                }

                // The whole request dictionary is passed to the manager, so the manager decides
                // which other keys it reads.
                Result = _Manager.GetMappedEmployeeList(dictionary);

                // Both switches are checked again after the call rather than reused from the start
                // check. The end entry carries no input, because the start entry already holds it.
                if (NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), LoggingConstants.CALL_FROM_COMMON))
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + '.' + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, this.source, "", "", "", "", "");

                return Result;
            }
            catch (Exception ex)
            {
                // Exception logging has its own tenant switch, separate from start and end
                // logging, so failures can be recorded while tracing is off.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    // methodInput is still empty only if the start-log step did not run, so
                    // parameters are serialized here only in that case.
                    if (methodInput == string.Empty)
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);

                    string errorDetails = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + '.' + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION,
                        this.source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), errorDetails);
                }
                // A bare rethrow keeps the original stack trace, so the caller sees the manager's
                // exception after it has been logged.
                throw;
            }
        }

        /// <summary>
        /// To deactivate service center
        /// </summary>
        /// <param name="dictionary">serializedObject</param>
        /// <returns>int</returns>
        [Authorize]
        [HttpPost]
        [Route("DeactivateServiceCenter")]
        public int DeactivateServiceCenter([FromBody] Dictionary<string, object> dictionary)
        {
            int Result = 0;
            try
            {
                if (NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), LoggingConstants.CALL_FROM_COMMON))
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + '.' + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, this.source, methodInput, "", "", "", "");
                }

                // The manager's integer result is returned to the client unchanged; the controller
                // does not interpret it.
                Result = _Manager.DeactivateServiceCenter(dictionary);

                if (NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), LoggingConstants.CALL_FROM_COMMON))
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + '.' + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, this.source, "", "", "", "", "");

                return Result;
            }
            catch (Exception ex)
            {
                // Same exception path as GetMappedEmployees; only the logged method name,
                // "DeactivateServiceCenterController.DeactivateServiceCenter", differs.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);

                    string errorDetails = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + '.' + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION,
                        this.source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), errorDetails);
                }
                throw;
            }
        }
    }
}
