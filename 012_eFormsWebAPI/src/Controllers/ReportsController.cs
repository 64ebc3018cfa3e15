/*
 * Exposes an authorized POST endpoint, api/Reports/GetTransactionUploadStatus, that returns a list
 * of file upload status rows for the request it receives. Each call creates a TransactionManager
 * from the hosting environment and hands it the request unchanged. Logging is per tenant: start
 * and end entries are written only when tenant API logging and user tracing are both enabled.
 * Exceptions are logged under a separate tenant check and then rethrown. The serialized request is
 * kept in a field so the exception path can reuse it instead of serializing it again.
 */
#region Using Directives
using eForms.FormTransaction;
using eForms.Master;
using eForms.Logging;
using eForms.Model.Report;
using eForms.Model.Common;
using eForms.Data.Common;

using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;

using System;
using System.Collections.Generic;
using Microsoft.Extensions.Caching.Distributed;
using System.Reflection;
#endregion //Using Directives

namespace eForms.WebAPI.Controllers
{
    [Produces("application/json")]
    [Route("api/Reports")]
    public class ReportsController : Controller
    {
        #region Private Variables

        /// <summary>
        /// Replaced with a new manager on each call to the endpoint.
        /// </summary>
        private TransactionManager? _objTransactionManager;
        private AppConfigManager? _appConfigManager;
        private readonly IHostingEnvironment _hostingEnvironment;
        private IOptions<DefaultSetting> _config = null;
        private readonly IDistributedCache _distributedCache;
        /// <summary>
        /// Serialized request parameters, set when the start entry is logged; empty until then.
        /// </summary>
        private string methodInput = string.Empty;
        /// <summary>
        /// Source tag written into every log entry from this controller.
        /// </summary>
        private string source = "API";

        #endregion //Private Variables

        #region Constructor

        public ReportsController(IOptions<DefaultSetting> defaultSetting, IHostingEnvironment hostingEnvironment, AppConfigManager configManager, IDistributedCache distributedCache)
        {
            DefaultConfig config = new DefaultConfig(defaultSetting);
            _config = defaultSetting;
            _hostingEnvironment = hostingEnvironment;
            _appConfigManager = configManager;
            _distributedCache = distributedCache;
            NLogger objLog = new NLogger(_distributedCache);
        }
        #endregion //Constructor

        [Authorize]
        [HttpPost]
        [Route("GetTransactionUploadStatus")]
        public List<FileUploadStatusReport> GetTransactionUploadStatus([FromBody] TransactionStatusReportReq transactionDataRequest)
        {
            List<FileUploadStatusReport>? transactionStatus = null;
            try
            {
                // Both checks must pass; because of the short-circuit, the user trace check runs
                // only when API logging is enabled for the tenant.
                bool isLogEnable = NLogger.CheckEnableNLog(transactionDataRequest.TenantCode.ToString(), "api") && NLogger.CheckUserTraceNLog(transactionDataRequest.TenantCode.ToString(), transactionDataRequest.CurrentUser.ToString(), LoggingConstants.CALL_FROM_COMMON);
                if (isLogEnable)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), transactionDataRequest);
                    // A null or empty ModuleId is logged as module 0; otherwise the text is
                    // converted, so "12" is logged as 12.
                    NLogger.AddLogDetails(transactionDataRequest.ModuleId == null || transactionDataRequest.ModuleId == string.Empty ? 0 : Convert.ToInt16(transactionDataRequest.ModuleId), transactionDataRequest.TenantCode.ToString(), transactionDataRequest.CurrentUser.ToString(), (MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name), LoggingConstants.MSG_METHOD_START, source, methodInput, string.Empty, string.Empty, string.Empty, string.Empty);
                }
                _objTransactionManager = new TransactionManager(_hostingEnvironment);
                transactionStatus = _objTransactionManager.GetTransactionUploadStatus(transactionDataRequest);


                // Uses the flag computed before the call, so the end entry appears only when a
                // start entry was written.
                if (isLogEnable)
                {
                    NLogger.AddLogDetails(transactionDataRequest.ModuleId == null || transactionDataRequest.ModuleId == string.Empty ? 0 : Convert.ToInt16(transactionDataRequest.ModuleId), transactionDataRequest.TenantCode.ToString(), transactionDataRequest.CurrentUser.ToString(), (MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name), LoggingConstants.MSG_METHOD_END, source, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }

            }
            catch (Exception ex)
            {
                // This check does not depend on isLogEnable, so exceptions can be logged even when
                // start and end logging is off.
                if (NLogger.CheckExceptionNLog(transactionDataRequest.TenantCode.ToString(), "api"))
                {
                    // Serializes the request here only if the start entry did not already do it.
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), transactionDataRequest);
                    }
                    // The serialized exception is passed as the last argument, next to the plain
                    // message and stack trace.
                    string stackTrace = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(transactionDataRequest.ModuleId == null || transactionDataRequest.ModuleId == string.Empty ? 0 : Convert.ToInt16(transactionDataRequest.ModuleId), transactionDataRequest.TenantCode.ToString(), transactionDataRequest.CurrentUser.ToString(), (MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name), LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), stackTrace);
                }
                // A bare throw keeps the original stack trace, so the client gets the error and
                // not a null list.
                throw;
            }

            return transactionStatus;
        }
    }
}
