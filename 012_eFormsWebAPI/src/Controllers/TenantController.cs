/*
 * Serves a JSON GET endpoint that reports whether a tenant code is valid, handing the check to
 * TenantManager and returning its boolean. When that check throws, the failure is logged through
 * NLogger's static helpers with the tenant code and the "API" source, then rethrown.
 */
using eForms.Model.Common;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Options;
using System;
using System.Reflection;
using eForms.Master;
using eForms.Logging;
using eForms.Data.Common;

namespace eForms.WebAPI.Controllers
{
    [Produces("application/json")]
    [Route("api/Tenant")]
    public class TenantController : Controller
    {
        private readonly DefaultConfig _defaultSetting;
        private readonly IDistributedCache _distributedCache;
        /// <summary>
        /// Parameter text for the log, built on the first logged failure and reused by later
        /// failures on the same controller instance.
        /// </summary>
        String methodInput = string.Empty;
        String source = "API";

        public TenantController(IOptions<DefaultSetting> defaultSetting, IDistributedCache distributedCache)
        {
            _defaultSetting = new DefaultConfig(defaultSetting);
            _distributedCache = distributedCache;
            NLogger nLogger = new NLogger(_distributedCache);
        }

        [Route("ValidateTenant/{tenantCode}")]
        [HttpGet("{tenantCode}")]
        public bool ValidateTenant([FromRoute] string tenantCode)
        {
            try
            {
                TenantManager objManager = new TenantManager();
                return objManager.ValidateTenant(tenantCode);
            }
            catch (Exception exception)
            {
                // Logging runs only when this returns true for the tenant code and "api"; either
                // way the exception is rethrown below.
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), tenantCode);
                    }
                    string serializeExceptionData = NLogger.GetSerializedData(exception, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(0, tenantCode, string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, Convert.ToString(exception.Message), Convert.ToString(exception.StackTrace), serializeExceptionData);
                }
                // A bare throw keeps the original stack trace for callers.
                throw;
            }
        }
    }
}
