/*
 * Exposes form-transaction operations as JSON endpoints under api/FormTransaction: all are POST
 * except GetPublicLink, which is a GET. Each action is a thin shell around a new
 * TransactionManager or, for GetPublicLink, a DocumentManager. Most actions follow one sequence.
 * They compute a trace flag from the tenant and user, log a start entry with the serialized
 * inputs, call the manager, log an end entry, and on any exception log it when exception logging
 * is on for the tenant, then rethrow. The methodInput field carries the serialized inputs from the
 * start log to the exception log within one request. The services injected in the constructor are
 * the shared state handed to the managers. CheckBDE and the actions in the offline region skip
 * logging and call the manager directly.
 */
#region USING DIRECTIVES
using eForms.ErrorHandling;
using eForms.Model.Common;
using eForms.Model.FormEngine;
using eForms.FormTransaction;
using eForms.Master;
using eForms.Model.Request;
using eForms.Logging;
using eForms.DocumentManagement;
using eForms.Common;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using System;
using System.Linq;
using eForms.ErrorHandling;
using System.Collections.Generic;
using System.Data;
using eForms.Data.Common;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Authorization;
using System.Reflection;
using Newtonsoft.Json;
using System.IO;
using eForms.FormCreation;
using System.Web;
using Microsoft.Extensions.Caching.Distributed;
using eForms.Model.Transaction;
using eForms.Model.Master;
#endregion

namespace eForms.WebAPI.Controllers
{
    /// <summary>
    /// All Form transaction related methods are exposed via this controller.
    /// </summary>
    [Produces("application/json")]
    [Route("api/FormTransaction")]
    public class FormTransactionController : Controller
    {
        #region GLOBAL MEMBERS
        /// <summary>
        /// Holds the serialized action inputs built for the start log, and reuses them in the
        /// exception log. The catch blocks rebuild it only while it still equals string.Empty, so
        /// it has to start empty for that test to work. ASP.NET Core creates a controller instance
        /// per request by default, so each request begins with this field empty, and an exception
        /// that follows a traced start reuses the same text instead of serializing the inputs a
        /// second time.
        /// </summary>
        string methodInput = string.Empty;
        /// <summary>
        /// Passed as the source argument of every AddLogDetails call in this controller, so each
        /// entry written here is tagged as coming from the API.
        /// </summary>
        string source = "API";
        /// <summary>
        /// Each action assigns a new TransactionManager here just before it calls the manager. No
        /// manager state therefore carries over from one action call to the next, and the field is
        /// only read by the action that has just set it.
        /// </summary>
        private TransactionManager _objTransactionManager;
        /// <summary>
        /// Injected configuration manager, handed as is to the manager methods that take it, such
        /// as SaveSignatures, GenerateReport, DownloadReport, DeleteTransaction and ShrinkURL.
        /// </summary>
        private AppConfigManager _appConfigManager;
        /// <summary>
        /// Serves both as the TransactionManager constructor argument and as the source of
        /// ContentRootPath. SaveTransactionData, GenerateReport and ReGenerateReport forward that
        /// path to the manager.
        /// </summary>
        private readonly IHostingEnvironment _hostingEnvironment = null;
        /// <summary>
        /// The injected options wrapper itself, not its Value, is what the actions forward to
        /// manager methods such as GenerateReport, DownloadReport, GetChecklist and
        /// GetImageFileBlob.
        /// </summary>
        private IOptions<DefaultSetting> _config = null;
        /// <summary>
        /// Kept for the DocumentManager that GetPublicLink creates per call, and passed to the
        /// NLogger built in the constructor.
        /// </summary>
        private readonly IDistributedCache _distributedCache;
        #endregion

        /// <summary>
        /// When instance of this class is created constructor is called first.
        /// If dependency injection is correctly setup,
        /// instances of IOptions<DefaultSetting>,IHostingEnvironment,AppConfigManager,IDistributedCache
        /// are injected by ASP.NET Core's service conatiner.
        /// </summary>
        /// <param name="defaultSetting"></param>
        /// <param name="hostingEnvironment"></param>
        /// <param name="configManager"></param>
        /// <param name="distributedCache"></param>
        public FormTransactionController(IOptions<DefaultSetting> defaultSetting, IHostingEnvironment hostingEnvironment, AppConfigManager configManager, IDistributedCache distributedCache)
        {
            DefaultConfig defaultConfig = new(defaultSetting);
            // Stores each injected service for the actions to read. No action replaces any of
            // these fields after construction, so every action in one controller instance sees the
            // same services.
            _config = defaultSetting;
            _hostingEnvironment = hostingEnvironment;
            _appConfigManager = configManager;
            _distributedCache = distributedCache;
            NLogger aRestLogger = new(_distributedCache);
        }

