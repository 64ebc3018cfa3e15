/*
 * Exposes the home-page and template-manager endpoints under api/Home; every action requires
 * authorization, and all but GetSegmentType take a JSON body. Each action except GetSegmentType
 * follows one shape. It decides from the tenant code and current user whether call tracing is on,
 * writes a start entry, builds a fresh HomeManager from the hosting environment and distributed
 * cache, and hands the request to it. It then writes an end entry and returns the manager's result
 * unchanged. On failure, the catch block writes one entry holding the serialized arguments,
 * message and stack trace if exception logging is on for the tenant, then rethrows. The only state
 * shared between steps is the methodInput field, which carries the serialized arguments from the
 * start entry to any exception entry of the same call.
 */
using eForms.Data.Common;
using eForms.FormCreation;
using eForms.Logging;
using eForms.Master;
using eForms.Model.Common;
using eForms.Model.FormEngine;
using eForms.Model.Master;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using Module = eForms.Model.FormEngine.Module;

namespace eForms.WebAPI.Controllers
{
    /// <summary>
    /// HomeController contains all API Methods For Home Page and Template Manager pages
    /// </summary>
    [Produces("application/json")]
    [Route("api/Home")]
    public class HomeController : Controller
    {
        /// <summary>
        /// Reassigned with a new HomeManager at the start of each action's work, so no manager
        /// instance carries data from one action call into the next through this field.
        /// </summary>
        private HomeManager _objHomeManager;
        /// <summary>
        /// Set from the injected AppConfigManager and passed on only by AddNewTemplate,
        /// AddNewVerSameTemplate and ImportExcel; no other action reads it.
        /// </summary>
        private AppConfigManager _configManager;

        /// <summary>
        /// Every HomeManager is built from this environment. AddNewTemplate and
        /// AddNewVerSameTemplate also read its ContentRootPath, and ImportExcel passes the whole
        /// object to the manager.
        /// </summary>
        private readonly IHostingEnvironment _hostingEnvironment;
        /// <summary>
        /// The same cache instance is given to the NLogger built in the constructor and to every
        /// HomeManager the actions create.
        /// </summary>
        private readonly IDistributedCache _distributedCache;

        /// <summary>
        /// Caches the serialized action arguments. It is filled when tracing writes the start
        /// entry, and the catch blocks rebuild it only while it is still the empty string, so
        /// arguments are serialized at most once per call.
        /// </summary>
        private string methodInput = string.Empty;

        /// <summary>
        /// Passed as the source argument of every start, end and exception entry this controller
        /// writes, marking them as coming from the API layer.
        /// </summary>
        private string source = "API";

        /// <summary>
        /// Dependencies arrive by constructor injection; the default settings are consumed here and
        /// not kept in any field.
        /// </summary>
        public HomeController(IOptions<DefaultSetting> defaultSetting, IHostingEnvironment hostingEnvironment, AppConfigManager configManager, IDistributedCache distributedCache)
        {
            // The DefaultConfig object is held only in this local and dropped when the constructor
            // returns; no action refers to it afterwards.
            DefaultConfig logger = new DefaultConfig(defaultSetting);
            _hostingEnvironment = hostingEnvironment;
            _configManager = configManager;
            _distributedCache = distributedCache;
            // The NLogger instance is not stored either. Every logging call in the actions goes
            // through static NLogger members, so this instance is not referenced after
            // construction.
            NLogger _nlogger = new NLogger(_distributedCache);
        }

