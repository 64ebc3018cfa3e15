/*
 * Exposes POST endpoints under api/ErrorHandling that store an error record, page through stored
 * error logs and look up a custom error, each delegating to ErrorLogManager. The actions share a
 * trace-and-rethrow sequence. A per-tenant and per-user check decides whether start and end
 * entries with serialized inputs are logged, and a separate tenant check decides whether a failure
 * is logged before being rethrown. AddError uses the injected manager, while GetErrorLogs and
 * GetCustomError construct a new ErrorLogManager on each call.
 */
using eForms.ErrorHandling;
using eForms.Logging;
using eForms.Model.Common;
using eForms.Model.Master;
using eService.Model.Master;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Options;
using System;
using System.Reflection;

namespace eForms.WebAPI.Controllers
{
    /// <summary>
    /// Requests reach actions at api/ErrorHandling plus the action route, for example
    /// api/ErrorHandling/getErrorLogs.
    /// </summary>
    [Route("api/ErrorHandling")]
    [Produces("application/json")]
    public class ErrorHandlingController : Controller
    {
        ErrorLogManager _objErrorLogManager;
        private readonly IDistributedCache _distributedCache;
        /// <summary>
        /// Serialized action inputs from the start entry; a catch block reuses them when already
        /// filled and serializes the parameters itself otherwise.
        /// </summary>
        private string methodInput = string.Empty;
        /// <summary>
        /// Source tag stamped on every log entry written by this controller.
        /// </summary>
        private string source = "API";

        /// <summary>
        /// DefaultConfig and NLogger are built from the injected settings and cache without being
        /// stored; the actions log through NLogger's static methods.
        /// </summary>
        public ErrorHandlingController(IOptions<DefaultSetting> defaultSetting, ErrorLogManager objErrorLogManager, IDistributedCache distributedCache)
        {
            eForms.Data.Common.DefaultConfig defaultConfig = new eForms.Data.Common.DefaultConfig(defaultSetting);
            _objErrorLogManager = objErrorLogManager;
            _distributedCache = distributedCache;
            NLogger nLogger = new NLogger(_distributedCache);
        }


        #region AddError
        /// <summary>
        /// Add new error Log
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("addError")]
        public CustomError AddError([FromBody] ExceptionHandling exc)
        {
            CustomError customerror = null;
            try
            {
                // The posted record's TenantCode and CreatedBy act as tenant and user for the
                // trace checks, and a null CreatedBy is logged as an empty string.
                bool isTraceEnabled = NLogger.CheckEnableNLog(exc.TenantCode, "api") && NLogger.CheckUserTraceNLog(exc.TenantCode, exc.CreatedBy != null ? exc.CreatedBy : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), exc);
                    // Module id comes from the posted record here, while the other two actions log
                    // 0.
                    NLogger.AddLogDetails(exc != null ? exc.ModuleId : 0, exc.TenantCode, exc.CreatedBy != null ? exc.CreatedBy : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                // Add receives the whole record, and its CustomError result is returned unchanged.
                customerror = _objErrorLogManager.Add(exc);
                if (isTraceEnabled)
                {
                    NLogger.AddLogDetails(exc != null ? exc.ModuleId : 0, exc.TenantCode, exc.CreatedBy != null ? exc.CreatedBy : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(exc.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), exc);
                    }
                    // CreatedBy is passed into the serialized exception data as extra context.
                    string serializedData = NLogger.GetSerializedData(ex, exc.CreatedBy, "", "", "");
                    NLogger.AddLogDetails(exc != null ? exc.ModuleId : 0, exc.TenantCode, exc.CreatedBy != null ? exc.CreatedBy : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                // throw; rethrows with the original stack trace, so the caller still sees the
                // failure.
                throw;
            }
            return customerror;
        }
        #endregion

        #region getErrorLogs
        /// <summary>
        /// Get list Error by various parameters
        /// </summary>
        /// <param name="req">Model for hold Request</param>
        /// <returns>Model hold response for both Error Log</returns>
        [Authorize]
        [HttpPost]
        [Route("getErrorLogs")]
        public DataTableResponse GetErrorLogs([FromBody] ErrorHandlingRequest req)
        {
            try
            {
                // CurrentUser is passed to the trace check and the log entries as is, without the
                // empty-string fallback AddError applies.
                bool isTraceEnabled = NLogger.CheckEnableNLog(req.TenantCode, "api") && NLogger.CheckUserTraceNLog(req.TenantCode, req.CurrentUser, LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), req);
                    NLogger.AddLogDetails(0, req.TenantCode, req.CurrentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                // A new ErrorLogManager is created here instead of using the injected
                // _objErrorLogManager.
                ErrorLogManager _errorLogManager = new ErrorLogManager();
                // Page index, page size, sorting and search text come straight from the request
                // and are scoped by TenantCode; the manager builds the DataTableResponse.
                var ErrorLogResponse = _errorLogManager.GetErrorLog(req.PageIndex, req.PageSize, req.Sorting, req.SortOrder, req.SearchText, req.TenantCode);
                if (isTraceEnabled)
                {
                    NLogger.AddLogDetails(0, req.TenantCode, req.CurrentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
                // Returning inside try means the end entry is written before the response is
                // produced.
                return ErrorLogResponse;
            }
            catch (Exception ex)
            {
                // Exception logging is switched per tenant, independent of whether tracing was on.
                if (NLogger.CheckExceptionNLog(req.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), req);
                    }
                    string serializedData = NLogger.GetSerializedData(ex, req.CurrentUser, "", "", "");
                    NLogger.AddLogDetails(0, req.TenantCode, req.CurrentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
        }
        #endregion
        #region  GetCustomError
        /// <summary>
        /// Get list Custom Errors 
        /// </summary>
        /// <param name="exc"> Method parameter to get custom error</param>
        /// <returns>Model Hold response of list Custom Error</returns>
        [HttpPost]
        [Route("GetCustomError")]
        public CustomError GetCustomError([FromBody] ExceptionHandling exc)
        {
            try
            {
                // Uses the record's CurrentUser for tracing, not CreatedBy as AddError does.
                bool isTraceEnabled = NLogger.CheckEnableNLog(exc.TenantCode, "api") && NLogger.CheckUserTraceNLog(exc.TenantCode, exc.CurrentUser, LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), exc);
                    NLogger.AddLogDetails(0, exc.TenantCode, exc.CurrentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                ErrorLogManager _errorLogManager = new ErrorLogManager();
                // The whole ExceptionHandling record is handed to GetCustomError, and its
                // CustomError is returned.
                var ErrorLogResponse = _errorLogManager.GetCustomError(exc);
                if (isTraceEnabled)
                {
                    NLogger.AddLogDetails(0, exc.TenantCode, exc.CurrentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
                return ErrorLogResponse;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(exc.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), exc);
                    }
                    // CurrentUser is added to the serialized exception as extra context before the
                    // entry is written and the exception rethrown.
                    string serializedData = NLogger.GetSerializedData(ex, exc.CurrentUser, "", "", "");
                    NLogger.AddLogDetails(0, exc.TenantCode, exc.CurrentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
        }
        #endregion
    }
}
