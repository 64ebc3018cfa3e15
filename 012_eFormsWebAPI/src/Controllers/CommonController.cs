/*
 * Exposes three authorized read endpoints under api/Common. Each one passes its input to a shared
 * CommonManager and returns the result as JSON: a company list for a tenant code taken from the
 * route, and service-centre or equipment-office lists for a posted string dictionary. Every action
 * wraps the manager call the same way. It decides once whether tracing is on, writes a start entry
 * with the serialized parameters, calls the manager, then writes an end entry. On any exception it
 * writes an exception entry if the tenant's exception switch is on, and rethrows. The methodInput
 * field carries the parameters from the start entry to the exception entry within one call.
 */
namespace eForms.WebAPI.Controllers
{
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.Extensions.Caching.Distributed;
    using eForms.Common;
    using eForms.Logging;
    using eForms.Model.Common;
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    /// <summary>
    /// CommonController WebAPI 
    /// </summary>
    [Route("api/Common")]
    [Produces("application/json")]
    public class CommonController : Controller
    {
        /// <summary>
        /// Define _commonManager
        /// </summary>
        private CommonManager _commonManager;

        /// <summary>
        /// Define _distributedCache
        /// </summary>
        private readonly IDistributedCache _distributedCache;

        /// <summary>
        /// Define methodInput
        /// </summary>
        private string methodInput = string.Empty;

        /// <summary>
        /// Define source
        /// </summary>
        private string source = "API";

        /// <summary>
        /// Initializes a new instance of the <see cref="CommonController"/> class.
        /// </summary>
        /// <param name="commonManager">The commonManager.</param>
        /// <param name="distributedCache">The distributedCache<see cref="IDistributedCache"/></param>
        public CommonController(CommonManager commonManager, IDistributedCache distributedCache)
        {
            // Both dependencies are injected; the manager does the data work for every action, and
            // the cache is passed only to the NLogger constructor below.
            this._commonManager = commonManager;
            this._distributedCache = distributedCache;
            NLogger nLogger = new NLogger(this._distributedCache);
        }

        /// <summary>
        /// The GetCompanyList
        /// </summary>
        /// <param name="tenantCode">The tenantCode<see cref="string"/></param>
        /// <returns>The <see cref="List{Company}"/></returns>
        [Authorize]
        [Route("getCompanyList/{tenantCode}")]
        [HttpGet]
        public List<Company> GetCompanyList([FromRoute] string tenantCode)
        {
            // Holds whatever the manager returns; because every exception is rethrown, a failed
            // call never reaches the return with this initial null.
            List<Company> CompanyData = null;
            try
            {
                // Tracing requires both the tenant-level switch and the user-trace switch, and &&
                // skips the user check when the tenant switch is off. This route carries no user,
                // so an empty user name is passed. Computing the flag once keeps the start and end
                // entries paired.
                bool isLogEnabled = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isLogEnabled)
                {
                    // The serialized parameters are kept in the field so that an exception entry
                    // later in the same call can reuse them instead of serializing again.
                    this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), tenantCode);
                    // Module id is 0 and user is empty because the route gives only the tenant
                    // code; the entry name is declaring type plus method, e.g.
                    // CommonController.GetCompanyList.
                    NLogger.AddLogDetails(0, tenantCode, string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, this.source, this.methodInput);
                }

                CompanyData = this._commonManager.GetCompanyList(tenantCode);

                if (isLogEnabled)
                {
                    // Runs only after the manager returns, so a call that throws leaves a start
                    // entry and an exception entry but no end entry.
                    NLogger.AddLogDetails(0, tenantCode, string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, this.source);
                }
            }
            catch (Exception ex)
            {
                // Exception logging has its own tenant-level switch, separate from the trace flag,
                // so failures can be recorded even when start and end entries are off.
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    // An empty value means the start entry was skipped, so the parameters are
                    // serialized now for the exception entry.
                    if (this.methodInput == string.Empty)
                    {
                        this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), tenantCode);
                    }

                    // The exception object itself is serialized and sent as the last argument,
                    // alongside its message and stack trace.
                    string SerializedInput = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(0, tenantCode, string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, this.source, this.methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), SerializedInput);
                }

                // A bare throw rethrows the original exception with its stack trace intact, so the
                // caller still sees the failure after it is logged.
                throw;
            }

            return CompanyData;
        }

        /// <summary>
        /// The GetServiceCenterList
        /// </summary>
        /// <param name="dictionary">The dictionary<see cref="Dictionary{string, string}"/></param>
        /// <returns>The <see cref="List{ServiceCenter}"/></returns>
        [Authorize]
        [Route("getServiceCenterList")]
        [HttpPost]
        public List<ServiceCenter> GetServiceCenterList([FromBody] Dictionary<string, string> dictionary)
        {
            List<ServiceCenter> ServiceCenterData = null;
            try
            {
                // TenantCode must be present. The indexer throws KeyNotFoundException if it is
                // missing, and the catch block's own lookup throws again, so that exception leaves
                // the action with no log entry. A missing or null currentUser becomes an empty
                // string for the user-trace check.
                bool isLogEnabled = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isLogEnabled)
                {
                    this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);

                    // A present, non-null moduleId is parsed with Convert.ToInt16: "12" gives 12,
                    // and an absent key gives 0. A non-numeric value throws FormatException and
                    // one outside -32768..32767 throws OverflowException; the catch re-reads
                    // moduleId, so it throws again there.
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, this.source, this.methodInput);
                }

                // The whole posted dictionary goes to the manager unchanged; the keys read in this
                // action serve only logging.
                ServiceCenterData = this._commonManager.GetServiceCenterList(dictionary);

                if (isLogEnabled)
                {
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, this.source);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (this.methodInput == string.Empty)
                    {
                        this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }

                    string SerializedInput = NLogger.GetSerializedData(ex);

                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, this.source, this.methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), SerializedInput);
                }

                throw;
            }

            return ServiceCenterData;
        }

        /// <summary>
        /// The getEquipOfficeList
        /// </summary>
        /// <param name="dictionary">The dictionary<see cref="Dictionary{string, string}"/></param>
        /// <returns>The <see cref="List{EquipmentOffice}"/></returns>
        [Authorize]
        [Route("getEquipOfficeList")]
        [HttpPost]
        public List<EquipmentOffice> getEquipOfficeList([FromBody] Dictionary<string, string> dictionary)
        {
            List<EquipmentOffice> equipOfficeDetails = null;
            try
            {
                bool isLogEnabled = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isLogEnabled)
                {
                    this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);

                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, this.source, this.methodInput);
                }

                // Same request keys and logging as GetServiceCenterList; only the manager method
                // and the result type differ.
                equipOfficeDetails = this._commonManager.GetEquipOfficeList(dictionary);

                if (isLogEnabled)
                {
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, this.source);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (this.methodInput == string.Empty)
                    {
                        this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }

                    string SerializedInput = NLogger.GetSerializedData(ex);

                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, this.source, this.methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), SerializedInput);
                }

                throw;
            }

            return equipOfficeDetails;
        }
    }
}
