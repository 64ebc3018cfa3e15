/*
 * Serves authorized POST endpoints under api/ComServCentr. Each passes a posted User or string
 * dictionary to a ComServCentrManager and returns companies, service centres, or one default
 * company/service-centre view model as JSON. Every action follows one sequence: compute a trace
 * flag from tenant and user switches, log a start entry with the serialized parameters, call the
 * manager, and log an end entry. On failure it logs an exception entry if the tenant's exception
 * switch is on, then rethrows. The two by-user actions trace by the UserId key, the others by
 * currentUser. methodInput links each call's start and exception entries.
 */
namespace eForms.WebAPI.Controllers
{
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.Extensions.Caching.Distributed;
    using Microsoft.Extensions.Options;
    using eForms.Data.Common;
    using eForms.Logging;
    using eForms.Master;
    using eForms.Model.Common;
    using eForms.Model.Master;
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    /// <summary>
    /// The CompAndServCentrDetailController
    /// </summary>
    [Route("api/ComServCentr")]
    [Produces("application/json")]
    public class CompAndServCentrDetailController
    {
        /// <summary>
        /// Defines the _objComServCentrManager
        /// </summary>
        private ComServCentrManager _objComServCentrManager;

        /// <summary>
        /// Defines the _distributedCache
        /// </summary>
        private readonly IDistributedCache _distributedCache;

        /// <summary>
        /// Defines the methodInput
        /// </summary>
        private string methodInput = string.Empty;

        /// <summary>
        /// Defines the source
        /// </summary>
        private string source = "API";

        /// <summary>
        /// Initializes a new instance of the <see cref="CompAndServCentrDetailController"/> class.
        /// </summary>
        /// <param name="defaultSetting">The defaultSetting<see cref="IOptions{DefaultSetting}"/></param>
        /// <param name="objCompServCentrManager">The objCompServCentrManager<see cref="ComServCentrManager"/></param>
        /// <param name="distributedCache">The distributedCache<see cref="IDistributedCache"/></param>
        public CompAndServCentrDetailController(IOptions<DefaultSetting> defaultSetting, ComServCentrManager objCompServCentrManager, IDistributedCache distributedCache)
        {
            DefaultConfig settings = new DefaultConfig(defaultSetting);
            // The manager does the data work for every request; this controller only adds logging
            // around each call.
            this._objComServCentrManager = objCompServCentrManager;
            this._distributedCache = distributedCache;
            // The distributed cache reaches logging only through this constructor call; the
            // actions themselves use NLogger's static members.
            NLogger nLogger = new NLogger(this._distributedCache);
        }

        /// <summary>
        /// The GetComSerCentr
        /// </summary>
        /// <param name="user">The user<see cref="User"/></param>
        /// <returns>The <see cref="List{ComServCentr}"/></returns>
        [Authorize]
        [HttpPost]
        [Route("GetComSerCentr")]
        public List<ComServCentr> GetComSerCentr([FromBody] User user)
        {
            // The list comes only from the manager; since failures are rethrown, this starting
            // null is never returned in place of an error.
            List<ComServCentr> objCompServCentrList = null;
            try
            {
                // The body is a User object, not a dictionary. The tenant comes from
                // user.TenantCode, and the user-trace check gets an empty string rather than the
                // posted user name. A null body makes user.TenantCode throw NullReferenceException
                // here and again in the catch block, so that failure escapes with no log entry.
                bool isLogEnabled = NLogger.CheckEnableNLog(user.TenantCode, "api") && NLogger.CheckUserTraceNLog(user.TenantCode, string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isLogEnabled)
                {
                    // The whole User object is serialized as this call's parameter snapshot.
                    this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), user);
                    NLogger.AddLogDetails(0, user.TenantCode, string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, this.source, this.methodInput);
                }

                // Only three User fields reach the manager, in this order: UserId, TenantCode,
                // UserName.
                objCompServCentrList = this._objComServCentrManager.GetComSerCentr(user.UserId, user.TenantCode, user.UserName);

                if (isLogEnabled)
                {
                    // Every entry in this action has module id 0 and an empty user, because
                    // neither is read from the User body.
                    NLogger.AddLogDetails(0, user.TenantCode, string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, this.source);
                }
            }
            catch (Exception ex)
            {
                // Uses the same TenantCode as the trace flag but checks the exception switch, so
                // an error can be logged even when tracing is off.
                if (NLogger.CheckExceptionNLog(user.TenantCode, "api"))
                {
                    // When tracing was off the start entry never filled methodInput, so it is
                    // built here; the exception entry then still records the User that caused the
                    // failure.
                    if (this.methodInput == string.Empty)
                    {
                        this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), user);
                    }

