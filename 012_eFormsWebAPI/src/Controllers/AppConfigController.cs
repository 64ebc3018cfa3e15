/*
 * Serves the api/AppConfig endpoints that read and change a tenant's application configuration
 * entries, localized configuration values, company and service-centre settings, configuration
 * groups, module lists and a test mail send. Each action pulls its arguments out of the JSON body
 * (a string or object dictionary, or ApplicationConfiguration objects) and hands them to the
 * injected AppConfigManager, which does all the data work; the action returns whatever the manager
 * returns. Every action wraps that call in the same NLogger pattern: decide whether user tracing
 * is on for the tenant and user, log a start entry with the serialized inputs, call the manager,
 * then log an end entry. On an exception it logs the message, stack trace and serialized
 * exception, then rethrows. The methodInput field carries the serialized inputs from the start
 * entry to the catch block, so the exception entry can reuse them instead of serializing again.
 */
using eForms.Data;
using eForms.Data.Common;
using eForms.Logging;
using eForms.Model.Common;
using eForms.Model.Master;
using eForms.Model.Report;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace eForms.WebAPI.Controllers
{
    /// <summary>
    /// Every action's Route is appended to this prefix, so the GetAppConfig action answers at
    /// api/AppConfig/GetAppConfig. Results are written as JSON.
    /// </summary>
    [Produces("application/json")]
    [Route("api/AppConfig")]
    public class AppConfigController : Controller
    {
        #region --Declarations and Constructor--
        /// <summary>
        /// All reads and writes go through this manager. The controller itself only unpacks request
        /// values, logs, and passes results back.
        /// </summary>
        private eForms.Master.AppConfigManager _objAppConfigManager;
        /// <summary>
        /// The cache is used only in the constructor, where it is handed to a new NLogger.
        /// </summary>
        private readonly IDistributedCache _distributedCache;
        /// <summary>
        /// Holds the serialized request that the start-of-method log entry writes. Each catch block
        /// checks it for an empty string and serializes the inputs only if tracing did not already
        /// do so. As a result, the exception entry carries the inputs whether or not tracing was
        /// on.
        /// </summary>
        private string methodInput = string.Empty;
        /// <summary>
        /// Passed as the source argument to every AddLogDetails call in this controller, so log
        /// entries from these actions share the same origin tag.
        /// </summary>
        private string source = "API";
        /// <summary>
        /// The framework supplies the default settings, the manager and the distributed cache
        /// through dependency injection.
        /// </summary>
        public AppConfigController(IOptions<DefaultSetting> defaultSetting, eForms.Master.AppConfigManager objAppConfigManager, IDistributedCache distributedCache)
        {
            // Only the manager and the cache are kept in fields. DefaultConfig and NLogger are
            // built here from the injected options and cache and held only in locals.
            DefaultConfig objDefaultConfig = new DefaultConfig(defaultSetting);
            _objAppConfigManager = objAppConfigManager;
            _distributedCache = distributedCache;
            var logger = new NLogger(_distributedCache);
        }
        #endregion
        #region --Methods--

        /// <summary>
        /// Returns the tenant's configuration entries as a flat list. It takes the same body keys
        /// as GetAllAppConfig, which returns the wrapper object instead. TenantCode is required.
        /// currentUser and moduleId are optional and fall back to an empty string and 0.
        /// </summary>
        [HttpPost]
        [Route("GetAppConfig")]
        public List<ApplicationConfiguration> GetAppConfig([FromBody] Dictionary<string, string> dictionary)
        {


            try
            {

                // The && short-circuits, so CheckUserTraceNLog runs only when API logging is
                // enabled for the tenant. If the body has no TenantCode key, the indexer throws
                // KeyNotFoundException here, before any logging happens.
                bool isEnableUserTrace = NLogger.CheckEnableNLog(dictionary["TenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isEnableUserTrace)
                {
                    // GetMethodParameters receives the current method's metadata and the request
                    // dictionary, and its result is kept in methodInput for reuse by the catch
                    // block.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    // moduleId is parsed with Convert.ToInt16, so "12" becomes 12. A non-numeric
                    // value throws FormatException, and a value outside -32768 to 32767 throws
                    // OverflowException, which aborts the call. The logged method name is built as
                    // "AppConfigController.GetAppConfig".
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                            LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                // This empty instance is overwritten by the manager's result two lines down. Only
                // the list created on the next line reaches the caller.
                ActivityAppConfList objAppConfigList = new ActivityAppConfList();
                List<ApplicationConfiguration> lstAppConfiguration = new List<ApplicationConfiguration>();
                // The same tenant, user and module values used for logging are passed to the
                // manager, with the same fallbacks for missing keys.
                objAppConfigList = _objAppConfigManager.GetAllAppConfig(dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0);
                // Copies each entry into a new list in the order the manager returned them.
                // ApplicationConfigurations must not be null, or the foreach throws
                // NullReferenceException, which lands in the catch block.
                foreach (ApplicationConfiguration app in objAppConfigList.ApplicationConfigurations)
                {
                    lstAppConfiguration.Add(app);
                }

                //NLOG CODE
                if (isEnableUserTrace)
                {
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                LoggingConstants.MSG_METHOD_END, source);
                }
                // The end entry is written only when the manager call and the copy succeed. A
                // failure produces only the exception entry.
                return lstAppConfiguration;
            }
            catch (Exception ex)
            {
                // Exception logging has its own per-tenant switch, independent of user tracing.
                // The exception entry can therefore be written even when no start entry was.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }
                    // The serialized exception is stored alongside the plain message and stack
                    // trace, which are passed separately below.
                    string serializedEx = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                       LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, exceptionMessage: Convert.ToString(ex.Message), exceptionStackTrace: Convert.ToString(ex.StackTrace), exceptionObj: serializedEx);
                }
                // A bare throw rethrows the original exception with its stack trace intact, so the
                // framework's error handling still sees the failure after it has been logged.
                throw;
            }
        }

        /// <summary>
        /// Returns the manager's ActivityAppConfList unchanged, wrapper included. GetAppConfig
        /// unwraps the same call into a plain list.
        /// </summary>
        [HttpPost]
        [Route("GetAllAppConfig")]
        public ActivityAppConfList GetAllAppConfig([FromBody] Dictionary<string, string> dictionary)
        {
            // Starts as null. It is assigned only inside the try, and every failure path rethrows,
            // so a returned value always comes from the manager.
            ActivityAppConfList objAppConfigs = null;
            try
            {
                bool isEnableUserTrace = NLogger.CheckEnableNLog(dictionary["TenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isEnableUserTrace)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);

                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                            LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                // Both the tenant code and moduleId must be parseable as described for
                // GetAppConfig. The user falls back to an empty string when missing or null.
                objAppConfigs = _objAppConfigManager.GetAllAppConfig(dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0);

                if (isEnableUserTrace)
                {
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                LoggingConstants.MSG_METHOD_END, source);
                }

            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string serializedEx = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                       LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, exceptionMessage: Convert.ToString(ex.Message), exceptionStackTrace: Convert.ToString(ex.StackTrace), exceptionObj: serializedEx);
                }
                throw;
            }
            // Returned after the try block; this line is reached only if no exception was thrown.
            return objAppConfigs;
        }
        /// <summary>
        /// Passes the whole request dictionary to the manager, which reads its own keys. Only
        /// TenantCode, currentUser and moduleId are read here, for logging.
        /// </summary>
        [HttpPost]
        [Route("GetConfigLocalizeValues")]
        public CompSCAppConViewModel GetConfigLocalizeValues([FromBody] Dictionary<string, string> dictionary)
        {
            CompSCAppConViewModel compSCAppConViewModel = null;
            try
            {
                bool isEnableUserTrace = NLogger.CheckEnableNLog(dictionary["TenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isEnableUserTrace)

                {

                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                            LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                // The manager receives the same dictionary instance that was serialized for the
                // start log entry.
                compSCAppConViewModel = _objAppConfigManager.GetConfigLocalizeValues(dictionary);

                //NLOG CODE
                if (isEnableUserTrace)
                {
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                LoggingConstants.MSG_METHOD_END, source);
                }

            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string serializedEx = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                       LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, exceptionMessage: Convert.ToString(ex.Message), exceptionStackTrace: Convert.ToString(ex.StackTrace), exceptionObj: serializedEx);
                }
                throw;
            }
            return compSCAppConViewModel;
        }
        /// <summary>
        /// Requires an authenticated caller. The logging values come from the posted entity rather
        /// than a dictionary, and module id 0 is always logged.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("Add")]
        public ApplicationConfiguration Add([FromBody] ApplicationConfiguration appConfig)
        {
            ApplicationConfiguration savedAppConfig = null;
            try
            {
                // appConfig must not be null: TenantCode is read before anything else, in the try
                // and again in the catch. CreatedBy identifies the user for the trace check, with
                // an empty-string fallback.
                bool isEnableUserTrace = NLogger.CheckEnableNLog(appConfig.TenantCode, "api") && NLogger.CheckUserTraceNLog(appConfig.TenantCode, appConfig.CreatedBy != null ? appConfig.CreatedBy : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isEnableUserTrace)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), appConfig);
                    NLogger.AddLogDetails(0, appConfig.TenantCode, appConfig.CreatedBy != null ? appConfig.CreatedBy : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                            LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                // The tenant code is passed both inside the entity and as a separate argument. The
                // saved entity returned by the manager is what the caller receives.
                savedAppConfig = _objAppConfigManager.Add(appConfig, appConfig.TenantCode);

                //NLOG CODE
                if (isEnableUserTrace)
                {
                    NLogger.AddLogDetails(0, appConfig.TenantCode, appConfig.CreatedBy != null ? appConfig.CreatedBy : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                LoggingConstants.MSG_METHOD_END, source);
                }

            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(appConfig.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), appConfig);
                    }
                    string serializedEx = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(0, appConfig.TenantCode, appConfig.CreatedBy != null ? appConfig.CreatedBy : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                       LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, exceptionMessage: Convert.ToString(ex.Message), exceptionStackTrace: Convert.ToString(ex.StackTrace), exceptionObj: serializedEx);
                }
                throw;
            }
            return savedAppConfig;
        }

        /// <summary>
        /// Accepts a batch of entries. Only the first element supplies the tenant code and the
        /// modifying user for logging and for the manager's tenant argument.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("Edit")]
        public IList<ApplicationConfiguration> Edit([FromBody] IList<ApplicationConfiguration> appConfig)
        {
            IList<ApplicationConfiguration> savedAppConfig = null;

            try
            {
                // An empty list makes appConfig[0] throw ArgumentOutOfRangeException at this
                // point, before the manager is called.
                bool isEnableUserTrace = NLogger.CheckEnableNLog(appConfig[0].TenantCode, "api") && NLogger.CheckUserTraceNLog(appConfig[0].TenantCode, appConfig[0].ModifiedBy != null ? appConfig[0].ModifiedBy : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isEnableUserTrace)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), appConfig);
                    NLogger.AddLogDetails(0, appConfig[0].TenantCode, appConfig[0].ModifiedBy != null ? appConfig[0].ModifiedBy : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                            LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                // The whole list is saved under the first element's tenant code, so all entries in
                // one call are expected to belong to that tenant.
                savedAppConfig = _objAppConfigManager.Edit(appConfig, appConfig[0].TenantCode);

                //NLOG CODE
                if (isEnableUserTrace)
                {
                    NLogger.AddLogDetails(0, appConfig[0].TenantCode, appConfig[0].ModifiedBy != null ? appConfig[0].ModifiedBy : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                LoggingConstants.MSG_METHOD_END, source);
                }


            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(appConfig[0].TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), appConfig);
                    }
                    string serializedEx = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(0, appConfig[0].TenantCode, appConfig[0].ModifiedBy != null ? appConfig[0].ModifiedBy : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                       LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, exceptionMessage: Convert.ToString(ex.Message), exceptionStackTrace: Convert.ToString(ex.StackTrace), exceptionObj: serializedEx);
                }
                throw;
            }
            return savedAppConfig;
        }

        /// <summary>
        /// Deletes one configuration entry. The body must contain AppConfigId, TenantCode and
        /// currentUser, and the action returns no content.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("Delete")]
        public void Delete([FromBody] Dictionary<string, string> dictionary)
        {
            try
            {
                bool isEnableUserTrace = NLogger.CheckEnableNLog(dictionary["TenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isEnableUserTrace)

                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                            LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                // AppConfigId goes through Convert.ToInt32, so "42" becomes 42 and a non-numeric
                // value throws FormatException. Unlike the logging calls, currentUser is read with
                // a plain indexer here, so it must be present in the body.
                _objAppConfigManager.Delete(Convert.ToInt32(dictionary["AppConfigId"]), dictionary["TenantCode"], dictionary["currentUser"]);

                //NLOG CODE
                if (isEnableUserTrace)
                {
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                LoggingConstants.MSG_METHOD_END, source);
                }

            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string serializedEx = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                       LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, exceptionMessage: Convert.ToString(ex.Message), exceptionStackTrace: Convert.ToString(ex.StackTrace), exceptionObj: serializedEx);
                }
                throw;
            }

        }
        /// <summary>
        /// Looks up a single entry by its key. This action reads the lowercase keys "tenantCode"
        /// and "appConfigKey", where most other actions read "TenantCode". It carries no HTTP
        /// method attribute of its own.
        /// </summary>
        [Route("GetAppConfigByKey")]
        public ApplicationConfiguration GetAppConfigByKey([FromBody] Dictionary<string, string> dictionary)
        {
            ApplicationConfiguration savedAppConfig = null;
            try
            {

                // Tracing is decided from "tenantCode", so a body that only has "TenantCode" fails
                // the lookup with KeyNotFoundException.
                bool isEnableUserTrace = NLogger.CheckEnableNLog(dictionary["tenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["tenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isEnableUserTrace)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["tenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                            LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                // Both the key and the tenant code go through Convert.ToString before reaching the
                // manager. User and module fall back to an empty string and 0 as elsewhere.
                savedAppConfig = _objAppConfigManager.GetAppConfigByKey(Convert.ToString(dictionary["appConfigKey"]), Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0);

                //NLOG CODE
                if (isEnableUserTrace)
                {
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["tenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                LoggingConstants.MSG_METHOD_END, source);
                }

            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["tenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {

                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string serializedEx = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["tenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                       LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, exceptionMessage: Convert.ToString(ex.Message), exceptionStackTrace: Convert.ToString(ex.StackTrace), exceptionObj: serializedEx);
                }
                throw;
            }
            return savedAppConfig;
        }
        /// <summary>
        /// Sends a test mail with the SMTP or app credentials in the body and returns the manager's
        /// success flag. This action reads "CurrentUser" with a capital C, unlike the actions
        /// above.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("TestMail")]
        public bool TestMail([FromBody] Dictionary<string, string> dictionary)
        {
            bool mailStatus = false;
            try
            {
                bool isEnableUserTrace = NLogger.CheckEnableNLog(dictionary["TenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"], dictionary.ContainsKey("CurrentUser") && dictionary["CurrentUser"] != null ? dictionary["CurrentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isEnableUserTrace)

                {
                    // The logged input is built from a masked copy, so the start entry never holds
                    // the Password or ClientSecretKey values. The original dictionary keeps the
                    // real values for the manager call.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), MaskMailSecrets(dictionary));
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"], dictionary.ContainsKey("CurrentUser") && dictionary["CurrentUser"] != null ? dictionary["CurrentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                            LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                // Every key in this call except CurrentUser must be present and non-null. A
                // missing key throws KeyNotFoundException, and a null value makes ToString throw
                // NullReferenceException. Those keys are isSSL, From, UserName, Password, EmailId,
                // Host, Port, ISSMTPAuth, tenantId, ClientId and ClientSecretKey. All values are
                // passed as strings, and any parsing is left to the manager.
                mailStatus = _objAppConfigManager.TestMail(dictionary["TenantCode"].ToString(), dictionary["isSSL"].ToString(), dictionary["From"].ToString(), dictionary["UserName"].ToString(), dictionary["Password"].ToString(), dictionary["EmailId"].ToString(), dictionary["Host"].ToString(), dictionary["Port"].ToString(), dictionary.ContainsKey("CurrentUser") && dictionary["CurrentUser"] != null ? dictionary["CurrentUser"].ToString() : string.Empty, dictionary["ISSMTPAuth"].ToString(), dictionary["tenantId"].ToString(),dictionary["ClientId"].ToString(), dictionary["ClientSecretKey"].ToString());

                //NLOG CODE
                if (isEnableUserTrace)
                {
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"], dictionary.ContainsKey("CurrentUser") && dictionary["CurrentUser"] != null ? dictionary["CurrentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                LoggingConstants.MSG_METHOD_END, source);
                }

            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        // The catch block also serializes the masked copy, so exception entries
                        // hide the same two secrets as the start entry.
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), MaskMailSecrets(dictionary));
                    }
                    string serializedEx = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"], dictionary.ContainsKey("CurrentUser") && dictionary["CurrentUser"] != null ? dictionary["CurrentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                       LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, exceptionMessage: Convert.ToString(ex.Message), exceptionStackTrace: Convert.ToString(ex.StackTrace), exceptionObj: serializedEx);
                }

                throw;
            }
            // False is the initial value, but it is returned only after the manager has assigned
            // its own result. Every failure rethrows instead.
            return mailStatus;

        }

        /// <summary>
        /// Takes an object-valued dictionary, so values can be numbers, booleans or nested JSON
        /// rather than only strings. String values are obtained with ToString. The manager returns
        /// the updated company and service-centre record.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("UpdateAppSettings")]
        public Data.Local.Models.MstCompanyAndServiceCenterDetail UpdateAppSettings([FromBody] Dictionary<string, object> dictionary)
        {
            Data.Local.Models.MstCompanyAndServiceCenterDetail savedAppConfig = null;
            try
            {
                // This action identifies the user by "CreatedBy" rather than currentUser.
                // TenantCode must be present and non-null, because ToString is called on it
                // directly.
                bool isEnableUserTrace = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("CreatedBy") && dictionary["CreatedBy"] != null ? (dictionary["CreatedBy"]).ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isEnableUserTrace)

                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("CreatedBy") && dictionary["CreatedBy"] != null ? (dictionary["CreatedBy"]).ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                            LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                // The whole object dictionary is passed through, so the manager decides which
                // settings keys it reads and how it converts their values.
                savedAppConfig = _objAppConfigManager.UpdateAppSettings(dictionary);

                //NLOG CODE
                if (isEnableUserTrace)
                {
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("CreatedBy") && dictionary["CreatedBy"] != null ? (dictionary["CreatedBy"]).ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                LoggingConstants.MSG_METHOD_END, source);
                }

            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string serializedEx = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("CreatedBy") && dictionary["CreatedBy"] != null ? (dictionary["CreatedBy"]).ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                       LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, exceptionMessage: Convert.ToString(ex.Message), exceptionStackTrace: Convert.ToString(ex.StackTrace), exceptionObj: serializedEx);
                }
                throw;
            }
            return savedAppConfig;
        }
        #region API for Configuration Groups
        /// <summary>
        /// Renames or deletes a configuration group. The body needs GroupName, IsDelete, NewName,
        /// ModifiedBy and TenantCode, and the action returns the manager's success flag.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("UpdateConfigGroup")]
        public bool UpdateConfigGroup([FromBody] Dictionary<string, string> reqDictionary)
        {
            bool result;


            try
            {
                // ModifiedBy is used without a null fallback and must be present. This group of
                // actions passes CALL_FROM_AD, not CALL_FROM_COMMON, to the user-trace check.
                bool isEnableUserTrace = NLogger.CheckEnableNLog(reqDictionary["TenantCode"], "api") && NLogger.CheckUserTraceNLog(reqDictionary["TenantCode"], reqDictionary["ModifiedBy"], LoggingConstants.CALL_FROM_AD);
                if (isEnableUserTrace)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), reqDictionary);
                    NLogger.AddLogDetails(0, reqDictionary["TenantCode"], reqDictionary["ModifiedBy"], MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name
                        , LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                // IsDelete goes through Convert.ToBoolean, which accepts "true" or "False" in any
                // letter case but throws FormatException for "1" or "yes". The manager receives
                // both the delete flag and NewName and chooses between the two operations.
                result = _objAppConfigManager.UpdateConfigGroup(reqDictionary["GroupName"].ToString(), Convert.ToBoolean(reqDictionary["IsDelete"]), reqDictionary["NewName"].ToString(), reqDictionary["ModifiedBy"].ToString(), reqDictionary["TenantCode"].ToString());


                //NLOG CODE
                if (isEnableUserTrace)
                {
                    NLogger.AddLogDetails(0, reqDictionary["TenantCode"], reqDictionary["ModifiedBy"], MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name
                , LoggingConstants.MSG_METHOD_END, source);
                }

            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(reqDictionary["TenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), reqDictionary);
                    }
                    // This overload of GetSerializedData also receives the modifying user
                    // alongside the exception.
                    string serializedEx = NLogger.GetSerializedData(ex, reqDictionary["ModifiedBy"]);
                    NLogger.AddLogDetails(0, reqDictionary["TenantCode"], reqDictionary["ModifiedBy"], MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name
                        , LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, exceptionMessage: Convert.ToString(ex.Message), exceptionStackTrace: Convert.ToString(ex.StackTrace), exceptionObj: serializedEx);
                }
                throw;
            }
            // result has no initial value. The compiler accepts returning it because every path
            // that reaches here has assigned it inside the try.
            return result;
        }

        /// <summary>
        /// Returns the tenant's modules as SelectListItem entries, the item type used to fill
        /// dropdown lists. TenantCode and CurrentUser must both be in the body.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetModules")]
        public List<SelectListItem> GetModules([FromBody] Dictionary<string, string> reqDictionary)
        {
            List<SelectListItem> result = null;
            try
            {
                bool isEnableUserTrace = NLogger.CheckEnableNLog(reqDictionary["TenantCode"], "api") && NLogger.CheckUserTraceNLog(reqDictionary["TenantCode"], reqDictionary["CurrentUser"], LoggingConstants.CALL_FROM_AD);
                if (isEnableUserTrace)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), reqDictionary);
                    NLogger.AddLogDetails(0, reqDictionary["TenantCode"], reqDictionary["CurrentUser"], MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name
                        , LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                // CurrentUser is passed straight to the manager, and the same value identifies the
                // user in all three log entries.
                result = _objAppConfigManager.GetAllModules(reqDictionary["TenantCode"].ToString(), reqDictionary["CurrentUser"]);


                //NLOG CODE
                if (isEnableUserTrace)
                {
                    NLogger.AddLogDetails(0, reqDictionary["TenantCode"], reqDictionary["CurrentUser"], MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                LoggingConstants.MSG_METHOD_END, source);
                }

            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(reqDictionary["TenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), reqDictionary);
                    }
                    string serializedEx = NLogger.GetSerializedData(ex, reqDictionary["CurrentUser"]);
                    NLogger.AddLogDetails(0, reqDictionary["TenantCode"], reqDictionary["CurrentUser"], MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                       LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, exceptionMessage: Convert.ToString(ex.Message), exceptionStackTrace: Convert.ToString(ex.StackTrace), exceptionObj: serializedEx);
                }
                throw;
            }
            return result;
        }
        #endregion Configuration Groups

        //API for settings option show
        [Authorize]
        [HttpPost]
        [Route("AddSettings")]
        public void AddSettings([FromBody] List<ApplicationConfiguration> appConfigs)
        {
            var isEnableUserTrace = false;
            var userId = string.Empty;
            try
            {
                // The tenant and user for logging come from the first entry, so tracing is checked
                // only when the list has at least one item. With an empty list, isEnableUserTrace
                // stays false and no start or end entry is written.
                if (appConfigs.Count() > 0)
                {
                    isEnableUserTrace = NLogger.CheckEnableNLog(appConfigs[0].TenantCode, "api") && NLogger.CheckUserTraceNLog(appConfigs[0].TenantCode, appConfigs[0].CreatedBy, LoggingConstants.CALL_FROM_AD);
                    if (isEnableUserTrace)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), appConfigs);
                        NLogger.AddLogDetails(0, appConfigs[0].TenantCode, appConfigs[0].CreatedBy, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name
                            , LoggingConstants.MSG_METHOD_START, source, methodInput);
                    }
                }

                // The manager is called even when the list is empty. It receives the full list and
                // takes the tenant from the entries themselves.
                _objAppConfigManager.AddSettings(appConfigs);

                //NLOG CODE
                if (isEnableUserTrace)
                {
                    // Reading appConfigs[0] here is reached only when tracing was enabled, which
                    // required a non-empty list at the start.
                    NLogger.AddLogDetails(0, appConfigs[0].TenantCode, appConfigs[0].CreatedBy, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name
                , LoggingConstants.MSG_METHOD_END, source);
                }

            }
            catch (Exception ex)
            {
                // Falls back to empty strings for the tenant and user when the list is empty, so
                // the exception-logging check still gets a value.
                string tenantCode = string.Empty;
                if (appConfigs.Count() > 0)
                {
                    tenantCode = appConfigs[0].TenantCode;
                    userId = appConfigs[0].CreatedBy;
                }

                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), appConfigs);
                    }
                    string serializedEx = NLogger.GetSerializedData(ex, userId);
                    // The entry reads the tenant from the first item again but uses userId, which
                    // was filled from CreatedBy just above when the list had items.
                    NLogger.AddLogDetails(0, appConfigs[0].TenantCode, userId, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                       LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, exceptionMessage: Convert.ToString(ex.Message), exceptionStackTrace: Convert.ToString(ex.StackTrace), exceptionObj: serializedEx);
                }
                throw;
            }
        }

        // Get AppConfig for login screen
        [HttpPost]
        [Route("GetAppConfigOnLogin")]
        public List<ApplicationConfiguration> GetAppConfigOnLogin([FromBody] Dictionary<string, string> reqDictionary)
        {
            // Returns the configuration entries the login screen needs. It carries no [Authorize]
            // attribute, and the only key it reads is TenantCode.
            var isEnableUserTrace = false;
            List<ApplicationConfiguration> lstApplicationConfigurations;
            try
            {
                // No user is known before login, so an empty user id is passed to the trace check
                // and to every log entry.
                isEnableUserTrace = NLogger.CheckEnableNLog(reqDictionary["TenantCode"], "api") && NLogger.CheckUserTraceNLog(reqDictionary["TenantCode"], "", LoggingConstants.CALL_FROM_AD);
                if (isEnableUserTrace)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), reqDictionary);
                    NLogger.AddLogDetails(0, reqDictionary["TenantCode"], "", MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name
                        , LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                // Only the tenant code reaches the manager, which picks the entries to return.
                lstApplicationConfigurations = _objAppConfigManager.GetAppConfigOnLogin(reqDictionary["TenantCode"]);

                if (isEnableUserTrace)
                {
                    NLogger.AddLogDetails(0, reqDictionary["TenantCode"], "", MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
               LoggingConstants.MSG_METHOD_END, source);
                }

            }
            catch (Exception ex)
            {
                // Unlike the other actions, this catch block logs the exception without first
                // calling CheckExceptionNLog. The entry is written whatever the tenant's
                // exception-logging setting.
                if (methodInput == string.Empty)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), reqDictionary);
                }
                string serializedEx = NLogger.GetSerializedData(ex);
                NLogger.AddLogDetails(0, reqDictionary["TenantCode"], "", MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, exceptionMessage: Convert.ToString(ex.Message), exceptionStackTrace: Convert.ToString(ex.StackTrace), exceptionObj: serializedEx);
                throw;
            }
            return lstApplicationConfigurations;
        }

        /// <summary>
        /// Returns a copy of the request with Password and ClientSecretKey replaced by "****", for
        /// logging only. For example, a body of Password "x" and Host "h" becomes Password "****"
        /// and Host "h". All other keys are copied unchanged.
        /// </summary>
        private static Dictionary<string, string> MaskMailSecrets(Dictionary<string, string> dictionary)
        {
            // A null dictionary yields null rather than an exception, and that null is what
            // GetMethodParameters then receives.
            if (dictionary == null)
            {
                return null;
            }
            // The Dictionary copy constructor gives a new, independent dictionary. Masking it
            // leaves the caller's dictionary, which TestMail still needs for the real credentials,
            // untouched.
            var logDictionary = new Dictionary<string, string>(dictionary);
            // Each secret is overwritten only if its key exists, so masking never adds keys that
            // the request did not have.
            if (logDictionary.ContainsKey("Password")) logDictionary["Password"] = "****";
            if (logDictionary.ContainsKey("ClientSecretKey")) logDictionary["ClientSecretKey"] = "****";
            return logDictionary;
        }

        #endregion
    }
}
