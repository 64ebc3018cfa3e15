/*
 * Exposes localization endpoints as HTTP POST actions under api/Localization. Each action takes a
 * JSON body deserialized into a dictionary and hands selected entries, or the whole dictionary, to
 * a shared LocalizationManager. Every action uses the same wrapper: it decides from the tenant
 * code and a user name whether call tracing is on, writes a start entry with the serialized input,
 * calls the manager and writes an end entry. On any exception it writes an exception entry, if
 * exception logging is on for the tenant, and then rethrows. The methodInput field carries the
 * serialized input into the catch block, so each call serializes it at most once.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using eForms.Master;
using eForms.Model.Common;
using eForms.Model.Master;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Microsoft.AspNetCore.Mvc.Rendering;
using eForms.Common;
using eForms.FormTransaction;
using Newtonsoft.Json.Linq;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.AspNetCore.Authorization;
using NLog.Time;
using System.Reflection;
using eForms.Logging;
using eForms.Data.Common;

namespace eForms.WebAPI.Controllers
{
    /// <summary>
    /// Produces fixes the response format to JSON, and the route prefix combines with each action's
    /// Route, so GetLocalization answers at api/Localization/GetLocalization. The class has no base
    /// class. ASP.NET Core still discovers it as a controller because it is public and its name
    /// ends in Controller.
    /// </summary>
    [Produces("application/json")]
    [Route("api/Localization")]
    public class LocalizationController
    {
        /// <summary>
        /// Manager injected through the constructor. Every action delegates its real work to it and
        /// returns the manager's result unchanged.
        /// </summary>
        private LocalizationManager _locManager = null;
        /// <summary>
        /// Nullable distributed cache that is handed to the NLogger constructor. The actions
        /// themselves call only static NLogger members.
        /// </summary>
        private readonly IDistributedCache? _distributedCache;
        /// <summary>
        /// Serialized action input, shared between an action's start entry and its catch block. It
        /// starts empty, and an action fills it only when tracing is on. The catch block serializes
        /// the input itself only if the field is still empty. With default controller activation,
        /// each request gets a new instance and so a fresh empty value.
        /// </summary>
        private string methodInput = string.Empty;
        /// <summary>
        /// Source tag passed with every log entry this controller writes, in the same argument slot
        /// each time.
        /// </summary>
        private string source = "API";
        /// <summary>
        /// Stores the injected manager and cache in fields. It also builds a DefaultConfig from the
        /// settings and an NLogger over the cache, both as locals.
        /// </summary>
        public LocalizationController(IOptions<DefaultSetting> defaultSetting, LocalizationManager objLocManager, IDistributedCache? distributedCache)
        {
            DefaultConfig defaultConfig = new DefaultConfig(defaultSetting);
            _locManager = objLocManager;
            _distributedCache = distributedCache;
            NLogger nLogger = new NLogger(_distributedCache);
        }

        /// <summary>
        /// Returns localization entries for the culture given in userCulture. This is the only
        /// action that reads the tenant as lowercase tenantCode. Both tenantCode and userCulture
        /// must be present, or the indexer throws KeyNotFoundException. Unlike the actions further
        /// down, it carries no [Authorize] attribute.
        /// </summary>
        [HttpPost]
        [Route("GetLocalization")]
        public List<Localization> GetLocalization([FromBody] Dictionary<string, string> dictionary)
        {
            // Assigned only when the manager call returns. On an exception the method rethrows and
            // never reaches the return, so callers do not receive this null from a failure.
            List<eForms.Model.Common.Localization> loc = null;
            try
            {
                // Tracing needs both checks: logging enabled for the tenant on the api channel,
                // and tracing enabled for this user. The && short-circuits, so the user check is
                // skipped when tenant logging is off. currentUser is optional; when it is absent
                // or null, the check runs with an empty string.
                bool logFlag = NLogger.CheckEnableNLog(dictionary["tenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["tenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), LoggingConstants.CALL_FROM_COMMON);
                // logFlag is computed once and reused for the end entry, so a call that writes a
                // start entry also attempts a matching end entry, even if the settings change
                // during the call.
                if (logFlag)
                {
                    // Serializes the reflected method parameters together with the dictionary.
                    // Storing the result in the field lets the catch block reuse it instead of
                    // serializing again.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    // moduleId is optional. Absent or null gives 0; otherwise Convert.ToInt16
                    // parses it, so "7" gives 7, "abc" throws FormatException and "40000" throws
                    // OverflowException, and that exception lands in the catch block. The logged
                    // method name is the declaring type plus the method, here
                    // LocalizationController.GetLocalization.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["tenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                // Passes culture, tenant and the same optional user string. The list comes back
                // exactly as the manager built it.
                loc = _locManager.GetLocalization(dictionary["userCulture"], dictionary["tenantCode"], (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty));
                // The end entry carries only the identifying fields, with no input or error
                // details.
                if (logFlag)
                {
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["tenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception exp)
            {
                // Exception logging has its own tenant check, independent of logFlag, so failures
                // can be recorded even when call tracing is off. The tenantCode lookup is repeated
                // here. If that key was missing, it throws a new KeyNotFoundException at this
                // point, and that exception leaves the method in place of the original.
                if (NLogger.CheckExceptionNLog(dictionary["tenantCode"].ToString(), "api"))
                {
                    // An empty field means no start entry was written, either because tracing was
                    // off or because the failure happened before it.
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    }
                    // Serialized form of the exception object, logged alongside its message and
                    // stack trace.
                    string serialData = NLogger.GetSerializedData(exp);
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["tenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(exp.Message), Convert.ToString(exp.StackTrace), serialData);
                }
                // A bare throw rethrows the caught exception with its original stack trace, so
                // after logging the caller sees the same failure.
                throw;
            }
            return loc;
        }

        /// <summary>
        /// Same wrapper as GetLocalization, but the tenant key is TenantCode. The whole dictionary
        /// goes to the manager, which reads any further keys it needs. This action also carries no
        /// [Authorize] attribute.
        /// </summary>
        [HttpPost]
        [Route("GetLocalizationData")]
        public List<Localization> GetLocalizationData([FromBody] Dictionary<string, string> dictionary)
        {
            List<eForms.Model.Common.Localization> loc = null;
            try 
            {
                // TenantCode must be present here, and again in the catch block. A missing key
                // throws KeyNotFoundException at both places.
                bool logFlag = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), LoggingConstants.CALL_FROM_COMMON);
                if (logFlag)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                // The request dictionary is passed as the same reference, so the manager sees
                // exactly the keys the client sent.
                loc = _locManager.GetLocalizationData(dictionary);
                if (logFlag)
                {
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception exp)
            {
                // Repeats the tenant lookup with TenantCode. It follows the same rules as
                // GetLocalization's catch block, including the replacement exception when the key
                // is missing.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    }
                    string serialData = NLogger.GetSerializedData(exp);
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(exp.Message), Convert.ToString(exp.StackTrace), serialData);
                }
                throw;
            }
            return loc;
        }

        /// <summary>
        /// Requires authorization. The body values are objects, so TenantCode is turned into text
        /// with ToString. The user for tracing comes from InsertedBy rather than currentUser.
        /// Returns the manager's string result.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("Save")]
        public string Save([FromBody] Dictionary<string, object> dictionary)
        {
            string flag = "";
            try 
            { 
                // InsertedBy is checked only for presence, and when it is absent an empty string
                // is used. If the key is sent with a null value, ToString throws
                // NullReferenceException here, and the same expression throws again in the catch
                // block's log call.
                bool logFlag = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("InsertedBy") ? dictionary["InsertedBy"].ToString() : string.Empty), LoggingConstants.CALL_FROM_COMMON);
                if (logFlag)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    // moduleId is an object here. Convert.ToInt16 accepts it when it converts to a
                    // whole number between -32768 and 32767; null or absent still gives 0.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("InsertedBy") ? dictionary["InsertedBy"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                // The whole body goes to the manager, and its string result is returned as is.
                flag = _locManager.Save(dictionary);
                if (logFlag)
                {
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("InsertedBy") ? dictionary["InsertedBy"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception exp)
            {
                // Exception logging again depends only on the tenant setting. TenantCode must be
                // present and non-null for this check to run without throwing.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    }
                    string serialData = NLogger.GetSerializedData(exp);
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("InsertedBy") ? dictionary["InsertedBy"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(exp.Message), Convert.ToString(exp.StackTrace), serialData);
                }
                // Rethrows unchanged after the optional exception entry.
                throw;
            }
            return flag;
        }

        /// <summary>
        /// Requires authorization. Returns a MultiLanguage result for the value in Company. Company
        /// and TenantCode are required keys; currentUser stays optional, with an empty string when
        /// it is absent or null.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetLocalMasterData")]
        public MultiLanguage GetLocalMasterData([FromBody] Dictionary<string, string> dictionary)
        {
            MultiLanguage multilanguage = null;
            try 
            { 
                bool logFlag = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), LoggingConstants.CALL_FROM_COMMON);
                if (logFlag)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                // Company and TenantCode are read by indexer, so a missing one throws
                // KeyNotFoundException before the manager runs.
                multilanguage = _locManager.GetLocalMasterData(dictionary["Company"], dictionary["TenantCode"], (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty));
                if (logFlag)
                {
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception exp)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    }
                    string serialData = NLogger.GetSerializedData(exp);
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(exp.Message), Convert.ToString(exp.StackTrace), serialData);
                }
                // Rethrows the original exception, so a null MultiLanguage is never returned
                // because of a failure.
                throw;
            }
            return multilanguage;
        }

        /// <summary>
        /// Requires authorization. Returns the column choices as SelectListItem entries for the
        /// tenant. Only TenantCode is required.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetLocalizationColumns")]
        public List<SelectListItem> GetLocalizationColumns([FromBody] Dictionary<string, string> dictionary)
        {
            List<SelectListItem> columns = null;
            try
            {
                bool logFlag = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), LoggingConstants.CALL_FROM_COMMON);
                if (logFlag)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                // Only the tenant and the optional user string reach the manager; no other keys in
                // the body are used by this action.
                columns = _locManager.GetLocalizationColumns(dictionary["TenantCode"], (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty));
                if (logFlag)
                {
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception exp)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    }
                    string serialData = NLogger.GetSerializedData(exp);
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(exp.Message), Convert.ToString(exp.StackTrace), serialData);
                }
                // Rethrows unchanged after the optional exception entry.
                throw;
            }
            return columns;
        }

        /// <summary>
        /// Requires authorization. Adds a language from six required keys: ERPLanguageCode,
        /// GMAPLanguageCode, LanguageCode, Description, UserName and TenantCode. Returns the
        /// manager's int result unchanged; 0 is only the starting value.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("AddNewLangauge")]
        public int AddNewLangauge([FromBody] Dictionary<string, string> dictionary)
        {
            int flag = 0;
            try
            {
                // Unlike the other actions, the trace check reads UserName directly. A missing key
                // throws KeyNotFoundException, and a null value throws NullReferenceException,
                // before any log entry is written. The guarded UserName expressions in the catch
                // block still work when this line is what failed.
                bool logFlag = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary["UserName"].ToString(), LoggingConstants.CALL_FROM_COMMON);
                if (logFlag)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("UserName") && dictionary["UserName"] != null ? dictionary["UserName"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                // All six values are read by indexer, so any missing key throws
                // KeyNotFoundException into the catch block before the manager is called.
                flag = _locManager.AddNewLangauge(dictionary["ERPLanguageCode"], dictionary["GMAPLanguageCode"], dictionary["LanguageCode"], dictionary["Description"], dictionary["UserName"], dictionary["TenantCode"]);
                if (logFlag)
                {
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("UserName") && dictionary["UserName"] != null ? dictionary["UserName"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception exp)
            {
                // Exception logging again depends only on the tenant setting, not on whether
                // tracing was on.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    }
                    string serialData = NLogger.GetSerializedData(exp);
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("UserName") && dictionary["UserName"] != null ? dictionary["UserName"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(exp.Message), Convert.ToString(exp.StackTrace), serialData);
                }
                // Rethrows unchanged after the optional exception entry.
                throw;
            }
            return flag;
        }

        /// <summary>
        /// Requires authorization. Returns the MultiLanguage data for the whole tenant and needs
        /// only TenantCode; currentUser is optional.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAllLocalData")]
        public MultiLanguage GetAllLocalData([FromBody] Dictionary<string, string> dictionary)
        {
            MultiLanguage multilanguage = null;
            try
            {
                bool logFlag = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), LoggingConstants.CALL_FROM_COMMON);
                if (logFlag)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                // Only the tenant and the optional user reach the manager; no filter key from the
                // body is passed.
                multilanguage = _locManager.GetAllLocalData(dictionary["TenantCode"], (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty));
                if (logFlag)
                {
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception exp)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    }
                    string serialData = NLogger.GetSerializedData(exp);
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(exp.Message), Convert.ToString(exp.StackTrace), serialData);
                }
                // Rethrows unchanged after the optional exception entry.
                throw;
            }
            return multilanguage;
        }

        /// <summary>
        /// Requires authorization. Like Save, it takes object values and passes the whole body to
        /// the manager. It traces the user from UserName with a null guard, so an absent key and a
        /// null value both give an empty string.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("UpdateLangaugeKeys")]
        public string UpdateLangaugeKeys([FromBody] Dictionary<string, object> dictionary)
        {
            string flag = "";
            try 
            { 
                // The user expression here checks both presence and null, so unlike Save's
                // InsertedBy, a null user value cannot throw at this step.
                bool logFlag = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("UserName") && dictionary["UserName"] != null ? dictionary["UserName"].ToString() : string.Empty), LoggingConstants.CALL_FROM_COMMON);
                if (logFlag)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("UserName") && dictionary["UserName"] != null ? dictionary["UserName"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                // The whole body goes to the manager, and its string result is returned unchanged.
                flag = _locManager.UpdateLangaugeKeys(dictionary);
                if (logFlag)
                {
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("UserName") && dictionary["UserName"] != null ? dictionary["UserName"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception exp)
            {
                // TenantCode must be present and non-null for this check to run, the same as at
                // the start of the method.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    }
                    string serialData = NLogger.GetSerializedData(exp);
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("UserName") && dictionary["UserName"] != null ? dictionary["UserName"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(exp.Message), Convert.ToString(exp.StackTrace), serialData);
                }
                // Rethrows the caught exception with its original stack trace after the optional
                // exception entry.
                throw;
            }
            return flag;
        }

    }
}