                    string SerializedInput = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(0, user.TenantCode, string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, this.source, this.methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), SerializedInput);
                }

                throw;
            }

            return objCompServCentrList;
        }

        /// <summary>
        /// The GetCompanyByUser
        /// </summary>
        /// <param name="dictionary">The dictionary<see cref="Dictionary{string, string}"/></param>
        /// <returns>The <see cref="List{Company}"/></returns>
        [Authorize]
        [HttpPost]
        [Route("GetCompanyByUser")]
        public List<Company> GetCompanyByUser([FromBody] Dictionary<string, string> dictionary)
        {
            List<Company> CompanyData = null;
            try
            {
                // Traces by the UserId key instead of currentUser; a missing or null UserId
                // becomes an empty string. The same value fills the user column of every entry
                // this action writes.
                bool isLogEnabled = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("UserId") && dictionary["UserId"] != null ? dictionary["UserId"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isLogEnabled)
                {
                    this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);

                    // Example: a body with TenantCode "T1" and moduleId "3" logs module 3, and
                    // without moduleId it logs 0. The parse sits inside the try, so a bad moduleId
                    // fails the request before the manager is called.
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("UserId") && dictionary["UserId"] != null ? dictionary["UserId"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, this.source, this.methodInput);
                }

                // The dictionary goes to the manager as posted; any keys beyond the ones read here
                // are the manager's own requirement.
                CompanyData = this._objComServCentrManager.GetCompanyByUser(dictionary);

                if (isLogEnabled)
                {
                    // Unlike the start entry, the end entry carries no parameter snapshot.
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("UserId") && dictionary["UserId"] != null ? dictionary["UserId"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, this.source);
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

                    // Exception entries pass an empty string in the slot after methodInput, then
                    // the exception message, the stack trace and the serialized exception.
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("UserId") && dictionary["UserId"] != null ? dictionary["UserId"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, this.source, this.methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), SerializedInput);
                }

                // The rethrow leaves the HTTP response to the framework's error handling; this
                // action only adds the log entry.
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
        [HttpPost]
        [Route("GetServiceCenterList")]
        public List<ServiceCenter> GetServiceCenterList([FromBody] Dictionary<string, string> dictionary)
        {
            List<ServiceCenter> ServiceCenterData = null;
            try
            {
                // Same key contract as the Common controller's action of this name: TenantCode is
                // required, while currentUser and moduleId are optional.
                bool isLogEnabled = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isLogEnabled)
                {
                    this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);

                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, this.source, this.methodInput);
                }

                // Served by ComServCentrManager rather than CommonManager, although the request
                // and result types match the api/Common endpoint.
                ServiceCenterData = this._objComServCentrManager.GetServiceCenterList(dictionary);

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
        /// The GetServiceCentersByUser
        /// </summary>
        /// <param name="dictionary">The dictionary<see cref="Dictionary{string, string}"/></param>
        /// <returns>The <see cref="List{ServiceCenter}"/></returns>
        [Authorize]
        [HttpPost]
        [Route("GetServiceCentersByUser")]
        public List<ServiceCenter> GetServiceCentersByUser([FromBody] Dictionary<string, string> dictionary)
        {
            List<ServiceCenter> ServiceCenterData = null;
            try
            {
                // Traced by UserId, like GetCompanyByUser, so a body that has only currentUser is
                // traced with an empty user.
                bool isLogEnabled = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("UserId") && dictionary["UserId"] != null ? dictionary["UserId"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isLogEnabled)
                {
                    this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);

                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("UserId") && dictionary["UserId"] != null ? dictionary["UserId"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, this.source, this.methodInput);
                }

                // Passes the full dictionary; the user the services are filtered by is whatever
                // the manager reads from it.
                ServiceCenterData = this._objComServCentrManager.GetServiceCentersByUser(dictionary);

                if (isLogEnabled)
                {
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("UserId") && dictionary["UserId"] != null ? dictionary["UserId"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, this.source);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (this.methodInput == string.Empty)
                    {
                        // Serializes the dictionary only when the start entry did not already do
                        // so.
                        this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }

                    string SerializedInput = NLogger.GetSerializedData(ex);

                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("UserId") && dictionary["UserId"] != null ? dictionary["UserId"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, this.source, this.methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), SerializedInput);
                }

                throw;
            }

            return ServiceCenterData;
        }

        /// <summary>
        /// The GetDefaultCompSerCenterUser
        /// </summary>
        /// <param name="dictionary">The dictionary<see cref="Dictionary{string, string}"/></param>
        /// <returns>The <see cref="CompSCAppConViewModel"/></returns>
        [Authorize]
        [HttpPost]
        [Route("GetDefaultCompSerCenterUser")]
        public CompSCAppConViewModel GetDefaultCompSerCenterUser([FromBody] Dictionary<string, string> dictionary)
        {
            CompSCAppConViewModel DefaultCompSerCenData = null;
            try
            {
                // Traced by currentUser, not UserId, even though the result is per user; a body
                // that has only UserId is traced with an empty user.
                bool isLogEnabled = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isLogEnabled)
                {
                    this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, this.source, this.methodInput);
                }

                // Returns one view model rather than a list, built entirely by the manager from
                // the posted dictionary.
                DefaultCompSerCenData = this._objComServCentrManager.GetDefaultCompSerCenterUser(dictionary);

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

                    // Written only when the tenant's exception switch is on; otherwise the failure
                    // is rethrown with no entry.
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, this.source, this.methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), SerializedInput);
                }

                throw;
            }

            return DefaultCompSerCenData;
        }
    }
}