        /// <summary>
        /// To get the details of Templates
        /// </summary>
        /// <param name="user">User</param>
        /// <returns>Template Information</returns>
        [Authorize]
        [HttpPost]
        [Route("GetTemplateList")]
        public TemplateInfoList GetTemplateList([FromBody] User user)
        {
            // Stays null until the manager returns. If anything throws, the catch rethrows, so
            // this method never returns a partly built list.
            TemplateInfoList templateInfoList = null;
            try
            {

                // The && short-circuits, so the per-user trace check runs only when the tenant has
                // logging enabled for the "api" channel. Both checks must pass before start and
                // end entries are written.
                var enableNLog = NLogger.CheckEnableNLog(user.TenantCode, "api") && NLogger.CheckUserTraceNLog(user.TenantCode, user.currentUser, LoggingConstants.CALL_FROM_COMMON);
                if (enableNLog)
                {
                    // Reflection-based serialization of the arguments runs only when tracing is
                    // on, which keeps that cost off untraced calls. The result is kept in
                    // methodInput for a later exception entry.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { user });
                    // The operation name is built by reflection as declaring type plus method,
                    // giving HomeController.GetTemplateList. The start entry here passes module id
                    // 0, while the exception entry below uses user.ModuleId.
                    NLogger.AddLogDetails(0, user.TenantCode, user.currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");

                }
                // The manager is created after the start entry, so a failure while constructing it
                // still lands in the catch below and is logged as this action's exception.
                _objHomeManager = new HomeManager(_hostingEnvironment, _distributedCache);
                // The whole User body is handed to the manager, which builds the template list;
                // the controller reads only TenantCode, currentUser and ModuleId, and only for
                // logging.
                templateInfoList = _objHomeManager.GetTemplateList(user);
                // The end entry is written only when the manager call returned normally. Its
                // input, message, stack trace and payload fields are all empty strings.
                if (enableNLog)
                {
                    NLogger.AddLogDetails(0, user.TenantCode, user.currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                }
            }
            catch (Exception ex)
            {
                // Exception logging has its own per-tenant switch, independent of the trace checks
                // above. Failures can therefore be recorded even when start and end entries were
                // off.
                if (NLogger.CheckExceptionNLog(user.TenantCode, "api"))
                {
                    // An empty methodInput means tracing was off or the failure came before
                    // serialization, so the arguments are serialized now to give the exception
                    // entry the same input record.
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { user });
                    }
                    // The four string arguments after the exception are passed empty here and in
                    // every other exception entry of this controller; only the exception feeds the
                    // serialized payload.
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    // With ModuleId null the entry logs module 0. Otherwise Convert.ToInt16
                    // narrows the value: 7 stays 7, while anything outside -32768..32767 throws
                    // OverflowException.
                    NLogger.AddLogDetails((user?.ModuleId == null ? 0 : Convert.ToInt16(user.ModuleId)), user.TenantCode, user.currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                // A bare throw rethrows the original exception with its stack trace intact, so the
                // framework still produces the error response after the log entry has been
                // written.
                throw;
            }
            // A null list is returned unchanged; with ASP.NET Core's default output formatters, a
            // null object result is answered with 204 No Content rather than a JSON body.
            return templateInfoList;
        }

        /// <summary>
        /// To Insert details of New Template
        /// </summary>
        /// <param name="tempInfo">The Template Information</param>
        /// <returns>1 else 0</returns>
        [Authorize]
        [HttpPost]
        [Route("InsertNewTemplate")]
        public int InsertNewTemplate([FromBody] TemplateInfo tempInfo)
        {
            // Holds the manager's status code. Because every exception rethrows, 0 reaches the
            // caller only when the manager itself returned 0.
            int _retStatus = 0;
            try
            {
                // A null currentUser becomes an empty string before the user trace check. The same
                // substitution is repeated in every log call of this action, so the user field is
                // never null.
                var enableNLog = NLogger.CheckEnableNLog(tempInfo.TenantCode, "api") && NLogger.CheckUserTraceNLog(tempInfo.TenantCode, tempInfo.currentUser != null ? tempInfo.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (enableNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { tempInfo });
                    // Unlike GetTemplateList, the start entry here already carries the module id,
                    // converted with Convert.ToInt16 and falling back to 0 when ModuleId is null.
                    NLogger.AddLogDetails((tempInfo?.ModuleId == null ? 0 : Convert.ToInt16(tempInfo.ModuleId)), tempInfo.TenantCode, tempInfo.currentUser != null ? tempInfo.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");

                }
                _objHomeManager = new HomeManager(_hostingEnvironment, _distributedCache);
                // The whole TemplateInfo body goes to the manager as it arrived; the controller
                // checks none of its fields before the insert.
                _retStatus = _objHomeManager.InsertNewTemplate(tempInfo);
                if (enableNLog)
                {
                    NLogger.AddLogDetails((tempInfo?.ModuleId == null ? 0 : Convert.ToInt16(tempInfo.ModuleId)), tempInfo.TenantCode, tempInfo.currentUser != null ? tempInfo.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                }
            }
            catch (Exception ex)
            {
                // Whether the failure is logged depends only on the tenant code; the current user
                // plays no part in this switch, unlike the trace check at the top of the try.
                if (NLogger.CheckExceptionNLog(tempInfo.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { tempInfo });
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");

                    // The exception entry repeats the module and user substitutions of the start
                    // entry, so start, end and exception rows of one call share tenant, user and
                    // module values.
                    NLogger.AddLogDetails((tempInfo?.ModuleId == null ? 0 : Convert.ToInt16(tempInfo.ModuleId)), tempInfo.TenantCode, tempInfo.currentUser != null ? tempInfo.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            // The int is written to the response as a bare JSON number, such as 1 for the status
            // the manager returned.
            return _retStatus;
        }

        /// <summary>
        /// To Getfirst Section Id of a template
        /// </summary>
        /// <param name="dictionary">The Dictionary contains TemplateId and TenantCode</param>
        /// <returns>firstSection</returns>
        [Authorize]
        [HttpPost]
        [Route("GetFirstSectionId")]
        public QuestionCategory GetFirstSectionId([FromBody] Dictionary<string, string> dictionary)
        {
            // Receives whatever QuestionCategory the manager looks up for the template and tenant;
            // it is null only if the manager returns null.
            QuestionCategory firstSection = null;
            try
            {

                // The body is a flat string dictionary. "tenantCode" is read through the indexer
                // and must be present, or KeyNotFoundException is thrown; "currentUser" is
                // optional and becomes an empty string when absent or null.
                var enableNLog = NLogger.CheckEnableNLog(dictionary["tenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["tenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (enableNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { dictionary });
                    // "moduleId" is optional: missing or null gives 0. Otherwise the string is
                    // parsed, so "12" gives 12, a non-numeric value throws FormatException, and
                    // "40000" throws OverflowException.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["tenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");

                }
                _objHomeManager = new HomeManager(_hostingEnvironment, _distributedCache);
                // "templateId" is required. Convert.ToInt32 turns "25" into 25, while a
                // non-numeric string throws FormatException, which lands in the catch below like
                // any manager failure.
                firstSection = _objHomeManager.GetFirstSectionId(Convert.ToInt32(dictionary["templateId"]), dictionary["tenantCode"]);
                if (enableNLog)
                {
                    // The dictionary already holds strings, so the ToString call on tenantCode
                    // returns the same value that the start entry logged.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["tenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                }
            }
            catch (Exception ex)
            {
                // The catch performs the same dictionary lookups as the try block, so the
                // exception entry records the same tenant, user and module as the start entry
                // would.
                if (NLogger.CheckExceptionNLog(dictionary["tenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { dictionary });
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["tenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            // The first section is returned as the manager produced it; the controller adds
            // nothing to it.
            return firstSection;
        }

        /// <summary>
        /// To Delete an existing Template information
        /// </summary>
        /// <param name="dictionary">The Dictionary contains TemplateId and TenantCode</param>
        /// <returns>true else false</returns>
        [Authorize]
        [HttpPost]
        [Route("DeleteTemplate")]
        public bool DeleteTemplate([FromBody] Dictionary<string, string> dictionary)
        {
            // Defaults to false, but the value the caller receives always comes from the manager,
            // because the only return sits inside the try and exceptions rethrow.
            bool response = false;
            try
            {
                // Key handling matches GetFirstSectionId: "tenantCode" is required, while
                // "currentUser" and "moduleId" are optional with empty-string and 0 fallbacks.
                var enableNLog = NLogger.CheckEnableNLog(dictionary["tenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["tenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (enableNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { dictionary });
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["tenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");

                }
                _objHomeManager = new HomeManager(_hostingEnvironment, _distributedCache);
                // Besides the template id and tenant, the current user is passed to the manager,
                // as an empty string when the caller sent none. "templateId" is parsed with
                // Convert.ToInt32, so a non-numeric value throws FormatException.
                response = _objHomeManager.DeleteTemplate(Convert.ToInt32(dictionary["templateId"]), dictionary["tenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty);
                if (enableNLog)
                {
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["tenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                }
                // Returning from inside the try is equivalent to returning after it: the end entry
                // has already been written, and the catch runs only on exceptions.
                return response;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["tenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { dictionary });
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    // The exception entry for a failed delete carries the same serialized
                    // dictionary as the start entry, including templateId, so the failing template
                    // can be identified from the log.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["tenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
        }

        /// <summary>
        /// To Get Company List
        /// </summary>
        /// <param name="dictionary">The Dictionary contains TenantCode</param>
        /// <returns>CompanyList</returns>
        [Authorize]
        [HttpPost]
        [Route("GetCompanyList")]
        public List<Company> GetCompanyList([FromBody] Dictionary<string, string> dictionary)
        {
            // Only the tenant code and the optional current user decide the list, as they are the
            // only values passed to the manager below.
            List<Company> CompanyList = null;
            try
            {
                var enableNLog = NLogger.CheckEnableNLog(dictionary["tenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["tenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (enableNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { dictionary });
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["tenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");

                }
                _objHomeManager = new HomeManager(_hostingEnvironment, _distributedCache);
                // "moduleId", when sent, is used solely for the log entries and does not reach the
                // manager.
                CompanyList = _objHomeManager.GetCompanyList(dictionary["tenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty);
                if (enableNLog)
                {
                    // string.Empty.ToString() yields the same empty string, so a caller without
                    // "currentUser" is logged with an empty user here, just as in the start entry.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["tenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty.ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                }
            }
            catch (Exception ex)
            {
                // As in the other dictionary actions, the tenant code for the exception switch is
                // read from the body again, so exception logging follows the tenant named in the
                // request.
                if (NLogger.CheckExceptionNLog(dictionary["tenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { dictionary });
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["tenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty.ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            // A null list is returned as is and is not replaced by an empty list.
            return CompanyList;
        }

        /// <summary>
        /// To Get ServiceCenter List
        /// </summary>
        /// <param name="company">The Company contains CompanyId and TenantCode</param>
        /// <returns>ServiceCenterList</returns>
        [Authorize]
        [HttpPost]
        [Route("GetServiceCenterList")]
        public List<ServiceCenter> GetServiceCenterList([FromBody] Company company)
        {
            // Filled with the service centers the manager returns for one company of the tenant.
            List<ServiceCenter> ServiceCenterList = null;
            try
            {
                // The body binds to a Company object rather than a dictionary, so TenantCode and
                // currentUser are property reads; a property missing from the JSON keeps its
                // default value instead of throwing KeyNotFoundException.
                var enableNLog = NLogger.CheckEnableNLog(company.TenantCode, "api") && NLogger.CheckUserTraceNLog(company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (enableNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { company });
                    // ModuleId is logged without any conversion for Company bodies, unlike the
                    // Convert.ToInt16 used for User and TemplateInfo bodies; a null ModuleId is
                    // logged as 0.
                    NLogger.AddLogDetails((company?.ModuleId == null ? 0 : company.ModuleId), company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");

                }
                _objHomeManager = new HomeManager(_hostingEnvironment, _distributedCache);
                // Convert.ToString turns the company id into text, so 42 becomes "42". The manager
                // receives the company id in that text form, with the tenant and the current user,
                // not the whole Company object.
                ServiceCenterList = _objHomeManager.GetServiceCenterList(Convert.ToString(company.CompanyId), company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty);
                if (enableNLog)
                {
                    NLogger.AddLogDetails((company?.ModuleId == null ? 0 : company.ModuleId), company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                }
            }
            catch (Exception ex)
            {
                // Whether the failure is logged depends on company.TenantCode alone, read again
                // from the bound object.
                if (NLogger.CheckExceptionNLog(company.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { company });
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails((company?.ModuleId == null ? 0 : company.ModuleId), company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            // The list goes back exactly as the manager built it.
            return ServiceCenterList;
        }

        /// <summary>
        /// To Get Module List
        /// </summary>
        /// <param name="dictionary">The Dictionary contains TenantCode and ModuleId</param>
        /// <returns>ModuleList</returns>
        [Authorize]
        [HttpPost]
        [Route("GetModule")]
        public List<Module> GetModule([FromBody] Dictionary<string, string> dictionary)
        {

            // Receives the tenant's modules from the manager.
            List<Module> ModuleList = null;
            try
            {
                // "tenantCode" is required, with the same short-circuit: the user trace check runs
                // only after the tenant-level check passes.
                var enableNLog = NLogger.CheckEnableNLog(dictionary["tenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["tenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (enableNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { dictionary });
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["tenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");

                }
                _objHomeManager = new HomeManager(_hostingEnvironment, _distributedCache);
                // Only the tenant code reaches the manager. "currentUser" and "moduleId" in the
                // body serve logging alone, so the module list does not depend on the caller's
                // module.
                ModuleList = _objHomeManager.GetModule(dictionary["tenantCode"]);
                if (enableNLog)
                {
                    // The end entry is skipped whenever the start entry was skipped, because both
                    // use the same enableNLog value computed once at the top.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["tenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty.ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["tenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { dictionary });
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["tenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty.ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            // Returned unchanged; the caller receives null if the manager produced no list.
            return ModuleList;
        }

        /// <summary>
        /// To Get Activity Types List
        /// </summary>
        /// <param name="module">The Module contains module Id, TenantCode</param>
        /// <returns>ActivityTypeList</returns>       
        [Authorize]
        [HttpPost]
        [Route("GetActivityTypes")]
        public List<ActivityType> GetActivityTypes([FromBody] Module module)
        {

            // Receives the activity types the manager returns for one module.
            List<ActivityType> ActivityTypeList = null;
            try
            {
                // The body is a Module object, whose TenantCode and currentUser drive the logging
                // switches just as the Company bodies do.
                var enableNLog = NLogger.CheckEnableNLog(module.TenantCode, "api") && NLogger.CheckUserTraceNLog(module.TenantCode, module.currentUser != null ? module.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (enableNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { module });
                    // module.ModuleId is logged as it stands, with no null fallback and no
                    // conversion, unlike the Company-based actions, which substitute 0 for a null
                    // ModuleId.
                    NLogger.AddLogDetails((module.ModuleId), module.TenantCode, module.currentUser != null ? module.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");

                }
                _objHomeManager = new HomeManager(_hostingEnvironment, _distributedCache);
                // Module id, tenant and current user are passed to the manager as separate values
                // rather than as the whole Module object, so other properties of the body are not
                // used.
                ActivityTypeList = _objHomeManager.GetActivityTypes(module.ModuleId, module.TenantCode, module.currentUser != null ? module.currentUser : string.Empty);
                if (enableNLog)
                {
                    NLogger.AddLogDetails((module.ModuleId), module.TenantCode, module.currentUser != null ? module.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                }
            }
            catch (Exception ex)
            {
                // Exception logging for this action follows module.TenantCode; the module id only
                // labels the entry.
                if (NLogger.CheckExceptionNLog(module.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { module });
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails((module.ModuleId), module.TenantCode, module.currentUser != null ? module.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            // The activity type list is returned as the manager built it.
            return ActivityTypeList;
        }

        /// <summary>
        /// To Get Product Category List
        /// </summary>
        /// <param name="company">The Company contains TenantCode</param>
        /// <returns>ProductCategoryList</returns>        
        [Authorize]
        [HttpPost]
        [Route("GetProductCategory")]
        public List<ProductCategory> GetProductCategory([FromBody] Company company)
        {
            // Receives the product categories for the company in the body.
            List<ProductCategory> ProductCategoryList = null;
            try
            {
                // Tracing is decided from the company's TenantCode and currentUser, with a null
                // user treated as empty.
                var enableNLog = NLogger.CheckEnableNLog(company.TenantCode, "api") && NLogger.CheckUserTraceNLog(company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (enableNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { company });
                    NLogger.AddLogDetails((company?.ModuleId == null ? 0 : company.ModuleId), company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");

                }
                _objHomeManager = new HomeManager(_hostingEnvironment, _distributedCache);
                // The whole Company object goes to the manager. The controller itself reads only
                // TenantCode, currentUser and ModuleId, and only for logging.
                ProductCategoryList = _objHomeManager.GetProductCategory(company);
                if (enableNLog)
                {
                    NLogger.AddLogDetails((company?.ModuleId == null ? 0 : company.ModuleId), company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                }
            }
            catch (Exception ex)
            {
                // Exception logging is decided by company.TenantCode alone, as in the other
                // Company-based actions.
                if (NLogger.CheckExceptionNLog(company.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { company });
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails((company?.ModuleId == null ? 0 : company.ModuleId), company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            // The category list is passed straight back to the caller.
            return ProductCategoryList;
        }

        /// <summary>
        /// To Get Product Line List
        /// </summary>
        /// <param name="company">The Company contains companyId, ManufacturerId, TenantCode</param>
        /// <returns>ProductLine List</returns>
        [Authorize]
        [HttpPost]
        [Route("GetProductLine")]
        public List<ProductLine> GetProductLine([FromBody] Company company)
        {
            // Receives the product lines for the given company.
            List<ProductLine> ProductLineList = null;
            try
            {
                var enableNLog = NLogger.CheckEnableNLog(company.TenantCode, "api") && NLogger.CheckUserTraceNLog(company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (enableNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { company });
                    NLogger.AddLogDetails((company?.ModuleId == null ? 0 : company.ModuleId), company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");

                }
                _objHomeManager = new HomeManager(_hostingEnvironment, _distributedCache);
                // Of the fields the doc comment lists, companyId and ManufacturerId go only to the
                // manager inside the Company object; the controller reads only TenantCode, and
                // only for logging.
                ProductLineList = _objHomeManager.GetProductLine(company);
                if (enableNLog)
                {
                    NLogger.AddLogDetails((company?.ModuleId == null ? 0 : company.ModuleId), company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                }
            }
            catch (Exception ex)
            {
                // The exception entry uses the methodInput built at the start when tracing was on,
                // or serializes the company now when it was off.
                if (NLogger.CheckExceptionNLog(company.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { company });
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails((company?.ModuleId == null ? 0 : company.ModuleId), company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            // Returned unchanged.
            return ProductLineList;
        }

        /// <summary>
        /// To Get Manufacturer List
        /// </summary>
        /// <param name="company">The Company contains companyId, ProductCategory</param>
        /// <returns>Manufacturer List</returns>
        [Authorize]
        [HttpPost]
        [Route("GetManufacturer")]
        public List<Manufacturer> GetManufacturer([FromBody] Company company)
        {
            // Receives the manufacturers for the company in the body.
            List<Manufacturer> ManufacturerList = null;
            try
            {
                var enableNLog = NLogger.CheckEnableNLog(company.TenantCode, "api") && NLogger.CheckUserTraceNLog(company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (enableNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { company });
                    NLogger.AddLogDetails((company?.ModuleId == null ? 0 : company.ModuleId), company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");

                }
                _objHomeManager = new HomeManager(_hostingEnvironment, _distributedCache);
                // The Company object is passed whole; any product-category filter it carries is
                // read by the manager, not here.
                ManufacturerList = _objHomeManager.GetManufacturer(company);
                if (enableNLog)
                {
                    NLogger.AddLogDetails((company?.ModuleId == null ? 0 : company.ModuleId), company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                }
            }
            catch (Exception ex)
            {
                // Same exception switch as the other Company-based actions: company.TenantCode
                // with the "api" channel.
                if (NLogger.CheckExceptionNLog(company.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { company });
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails((company?.ModuleId == null ? 0 : company.ModuleId), company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            // Returned as the manager produced it.
            return ManufacturerList;
        }

        /// <summary>
        /// To Get Unit List
        /// </summary>
        /// <param name="company">The Company contains CompanyId, TenantCode</param>
        /// <returns>Unit List</returns>
        [Authorize]
        [HttpPost]
        [Route("GetUnit")]
        public List<Unit> GetUnit([FromBody] Company company)
        {
            // Receives the units for the company in the body.
            List<Unit> UnitList = null;
            try
            {
                var enableNLog = NLogger.CheckEnableNLog(company.TenantCode, "api") && NLogger.CheckUserTraceNLog(company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (enableNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { company });
                    NLogger.AddLogDetails((company?.ModuleId == null ? 0 : company.ModuleId), company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");

                }
                _objHomeManager = new HomeManager(_hostingEnvironment, _distributedCache);
                // Passes the bound Company on whole; the controller adds no filtering of its own.
                UnitList = _objHomeManager.GetUnit(company);
                if (enableNLog)
                {
                    NLogger.AddLogDetails((company?.ModuleId == null ? 0 : company.ModuleId), company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                }
            }
            catch (Exception ex)
            {
                // The catch logs only when the tenant's exception switch is on; the rethrow below
                // happens either way.
                if (NLogger.CheckExceptionNLog(company.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { company });
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails((company?.ModuleId == null ? 0 : company.ModuleId), company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            // Returned unchanged, null included.
            return UnitList;
        }

        /// <summary>
        /// To Get Job Code List
        /// </summary>
        /// <param name="company">The Company contains companyId, TenantCode</param>
        /// <returns>Job Code List</returns>
        [Authorize]
        [HttpPost]
        [Route("GetJobCode")]
        public List<JobCode> GetJobCode([FromBody] Company company)
        {
            // Receives the job codes for the company in the body.
            List<JobCode> JobCodeList = null;
            try
            {
                var enableNLog = NLogger.CheckEnableNLog(company.TenantCode, "api") && NLogger.CheckUserTraceNLog(company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (enableNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { company });
                    NLogger.AddLogDetails((company?.ModuleId == null ? 0 : company.ModuleId), company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");

                }
                _objHomeManager = new HomeManager(_hostingEnvironment, _distributedCache);
                // The Company body is handed over whole, as in GetUnit.
                JobCodeList = _objHomeManager.GetJobCode(company);
                if (enableNLog)
                {
                    NLogger.AddLogDetails((company?.ModuleId == null ? 0 : company.ModuleId), company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                }
            }
            catch (Exception ex)
            {
                // Start, end and exception entries of this action all name
                // HomeController.GetJobCode, built by reflection, which lets them be matched in
                // the log.
                if (NLogger.CheckExceptionNLog(company.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { company });
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails((company?.ModuleId == null ? 0 : company.ModuleId), company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            // Returned as the manager built it.
            return JobCodeList;
        }

        /// <summary>
        /// To Get Check List
        /// </summary>
        /// <param name="company">The Company contains companyId, Module,ActivityCode, TenantCode</param>
        /// <returns>Check List</returns>
        [Authorize]
        [HttpPost]
        [Route("GetCheckList")]
        public List<CheckList> GetCheckList([FromBody] Company company)
        {
            // Receives the checklist rows for the company in the body.
            List<CheckList> CheckListData = null;
            try
            {
                var enableNLog = NLogger.CheckEnableNLog(company.TenantCode, "api") && NLogger.CheckUserTraceNLog(company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (enableNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { company });
                    NLogger.AddLogDetails((company?.ModuleId == null ? 0 : company.ModuleId), company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");

                }
                _objHomeManager = new HomeManager(_hostingEnvironment, _distributedCache);
                // Module and activity code travel inside the Company object to the manager; the
                // controller uses ModuleId only as a log label.
                CheckListData = _objHomeManager.GetCheckList(company);
                if (enableNLog)
                {
                    NLogger.AddLogDetails((company?.ModuleId == null ? 0 : company.ModuleId), company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                }
            }
            catch (Exception ex)
            {
                // Exception logging follows company.TenantCode, as in the other Company-based
                // actions.
                if (NLogger.CheckExceptionNLog(company.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { company });
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails((company?.ModuleId == null ? 0 : company.ModuleId), company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            // Returned unchanged.
            return CheckListData;
        }

        /// <summary>
        /// To Get ServiceType List
        /// </summary>
        /// <param name="company">The Company contains companyId, TenantCode</param>
        /// <returns>ServiceType List</returns>
        [Authorize]
        [HttpPost]
        [Route("GetServiceType")]
        public List<ServiceType> GetServiceType([FromBody] Company company)
        {
            // The local shares its name with the ServiceType type; after this declaration the
            // simple name ServiceType in this method refers to the list variable.
            List<ServiceType> ServiceType = null;
            try
            {
                var enableNLog = NLogger.CheckEnableNLog(company.TenantCode, "api") && NLogger.CheckUserTraceNLog(company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (enableNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { company });
                    NLogger.AddLogDetails((company?.ModuleId == null ? 0 : company.ModuleId), company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");

                }
                _objHomeManager = new HomeManager(_hostingEnvironment, _distributedCache);
                // The whole Company object goes to the manager, as in the other Company-based
                // lookups.
                ServiceType = _objHomeManager.GetServiceType(company);
                if (enableNLog)
                {
                    NLogger.AddLogDetails((company?.ModuleId == null ? 0 : company.ModuleId), company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                }
            }
            catch (Exception ex)
            {
                // The exception entry reuses or rebuilds methodInput in the same way as every
                // other logged action.
                if (NLogger.CheckExceptionNLog(company.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { company });
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails((company?.ModuleId == null ? 0 : company.ModuleId), company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            // Returns the local list, not the type of the same name.
            return ServiceType;
        }

        /// <summary>
        /// To Get SegmentType List
        /// </summary>       
        /// <returns>SegmentType List</returns>
        [Authorize]
        [HttpGet]
        [Route("GetSegmentType")]
        public List<SegmentType> GetSegmentType()
        {
            // This is the only action with no tracing, no exception entry and no request body. Its
            // catch only rethrows, so errors reach the framework without an entry from this
            // controller.
            try
            {
                _objHomeManager = new HomeManager(_hostingEnvironment, _distributedCache);
                // The manager is called with no arguments, so the result does not depend on any
                // tenant, user or module sent by the caller.
                return _objHomeManager.GetSegmentType();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// To insert Template Activities
        /// </summary>
        /// <param name="reqDictionary">The Input Dictionary having Template Activity Mapping List</param>
        /// <returns>1 else 0</returns>
        [Authorize]
        [HttpPost]
        [Route("InsertTemplateActivies")]
        public int InsertTemplateActivies([FromBody] Dictionary<string, string> reqDictionary)
        {
            // Holds the manager's status code for the activity insert.
            int response = 0;
            // The mapping list arrives as a JSON string under "TemplateActivityMappingList" and is
            // parsed with Newtonsoft before the try. A missing key or malformed JSON therefore
            // throws without an exception entry, and the tenant code for logging comes from the
            // parsed object rather than the dictionary.
            TemplateActivityMappingList templateActivityMappingList = JsonConvert.DeserializeObject<TemplateActivityMappingList>(reqDictionary["TemplateActivityMappingList"].ToString());
            try
            {
                // The trace user is CreatedBy from the parsed list, not a "currentUser" entry of
                // the dictionary; a null CreatedBy is treated as an empty string.
                var enableNLog = NLogger.CheckEnableNLog(templateActivityMappingList.TenantCode, "api") && NLogger.CheckUserTraceNLog(templateActivityMappingList.TenantCode, templateActivityMappingList.CreatedBy != null ? templateActivityMappingList.CreatedBy : string.Empty.ToString(), LoggingConstants.CALL_FROM_COMMON);
                if (enableNLog)
                {
                    // The raw request dictionary, not the parsed list, is serialized into
                    // methodInput, so the log shows the JSON string as it was sent.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { reqDictionary });
                    NLogger.AddLogDetails((templateActivityMappingList?.ModuleId == null ? 0 : templateActivityMappingList.ModuleId), templateActivityMappingList.TenantCode, templateActivityMappingList.CreatedBy != null ? templateActivityMappingList.CreatedBy : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");

                }
                _objHomeManager = new HomeManager(_hostingEnvironment, _distributedCache);
                // Only the parsed list reaches the manager; any other keys in the request
                // dictionary are ignored.
                response = _objHomeManager.InsertTemplateActivies(templateActivityMappingList);
                if (enableNLog)
                {
                    NLogger.AddLogDetails((templateActivityMappingList?.ModuleId == null ? 0 : templateActivityMappingList.ModuleId), templateActivityMappingList.TenantCode, templateActivityMappingList.CreatedBy != null ? templateActivityMappingList.CreatedBy : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                }
            }
            catch (Exception ex)
            {
                // The exception switch reads TenantCode from the list parsed before the try, which
                // is always set by this point because parsing precedes the try.
                if (NLogger.CheckExceptionNLog(templateActivityMappingList.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { reqDictionary });
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    // The exception entry logs CreatedBy as the user, matching the start entry.
                    NLogger.AddLogDetails((templateActivityMappingList?.ModuleId == null ? 0 : templateActivityMappingList.ModuleId), templateActivityMappingList.TenantCode, templateActivityMappingList.CreatedBy != null ? templateActivityMappingList.CreatedBy : string.Empty.ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            // Returned as the status the manager gave.
            return response;
        }

        /// <summary>
        /// To Get Template Activity Details
        /// </summary>
        /// <param name="dictionary">The Input Dictionary</param>
        /// <returns>Template Activity Mapping List</returns>
        [Authorize]
        [HttpPost]
        [Route("GetTemplateActivityDetails")]
        public List<TemplateActivityMapping> GetTemplateActivityDetails([FromBody] Dictionary<string, string> dictionary)
        {
            // Receives the activity mappings stored for one template.
            List<TemplateActivityMapping> templateActivityList = null;
            try
            {
                // "tenantCode" is required. Calling ToString on a string value returns it
                // unchanged, so this behaves like the plain lookups in the other dictionary
                // actions.
                var enableNLog = NLogger.CheckEnableNLog(dictionary["tenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["tenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty.ToString(), LoggingConstants.CALL_FROM_COMMON);
                if (enableNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { dictionary });
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["tenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty.ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                _objHomeManager = new HomeManager(_hostingEnvironment, _distributedCache);
                // "moduleId" is parsed once for logging and again here under the same rule, so an
                // absent or null value gives 0. The manager receives tenant, template id, module
                // id and current user, in that order.
                templateActivityList = _objHomeManager.GetTemplateActivityDetails(dictionary["tenantCode"], Convert.ToInt32(dictionary["templateId"]), (!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty);
                if (enableNLog)
                {
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["tenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty.ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                }
            }
            catch (Exception ex)
            {
                // The catch reads the same keys as the try, so a request whose moduleId failed to
                // parse shows the same value in methodInput as the request body.
                if (NLogger.CheckExceptionNLog(dictionary["tenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { dictionary });
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["tenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty.ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            // Returned unchanged.
            return templateActivityList;
        }

        /// <summary>
        /// To Update an Existing Template Information
        /// </summary>
        /// <param name="tempInfo">The Template Information</param>
        /// <returns>1 else 0</returns>
        [Authorize]
        [HttpPost]
        [Route("UpdateMstTemplate")]
        public int UpdateMstTemplate([FromBody] TemplateInfo tempInfo)
        {

            // Holds the manager's status code for the update.
            int _retStatus = 0;
            try
            {
                // Tracing follows tempInfo.TenantCode and currentUser, with a null user treated as
                // empty.
                var enableNLog = NLogger.CheckEnableNLog(tempInfo.TenantCode, "api") && NLogger.CheckUserTraceNLog(tempInfo.TenantCode, tempInfo.currentUser != null ? tempInfo.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (enableNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { tempInfo });
                    // tempInfo.ModuleId is logged without Convert.ToInt16 here, while
                    // InsertNewTemplate converts the same property before logging.
                    NLogger.AddLogDetails((tempInfo?.ModuleId == null ? 0 : tempInfo.ModuleId), tempInfo.TenantCode, tempInfo.currentUser != null ? tempInfo.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");

                }
                _objHomeManager = new HomeManager(_hostingEnvironment, _distributedCache);
                // The tenant code reaches the manager twice: inside tempInfo and again as a
                // separate argument taken from the same property.
                _retStatus = _objHomeManager.UpdateMstTemplate(tempInfo, tempInfo.TenantCode);
                if (enableNLog)
                {
                    NLogger.AddLogDetails((tempInfo?.ModuleId == null ? 0 : tempInfo.ModuleId), tempInfo.TenantCode, tempInfo.currentUser != null ? tempInfo.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                }
            }
            catch (Exception ex)
            {
                // Exception logging depends on tempInfo.TenantCode alone.
                if (NLogger.CheckExceptionNLog(tempInfo.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { tempInfo });
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails((tempInfo?.ModuleId == null ? 0 : tempInfo.ModuleId), tempInfo.TenantCode, tempInfo.currentUser != null ? tempInfo.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            // The status is returned as the manager produced it.
            return _retStatus;
        }

        /// <summary>
        /// To Add a New Template
        /// </summary>
        /// <param name="templateList">The Template Document</param>
        /// <returns>1 else 0</returns>
        [Authorize]
        [HttpPost]
        [Route("AddNewTemplate")]
        public int AddNewTemplate([FromBody] Dictionary<string, string> templateList)
        {
            // Holds the manager's status code for the new template.
            int _retStatus = 0;
            try
            {

                // "tenantCode" is required. "currentUser" is read whenever the key exists and
                // replaced by an empty string only when the key is absent; this action has no
                // separate null check on the value.
                var enableNLog = NLogger.CheckEnableNLog(templateList["tenantCode"], "api") && NLogger.CheckUserTraceNLog(templateList["tenantCode"], templateList.ContainsKey("currentUser") ? templateList["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (enableNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { templateList });
                    // "moduleId" follows the optional rule used elsewhere: missing or null gives
                    // 0, and otherwise it is parsed to Int16.
                    NLogger.AddLogDetails((!templateList.ContainsKey("moduleId") || templateList["moduleId"] == null ? 0 : Convert.ToInt16(templateList["moduleId"])), templateList["tenantCode"], templateList.ContainsKey("currentUser") ? templateList["currentUser"].ToString() : string.Empty.ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");

                }
                _objHomeManager = new HomeManager(_hostingEnvironment, _distributedCache);
                // Besides the body dictionary, the manager receives the host's content root path
                // and the injected config manager, neither of which the lookup actions pass.
                _retStatus = _objHomeManager.AddNewTemplate(templateList, _hostingEnvironment.ContentRootPath, _configManager);
                if (enableNLog)
                {
                    NLogger.AddLogDetails((!templateList.ContainsKey("moduleId") || templateList["moduleId"] == null ? 0 : Convert.ToInt16(templateList["moduleId"])), templateList["tenantCode"], templateList.ContainsKey("currentUser") ? templateList["currentUser"].ToString() : string.Empty.ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                }
            }
            catch (Exception ex)
            {
                // The catch reads "tenantCode" again to choose whether to log; the user and module
                // substitutions match the start entry.
                if (NLogger.CheckExceptionNLog(templateList["tenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { templateList });
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");

                    NLogger.AddLogDetails((!templateList.ContainsKey("moduleId") || templateList["moduleId"] == null ? 0 : Convert.ToInt16(templateList["moduleId"])), templateList["tenantCode"].ToString(), templateList.ContainsKey("currentUser") ? templateList["currentUser"].ToString() : string.Empty.ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            // Returned as the manager's status.
            return _retStatus;
        }

        /// <summary>
        /// To Add a New Version of a Template
        /// </summary>
        /// <param name="templateExistList">The Template Document Information</param>
        /// <returns>1 else 0</returns>
        [Authorize]
        [HttpPost]
        [Route("AddNewVerSameTemplate")]
        public int AddNewVerSameTemplate([FromBody] Dictionary<string, string> templateExistList)
        {
            // Holds the manager's status code for the new version.
            int _retStatus = 0;
            try
            {
                // Key handling matches AddNewTemplate: "tenantCode" is required, while
                // "currentUser" and "moduleId" are optional.
                var enableNLog = NLogger.CheckEnableNLog(templateExistList["tenantCode"], "api") && NLogger.CheckUserTraceNLog(templateExistList["tenantCode"], templateExistList.ContainsKey("currentUser") ? templateExistList["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (enableNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { templateExistList });
                    NLogger.AddLogDetails((!templateExistList.ContainsKey("moduleId") || templateExistList["moduleId"] == null ? 0 : Convert.ToInt16(templateExistList["moduleId"])), templateExistList["tenantCode"], templateExistList.ContainsKey("currentUser") ? templateExistList["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");

                }
                _objHomeManager = new HomeManager(_hostingEnvironment, _distributedCache);
                // This call differs from AddNewTemplate only in the manager method; the
                // dictionary, content root path and config manager are passed the same way.
                _retStatus = _objHomeManager.AddNewVerSameTemplate(templateExistList, _hostingEnvironment.ContentRootPath, _configManager);
                if (enableNLog)
                {
                    NLogger.AddLogDetails((!templateExistList.ContainsKey("moduleId") || templateExistList["moduleId"] == null ? 0 : Convert.ToInt16(templateExistList["moduleId"])), templateExistList["tenantCode"], templateExistList.ContainsKey("currentUser") ? templateExistList["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                }
            }
            catch (Exception ex)
            {
                // Exception logging follows the "tenantCode" entry of the body.
                if (NLogger.CheckExceptionNLog(templateExistList["tenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { templateExistList });
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");

                    NLogger.AddLogDetails((!templateExistList.ContainsKey("moduleId") || templateExistList["moduleId"] == null ? 0 : Convert.ToInt16(templateExistList["moduleId"])), templateExistList["tenantCode"].ToString(), templateExistList.ContainsKey("currentUser") ? templateExistList["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            // Returned unchanged.
            return _retStatus;
        }

        /// <summary>
        /// To InsertTemplate And TemplateActivities
        /// </summary>
        /// <param name="reqDictionary">The Input Dictionary containing Template Activity Mapping List, Template Document</param>
        /// <returns>1 else 0</returns>
        [Authorize]
        [HttpPost]
        [Route("InsertTemplateAndTemplateActivities")]
        public int InsertTemplateAndTemplateActivities([FromBody] Dictionary<string, string> reqDictionary)
        {
            // Holds the manager's combined status for the template and its activities.
            int response = 0;
            // The mapping list is parsed before the try from the same
            // "TemplateActivityMappingList" key as in InsertTemplateActivies, so parse failures
            // also bypass the exception entry here.
            TemplateActivityMappingList templateActivityMappingList = JsonConvert.DeserializeObject<TemplateActivityMappingList>(reqDictionary["TemplateActivityMappingList"].ToString());
            try
            {
                // Here the trace user is currentUser from the parsed list, whereas
                // InsertTemplateActivies uses CreatedBy for the same purpose.
                var enableNLog = NLogger.CheckEnableNLog(templateActivityMappingList.TenantCode, "api") && NLogger.CheckUserTraceNLog(templateActivityMappingList.TenantCode, templateActivityMappingList.currentUser != null ? templateActivityMappingList.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (enableNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { reqDictionary });
                    NLogger.AddLogDetails((templateActivityMappingList?.ModuleId == null ? 0 : templateActivityMappingList.ModuleId), templateActivityMappingList.TenantCode, templateActivityMappingList.currentUser != null ? templateActivityMappingList.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");

                }
                _objHomeManager = new HomeManager(_hostingEnvironment, _distributedCache);
                // A single manager call covers both the template and its activity mappings, and
                // the controller returns its status as is.
                response = _objHomeManager.InsertTemplateAndTemplateActivities(templateActivityMappingList);
                if (enableNLog)
                {
                    NLogger.AddLogDetails((templateActivityMappingList?.ModuleId == null ? 0 : templateActivityMappingList.ModuleId), templateActivityMappingList.TenantCode, templateActivityMappingList.currentUser != null ? templateActivityMappingList.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                }
            }
            catch (Exception ex)
            {
                // The exception switch uses the TenantCode parsed before the try.
                if (NLogger.CheckExceptionNLog(templateActivityMappingList.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { reqDictionary });
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails((templateActivityMappingList?.ModuleId == null ? 0 : templateActivityMappingList.ModuleId), templateActivityMappingList.TenantCode, templateActivityMappingList.currentUser != null ? templateActivityMappingList.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            // Returned unchanged.
            return response;
        }

        /// <summary>
        /// To Get User Service Center List
        /// </summary>
        /// <param name="reqDictionary">The Input Dictionary containing CompanyId and userName</param>
        /// <returns>UserServiceCenter List</returns>
        [Authorize]
        [HttpPost]
        [Route("GetUserServiceCenterList")]
        public List<UserServiceCenter> GetUserServiceCenterList([FromBody] Dictionary<string, string> reqDictionary)
        {
            // Receives the service centers returned for the company and tenant.
            List<UserServiceCenter> ServiceCenterList = null;
            try
            {
                // This body uses the key "TenantCode" with a capital T, where the earlier
                // dictionary actions use "tenantCode". The indexer lookup requires exactly the key
                // written here.
                var enableNLog = NLogger.CheckEnableNLog(reqDictionary["TenantCode"], "api") && NLogger.CheckUserTraceNLog(reqDictionary["TenantCode"], reqDictionary.ContainsKey("currentUser") && reqDictionary["currentUser"] != null ? reqDictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (enableNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { reqDictionary });
                    NLogger.AddLogDetails((!reqDictionary.ContainsKey("moduleId") || reqDictionary["moduleId"] == null ? 0 : Convert.ToInt16(reqDictionary["moduleId"])), reqDictionary["TenantCode"], reqDictionary.ContainsKey("currentUser") && reqDictionary["currentUser"] != null ? reqDictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");

                }
                _objHomeManager = new HomeManager(_hostingEnvironment, _distributedCache);
                // "Company" is required and passed as text; Convert.ToString returns a string
                // value unchanged, so "3" stays "3". The current user goes to the log entries but
                // not to the manager.
                ServiceCenterList = _objHomeManager.GetUserServiceCenterList(Convert.ToString(reqDictionary["Company"]), Convert.ToString(reqDictionary["TenantCode"]));
                if (enableNLog)
                {
                    NLogger.AddLogDetails((!reqDictionary.ContainsKey("moduleId") || reqDictionary["moduleId"] == null ? 0 : Convert.ToInt16(reqDictionary["moduleId"])), reqDictionary["TenantCode"], reqDictionary.ContainsKey("currentUser") && reqDictionary["currentUser"] != null ? reqDictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                }
            }
            catch (Exception ex)
            {
                // The exception switch reads the capitalised "TenantCode" key, matching the try
                // block.
                if (NLogger.CheckExceptionNLog(reqDictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { reqDictionary });
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails((!reqDictionary.ContainsKey("moduleId") || reqDictionary["moduleId"] == null ? 0 : Convert.ToInt16(reqDictionary["moduleId"])), reqDictionary["TenantCode"].ToString(), reqDictionary.ContainsKey("currentUser") && reqDictionary["currentUser"] != null ? reqDictionary["currentUser"].ToString() : string.Empty.ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            // Returned as the manager built it.
            return ServiceCenterList;
        }

        /// <summary>
        /// To Get Model List
        /// </summary>
        /// <param name="company">The Company contains productLineId and TenantCode</param>
        /// <returns>Models List</returns>
        [Authorize]
        [HttpPost]
        [Route("GetModelList")]
        public List<Models> GetModelList([FromBody] Company company)
        {
            // Receives the models for the product line in the Company body.
            List<Models> ModelList = null;
            try
            {
                var enableNLog = NLogger.CheckEnableNLog(company.TenantCode, "api") && NLogger.CheckUserTraceNLog(company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (enableNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { company });
                    NLogger.AddLogDetails((company?.ModuleId == null ? 0 : company.ModuleId), company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");

                }
                _objHomeManager = new HomeManager(_hostingEnvironment, _distributedCache);
                // The whole Company object is passed on, so the product line id it carries is read
                // by the manager.
                ModelList = _objHomeManager.GetModelList(company);
                if (enableNLog)
                {
                    NLogger.AddLogDetails((company?.ModuleId == null ? 0 : company.ModuleId), company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                }
            }
            catch (Exception ex)
            {
                // Exception logging follows company.TenantCode.
                if (NLogger.CheckExceptionNLog(company.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { company });
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails((company?.ModuleId == null ? 0 : company.ModuleId), company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            // Returned unchanged.
            return ModelList;
        }

        /// <summary>
        /// To Get Customers List
        /// </summary>
        /// <param name="company">The Company contains TenantCode</param>
        /// <returns>Customers List</returns>
        [Authorize]
        [HttpPost]
        [Route("GetCustomersList")]
        public List<Customers> GetCustomersList([FromBody] Company company)
        {
            // Receives the customers for the tenant in the body.
            List<Customers> customersList = null;
            try
            {
                var enableNLog = NLogger.CheckEnableNLog(company.TenantCode, "api") && NLogger.CheckUserTraceNLog(company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (enableNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { company });
                    NLogger.AddLogDetails((company?.ModuleId == null ? 0 : company.ModuleId), company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");

                }
                _objHomeManager = new HomeManager(_hostingEnvironment, _distributedCache);
                // The Company object is passed whole, as in the other lookups of this controller.
                customersList = _objHomeManager.GetCustomersList(company);
                if (enableNLog)
                {
                    NLogger.AddLogDetails((company?.ModuleId == null ? 0 : company.ModuleId), company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                }
            }
            catch (Exception ex)
            {
                // The exception entry is written only when the tenant's exception switch is on;
                // the rethrow happens regardless.
                if (NLogger.CheckExceptionNLog(company.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { company });
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails((company?.ModuleId == null ? 0 : company.ModuleId), company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            // Returned as the manager built it.
            return customersList;
        }

        /// <summary>
        /// To Export Template Data
        /// </summary>
        /// <param name="dictionary">The Dictionary containing TemplateId and TenantCode</param>
        /// <returns>DataSet containing ExportTableData, ExportImageData</returns>
        [Authorize]
        [HttpPost]
        [Route("GetTemplateDataToExport")]

        public DataSet GetTemplateDataToExport([FromBody] Dictionary<string, string> dictionary)
        {
            // Receives the DataSet that the manager builds for the export; it stays null only if
            // the manager returns null.
            DataSet exportData = null;
            try
            {
                // The key here is "TenantCode" with a capital T, as in GetUserServiceCenterList;
                // "currentUser" and "moduleId" keep their lowercase spelling.
                var enableNLog = NLogger.CheckEnableNLog(dictionary["TenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (enableNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { dictionary });
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");

                }
                _objHomeManager = new HomeManager(_hostingEnvironment, _distributedCache);
                // The whole dictionary goes to the manager. Any keys besides TenantCode,
                // currentUser and moduleId are read there, not here.
                exportData = _objHomeManager.GetTemplateDataToExport(dictionary);
                if (enableNLog)
                {
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty.ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                }
            }
            catch (Exception ex)
            {
                // The catch reads the capitalised "TenantCode" key, matching the try block.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { dictionary });
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty.ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            // The DataSet is returned as is and serialized by the framework's JSON output
            // formatter.
            return exportData;
        }

        /// <summary>
        /// To Import an Excel
        /// </summary>
        /// <param name="dictionary">The Input Dictionary containing ExportTableData, ExportImageData</param>
        /// <returns>1 else 0</returns>
        [Authorize]
        [HttpPost]
        [Route("ImportExcel")]
        public int ImportExcel([FromBody] Dictionary<string, Object> dictionary)
        {
            // Holds the manager's status code for the import.
            int response = 0;
            try
            {
                // Values here are objects, so TenantCode and currentUser are turned into text with
                // ToString. A missing TenantCode key throws KeyNotFoundException before any
                // logging happens.
                var enableNLog = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty.ToString(), LoggingConstants.CALL_FROM_COMMON);
                if (enableNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { dictionary });
                    // Convert.ToInt16 receives an object here rather than a string, so the module
                    // id conversion depends on the runtime type the body gave that value.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty.ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");

                }
                _objHomeManager = new HomeManager(_hostingEnvironment, _distributedCache);
                // The manager receives the hosting environment object itself, not just its content
                // root path as in AddNewTemplate, together with the injected config manager.
                response = _objHomeManager.ImportExcel(dictionary, _hostingEnvironment, _configManager);
                if (enableNLog)
                {
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty.ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                }
            }
            catch (Exception ex)
            {
                // Exception logging follows TenantCode converted to text, matching the try block.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { dictionary });
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");

                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty.ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            // Returned as the manager's status.
            return response;
        }

        /// <summary>
        /// To Get Forms Settings
        /// </summary>
        /// <param name="dictionary">The Dictionary Contains TemplateId and TenantCode</param>
        /// <returns>FormSettings</returns>
        [Authorize]
        [HttpPost]
        [Route("GetFormsSettings")]
        public FormSettings GetFormsSettings([FromBody] Dictionary<string, string> dictionary)
        {
            // Receives the form settings the manager returns for the template and user.
            FormSettings formSettings = null;
            try
            {
                // Tenant key handling matches ImportExcel, but the values here are strings, so
                // ToString returns them unchanged.
                var enableNLog = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty.ToString(), LoggingConstants.CALL_FROM_COMMON);
                if (enableNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { dictionary });
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty.ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                _objHomeManager = new HomeManager(_hostingEnvironment, _distributedCache);
                // "TemplateId" is passed as the raw string. "UserId" is required and parsed to
                // Int32, so "104" gives 104. Unlike most lookups, the module id here reaches the
                // manager as well as the log, with 0 when it is absent or null.
                formSettings = _objHomeManager.GetFormsSettings((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["TemplateId"], Convert.ToInt32(dictionary["UserId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty);
                if (enableNLog)
                {
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty.ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                }
            }
            catch (Exception ex)
            {
                // The catch rebuilds nothing it already has: methodInput is reused when tracing
                // filled it at the start.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { dictionary });
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"])), dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty.ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            // Returned unchanged.
            return formSettings;
        }


        /// <summary>
        /// To Get line of Business List
        /// </summary>
        /// <param name="company">The Company contains companyId and TenantCode</param>
        /// <returns>line of Business List</returns>
        [Authorize]
        [HttpPost]
        [Route("GetLineOfBusiness")]
        public List<LineOfBusiness> GetLineOfBusiness([FromBody] Company company)
        {
            // Receives the lines of business for the company in the body.
            List<LineOfBusiness> lobList = null;
            try
            {
                var enableNLog = NLogger.CheckEnableNLog(company.TenantCode, "api") && NLogger.CheckUserTraceNLog(company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (enableNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { company });
                    NLogger.AddLogDetails((company?.ModuleId == null ? 0 : company.ModuleId), company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");

                }
                _objHomeManager = new HomeManager(_hostingEnvironment, _distributedCache);
                // The Company body is passed whole to the manager, as in the other Company-based
                // lookups.
                lobList = _objHomeManager.GetLineOfBusiness(company);
                if (enableNLog)
                {
                    NLogger.AddLogDetails((company?.ModuleId == null ? 0 : company.ModuleId), company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                }
            }
            catch (Exception ex)
            {
                // Exception logging follows company.TenantCode, as in every Company-based action
                // of this controller.
                if (NLogger.CheckExceptionNLog(company.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new Object[] { company });
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails((company?.ModuleId == null ? 0 : company.ModuleId), company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            // The list is returned as the manager built it.
            return lobList;
        }
    }
}