        #region TEMPLATE METHODS
        /// <summary>
        /// Get Template Information (Data, Metadata and File Properties).
        /// This method is used to open a template and display the contents.
        /// Data is returned as a Dictionary.
        /// Key: questionId corresponding to a question on a template.
        /// Value: Class instance corresponding to a data control. For example : DataFormInput,DataSelect,DataTable etc.
        /// Check Data Class for other data controls.
        /// </summary>
        /// <param name="templateInfo">An instance of GetTemplateInfo with details about the template to view.
        /// Sample instance is :
        /// GetTemplateInfo instance = new GetTemplateInfo();
        ///  instance.request =
        /// {"domain":"example","authenticateToken":"567686","lang":"en",
        ///  "type":"get_template","function_name":"get_template","device_type":"tablet","device_sn":"A99979FF51"};
        /// instance.dateFormat = DateFormatExtensions.eFormsISODTPickerSlashFormat;
        /// instance.language = "en";
        /// instance.filterField = "EquipmentNo";
        /// instance.filterValue = "24CVF0007";
        /// return Json(instance);
        /// </param>
        /// <returns>Returns serialized instance of TemplateInfo</returns>
        [Authorize]
        [HttpPost()]
        [Route("GetTemplate")]
        public TemplateInfo GetTemplate([FromBody] Dictionary<string, string> template)
        {
            // Remains null unless the manager returns a value. When anything throws, the catch
            // rethrows, so this return is reached only on success.
            TemplateInfo templateInfo = null;
            try
            {
                // Tracing needs two switches. CheckEnableNLog must allow API logging for the
                // tenant, and only then does the && evaluate CheckUserTraceNLog for the user, with
                // an empty string when the body has no currentUser key. The tenantCode key must be
                // present and non-null, because the indexer and ToString would otherwise throw
                // before the manager is reached.
                var isTraceEnabled = NLogger.CheckEnableNLog(template["tenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(template["tenantCode"].ToString(), (template.ContainsKey("currentUser")) ? template["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    // Serializes the bound dictionary against the current method's signature. The
                    // result is kept in the field, so the exception path can reuse it rather than
                    // build it again.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), template);
                    // A moduleId of "7" becomes 7 through Convert.ToInt16, and a missing key or a
                    // null value gives 0. A non-numeric value such as "abc" throws
                    // FormatException, and one above 32767 throws OverflowException, and either
                    // fails the request. The method name logged is
                    // "FormTransactionController.GetTemplate", built from the declaring type and
                    // the method name.
                    NLogger.AddLogDetails((template.ContainsKey("moduleId") && template["moduleId"] != null) ? Convert.ToInt16(template["moduleId"]) : 0, template["tenantCode"].ToString(), (template.ContainsKey("currentUser") ? template["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                _objTransactionManager = new TransactionManager(_hostingEnvironment);
                // The tenant code is read from the dictionary and also passed on separately, so
                // the whole dictionary reaches the manager with the tenant still inside it. The
                // third argument is a fixed false for this endpoint.
                templateInfo = _objTransactionManager.GetTemplate(template, template["tenantCode"], false);

                // The end entry reuses the flag computed before the call rather than checking
                // again, so one request logs either both start and end or neither.
                if (isTraceEnabled)
                {
                    // The end entry omits the inputs, because the start entry already recorded
                    // them.
                    NLogger.AddLogDetails((template.ContainsKey("moduleId") && template["moduleId"] != null) ? Convert.ToInt16(template["moduleId"]) : 0, template["tenantCode"].ToString(), (template.ContainsKey("currentUser") ? template["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                // The exception log has its own tenant switch, independent of isTraceEnabled. A
                // failure can therefore be logged even when start and end tracing are off, and
                // this is why methodInput may still be empty here.
                if (NLogger.CheckExceptionNLog(template["tenantCode"].ToString(), "api"))
                {
                    // The inputs are serialized only when the start log did not already do it.
                    // Otherwise the text captured before the failure is reused.
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), template);
                    }
                    // Turns the caught exception into text that is stored next to its message and
                    // stack trace.
                    string serializedData = NLogger.GetSerializedData(ex);
                    // The empty string fills the argument slot between the inputs and the
                    // exception message. The other arguments repeat the module, tenant, user and
                    // method name of the start entry, so the records can be matched up.
                    NLogger.AddLogDetails((template.ContainsKey("moduleId") && template["moduleId"] != null) ? Convert.ToInt16(template["moduleId"]) : 0, template["tenantCode"].ToString(), (template.ContainsKey("currentUser") ? template["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                // A bare throw rethrows the same exception with its original stack trace, so the
                // client receives the failure rather than a null TemplateInfo.
                throw;
            }
            return templateInfo;
        }

        /// <summary>
        /// Save Transaction Data.
        /// This method save the dataset and file path to database.
        /// A record once saved can be viewed only in edit mode. 
        /// </summary>
        /// <param name="templateTransactionInfo">
        /// An instance of TemplateTransactionInfo with transaction data and file path details.
        /// </param>
        /// <returns> 
        /// Returns Dictionary<string, int> with skey as status of function( failure or success) and value too.
        /// </returns>
        [Authorize]
        [HttpPost()]
        [Route("SaveTemplate")]
        public Dictionary<string, int> SaveTransactionData([FromBody] TemplateTransactionInfo templateTransactionInfo)
        {
            // Stays null when the manager throws, but the catch rethrows in that case, so callers
            // never see a null caused by a failure.
            Dictionary<string, int> result = null;
            try
            {
                // The user argument resolves to currentUser when it is set and to string.Empty
                // when it is null. The trailing ?? chain cannot change that result, because it
                // sits on the else branch, where its left side is string.Empty, which is never
                // null. The tenantCode property comes from the bound model, so a null body fails
                // here with a NullReferenceException.
                var isTraceEnabled = NLogger.CheckEnableNLog(templateTransactionInfo.tenantCode, "api") && NLogger.CheckUserTraceNLog(templateTransactionInfo.tenantCode, (templateTransactionInfo.currentUser != null ? templateTransactionInfo.currentUser : string.Empty ?? (templateTransactionInfo.currentUser != null ? templateTransactionInfo.currentUser : string.Empty) ?? string.Empty), LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), templateTransactionInfo);
                    // The model's moduleId is passed without conversion, unlike the
                    // dictionary-based actions, which parse it from a string.
                    NLogger.AddLogDetails((templateTransactionInfo != null ? templateTransactionInfo.moduleId : 0), templateTransactionInfo.tenantCode, (templateTransactionInfo.currentUser != null ? templateTransactionInfo.currentUser : string.Empty ?? (templateTransactionInfo.currentUser != null ? templateTransactionInfo.currentUser : string.Empty) ?? string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                _objTransactionManager = new TransactionManager(_hostingEnvironment);
                // Besides the tenant, the manager receives the content root path, so any file work
                // it does is relative to the application's root. Its status dictionary is returned
                // unchanged.
                result = _objTransactionManager.SaveTransactionData(templateTransactionInfo, templateTransactionInfo.tenantCode, _hostingEnvironment.ContentRootPath);

                if (isTraceEnabled)
                {
                    NLogger.AddLogDetails((templateTransactionInfo != null ? templateTransactionInfo.moduleId : 0), templateTransactionInfo.tenantCode, (templateTransactionInfo.currentUser != null ? templateTransactionInfo.currentUser : string.Empty ?? (templateTransactionInfo.currentUser != null ? templateTransactionInfo.currentUser : string.Empty) ?? string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(templateTransactionInfo.tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        // The whole TemplateTransactionInfo is serialized here, which includes
                        // whatever transaction data the body carried.
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), templateTransactionInfo);
                    }
                    string serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((templateTransactionInfo != null ? templateTransactionInfo.moduleId : 0), templateTransactionInfo.tenantCode, (templateTransactionInfo.currentUser != null ? templateTransactionInfo.currentUser : string.Empty ?? (templateTransactionInfo.currentUser != null ? templateTransactionInfo.currentUser : string.Empty) ?? string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            return result;
        }

        /// <summary>
        /// Takes a signature model and returns the manager's Dictionary&lt;string, bool&gt;
        /// unchanged. This model exposes ModuleId with a capital M, which the log calls below read
        /// in place of moduleId.
        /// </summary>
        [Authorize]
        [HttpPost()]
        [Route("SaveSignatures")]
        public Dictionary<string, bool> SaveSignatures([FromBody] TemplateSignatureInfo templateSignatureInfo)
        {
            Dictionary<string, bool> result = null;
            try
            {
                // The same two-level trace check as the other actions, keyed on the model's
                // tenantCode and its currentUser, or an empty string when that is null.
                var isTraceEnabled = NLogger.CheckEnableNLog(templateSignatureInfo.tenantCode, "api") && NLogger.CheckUserTraceNLog(templateSignatureInfo.tenantCode, (templateSignatureInfo.currentUser != null ? templateSignatureInfo.currentUser : string.Empty), LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), templateSignatureInfo);
                    NLogger.AddLogDetails((templateSignatureInfo != null ? templateSignatureInfo.ModuleId : 0), templateSignatureInfo.tenantCode, (templateSignatureInfo.currentUser != null ? templateSignatureInfo.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                _objTransactionManager = new TransactionManager(_hostingEnvironment);
                // Unlike SaveTransactionData, this call passes the app config manager instead of a
                // content root path.
                result = _objTransactionManager.SaveSignatures(templateSignatureInfo, templateSignatureInfo.tenantCode, _appConfigManager);

                if (isTraceEnabled)
                {
                    NLogger.AddLogDetails((templateSignatureInfo != null ? templateSignatureInfo.ModuleId : 0), templateSignatureInfo.tenantCode, (templateSignatureInfo.currentUser != null ? templateSignatureInfo.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                // A missing tenantCode on the model is passed to CheckExceptionNLog as null. How
                // that call treats null is not decided in this controller.
                if (NLogger.CheckExceptionNLog(templateSignatureInfo.tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), templateSignatureInfo);
                    }
                    string serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((templateSignatureInfo != null ? templateSignatureInfo.ModuleId : 0), templateSignatureInfo.tenantCode, (templateSignatureInfo.currentUser != null ? templateSignatureInfo.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            return result;
        }

        /// <summary>
        /// Generate Report for an FilterValue for a FilterName. 
        /// In the OOTB functionality Equipment Number is the FilterName and Unit No is the FilterValue.
        /// A report is generated after perfoming query results of dynamic tables for the given filter.
        /// This functionality is executed for every report present under Setup\Report Layout for the given Filter Name eg : Equipment, Customer etc. 
        /// It returns download urls(pdf and word) for reports combined.
        /// </summary>
        /// <param name="generateReportInfo">An instance of GenerateReportInfo with , FileterName and FilterValue details.</param>
        /// <returns>Returns a List<DownloadUrl> with "pdf" and "word" urls if exist</returns>
        [Authorize]
        [HttpPost()]
        [Route("GenerateReport")]
        public List<DownloadUrl> GenerateReport([FromBody] GenerateReportInfo generateReportInfo)
        {
            // Holds the download URLs the manager returns. On failure the rethrow means the client
            // gets the error rather than an empty list.
            List<DownloadUrl> result = null;
            try
            {
                var isTraceEnabled = NLogger.CheckEnableNLog(generateReportInfo.tenantCode, "api") && NLogger.CheckUserTraceNLog(generateReportInfo.tenantCode, (generateReportInfo.currentUser != null ? generateReportInfo.currentUser : string.Empty), LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), generateReportInfo);
                    NLogger.AddLogDetails((generateReportInfo != null ? generateReportInfo.moduleId : 0), generateReportInfo.tenantCode, (generateReportInfo.currentUser != null ? generateReportInfo.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                _objTransactionManager = new TransactionManager(_hostingEnvironment);
                // The manager receives the tenant, the content root path, the app config manager
                // and the options wrapper. The fifth argument is always null and the last always
                // false on this endpoint, so any behaviour the manager keys on them is fixed here.
                result = _objTransactionManager.GenerateReport(generateReportInfo, generateReportInfo.tenantCode, _hostingEnvironment.ContentRootPath, _appConfigManager, null, _config, false);

                if (isTraceEnabled)
                {
                    NLogger.AddLogDetails((generateReportInfo != null ? generateReportInfo.moduleId : 0), generateReportInfo.tenantCode, (generateReportInfo.currentUser != null ? generateReportInfo.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                // Exception logging is gated per tenant only, not per user, so a failure is
                // recorded for any user of a tenant that has exception logging enabled.
                if (NLogger.CheckExceptionNLog(generateReportInfo.tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), generateReportInfo);
                    }
                    string serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((generateReportInfo != null ? generateReportInfo.moduleId : 0), generateReportInfo.tenantCode, (generateReportInfo.currentUser != null ? generateReportInfo.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            return result;
        }

        /// <summary>
        /// The same PreviousTransactionInfo type serves as both request and response. The caller
        /// sends the identifying fields and gets back whatever instance the manager fills or
        /// creates.
        /// </summary>
        [Authorize]
        [HttpPost()]
        [Route("GetPreviousTransaction")]
        public PreviousTransactionInfo GetPreviousTransaction([FromBody] PreviousTransactionInfo transactionInfo)
        {
            PreviousTransactionInfo result = null;
            try
            {
                // Tracing checks the tenant first. The user check runs only when tenant-level API
                // logging is on, because the && short-circuits.
                var isTraceEnabled = NLogger.CheckEnableNLog(transactionInfo.tenantCode, "api") && NLogger.CheckUserTraceNLog(transactionInfo.tenantCode, (transactionInfo.currentUser != null ? transactionInfo.currentUser : string.Empty), LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), transactionInfo);
                    NLogger.AddLogDetails((transactionInfo != null ? transactionInfo.moduleId : 0), transactionInfo.tenantCode, (transactionInfo.currentUser != null ? transactionInfo.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                _objTransactionManager = new TransactionManager(_hostingEnvironment);
                // Only the model and its tenant code reach the manager. No configuration or path
                // is passed for this lookup.
                result = _objTransactionManager.GetPreviousTransaction(transactionInfo, transactionInfo.tenantCode);

                if (isTraceEnabled)
                {
                    NLogger.AddLogDetails((transactionInfo != null ? transactionInfo.moduleId : 0), transactionInfo.tenantCode, (transactionInfo.currentUser != null ? transactionInfo.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(transactionInfo.tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), transactionInfo);
                    }
                    string serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((transactionInfo != null ? transactionInfo.moduleId : 0), transactionInfo.tenantCode, (transactionInfo.currentUser != null ? transactionInfo.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }

            // Returns the manager's result as is, including null if the manager produced none.
            return result;
        }
        #endregion

        #region DATA METHODS
        /// <summary>
        /// Get Dynamic Template Data (DropDown,AutoComplete and Table) to be applied on Controls present in the opened template.
        /// DropDown and AutoComplete changes are applied immediately to the control.
        /// For table controls a cell change triggers a event where query is performed at server end for the table row and returns 
        /// queried values for that table row.
        /// These queried values are applied to that specific row.
        /// </summary>
        /// <param name="dynamicInfo">dictionary with Form Id,Question Id,Form Code,Row Code,Unit No and Request. value for key "Request" is a json serialized
        /// string of instance of AutoFillTableRequest.</param>
        /// It returns the dynamically generated template Data
        [Authorize]
        [HttpPost()]
        [Route("GetDynamicTemplateData")]
        public Dictionary<string, List<DynamicDataForForm>> GetDynamicTemplateData([FromBody]Dictionary<string, string> dynamicInfo)
        {
            // Maps each key returned by the manager to the list of DynamicDataForForm entries for
            // that key. The keys themselves are decided by the manager.
            Dictionary<string, List<DynamicDataForForm>> result = null;
            try
            {
                // tenantCode is mandatory in the body and currentUser optional. The start log
                // below passes the tenant code in the user position, while the end and exception
                // logs pass currentUser.
                var isTraceEnabled = NLogger.CheckEnableNLog(dynamicInfo["tenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dynamicInfo["tenantCode"].ToString(), (dynamicInfo.ContainsKey("currentUser")) ? dynamicInfo["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dynamicInfo);
                    NLogger.AddLogDetails((dynamicInfo.ContainsKey("moduleId") && dynamicInfo["moduleId"] != null) ? Convert.ToInt16(dynamicInfo["moduleId"]) : 0, dynamicInfo["tenantCode"].ToString(), dynamicInfo["tenantCode"].ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                _objTransactionManager = new TransactionManager(_hostingEnvironment);
                // The whole dictionary goes to the manager, including the Request entry, which
                // holds a JSON string. That string is not parsed here. The final false is fixed
                // for this endpoint.
                result = _objTransactionManager.GetDynamicTemplateData(dynamicInfo, dynamicInfo["tenantCode"], false);
                
                if (isTraceEnabled)
                {
                    NLogger.AddLogDetails((dynamicInfo.ContainsKey("moduleId") && dynamicInfo["moduleId"] != null) ? Convert.ToInt16(dynamicInfo["moduleId"]) : 0, dynamicInfo["tenantCode"].ToString(), (dynamicInfo.ContainsKey("currentUser")) ? dynamicInfo["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                // The tenantCode key is read again here. If it was the key that was missing, this
                // lookup throws KeyNotFoundException as well, and that exception leaves the
                // method.
                if (NLogger.CheckExceptionNLog(dynamicInfo["tenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dynamicInfo);
                    }
                    string serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((dynamicInfo.ContainsKey("moduleId") && dynamicInfo["moduleId"] != null) ? Convert.ToInt16(dynamicInfo["moduleId"]) : 0, dynamicInfo["tenantCode"].ToString(), (dynamicInfo.ContainsKey("currentUser")) ? dynamicInfo["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            return result;
        }

        [Authorize]
        [HttpPost()]
        [Route("GetUnitConfigurationData")]
        public List<DynamicDataForForm> GetUnitConfigurationData([FromBody] Dictionary<string, string> unitConfig)
        {
            // Stays null until the manager returns. A rethrown failure never reaches the return.
            List<DynamicDataForForm> lstResult = null;
            try
            {
                // Only the tenantCode and optional currentUser keys are read for tracing. All
                // other keys are left for the manager.
                var isTraceEnabled = NLogger.CheckEnableNLog(unitConfig["tenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(unitConfig["tenantCode"].ToString(), (unitConfig.ContainsKey("currentUser")) ? unitConfig["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), unitConfig);
                    NLogger.AddLogDetails((unitConfig.ContainsKey("moduleId") && unitConfig["moduleId"] != null) ? Convert.ToInt16(unitConfig["moduleId"]) : 0, unitConfig["tenantCode"].ToString(), unitConfig["tenantCode"].ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                _objTransactionManager = new TransactionManager(_hostingEnvironment);
                // Unlike most actions, no tenant code is passed separately here. The manager has
                // to take it from the dictionary itself, so the key must be present for the call
                // to reach the data it needs.
                lstResult = _objTransactionManager.GetUnitConfigurationData(unitConfig);
                
                if (isTraceEnabled)
                {
                    NLogger.AddLogDetails((unitConfig.ContainsKey("moduleId") && unitConfig["moduleId"] != null) ? Convert.ToInt16(unitConfig["moduleId"]) : 0, unitConfig["tenantCode"].ToString(), (unitConfig.ContainsKey("currentUser")) ? unitConfig["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(unitConfig["tenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), unitConfig);
                    }
                    string serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((unitConfig.ContainsKey("moduleId") && unitConfig["moduleId"] != null) ? Convert.ToInt16(unitConfig["moduleId"]) : 0, unitConfig["tenantCode"].ToString(), (unitConfig.ContainsKey("currentUser")) ? unitConfig["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            return lstResult;
        }

        /// <summary>
        /// Carries no [Authorize] attribute, no logging and no try/catch. Any exception from the
        /// manager propagates directly to ASP.NET Core's pipeline.
        /// </summary>
        [HttpPost()]
        [Route("CheckBDE")]
        public async Task<SignOffDetails> CheckBDE([FromBody] Dictionary<string, string> dictionary)
        {
            _objTransactionManager = new TransactionManager(_hostingEnvironment);
            // Awaits the manager's asynchronous lookup, so the request thread is not held while it
            // runs. The SignOffDetails it yields is returned as the JSON body.
            return await _objTransactionManager.GetSignOffDetails(dictionary);
        }

        /// <summary>
        /// Get Template Transaction History for a template opened for a NotificationNo.
        /// This is called when Dashboard Link is clicked from Notification Status to show the transaction history of the Work Order. 
        /// </summary>
        /// <param name="transactionHistoryRequest">dictionary with notificationNo as input parameter</param>
        /// <returns>returns a dictionary with notification no as key and history details eg : Start/Resume:7:SG5233:2017-11-04 11:11:53 IST:-5:30
        /// ReportType:TransactionSummaryDispatch/Receiving/Demurrage:Equipment:Submitted By:DateTime</returns>
        [Authorize]
        [HttpPost()]
        [Route("GetTransactionHistory")]
        public TransactionHistoryList GetTemplateTransactionHistory([FromBody] Dictionary<string, string> transactionHistoryRequest)
        {
            // Stays null only if the manager returns null. Failures are rethrown rather than
            // mapped to a null result.
            TransactionHistoryList result = null;
            try
            {
                // Here currentUser is read without a ContainsKey check, so both tenantCode and
                // currentUser must be present and non-null, or the request fails with
                // KeyNotFoundException or NullReferenceException before the manager is called.
                var isTraceEnabled = NLogger.CheckEnableNLog(transactionHistoryRequest["tenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(transactionHistoryRequest["tenantCode"].ToString(), (transactionHistoryRequest["currentUser"].ToString()), LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), transactionHistoryRequest);
                    NLogger.AddLogDetails((transactionHistoryRequest.ContainsKey("moduleId") && transactionHistoryRequest["moduleId"] != null) ? Convert.ToInt16(transactionHistoryRequest["moduleId"]) : 0, transactionHistoryRequest["tenantCode"].ToString(), transactionHistoryRequest["tenantCode"].ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                _objTransactionManager = new TransactionManager(_hostingEnvironment);
                // The notification details stay inside the dictionary. Only the tenant code is
                // also passed as its own argument.
                result = _objTransactionManager.GetTemplateTransactionHistory(transactionHistoryRequest, transactionHistoryRequest["tenantCode"]);

                if (isTraceEnabled)
                {
                    NLogger.AddLogDetails((transactionHistoryRequest.ContainsKey("moduleId") && transactionHistoryRequest["moduleId"] != null) ? Convert.ToInt16(transactionHistoryRequest["moduleId"]) : 0, transactionHistoryRequest["tenantCode"].ToString(), transactionHistoryRequest["currentUser"].ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(transactionHistoryRequest["tenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), transactionHistoryRequest);
                    }
                    string serializedData = NLogger.GetSerializedData(ex);
                    // Because the exception log reads currentUser without a guard, a request that
                    // failed because that key was missing throws again at this line.
                    NLogger.AddLogDetails((transactionHistoryRequest.ContainsKey("moduleId") && transactionHistoryRequest["moduleId"] != null) ? Convert.ToInt16(transactionHistoryRequest["moduleId"]) : 0, transactionHistoryRequest["tenantCode"].ToString(), transactionHistoryRequest["currentUser"].ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            return result;
        }

        /// <summary>
        /// Get the data of a saved transaction.
        /// </summary>
        /// <param name="transactionDataRequest">dictionary with notificationNo and transactionId as input parameter</param>
        /// <returns>returns an instance of TemplateInfo with the transaction data</returns>
        [Authorize]
        [HttpPost()]
        [Route("GetTransactionData")]
        public TemplateInfo GetTransactionData([FromBody] Dictionary<string, string> transactionDataRequest)
        {
            // Stays null unless the manager returns a TemplateInfo. A failure leaves through the
            // rethrow.
            TemplateInfo result = null;
            try
            {
                // As in GetTemplateTransactionHistory, currentUser is required rather than
                // optional here. The trace check indexes it directly.
                var isTraceEnabled = NLogger.CheckEnableNLog(transactionDataRequest["tenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(transactionDataRequest["tenantCode"].ToString(), (transactionDataRequest["currentUser"].ToString()), LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), transactionDataRequest);
                    NLogger.AddLogDetails((transactionDataRequest.ContainsKey("moduleId") && transactionDataRequest["moduleId"] != null) ? Convert.ToInt16(transactionDataRequest["moduleId"]) : 0, transactionDataRequest["tenantCode"].ToString(), (transactionDataRequest["currentUser"].ToString()), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                _objTransactionManager = new TransactionManager(_hostingEnvironment);
                // The transactionId and any other lookup keys travel inside the dictionary. The
                // tenant is passed both inside it and as its own argument.
                result = _objTransactionManager.GetTransactionData(transactionDataRequest, transactionDataRequest["tenantCode"]);

                if (isTraceEnabled)
                {
                    NLogger.AddLogDetails((transactionDataRequest.ContainsKey("moduleId") && transactionDataRequest["moduleId"] != null) ? Convert.ToInt16(transactionDataRequest["moduleId"]) : 0, transactionDataRequest["tenantCode"].ToString(), transactionDataRequest["currentUser"].ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(transactionDataRequest["tenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), transactionDataRequest);
                    }
                    string serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((transactionDataRequest.ContainsKey("moduleId") && transactionDataRequest["moduleId"] != null) ? Convert.ToInt16(transactionDataRequest["moduleId"]) : 0, transactionDataRequest["tenantCode"].ToString(), transactionDataRequest["currentUser"].ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            return result;
        }

        /// <summary>
        /// Get Download Urls of Report and media files if any for a search Value of a search field.
        /// In the OOTB functionality the search field is Unit No and search value is the E000001 etc.
        /// </summary>
        /// <param name="searchDocumentRequest">dictionary with key as SearchFor with value as Media/Report/All and an key with SearchValue
        /// For OOTB case it can be E000001 one instance of Unit No </param>
        /// <returns>Returns  List<DownloadUrl></returns>
        [Authorize]
        [HttpPost()]
        [Route("DownloadReport")]
        public List<DownloadUrl> DownloadReport([FromBody] SearchRequest searchDocumentRequest)
        {
            // Holds the URLs returned for the search. The list is built entirely by the manager.
            List<DownloadUrl> result = null;
            try
            {
                // The request model supplies the tenant and user. A null currentUser becomes an
                // empty string for the trace check.
                var isTraceEnabled = NLogger.CheckEnableNLog(searchDocumentRequest.tenantCode, "api") && NLogger.CheckUserTraceNLog(searchDocumentRequest.tenantCode, (searchDocumentRequest.currentUser != null ? searchDocumentRequest.currentUser : string.Empty), LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), searchDocumentRequest);
                    // The model's moduleId goes through Convert.ToInt16, so a value of 12 becomes
                    // 12, a null becomes 0, and a value outside the short range throws
                    // OverflowException.
                    NLogger.AddLogDetails((searchDocumentRequest != null ? Convert.ToInt16(searchDocumentRequest.moduleId) : 0), searchDocumentRequest.tenantCode, (searchDocumentRequest.currentUser != null ? searchDocumentRequest.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                _objTransactionManager = new TransactionManager(_hostingEnvironment);
                // The manager receives the search model, its tenant, the app config manager and
                // the options wrapper. The URLs it builds are returned unchanged.
                result = _objTransactionManager.DownloadReport(searchDocumentRequest, searchDocumentRequest.tenantCode, _appConfigManager, _config);

                if (isTraceEnabled)
                {
                    NLogger.AddLogDetails((searchDocumentRequest != null ? Convert.ToInt16(searchDocumentRequest.moduleId) : 0), searchDocumentRequest.tenantCode, (searchDocumentRequest.currentUser != null ? searchDocumentRequest.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(searchDocumentRequest.tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), searchDocumentRequest);
                    }
                    string serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((searchDocumentRequest != null ? Convert.ToInt16(searchDocumentRequest.moduleId) : 0), searchDocumentRequest.tenantCode, (searchDocumentRequest.currentUser != null ? searchDocumentRequest.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            return result;
        }

        /// <summary>
        /// No [Authorize] attribute. Unlike most dictionary actions, this one reads "TenantCode"
        /// and "TransactionId" with capital letters. Model binding fills a Dictionary whose default
        /// comparer is case-sensitive, so "tenantCode" would not match.
        /// </summary>
        [HttpPost()]
        [Route("DisplayFiles")]
        public List<DownloadUrl> DisplayFiles([FromBody] Dictionary<string, string> dictionary)
        {
            List<DownloadUrl> result = null;
            try
            {
                // currentUser counts as supplied only when the key exists and its value is
                // non-null. Otherwise the trace check gets an empty string.
                var isTraceEnabled = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null) ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                _objTransactionManager = new TransactionManager(_hostingEnvironment);
                // TransactionId is converted with Convert.ToInt32, so "42" gives 42, a null value
                // gives 0, and "4x" throws FormatException. The whole dictionary also goes along
                // to the manager.
                result = _objTransactionManager.DisplayFiles(dictionary, Convert.ToInt32(dictionary["TransactionId"]), Convert.ToString(dictionary["TenantCode"]), _appConfigManager, _config);

                if (isTraceEnabled)
                {
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null) ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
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
                    string serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null) ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), ((dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            return result;
        }

        /// <summary>
        /// No [Authorize] attribute. It reads the same capitalised TenantCode and TransactionId
        /// keys as DisplayFiles, plus two optional flags.
        /// </summary>
        [HttpPost()]
        [Route("GetUploadedMediaFiles")]
        public List<DownloadUrl> GetUploadedMediaFiles([FromBody] Dictionary<string, string> dictionary)
        {
            List<DownloadUrl> result = null;
            try
            {
                var isTraceEnabled = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null) ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                _objTransactionManager = new TransactionManager(_hostingEnvironment);
                // ShowReport defaults to false when absent, and "true" or "false" parse
                // case-insensitively, while other text throws FormatException. TransactionChecksum
                // defaults to an empty string. With {"TransactionId":"42","ShowReport":"true"},
                // the manager gets 42, true and "".
                result = _objTransactionManager.GetUploadedMediaFiles(dictionary, Convert.ToInt32(dictionary["TransactionId"]), Convert.ToString(dictionary["TenantCode"]), dictionary.ContainsKey("ShowReport") ? Convert.ToBoolean(dictionary["ShowReport"]) : false, dictionary.ContainsKey("TransactionChecksum") ? Convert.ToString(dictionary["TransactionChecksum"]) : "",_appConfigManager, _config);

                if (isTraceEnabled)
                {
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null) ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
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
                    string serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null) ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            // Returns the manager's list as is, including null if it produced none.
            return result;
        }
        #endregion

        #region DASHBOARD METHODS
        /// <summary>
        /// Get the list of templates for the given search criteria.
        /// A sample instance of SearchTemplate class is show below.
        /// SearchTemplate sTemp =  new SearchTemplate();
        /// sTemp.request = {"domain":"example","authenticateToken":"567686","lang":"en",
        /// "type":"check_auto_transaction_sync","function_name":"check_auto_transaction_sync","device_type":"browser","device_sn":"A6F1987E617C"};
        /// sTemp.processID = 1;
        /// sTemp.dateFormat = "date";
        /// sTemp.page = 1;
        /// sTemp.pageSize = 2;
        /// sTemp.language = "en";
        /// return Json(sTemp);
        /// </summary>
        [Authorize]
        [HttpPost()]
        [Route("GetTemplateList")]
        public List<Model.FormEngine.Template> GetTemplateList([FromBody] SearchTemplate searchTemplate)
        {
            // Holds the templates matching the search. Paging fields such as page and pageSize
            // stay on the model for the manager to apply.
            List<Model.FormEngine.Template> lstResult = null;
            try
            {
                var isTraceEnabled = NLogger.CheckEnableNLog(searchTemplate.tenantCode, "api") && NLogger.CheckUserTraceNLog(searchTemplate.tenantCode, (searchTemplate.currentUser != null ? searchTemplate.currentUser : string.Empty), LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), searchTemplate);
                    // The ?. gives null if searchTemplate were null, and Convert.ToInt16 turns
                    // that null into 0. In practice searchTemplate.tenantCode has already been
                    // read above, so execution only reaches here with a non-null model.
                    NLogger.AddLogDetails(Convert.ToInt16(searchTemplate?.moduleId), searchTemplate.tenantCode, (searchTemplate.currentUser != null ? searchTemplate.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                _objTransactionManager = new TransactionManager(_hostingEnvironment);
                // The search model, its tenant and the app config manager go to the manager. The
                // list it returns is the response body.
                lstResult = _objTransactionManager.GetTemplateList(searchTemplate, searchTemplate.tenantCode, _appConfigManager);

                if (isTraceEnabled)
                {
                    NLogger.AddLogDetails(Convert.ToInt16(searchTemplate?.moduleId), searchTemplate.tenantCode, (searchTemplate.currentUser != null ? searchTemplate.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(searchTemplate.tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), searchTemplate);
                    }
                    string serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(Convert.ToInt16(searchTemplate?.moduleId), searchTemplate.tenantCode, (searchTemplate.currentUser != null ? searchTemplate.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            return lstResult;
        }
        #endregion

        #region IDM METHODS
        /// <summary>
        /// This functionality is required for the iDM interface.
        /// An external webservice updates the iDM Document against the invoice details and then the external server makes a rest call to this API to update
        /// the file_path with iDM file URL in back office invoice table based on required details.
        /// </summary>
        /// <returns>Returns 1 for Success and 0 for Failure</returns>
        [Authorize]
        [HttpPost()]
        [Route("SaveIDMBHLFilePath")]
        public int SaveIDMBHLFilePath([FromBody] Dictionary<string,string> dictionary)
        {
            // Starts at 0 and is overwritten by the manager's integer. Per the summary, 1 marks
            // success and 0 failure, and this action passes the value through unchanged.
            int result = 0;
            try
            {
                // Reads the capitalised TenantCode key, like DisplayFiles, so a body sending
                // "tenantCode" fails with KeyNotFoundException.
                var isTraceEnabled = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null) ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                _objTransactionManager = new TransactionManager(_hostingEnvironment);
                // The dictionary is the only argument, so everything the manager needs, including
                // the tenant, must travel inside it.
                result = _objTransactionManager.SaveIDMBHLFilePath(dictionary);

                if (isTraceEnabled)
                {
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null) ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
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
                    string serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null) ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            return result;
        }
        #endregion

        #region FILE UPLOAD METHODS
        /// <summary>
        /// Get Checklist for an FilterValue for a FilterName. 
        /// In the OOTB functionality Equipment Number is the FilterName and Unit No is the FilterValue.
        /// This functionality is executed for every checklist present under Setup\Checklist for the given Filter Name eg : Equipment, Customer etc. 
        /// It returns download urls( pdf and word) for checklists combined.
        /// </summary>
        /// <param name="checklistRequest">dictionary with FilterName and FilterValue details.</param>
        /// <returns>Returns a List<DownloadUrl> with "pdf" and "word" urls if exist</returns>
        [Authorize]
        [HttpPost()]
        [Route("GetChecklist")]
        public List<DownloadUrl> GetChecklist([FromBody] Dictionary<string,string> checklistRequest)
        {
            // Holds the checklist download URLs from the manager. Stays null only if the manager
            // returns null.
            List<DownloadUrl> result = null;
            try
            {
                // Uses the lowercase tenantCode key. currentUser is optional and defaults to an
                // empty string.
                var isTraceEnabled = NLogger.CheckEnableNLog(checklistRequest["tenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(checklistRequest["tenantCode"].ToString(), (checklistRequest.ContainsKey("currentUser")) ? checklistRequest["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), checklistRequest);
                    NLogger.AddLogDetails((checklistRequest.ContainsKey("moduleId") && checklistRequest["moduleId"] != null) ? Convert.ToInt16(checklistRequest["moduleId"]) : 0, checklistRequest["tenantCode"].ToString(), (checklistRequest.ContainsKey("currentUser")) ? checklistRequest["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                _objTransactionManager = new TransactionManager(_hostingEnvironment);
                // Passes the request, its tenant, the app config manager and the options wrapper,
                // so the manager can resolve whatever file settings it needs.
                result = _objTransactionManager.GetChecklist(checklistRequest, checklistRequest["tenantCode"],_appConfigManager, _config);

                if (isTraceEnabled)
                {
                    NLogger.AddLogDetails((checklistRequest.ContainsKey("moduleId") && checklistRequest["moduleId"] != null) ? Convert.ToInt16(checklistRequest["moduleId"]) : 0, checklistRequest["tenantCode"].ToString(), (checklistRequest.ContainsKey("currentUser")) ? checklistRequest["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(checklistRequest["tenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), checklistRequest);
                    }
                    string serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((checklistRequest.ContainsKey("moduleId") && checklistRequest["moduleId"] != null) ? Convert.ToInt16(checklistRequest["moduleId"]) : 0, checklistRequest["tenantCode"].ToString(), ((checklistRequest.ContainsKey("currentUser")) ? checklistRequest["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            return result;
        }

        /// <summary>
        /// This method is called when saving FileUploadCommonData after new document/media file upload.
        /// </summary>
        /// <param name="fileCommonData"></param>
        /// <returns></returns>
        [Authorize]
        [HttpPost()]
        [Route("SaveFileUploadCommonData")]
        public bool SaveFileUploadCommonData([FromBody] FileCommonData fileCommonData)
        {
            // Defaults to false, but a failure never returns this default because the catch
            // rethrows.
            bool result = false;
            try
            {
                // The model's tenantCode and currentUser drive the trace check. ModuleId, with a
                // capital M on this model, is logged without conversion.
                var isTraceEnabled = NLogger.CheckEnableNLog(fileCommonData.tenantCode, "api") && NLogger.CheckUserTraceNLog(fileCommonData.tenantCode, (fileCommonData.currentUser != null ? fileCommonData.currentUser : string.Empty), LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), fileCommonData);
                    NLogger.AddLogDetails((fileCommonData != null ? fileCommonData.ModuleId : 0), fileCommonData.tenantCode, (fileCommonData.currentUser != null ? fileCommonData.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                _objTransactionManager = new TransactionManager(_hostingEnvironment);
                // No tenant is passed separately. The manager reads it from the model along with
                // the app config manager and the options.
                result = _objTransactionManager.SaveFileUploadCommonData(fileCommonData, _appConfigManager, _config);

                if (isTraceEnabled)
                {
                    NLogger.AddLogDetails((fileCommonData != null ? fileCommonData.ModuleId : 0), fileCommonData.tenantCode, (fileCommonData.currentUser != null ? fileCommonData.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(fileCommonData.tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), fileCommonData);
                    }
                    string serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((fileCommonData != null ? fileCommonData.ModuleId : 0), fileCommonData.tenantCode, (fileCommonData.currentUser != null ? fileCommonData.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            return result;
        }

        [Authorize]
        [HttpPost()]
        [Route("SaveChunkOnStaging")]
        public bool SaveChunkOnStaging([FromBody] ChunkDetails chunkDetails)
        {
            // Holds the manager's save result. It is returned only when the call completes without
            // throwing.
            bool result = false;
            // The chunk text of the request is replaced for the log: it is kept and handed on.
            string receivedChunkData = chunkDetails.ChunkData;
            // chunk is a second reference to the same bound object, not a copy, since ChunkDetails
            // is a class. Setting ChunkData through chunk therefore also changes
            // chunkDetails.ChunkData.
            ChunkDetails chunk = chunkDetails;
            chunk.ChunkData = "Chunk data received";
            try
            {
                var isTraceEnabled = NLogger.CheckEnableNLog(chunkDetails.tenantCode, "api") && NLogger.CheckUserTraceNLog(chunkDetails.tenantCode, (chunkDetails.currentUser != null ? chunkDetails.currentUser : string.Empty), LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    // Serializes the object while ChunkData holds the placeholder text, so the
                    // start entry records that text instead of the received chunk.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), chunk);
                    NLogger.AddLogDetails((chunkDetails != null ? chunkDetails.ModuleId : 0), chunkDetails.tenantCode, (chunkDetails.currentUser != null ? chunkDetails.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                _objTransactionManager = new TransactionManager(_hostingEnvironment);
                // This restore has to come before the manager call. Without it, the placeholder
                // set above would be what SaveChunkOnStaging receives in place of the uploaded
                // chunk.
                chunkDetails.ChunkData = receivedChunkData;
                // The manager gets the restored request together with the app config manager and
                // the options wrapper.
                result = _objTransactionManager.SaveChunkOnStaging(chunkDetails, _appConfigManager, _config);

                if (isTraceEnabled)
                {
                    NLogger.AddLogDetails((chunkDetails != null ? chunkDetails.ModuleId : 0), chunkDetails.tenantCode, (chunkDetails.currentUser != null ? chunkDetails.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(chunkDetails.tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), chunk);
                    }
                    string serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((chunkDetails != null ? chunkDetails.ModuleId : 0), chunkDetails.tenantCode, (chunkDetails.currentUser != null ? chunkDetails.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            return result;
        }

        /// <summary>
        /// This method is called when IDM Save is called to get the status of File upload.
        /// If file upload is successful the file name will be updated in file_path column in transaction_file_data table.
        /// This calls another method in iDM webservice wsDocTypeDGWProcess.wsDocTypeDGWProcessClient.GetProcessResult and uses proceeded_id received from iDM webservice,
        /// which proceeded_id is triggered from the webservice function wsDocTypeDGWProcess.wsDocTypeDGWProcessClient.CreateFromProcessMessage
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        [Authorize]
        [HttpPost()]
        [Route("GetIDMFileUploadStatus")]
        public List<DownloadUrl> GetIDMFileUploadStatus([FromBody] Dictionary<string, string> dictionary)
        {
            // Holds the URLs returned after the upload status check. Stays null only if the
            // manager returns null.
            List<DownloadUrl> result = null;
            try
            {
                // Reads lowercase tenantCode here, unlike DisplayFiles and GetUploadedMediaFiles.
                // currentUser is optional.
                var isTraceEnabled = NLogger.CheckEnableNLog(dictionary["tenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["tenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null) ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["tenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                _objTransactionManager = new TransactionManager(_hostingEnvironment);
                // Requires transactionId, fileName, fileType and tenantCode keys. Only
                // transactionId is converted to an int, with null giving 0 and non-numeric text
                // throwing FormatException. The others go through Convert.ToString, which returns
                // a null string for a null value.
                result = _objTransactionManager.GetIDMFileUploadStatus(dictionary, Convert.ToInt32(dictionary["transactionId"]), Convert.ToString(dictionary["fileName"]), Convert.ToString(dictionary["fileType"]), Convert.ToString(dictionary["tenantCode"]),_appConfigManager, _config);

                if (isTraceEnabled)
                {
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null) ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["tenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["tenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null) ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["tenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            return result;
        }

        /// <summary>
        /// This method gets hit after the iDM file update to acknowledge/set the is_acknowledged column to true.
        /// This calls another method in iDM webservice wsDocTypeDGWProcess.wsDocTypeDGWProcessClient.GetProcessResult and uses proceeded_id received from iDM webservice,
        /// which proceeded_id is triggered from the webservice function wsDocTypeDGWProcess.wsDocTypeDGWProcessClient.CreateFromProcessMessage
        /// </summary>
        /// <param name="documentDetails"></param>
        /// <returns></returns>
        [HttpPost()]
        [Route("AcknowledgeIDMFileUploadStatus")]
        public int AcknowledgeIDMFileUploadStatus([FromBody]DocumentDetails documentDetails)
        {
            // No [Authorize] attribute. Starts at 0 and takes the manager's integer as the
            // response.
            int result = 0;
            try
            {
                // DocumentDetails names its tenant property TenantCode, with a capital T. Its
                // currentUser and ModuleId are used the same way as on the other models.
                var isTraceEnabled = NLogger.CheckEnableNLog(documentDetails.TenantCode, "api") && NLogger.CheckUserTraceNLog(documentDetails.TenantCode, (documentDetails.currentUser != null ? documentDetails.currentUser : string.Empty), LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), documentDetails);
                    NLogger.AddLogDetails((documentDetails != null ? documentDetails.ModuleId : 0), documentDetails.TenantCode, (documentDetails.currentUser != null ? documentDetails.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                _objTransactionManager = new TransactionManager(_hostingEnvironment);
                // The document model, the app config manager and the options wrapper go to the
                // manager. No tenant is passed separately.
                result = _objTransactionManager.AcknowledgeIDMFileUploadStatus(documentDetails, _appConfigManager, _config);

                if (isTraceEnabled)
                {
                    NLogger.AddLogDetails((documentDetails != null ? documentDetails.ModuleId : 0), documentDetails.TenantCode, (documentDetails.currentUser != null ? documentDetails.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(documentDetails.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), documentDetails);
                    }
                    string serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((documentDetails != null ? documentDetails.ModuleId : 0), documentDetails.TenantCode, (documentDetails.currentUser != null ? documentDetails.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            return result;
        }
        #endregion

        #region DML-MASTER METHODS
        /// <summary>
        /// Get Static Template Data to be applied on Controls present in the opened template.
        /// </summary>
        /// <param name="staticInfo">dictionary with the template details and tenantCode.</param>
        /// It returns the static template Data
        [Authorize]
        [HttpPost()]
        [Route("GetStaticTemplateData")]
        public Dictionary<string, List<StaticDataForForm> > GetStaticTemplateData([FromBody] Dictionary<string, string> staticInfo)
        {
            // Maps each key from the manager to a list of StaticDataForForm entries, mirroring the
            // dynamic-data endpoint but with static data.
            Dictionary<string, List<StaticDataForForm>> result = null;
            try
            {
                // tenantCode is mandatory and currentUser optional. Here the user, not the tenant,
                // is passed to both the start and end logs.
                var isTraceEnabled = NLogger.CheckEnableNLog(staticInfo["tenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(staticInfo["tenantCode"].ToString(), (staticInfo.ContainsKey("currentUser")) ? staticInfo["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), staticInfo);
                    NLogger.AddLogDetails((staticInfo.ContainsKey("moduleId") && staticInfo["moduleId"] != null) ? Convert.ToInt16(staticInfo["moduleId"]) : 0, staticInfo["tenantCode"].ToString(), (staticInfo.ContainsKey("currentUser")) ? staticInfo["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                _objTransactionManager = new TransactionManager(_hostingEnvironment);
                // Only the dictionary and its tenant reach the manager. No configuration or path
                // is passed.
                result = _objTransactionManager.GetStaticTemplateData(staticInfo, staticInfo["tenantCode"]);

                if (isTraceEnabled)
                {
                    NLogger.AddLogDetails((staticInfo.ContainsKey("moduleId") && staticInfo["moduleId"] != null) ? Convert.ToInt16(staticInfo["moduleId"]) : 0, staticInfo["tenantCode"].ToString(), (staticInfo.ContainsKey("currentUser")) ? staticInfo["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(staticInfo["tenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), staticInfo);
                    }
                    string serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((staticInfo.ContainsKey("moduleId") && staticInfo["moduleId"] != null) ? Convert.ToInt16(staticInfo["moduleId"]) : 0, staticInfo["tenantCode"].ToString(), (staticInfo.ContainsKey("currentUser")) ? staticInfo["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            return result;
        }

        /// <summary>
        /// Get File ending in pdf or jpeg  for display.
        /// </summary>
        /// <param name="filePath">Relative path to the file where the it is saved on server</param>
        /// <returns>Returns the File object.</returns>
        [HttpGet()]
        [Route("GetPublicLink")]
        public ActionResult GetPublicLink([FromQuery] string filePath, [FromQuery] string callFrom = "", [FromQuery] string tenantCode = "", string currentCustomer = "")
        {
            // Holds whatever ActionResult the DocumentManager returns. The response is that result
            // itself, not a serialized model.
            ActionResult result = null;
            try
            {
                // All inputs come from the query string. tenantCode and currentCustomer default to
                // empty strings, and currentCustomer takes the place of the user for the trace
                // check.
                var isTraceEnabled = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentCustomer, LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    // Only filePath and callFrom are serialized as the method input. The tenant
                    // and customer appear in their own log arguments.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), filePath, callFrom);
                    // No module id is available on this GET, so 0 is logged for it in the start,
                    // end and exception entries alike.
                    NLogger.AddLogDetails(0, tenantCode, currentCustomer, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                // A new DocumentManager is built per call from the distributed cache. This action
                // never uses TransactionManager.
                DocumentManager _objDocumentManager = new DocumentManager(_distributedCache);
                result = _objDocumentManager.GetPublicLink(filePath, callFrom, tenantCode);

                if (isTraceEnabled)
                {
                    NLogger.AddLogDetails(0, tenantCode, currentCustomer, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), filePath, callFrom);
                    }
                    string serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(0, tenantCode, currentCustomer, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            return result;
        }

        /// <summary>
        /// Returns the manager's activity list for the tenant given in the body. Both tenantCode
        /// and a non-null currentUser key are read in lowercase.
        /// </summary>
        [Authorize]
        [HttpPost()]
        [Route("GetActivities")]
        public List<ActivityType> GetActivities([FromBody] Dictionary<string, string> dictionary)
        {
            List<ActivityType> result = null;
            try
            {
                // currentUser counts as supplied only when the key exists and its value is
                // non-null. Anything else becomes an empty string for the user-level check.
                var isTraceEnabled = NLogger.CheckEnableNLog(dictionary["tenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["tenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null) ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["tenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                _objTransactionManager = new TransactionManager(_hostingEnvironment);
                // The dictionary is the sole argument, so the manager takes the tenant and any
                // filter values from it.
                result = _objTransactionManager.GetActivities(dictionary);

                if (isTraceEnabled)
                {
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null) ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["tenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["tenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null) ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["tenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            return result;
        }
        #endregion

        #region MOBILE-OFFLINE METHODS
        /// <summary>
        /// Get list of templates/activities assigned to the user
        /// </summary>
        /// <returns>TemplateListActivity</returns>
        [Authorize]
        [HttpPost()]
        [Route("GetTemplateDataListForOffline")]
        public System.Collections.Generic.List<TemplateListActivity> GetTemplateDataListForOffline([FromBody] SearchTemplateOffline searchTemplate)
        {
            // Holds the offline activity list. The fully qualified generic List names the same
            // System.Collections.Generic type used elsewhere.
            System.Collections.Generic.List<TemplateListActivity> result = null;
            try
            {
                // SearchTemplateOffline supplies the tenant and user. The moduleId is converted
                // with Convert.ToInt16 below, where null gives 0.
                var isTraceEnabled = NLogger.CheckEnableNLog(searchTemplate.tenantCode, "api") && NLogger.CheckUserTraceNLog(searchTemplate.tenantCode, (searchTemplate.currentUser != null ? searchTemplate.currentUser : string.Empty), LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), searchTemplate);
                    NLogger.AddLogDetails(Convert.ToInt16(searchTemplate.moduleId), searchTemplate.tenantCode, (searchTemplate.currentUser != null ? searchTemplate.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                _objTransactionManager = new TransactionManager(_hostingEnvironment);
                // The manager receives the model, its tenant and the app config manager, and
                // returns the list given back to the client.
                result = _objTransactionManager.GetTemplateDataListForOffline(searchTemplate, searchTemplate.tenantCode, _appConfigManager);

                if (isTraceEnabled)
                {
                    NLogger.AddLogDetails(Convert.ToInt16(searchTemplate.moduleId), searchTemplate.tenantCode, (searchTemplate.currentUser != null ? searchTemplate.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(searchTemplate.tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), searchTemplate);
                    }
                    string serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(Convert.ToInt16(searchTemplate.moduleId), searchTemplate.tenantCode, (searchTemplate.currentUser != null ? searchTemplate.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            return result;
        }

        /// <summary>
        /// This method return Form/Template for offline operations
        /// </summary>
        /// <param name="lstSearchTemplate">lstSearchTemplate</param>
        /// <returns>
        /// Dictionary<string, object>
        /// </returns>
        [Authorize]
        [HttpPost()]
        [Route("GetOfflineTemplateData")]
        public Dictionary<string, object> GetOfflineTemplateData([FromBody] List<SearchTemplateOffline> lstSearchTemplate)
        {
            // Holds the offline template payload as a string-to-object map whose entries are
            // decided by the manager.
            Dictionary<string, object> result = null;
            try
            {
                // The first element of the list supplies the tenant, the user and the module for
                // logging and the tenant for the manager. An empty list throws
                // ArgumentOutOfRangeException here, so at least one entry is required. Later
                // entries are only seen by the manager.
                var isTraceEnabled = NLogger.CheckEnableNLog(lstSearchTemplate[0].tenantCode, "api") && NLogger.CheckUserTraceNLog(lstSearchTemplate[0].tenantCode, (lstSearchTemplate[0].currentUser != null ? lstSearchTemplate[0].currentUser : string.Empty), LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), lstSearchTemplate);
                    NLogger.AddLogDetails(Convert.ToInt16(lstSearchTemplate[0].moduleId), lstSearchTemplate[0].tenantCode, (lstSearchTemplate[0].currentUser != null ? lstSearchTemplate[0].currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                _objTransactionManager = new TransactionManager(_hostingEnvironment);
                // The whole list goes to the manager with the first element's tenant. Note the
                // argument order: options before the app config manager, the reverse of most calls
                // in this controller.
                result = _objTransactionManager.GetOfflineTemplateData(lstSearchTemplate, lstSearchTemplate[0].tenantCode, _config, _appConfigManager);

                if (isTraceEnabled)
                {
                    NLogger.AddLogDetails(Convert.ToInt16(lstSearchTemplate[0].moduleId), lstSearchTemplate[0].tenantCode, (lstSearchTemplate[0].currentUser != null ? lstSearchTemplate[0].currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                // The exception path indexes element 0 again. If the list was empty, this check
                // throws the same ArgumentOutOfRangeException and that exception leaves the
                // method.
                if (NLogger.CheckExceptionNLog(lstSearchTemplate[0].tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), lstSearchTemplate);
                    }
                    string serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(Convert.ToInt16(lstSearchTemplate[0].moduleId), lstSearchTemplate[0].tenantCode, (lstSearchTemplate[0].currentUser != null ? lstSearchTemplate[0].currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            return result;
        }

        /// <summary>
        /// Takes a TransactionRequest and returns the manager's TransactionHistoryList for a user
        /// or a piece of equipment.
        /// </summary>
        [Authorize]
        [HttpPost()]
        [Route("GetTransactionsByUserOrEquip")]
        public TransactionHistoryList GetTransactionsByUserOrEquip([FromBody] TransactionRequest transactionRequest)
        {
            TransactionHistoryList result = null;
            try
            {
                // A null currentUser becomes an empty string for the user-level trace check, as it
                // does for the manager argument below.
                var isTraceEnabled = NLogger.CheckEnableNLog(transactionRequest.tenantCode, "api") && NLogger.CheckUserTraceNLog(transactionRequest.tenantCode, (transactionRequest.currentUser != null ? transactionRequest.currentUser : string.Empty), LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), transactionRequest);
                    NLogger.AddLogDetails(Convert.ToInt16(transactionRequest.moduleId), transactionRequest.tenantCode, (transactionRequest.currentUser != null ? transactionRequest.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                _objTransactionManager = new TransactionManager(_hostingEnvironment);
                // The current user is passed as its own argument, with the same empty-string
                // fallback the logs use, so the manager never receives null for it from this
                // action.
                result = _objTransactionManager.GetTransactionsByUserOrEquip(transactionRequest, _appConfigManager, _config, transactionRequest.currentUser != null ? transactionRequest.currentUser : string.Empty);

                if (isTraceEnabled)
                {
                    NLogger.AddLogDetails(Convert.ToInt16(transactionRequest.moduleId), transactionRequest.tenantCode, (transactionRequest.currentUser != null ? transactionRequest.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(transactionRequest.tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), transactionRequest);
                    }
                    string serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(Convert.ToInt16(transactionRequest.moduleId), transactionRequest.tenantCode, (transactionRequest.currentUser != null ? transactionRequest.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            return result;
        }

        [Authorize]
        [HttpPost()]
        [Route("DeleteTransaction")]
        public bool DeleteTransaction([FromBody] Dictionary<string, string> dictionary)
        {
            // Defaults to false. On failure the method rethrows instead of returning it.
            bool result = false;
            try
            {
                // tenantCode is required in lowercase. currentUser is optional and is used only
                // when present and non-null.
                var isTraceEnabled = NLogger.CheckEnableNLog(dictionary["tenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["tenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null) ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["tenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                _objTransactionManager = new TransactionManager(_hostingEnvironment);
                // The manager receives the dictionary and the app config manager, and the bool it
                // returns is the response body.
                result = _objTransactionManager.DeleteTransaction(dictionary, _appConfigManager);

                if (isTraceEnabled)
                {
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null) ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["tenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["tenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null) ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["tenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            return result;
        }

        /// <summary>
        /// Takes a ListTransactionRequest, whose properties are named TenantCode and ModuleId, and
        /// returns the manager's history list.
        /// </summary>
        [Authorize]
        [HttpPost()]
        [Route("GetTransactionsHistoryByUserOrEquip")]
        public TransactionHistoryList GetTransactionsHistoryByUserOrEquip([FromBody] ListTransactionRequest transactionRequest)
        {
            TransactionHistoryList result = null;
            try
            {
                // Reads TenantCode with a capital T from this model, unlike TransactionRequest in
                // the previous action.
                var isTraceEnabled = NLogger.CheckEnableNLog(transactionRequest.TenantCode, "api") && NLogger.CheckUserTraceNLog(transactionRequest.TenantCode, (transactionRequest.currentUser != null ? transactionRequest.currentUser : string.Empty), LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), transactionRequest);
                    NLogger.AddLogDetails(Convert.ToInt16(transactionRequest.ModuleId), transactionRequest.TenantCode, (transactionRequest.currentUser != null ? transactionRequest.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                _objTransactionManager = new TransactionManager(_hostingEnvironment);
                // Mirrors GetTransactionsByUserOrEquip: the model, app config manager, options and
                // the user with an empty-string fallback.
                result = _objTransactionManager.GetTransactionsHistoryByUserOrEquip(transactionRequest, _appConfigManager, _config, transactionRequest.currentUser != null ? transactionRequest.currentUser : string.Empty);

                if (isTraceEnabled)
                {
                    NLogger.AddLogDetails(Convert.ToInt16(transactionRequest.ModuleId), transactionRequest.TenantCode, (transactionRequest.currentUser != null ? transactionRequest.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(transactionRequest.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), transactionRequest);
                    }
                    string serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(Convert.ToInt16(transactionRequest.ModuleId), transactionRequest.TenantCode, (transactionRequest.currentUser != null ? transactionRequest.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            return result;
        }

        /// <summary>
        /// Saves the uploaded image in chunks in a separate folder (eg-renamed Upload folder to Staging)
        /// When all chunks are uploaded, merges all the chunks in one file and saves in upload folder. 
        /// </summary>
        [Authorize]
        [HttpPost()]
        [Route("SaveChunks")]
        public ChunkDetails SaveChunks([FromBody] ChunkDetails chunkDetails)
        {
            // Starts as an empty ChunkDetails but is replaced by the manager's return value on
            // success. Failures leave through the rethrow, so the empty instance is never
            // returned.
            ChunkDetails chunk = new ChunkDetails();
            try
            {
                var isTraceEnabled = NLogger.CheckEnableNLog(chunkDetails.tenantCode, "api") && NLogger.CheckUserTraceNLog(chunkDetails.tenantCode, (chunkDetails.currentUser != null ? chunkDetails.currentUser : string.Empty), LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    // Logs a chosen set of properties instead of the whole object, so ChunkData,
                    // which is not among them, never reaches the start log. The ?. on chunkDetails
                    // has no effect on the outcome, since chunkDetails.FileName is read first and
                    // would already have thrown on null.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), chunkDetails.FileName, chunkDetails.ChunkName, chunkDetails?.QuestionId, chunkDetails?.TransactionId, chunkDetails.isSubmitEvent, chunkDetails.isFileUploadComplete, chunkDetails.IDM_PID, chunkDetails?.fileId, chunkDetails.isCurrentChunckSaved);
                    NLogger.AddLogDetails((chunkDetails != null ? chunkDetails.ModuleId : 0), chunkDetails.tenantCode, (chunkDetails.currentUser != null ? chunkDetails.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                _objTransactionManager = new TransactionManager(_hostingEnvironment);
                // The full request, chunk data included, goes to the manager with the app config
                // manager and options. The ChunkDetails it returns is the response.
                chunk = _objTransactionManager.SaveChunks(chunkDetails, _appConfigManager, _config);

                if (isTraceEnabled)
                {
                    NLogger.AddLogDetails((chunkDetails != null ? chunkDetails.ModuleId : 0), chunkDetails.tenantCode, (chunkDetails.currentUser != null ? chunkDetails.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(chunkDetails.tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        // The exception path logs the same property subset, so chunk data stays
                        // out of this entry too.
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), chunkDetails.FileName, chunkDetails.ChunkName, chunkDetails?.QuestionId, chunkDetails?.TransactionId, chunkDetails.isSubmitEvent, chunkDetails.isFileUploadComplete, chunkDetails.IDM_PID, chunkDetails?.fileId, chunkDetails.isCurrentChunckSaved);
                    }
                    string serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((chunkDetails != null ? chunkDetails.ModuleId : 0), chunkDetails.tenantCode, (chunkDetails.currentUser != null ? chunkDetails.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            return chunk;
        }

        /// <summary>
        /// Delete file for a transaction at a given question
        /// </summary>
        /// <param name="DeleteFileData"></param>
        /// <returns>
        /// Returns list of files Not-Deleted/Failed
        /// List<DeleteFilesList>
        /// </returns>
        [Authorize]
        [HttpPost()]
        [Route("DeleteFile")]
        public List<DeleteFilesList> DeleteFile([FromBody] DeleteFileData DeleteFileData)
        {
            // Has no initializer. The compiler accepts this because the catch always rethrows, so
            // the return is reached only after the manager has assigned a value.
            List<DeleteFilesList> result;
            try
            {
                // DeleteFileData names its tenant TenantCode. The user falls back to an empty
                // string when currentUser is null.
                var isTraceEnabled = NLogger.CheckEnableNLog(DeleteFileData.TenantCode, "api") && NLogger.CheckUserTraceNLog(DeleteFileData.TenantCode, (DeleteFileData.currentUser != null ? DeleteFileData.currentUser : string.Empty), LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), DeleteFileData);
                    NLogger.AddLogDetails((DeleteFileData != null ? DeleteFileData.ModuleId : 0), DeleteFileData.TenantCode, (DeleteFileData.currentUser != null ? DeleteFileData.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                _objTransactionManager = new TransactionManager(_hostingEnvironment);
                // Per the summary, the returned list holds the files that were not deleted or
                // failed, so an empty list would mean none failed.
                result = _objTransactionManager.DeleteFile(DeleteFileData, _appConfigManager);

                if (isTraceEnabled)
                {
                    NLogger.AddLogDetails((DeleteFileData != null ? DeleteFileData.ModuleId : 0), DeleteFileData.TenantCode, (DeleteFileData.currentUser != null ? DeleteFileData.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(DeleteFileData.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), DeleteFileData);
                    }
                    string serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((DeleteFileData != null ? DeleteFileData.ModuleId : 0), DeleteFileData.TenantCode, (DeleteFileData.currentUser != null ? DeleteFileData.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            return result;
        }

        /// <summary>
        /// Deletes the uploaded file from files_uploaded_data
        /// </summary>
        /// <param name="DeleteFileData"></param>
        /// <returns>
        /// Returns list of files Not-Deleted/Failed
        /// </returns>
        [Authorize]
        [HttpPost()]
        [Route("DeleteUploadedFile")]
        public List<DeleteFilesList> DeleteUploadedFile([FromBody] DeleteFileData DeleteFileData)
        {
            // Left unassigned until the manager returns. The always-rethrowing catch keeps the
            // return reachable only after that.
            List<DeleteFilesList> result;
            try
            {
                // Same trace check as DeleteFile, on the same DeleteFileData model.
                var isTraceEnabled = NLogger.CheckEnableNLog(DeleteFileData.TenantCode, "api") && NLogger.CheckUserTraceNLog(DeleteFileData.TenantCode, (DeleteFileData.currentUser != null ? DeleteFileData.currentUser : string.Empty), LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), DeleteFileData);
                    NLogger.AddLogDetails((DeleteFileData != null ? DeleteFileData.ModuleId : 0), DeleteFileData.TenantCode, (DeleteFileData.currentUser != null ? DeleteFileData.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                _objTransactionManager = new TransactionManager(_hostingEnvironment);
                // Calls DeleteUploadedFile rather than DeleteFile on the manager, with the same
                // model and app config manager.
                result = _objTransactionManager.DeleteUploadedFile(DeleteFileData, _appConfigManager);

                if (isTraceEnabled)
                {
                    NLogger.AddLogDetails((DeleteFileData != null ? DeleteFileData.ModuleId : 0), DeleteFileData.TenantCode, (DeleteFileData.currentUser != null ? DeleteFileData.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(DeleteFileData.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), DeleteFileData);
                    }
                    string serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((DeleteFileData != null ? DeleteFileData.ModuleId : 0), DeleteFileData.TenantCode, (DeleteFileData.currentUser != null ? DeleteFileData.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            return result;
        }

        [Authorize]
        [HttpPost()]
        [Route("ReGenerateReport")]
        public List<DownloadUrl> ReGenerateReport([FromBody] Dictionary<string, string> reGenerateReportData)
        {
            // Starts as an empty list and is replaced by the manager's result, so the variable is
            // never null before the call.
            List<DownloadUrl> UrlList = new();
            try
            {
                // This action uses capitalised TenantCode and ModuleId keys. currentUser stays
                // lowercase and optional.
                var isTraceEnabled = NLogger.CheckEnableNLog(reGenerateReportData["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(reGenerateReportData["TenantCode"].ToString(), (reGenerateReportData.ContainsKey("currentUser")) ? reGenerateReportData["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), reGenerateReportData);
                    NLogger.AddLogDetails((reGenerateReportData.ContainsKey("ModuleId") && reGenerateReportData["ModuleId"] != null) ? Convert.ToInt16(reGenerateReportData["ModuleId"]) : 0, reGenerateReportData["TenantCode"].ToString(), (reGenerateReportData.ContainsKey("currentUser")) ? reGenerateReportData["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                _objTransactionManager = new TransactionManager(_hostingEnvironment);
                // The manager gets the dictionary, the content root path, the app config manager
                // and the options. No tenant is passed separately.
                UrlList = _objTransactionManager.ReGenerateReport(reGenerateReportData, _hostingEnvironment.ContentRootPath, _appConfigManager, _config);

                if (isTraceEnabled)
                {
                    NLogger.AddLogDetails((reGenerateReportData.ContainsKey("ModuleId") && reGenerateReportData["ModuleId"] != null) ? Convert.ToInt16(reGenerateReportData["ModuleId"]) : 0, reGenerateReportData["TenantCode"].ToString(), (reGenerateReportData.ContainsKey("currentUser")) ? reGenerateReportData["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(reGenerateReportData["TenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), reGenerateReportData);
                    }
                    string serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((reGenerateReportData.ContainsKey("ModuleId") && reGenerateReportData["ModuleId"] != null) ? Convert.ToInt16(reGenerateReportData["ModuleId"]) : 0, reGenerateReportData["TenantCode"].ToString(), (reGenerateReportData.ContainsKey("currentUser")) ? reGenerateReportData["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            return UrlList;
        }

        /// <summary>
        /// No [Authorize] attribute. Requires tenantCode, TinyURL and strURL keys, and returns the
        /// string the manager produces.
        /// </summary>
        [HttpPost()]
        [Route("ShrinkURL")]
        public string ShrinkURL([FromBody] Dictionary<string, string> urls)
        {
            // Starts empty, so a manager that returned an empty string would be indistinguishable
            // from the default.
            string result = string.Empty;
            try
            {
                var isTraceEnabled = NLogger.CheckEnableNLog(urls["tenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(urls["tenantCode"].ToString(), (urls.ContainsKey("currentUser")) ? urls["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), urls);
                    NLogger.AddLogDetails((urls.ContainsKey("moduleId") && urls["moduleId"] != null) ? Convert.ToInt16(urls["moduleId"]) : 0, urls["tenantCode"].ToString(), (urls.ContainsKey("currentUser")) ? urls["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                _objTransactionManager = new TransactionManager(_hostingEnvironment);
                // The tenant, the optional user with an empty-string fallback, and the module (0
                // when absent) are passed individually, together with the TinyURL and strURL
                // values. The final argument is fixed to false.
                result = _objTransactionManager.ShrinkURL(urls["tenantCode"].ToString(), (urls.ContainsKey("currentUser")) ? urls["currentUser"].ToString() : string.Empty, (urls.ContainsKey("moduleId") && urls["moduleId"] != null) ? Convert.ToInt16(urls["moduleId"]) : 0, urls["TinyURL"], urls["strURL"], _appConfigManager, false);

                if (isTraceEnabled)
                {
                    NLogger.AddLogDetails((urls.ContainsKey("moduleId") && urls["moduleId"] != null) ? Convert.ToInt16(urls["moduleId"]) : 0, urls["tenantCode"].ToString(), (urls.ContainsKey("currentUser")) ? urls["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(urls["tenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), urls);
                    }
                    string serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((urls.ContainsKey("moduleId") && urls["moduleId"] != null) ? Convert.ToInt16(urls["moduleId"]) : 0, urls["tenantCode"].ToString(), (urls.ContainsKey("currentUser")) ? urls["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            return result;
        }

        /// <summary>
        /// No [Authorize] attribute. Needs TransactionId, TenantCode, SegmentNo and SONo keys, all
        /// capitalised, and returns the manager's EquipmentsRentalsLists.
        /// </summary>
        [HttpPost()]
        [Route("GetUnitConfigurationDetails")]
        public EquipmentsRentalsLists GetUnitConfigurationDetails([FromBody] Dictionary<string, string> dictionary)
        {
            EquipmentsRentalsLists result = null;
            try
            {
                // currentUser is optional. A missing TenantCode key throws KeyNotFoundException
                // before any logging.
                var isTraceEnabled = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null) ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                _objTransactionManager = new TransactionManager(_hostingEnvironment);
                // TransactionId goes through Convert.ToInt32, so "105" gives 105 and null gives 0.
                // SegmentNo and SONo pass through Convert.ToString. A missing key among the four
                // throws KeyNotFoundException.
                result = _objTransactionManager.GetUnitConfigurationDetails(Convert.ToInt32(dictionary["TransactionId"]), Convert.ToString(dictionary["TenantCode"]), Convert.ToString(dictionary["SegmentNo"]), Convert.ToString(dictionary["SONo"]), _appConfigManager, _config);

                if (isTraceEnabled)
                {
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null) ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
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
                    string serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null) ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            return result;
        }

        [Authorize]
        [HttpPost()]
        [Route("GetAutoFieldData")]
        public List<string> GetAutoFieldData([FromBody] Dictionary<string, string> request)
        {
            // Unlike the other logged actions, the result lives only inside the try and is
            // returned from there, so no default value exists outside it.
            try
            {
                // tenantCode is required and currentUser optional, as in the other lowercase-key
                // actions.
                var isTraceEnabled = NLogger.CheckEnableNLog(request["tenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(request["tenantCode"].ToString(), (request.ContainsKey("currentUser")) ? request["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), request);
                    NLogger.AddLogDetails((request.ContainsKey("moduleId") && request["moduleId"] != null) ? Convert.ToInt16(request["moduleId"]) : 0, request["tenantCode"].ToString(), (request.ContainsKey("currentUser")) ? request["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                _objTransactionManager = new TransactionManager(_hostingEnvironment);
                // Requires key, company, searchId, pageSize and tenantCode. searchId and pageSize
                // go through Convert.ToInt32, so {"searchId":"3","pageSize":"20"} gives 3 and 20,
                // while non-numeric text throws FormatException.
                var result = _objTransactionManager.GetAutoFieldData(request["key"], request["company"], Convert.ToInt32(request["searchId"]), Convert.ToInt32(request["pageSize"]), request["tenantCode"]);

                if (isTraceEnabled)
                {
                    NLogger.AddLogDetails((request.ContainsKey("moduleId") && request["moduleId"] != null) ? Convert.ToInt16(request["moduleId"]) : 0, request["tenantCode"].ToString(), (request.ContainsKey("currentUser")) ? request["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }

                // Returns after the end log, so a successful call records its end entry before the
                // response is produced.
                return result;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(request["tenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), request);
                    }
                    string serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((request.ContainsKey("moduleId") && request["moduleId"] != null) ? Convert.ToInt16(request["moduleId"]) : 0, request["tenantCode"].ToString(), (request.ContainsKey("currentUser")) ? request["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
        }
        #endregion

        #region OFFLINE METHODS
        /// <summary>
        /// No [Authorize] attribute and no logging. It maps each key returned by the manager to a
        /// list of uploaded file details for the given priorday and startday window values.
        /// </summary>
        [HttpPost()]
        [Route("GetUploadedFiles")]
        public Dictionary<string, List<FileUploadDetails>> GetUploadedFiles([FromBody] Dictionary<string, string> dictionary)
        {
            try
            {
                _objTransactionManager = new TransactionManager(_hostingEnvironment);
                // Requires priorday, startday, tenantCode and moduleId keys. moduleId is passed as
                // a string here, not converted to a number as the logging paths do elsewhere.
                return _objTransactionManager.GetUploadedFiles(Convert.ToString(dictionary["priorday"]), Convert.ToString(dictionary["startday"]), dictionary["tenantCode"], Convert.ToString(dictionary["moduleId"]));
            }
            catch (Exception ex)
            {
                // The catch only rethrows, with the original stack kept. Nothing is logged on this
                // path.
                throw;
            }
        }

        /// <summary>
        /// No [Authorize] attribute and no logging. Returns the uploaded files recorded for one
        /// transaction.
        /// </summary>
        [HttpPost()]
        [Route("GetUploadedFilesByTransactionId")]
        public List<FileUploadDetails> GetUploadedFilesByTransactionId([FromBody] Dictionary<string, string> dictionary)
        {
            try
            {
                _objTransactionManager = new TransactionManager(_hostingEnvironment);
                // Requires transactionId, tenantCode, moduleId and currentUser keys, all passed as
                // strings together with the options wrapper. A missing key throws
                // KeyNotFoundException.
                return _objTransactionManager.GetUploadedFilesByTransactionId(Convert.ToString(dictionary["transactionId"]), dictionary["tenantCode"], Convert.ToString(dictionary["moduleId"]), Convert.ToString(dictionary["currentUser"]), _config);
            }
            catch (Exception ex)
            {
                // Rethrows unchanged. There is no exception log on this endpoint.
                throw;
            }
        }

        /// <summary>
        /// No [Authorize] attribute and no logging. Returns the manager's string for one file of a
        /// transaction.
        /// </summary>
        [HttpPost()]
        [Route("GetImageFileBlob")]
        public string GetImageFileBlob([FromBody] Dictionary<string, string> dictionary)
        {
            try
            {
                _objTransactionManager = new TransactionManager(_hostingEnvironment);
                // fileId is converted with Convert.ToInt32, while transactionId stays a string.
                // Both keys and tenantCode must be present, and the options wrapper is passed
                // through.
                return _objTransactionManager.GetImageFileBlob(Convert.ToInt32(dictionary["fileId"]), dictionary["transactionId"].ToString(), dictionary["tenantCode"], _config);
            }
            catch (Exception ex)
            {
                // Rethrows as is. The client receives the original failure.
                throw;
            }
        }

        /// <summary>
        /// No [Authorize] attribute and no logging. Passes the fileId and tenantCode strings to the
        /// manager and returns its bool.
        /// </summary>
        [HttpPost()]
        [Route("AcknowledgeFileDeletedStatus")]
        public bool AcknowledgeFileDeletedStatus([FromBody] Dictionary<string, string> dictionary)
        {
            try
            {
                _objTransactionManager = new TransactionManager(_hostingEnvironment);
                // fileId is passed as the raw string here, whereas GetImageFileBlob converts it to
                // an int.
                return _objTransactionManager.AcknowledgeFileDeletedStatus(dictionary["fileId"], dictionary["tenantCode"]);
            }
            catch (Exception ex)
            {
                // Rethrows without logging, like the other actions in this region.
                throw;
            }
        }

        /// <summary>
        /// No [Authorize] attribute and no logging. Requires TenantCode, currentUser and ModuleId
        /// keys, with capitals where shown.
        /// </summary>
        [HttpPost()]
        [Route("GetInspectionAppConfigurationData")]
        public InspActivityAppConfList GetInspectionAppConfigurationData([FromBody]Dictionary<string, string> dictionary)
        {
            try
            {
                _objTransactionManager = new TransactionManager(_hostingEnvironment);
                // The tenant, app config manager, options, user and module string are passed in
                // that order. ModuleId stays a string rather than being converted.
                return _objTransactionManager.GetInspectionAppConfigurationData(Convert.ToString(dictionary["TenantCode"]), _appConfigManager, _config, dictionary["currentUser"], dictionary["ModuleId"]);
            }
            catch (Exception ex)
            {
                // Rethrows unchanged. A missing key surfaces as KeyNotFoundException from the
                // indexer.
                throw;
            }
        }

        #endregion
    }
}
