/*
 * Exposes report layout operations as authorized POST endpoints under api/ReportLayout, each
 * taking either a string dictionary or a model from the JSON body. Every logged endpoint runs the
 * same sequence. It checks whether tracing is on for the tenant and user, writes a start entry
 * with the serialized parameters, and delegates to either a ReportLayoutManager built over the
 * distributed cache or a LocalRepository bound to the tenant's data context. It then writes an end
 * entry and returns the result. On failure it writes an exception entry when exception logging is
 * on for the tenant, then rethrows. The methodInput field carries serialized parameters from the
 * start entry into the catch block.
 */
using eForms.FormCreation;
using eForms.FormTransaction;
using eForms.Logging;
using eForms.Master;
using eForms.Model.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;

namespace eForms.WebAPI.Controllers
{
    /// <summary>
    /// Every action below carries [Authorize] and [HttpPost], so each one is reached only by an
    /// authenticated POST to a path such as api/ReportLayout/GetSection. The Produces attribute
    /// restricts response formatting to JSON.
    /// </summary>
    [Produces("application/json")]
    [Route("api/ReportLayout")]
    public class ReportLayoutController : Controller
    {
        #region "Declarations"
        /// <summary>
        /// Builds a data context per tenant. The LocalRepository endpoints call cs.SetContext with
        /// the tenant code from the request each time, so one controller instance serves whichever
        /// tenant the body names.
        /// </summary>
        private Data.Common.ConnectionSetting cs = new Data.Common.ConnectionSetting();

        /// <summary>
        /// Every endpoint that reads this field first assigns it a fresh ReportLayoutManager in the
        /// same call. Nothing is carried from one request to the next through it.
        /// </summary>
        ReportLayoutManager? _objReportLayoutManager;
        /// <summary>
        /// Passed on to the manager calls that need application configuration: UploadBanner,
        /// GenerateReportHtml, GenerateTemplateHtml, PreviewReport and
        /// InsertReportBannerConfiguration.
        /// </summary>
        AppConfigManager _configManager;
        /// <summary>
        /// Read only for ContentRootPath, the application's content root directory. It is handed to
        /// the HTML generation and preview calls.
        /// </summary>
        private readonly IHostingEnvironment _hostingEnvironment;
        /// <summary>
        /// Shared by every ReportLayoutManager created in the actions and by the NLogger
        /// constructed in the constructor.
        /// </summary>
        private readonly IDistributedCache _distributedCache;
        /// <summary>
        /// Serialized request parameters for log entries. The field is filled only when tracing
        /// serialized the input for the start entry. Each catch block tests it for empty and
        /// serializes the input only in that case, so an exception entry has the input without
        /// serializing it twice.
        /// </summary>
        private string methodInput = string.Empty;
        /// <summary>
        /// Origin tag written into every log entry this controller records, start, end and
        /// exception alike.
        /// </summary>
        private string source = "API";
        #endregion
        #region "Constructor"
        /// <summary>
        /// Receives its collaborators from dependency injection. Managers and repositories are not
        /// injected: each action creates its own from the cache or the tenant context.
        /// </summary>
        public ReportLayoutController(IOptions<DefaultSetting> defaultSetting, IHostingEnvironment hostingEnvironment,
            AppConfigManager configManager, IDistributedCache distributedCache)
        {
            // Builds a DefaultConfig from the injected settings. The instance lives only in this
            // local, so any lasting effect has to come from its constructor.
            Data.Common.DefaultConfig defaultConfig = new Data.Common.DefaultConfig(defaultSetting);
            _hostingEnvironment = hostingEnvironment;
            _configManager = configManager;
            _distributedCache = distributedCache;

            // Constructs an NLogger over the same distributed cache. The actions themselves call
            // NLogger's static members.
            NLogger _logger = new NLogger(_distributedCache);
        }
        #endregion
        #region Web API
        /// <summary>
        /// Returns every report layout the manager finds for the tenant named by the tenantCode
        /// key. The body is a flat string dictionary: tenantCode is required, while currentUser and
        /// moduleId are optional and only feed logging.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAllReportLayout")]
        public List<eForms.Model.FormEngine.ReportLayout>? GetAllReportLayout([FromBody] Dictionary<string, string> dictionary)
        {
            // Starts as null and is replaced by the manager's result. The exception path always
            // rethrows, so the only way null reaches the caller is a null from the manager itself.
            List<eForms.Model.FormEngine.ReportLayout>? objReportLayout = null;
            try
            {
                // Tracing needs two switches: the tenant's api switch and the per-user trace
                // switch. Because of &&, the user check runs only when the tenant switch is on. A
                // missing or null currentUser is checked as an empty string. A missing tenantCode
                // key throws KeyNotFoundException here, and the catch block's own read of that key
                // throws again, so the second exception is the one that escapes.
                bool enableNLog = NLogger.CheckEnableNLog(dictionary["tenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["tenantCode"],
                  dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);

                if (enableNLog)
                {
                    // Serializes the request dictionary for the start entry. Keeping it in the
                    // field lets the catch block reuse it rather than serialize again.
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary });
                    // moduleId is optional: absent or null logs as 0. Otherwise it is parsed as a
                    // 16-bit integer, so "12" logs as 12, while "abc" throws FormatException and
                    // "40000" throws OverflowException. The catch block parses it again in the
                    // same way. The method label is built by reflection, here
                    // ReportLayoutController.GetAllReportLayout.
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                    dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                    LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                // A new manager per call, built over the distributed cache. The manager receives
                // only the tenant code; the rest of the dictionary is used just for logging.
                _objReportLayoutManager = new ReportLayoutManager(_distributedCache);
                objReportLayout = _objReportLayoutManager.GetAllReportLayout(dictionary["tenantCode"]);

                // The end entry repeats tenant, user, module and method label but not the
                // parameters. Only the start entry carries methodInput.
                if (enableNLog)
                {
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                    dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                    LoggingConstants.MSG_METHOD_END, source);
                }

            }
            catch (Exception ex)
            {
                // Exception logging has its own tenant switch, independent of enableNLog. Failures
                // are therefore recorded even when method tracing is off for the tenant or user.
                if (NLogger.CheckExceptionNLog(dictionary["tenantCode"], "api"))
                {
                    // methodInput is still empty when tracing was off, or when the failure came
                    // before the start entry serialized the input. Only then is it serialized
                    // here.
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary });
                    }
                    // The whole exception is serialized and logged next to its message and stack
                    // trace. An empty string is passed in the position that follows methodInput.
                    string errorMessage = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                    dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                    LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), errorMessage);
                }
                // A bare throw rethrows the same exception with its original stack trace, so the
                // caller's error handling sees the manager's failure unwrapped.
                throw;
            }
            return objReportLayout;
        }

        /// <summary>
        /// Takes a ReportLayout model as the JSON body and returns the layout mappings the manager
        /// finds for it. The model's TenantCode, currentUser and ModuleId drive logging, and the
        /// whole model drives the lookup.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetTemplateReportLayoutMapping")]
        public List<eForms.Model.FormEngine.ReportLayout>? GetTemplateReportLayoutMapping([FromBody] eForms.Model.FormEngine.ReportLayout? reportLayout)
        {
            // Null until the manager answers. A null here reaches the caller only if the manager
            // returns null, because every exception is rethrown.
            List<eForms.Model.FormEngine.ReportLayout>? objReportLayout = null;
            try
            {
                // The model is dereferenced at this point, so a missing or unparsable body raises
                // NullReferenceException inside the try. The catch reads reportLayout.TenantCode
                // too, so that exception is the one that propagates.
                bool enableNLog = NLogger.CheckEnableNLog(reportLayout.TenantCode, "api") && NLogger.CheckUserTraceNLog(reportLayout.TenantCode,
                  (reportLayout.currentUser != null ? reportLayout.currentUser : string.Empty), LoggingConstants.CALL_FROM_COMMON);

                if (enableNLog)
                {
                    // Serializes the whole model, so every property the client sent appears in the
                    // start entry, not just the ones used for logging.
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { reportLayout });
                    // ModuleId is read directly from the model rather than parsed from text, so
                    // this step raises no format or overflow errors.
                    NLogger.AddLogDetails((reportLayout != null ? reportLayout.ModuleId : 0), reportLayout.TenantCode,
                    (reportLayout.currentUser != null ? reportLayout.currentUser : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                    LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                // Fresh manager over the distributed cache, as in every manager-backed endpoint.
                _objReportLayoutManager = new ReportLayoutManager(_distributedCache);
                // The entire model goes to the manager, which decides which of its properties
                // select the mappings.
                objReportLayout = _objReportLayoutManager.GetTemplateReportLayoutMapping(reportLayout);

                if (enableNLog)
                {
                    // Closing trace entry, written only when the start entry was written, because
                    // both depend on the same enableNLog value.
                    NLogger.AddLogDetails((reportLayout != null ? reportLayout.ModuleId : 0), reportLayout.TenantCode,
                    (reportLayout.currentUser != null ? reportLayout.currentUser : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                    LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                // Exception logging is checked against the model's TenantCode. With a null body
                // this line itself throws, as noted above.
                if (NLogger.CheckExceptionNLog(reportLayout.TenantCode, "api"))
                {
                    // Serializes the model only if the start entry did not already do so.
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { reportLayout });
                    }
                    // Serialized form of the exception, logged alongside its message and stack
                    // trace.
                    string errorMessage = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((reportLayout != null ? reportLayout.ModuleId : 0), reportLayout.TenantCode,
                    (reportLayout.currentUser != null ? reportLayout.currentUser : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                    LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), errorMessage);
                }
                // Rethrows unchanged, so the HTTP pipeline decides the response for the failure.
                throw;
            }
            return objReportLayout;
        }

        /// <summary>
        /// Persists template-to-report-layout mappings sent as a ListTemplateReport wrapper, and
        /// returns the TemplateReport list the manager hands back.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("SaveTemplateReportLayoutMapping")]

        public List<eForms.Model.FormEngine.TemplateReport>? SaveTemplateReportLayoutMapping([FromBody] eForms.Model.FormEngine.ListTemplateReport? lstTemplateReport)
        {
            // Null until the manager returns. As elsewhere, exceptions never reach the return
            // below, so null means the manager produced null.
            List<eForms.Model.FormEngine.TemplateReport>? objTemplatereport = null;
            try
            {
                // Same two-switch tracing check as the other endpoints, keyed on the wrapper's
                // TenantCode and currentUser rather than on the individual items.
                bool enableNLog = NLogger.CheckEnableNLog(lstTemplateReport.TenantCode, "api") && NLogger.CheckUserTraceNLog(lstTemplateReport.TenantCode,
                   (lstTemplateReport.currentUser != null ? lstTemplateReport.currentUser : string.Empty), LoggingConstants.CALL_FROM_COMMON);

                if (enableNLog)
                {
                    // The whole wrapper, including every contained item, is serialized into the
                    // start entry. Large lists produce correspondingly large log input.
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { lstTemplateReport });
                    // Module id is the wrapper's ModuleId, read directly without parsing.
                    NLogger.AddLogDetails((lstTemplateReport != null ? lstTemplateReport.ModuleId : 0), lstTemplateReport.TenantCode,
                    (lstTemplateReport.currentUser != null ? lstTemplateReport.currentUser : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                    LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                // New manager per call, so no state from earlier saves is kept in the controller.
                _objReportLayoutManager = new ReportLayoutManager(_distributedCache);
                // The wrapper goes to the manager intact; splitting it into items and saving them
                // happen there.
                objTemplatereport = _objReportLayoutManager.SaveTemplateReportLayoutMapping(lstTemplateReport);

                if (enableNLog)
                {
                    // End entry only; it carries no parameters and no result.
                    NLogger.AddLogDetails((lstTemplateReport != null ? lstTemplateReport.ModuleId : 0), lstTemplateReport.TenantCode,
                    (lstTemplateReport.currentUser != null ? lstTemplateReport.currentUser : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                    LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                // Separate exception switch for the tenant, consulted regardless of the tracing
                // outcome.
                if (NLogger.CheckExceptionNLog(lstTemplateReport.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        // Serialized here only when tracing was off or failed before serializing.
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { lstTemplateReport });
                    }
                    string errorMessage = NLogger.GetSerializedData(ex);
                    // Exception entry with serialized input, message, stack trace and the fully
                    // serialized exception.
                    NLogger.AddLogDetails((lstTemplateReport != null ? lstTemplateReport.ModuleId : 0), lstTemplateReport.TenantCode,
                    (lstTemplateReport.currentUser != null ? lstTemplateReport.currentUser : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                    LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), errorMessage);
                }
                // Rethrow preserves the stack trace of the save failure.
                throw;
            }
            return objTemplatereport;
        }

        /// <summary>
        /// Returns the sections of one template as a non-generic IList. The sections are read
        /// straight from the tenant's LocalRepository rather than through ReportLayoutManager.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetSection")]
        public System.Collections.IList GetSection([FromBody] Dictionary<string, string> dictionary)
        {
            // Starts null and holds whatever list the repository returns.
            System.Collections.IList objSection = null;
            try
            {
                // Tracing switches are checked for tenantCode and currentUser. The templateId key
                // is not touched until the repository call.
                bool enableNLog = NLogger.CheckEnableNLog(dictionary["tenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["tenantCode"],
                  (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), LoggingConstants.CALL_FROM_COMMON);

                if (enableNLog)
                {
                    // Captures the whole dictionary, including templateId, for the start entry.
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary });
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                    LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                // SetContext builds the tenant-specific context from tenantCode. The repository is
                // created per call over that context, so the query runs against the tenant named
                // in the body.
                Data.Local.LocalRepository repository = new Data.Local.LocalRepository(cs.SetContext(dictionary["tenantCode"]));
                // templateId is parsed with Convert.ToInt32: "15" gives 15 and a null value gives
                // 0. A missing key throws KeyNotFoundException and non-numeric text throws
                // FormatException, both before the repository is queried. The tenant code is also
                // passed explicitly alongside the context.
                objSection = repository.GetSection(Convert.ToInt32(dictionary["templateId"]), dictionary["tenantCode"]);

                if (enableNLog)
                {
                    // Written only if the start entry was, since both use enableNLog.
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                    LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                // Checks exception logging for the same tenantCode used to build the context.
                if (NLogger.CheckExceptionNLog(dictionary["tenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary });
                    }
                    // Serialized exception for the log entry; the exception itself is rethrown
                    // below.
                    string errorMessage = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                    LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), errorMessage);
                }
                // Rethrow, keeping the repository's original stack trace.
                throw;
            }
            return objSection;
        }

        /// <summary>
        /// Returns the panels of one report, selected by the reportId key, from the tenant's
        /// repository as an untyped list.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetReportPanels")]
        public System.Collections.IList GetReportPanels([FromBody] Dictionary<string, string> dictionary)
        {
            // Null until the repository answers.
            System.Collections.IList reportPanels = null;
            try
            {
                // Tracing check; reportId has no part in it.
                bool enableNLog = NLogger.CheckEnableNLog(dictionary["tenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["tenantCode"],
                  (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), LoggingConstants.CALL_FROM_COMMON);

                if (enableNLog)
                {
                    // Stores the serialized dictionary for reuse by the catch block.
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary });
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                    LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                // Tenant context built from tenantCode, exactly as in GetSection.
                Data.Local.LocalRepository repository = new Data.Local.LocalRepository(cs.SetContext(dictionary["tenantCode"]));
                // reportId is parsed to an integer first, so "7" becomes 7, a null value becomes 0
                // and text like "x7" fails with FormatException. The tenant code travels both in
                // the context and as an argument.
                reportPanels = repository.GetReportPanels(Convert.ToInt32(dictionary["reportId"]), dictionary["tenantCode"]);

                if (enableNLog)
                {
                    // Closing trace entry for this call.
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                    LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                // Exception logging for the tenant, independent of the tracing decision.
                if (NLogger.CheckExceptionNLog(dictionary["tenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        // Serializes input only if not already captured.
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary });
                    }
                    string errorMessage = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                    LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), errorMessage);
                }
                // Rethrows so the caller receives the repository failure.
                throw;
            }
            return reportPanels;
        }

        /// <summary>
        /// Returns the questions of a template within one question category, as an untyped list
        /// from the repository. GetQuestionInfoBySection takes the same two keys but goes through
        /// the manager and returns typed QuestionInfo items.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetQuestions")]
        public System.Collections.IList GetQuestions([FromBody] Dictionary<string, string> dictionary)
        {
            // Null until the repository returns.
            System.Collections.IList objQuestion = null;
            try
            {
                // Same tracing decision as the other dictionary endpoints.
                bool enableNLog = NLogger.CheckEnableNLog(dictionary["tenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["tenantCode"],
                  (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), LoggingConstants.CALL_FROM_COMMON);

                if (enableNLog)
                {
                    // Start-entry input includes both templateId and queCatId.
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary });
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                    LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                // Repository over the tenant's context, created for this call only.
                Data.Local.LocalRepository repository = new Data.Local.LocalRepository(cs.SetContext(dictionary["tenantCode"]));

                // Both ids are parsed before the call, so templateId "15" and queCatId "3" arrive
                // as 15 and 3. A missing queCatId fails here with KeyNotFoundException even when
                // templateId is valid.
                objQuestion = repository.GetQuestions(Convert.ToInt32(dictionary["templateId"]), Convert.ToInt32(dictionary["queCatId"]), dictionary["tenantCode"]);

                if (enableNLog)
                {
                    // End entry, with no parameters.
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                    LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                // Tenant-level exception logging check.
                if (NLogger.CheckExceptionNLog(dictionary["tenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        // Lazy serialization of the dictionary for the exception entry.
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary });
                    }
                    string errorMessage = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                    LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), errorMessage);
                }
                // Original exception rethrown.
                throw;
            }
            return objQuestion;
        }

        /// <summary>
        /// Creates a report layout from a ReportLayoutList body and returns the TemplateReport the
        /// repository produces for it.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("InsertReportLayout")]
        public eForms.Model.FormEngine.TemplateReport? InsertReportLayout([FromBody] eForms.Model.FormEngine.ReportLayoutList? reportList)
        {
            // Null until the repository returns the created TemplateReport.
            eForms.Model.FormEngine.TemplateReport obj = null;
            try
            {
                // The body is dereferenced here, so a null body fails with NullReferenceException,
                // and the catch's own read of TenantCode fails the same way.
                bool enableNLog = NLogger.CheckEnableNLog(reportList.TenantCode, "api") && NLogger.CheckUserTraceNLog(reportList.TenantCode,
                (reportList.currentUser != null ? reportList.currentUser : string.Empty), LoggingConstants.CALL_FROM_COMMON);

                if (enableNLog)
                {
                    // The whole list object is serialized into the start entry.
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { reportList });
                    // Module id comes from the model's ModuleId.
                    NLogger.AddLogDetails((reportList != null ? reportList.ModuleId : 0), reportList.TenantCode,
                    (reportList.currentUser != null ? reportList.currentUser : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                    LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                // The context comes from the body's TenantCode, so the insert lands in that
                // tenant's store.
                Data.Local.LocalRepository repository = new Data.Local.LocalRepository(cs.SetContext(reportList.TenantCode));
                // The full list object is handed to the repository, which performs the insert.
                obj = repository.InsertReportLayout(reportList);

                if (enableNLog)
                {
                    // Closing trace entry after a successful insert.
                    NLogger.AddLogDetails((reportList != null ? reportList.ModuleId : 0), reportList.TenantCode,
                    (reportList.currentUser != null ? reportList.currentUser : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                    LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                // Exception logging check for the body's tenant.
                if (NLogger.CheckExceptionNLog(reportList.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        // Serializes the body only if it was not captured at the start.
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { reportList });
                    }
                    string errorMessage = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((reportList != null ? reportList.ModuleId : 0), reportList.TenantCode,
                    (reportList.currentUser != null ? reportList.currentUser : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                    LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), errorMessage);
                }
                // Rethrow, leaving the caller to see the insert failure.
                throw;
            }
            return obj;
        }

        /// <summary>
        /// Same body and return types as InsertReportLayout; only the repository operation differs.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("UpdateReportLayout")]
        public eForms.Model.FormEngine.TemplateReport? UpdateReportLayout([FromBody] eForms.Model.FormEngine.ReportLayoutList? reportList)
        {
            // Null until the repository returns the updated TemplateReport.
            eForms.Model.FormEngine.TemplateReport obj = null;
            try
            {
                // Tracing keyed on the body's TenantCode and currentUser; a null body fails here.
                bool enableNLog = NLogger.CheckEnableNLog(reportList.TenantCode, "api") && NLogger.CheckUserTraceNLog(reportList.TenantCode,
                (reportList.currentUser != null ? reportList.currentUser : string.Empty), LoggingConstants.CALL_FROM_COMMON);

                if (enableNLog)
                {
                    // Captures the full update payload for the start entry.
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { reportList });
                    // Logs the model's ModuleId.
                    NLogger.AddLogDetails((reportList != null ? reportList.ModuleId : 0), reportList.TenantCode,
                    (reportList.currentUser != null ? reportList.currentUser : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                    LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                // Context for the tenant named in the body.
                Data.Local.LocalRepository repository = new Data.Local.LocalRepository(cs.SetContext(reportList.TenantCode));
                // Whole list object passed to the repository's update.
                obj = repository.UpdateReportLayout(reportList);

                if (enableNLog)
                {
                    // End entry, written only when tracing is on.
                    NLogger.AddLogDetails((reportList != null ? reportList.ModuleId : 0), reportList.TenantCode,
                    (reportList.currentUser != null ? reportList.currentUser : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                    LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                // Exception logging switch for the tenant.
                if (NLogger.CheckExceptionNLog(reportList.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        // Serialized here if tracing did not already do it.
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { reportList });
                    }
                    string errorMessage = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((reportList != null ? reportList.ModuleId : 0), reportList.TenantCode,
                    (reportList.currentUser != null ? reportList.currentUser : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                    LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), errorMessage);
                }
                // Rethrow with the original stack trace.
                throw;
            }
            return obj;
        }

        /// <summary>
        /// Returns the report layout list. The entire request dictionary goes to the repository,
        /// which reads whatever keys it needs.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetReportLayoutList")]
        public eForms.Model.FormEngine.ListTemplateReport? GetReportLayoutList([FromBody] Dictionary<string, string> dictionary)
        {
            // Null until the repository returns a ListTemplateReport.
            eForms.Model.FormEngine.ListTemplateReport obj = null;
            try
            {
                // Tracing check on tenantCode and currentUser.
                bool enableNLog = NLogger.CheckEnableNLog(dictionary["tenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["tenantCode"],
                  (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), LoggingConstants.CALL_FROM_COMMON);

                if (enableNLog)
                {
                    // The same dictionary that drives the query is serialized for the log.
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary });
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                    LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                // Repository bound to the tenant context from tenantCode.
                Data.Local.LocalRepository repository = new Data.Local.LocalRepository(cs.SetContext(dictionary["tenantCode"]));
                // Unlike the other dictionary endpoints, no key is parsed here; every key reaches
                // the repository as sent.
                obj = repository.GetReportLayoutList(dictionary);

                if (enableNLog)
                {
                    // End entry for the listing call.
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                    LoggingConstants.MSG_METHOD_END, source);
                }
                // Returns inside the try. Every path through the catch ends in throw, so no return
                // is needed after it.
                return obj;
            }
            catch (Exception ex)
            {
                // Exception logging check for the tenant.
                if (NLogger.CheckExceptionNLog(dictionary["tenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        // Serializes input on demand for the exception entry.
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary });
                    }
                    string errorMessage = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), errorMessage);
                }
                // Rethrow; this is the only way out of the catch.
                throw;
            }
        }

        /// <summary>
        /// Returns the configuration rows for one template report, identified by templateReportId,
        /// as an untyped list.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetTempReportConfig")]
        public System.Collections.IList GetTempReportConfig([FromBody] Dictionary<string, string> dictionary)
        {
            // Null until the repository answers.
            System.Collections.IList obj = null;
            try
            {
                // Tracing decision for tenant and user.
                bool enableNLog = NLogger.CheckEnableNLog(dictionary["tenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["tenantCode"],
                  (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), LoggingConstants.CALL_FROM_COMMON);

                if (enableNLog)
                {
                    // Serializes the dictionary for the start entry.
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary });
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                    LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                // Context built for the tenant from tenantCode.
                Data.Local.LocalRepository repository = new Data.Local.LocalRepository(cs.SetContext(dictionary["tenantCode"]));
                // Only the parsed templateReportId reaches the repository; the tenant is conveyed
                // by the context alone. For example, "42" becomes 42, and a null value becomes 0.
                obj = repository.GetTempReportConfig(Convert.ToInt32(dictionary["templateReportId"]));

                if (enableNLog)
                {
                    // Closing trace entry.
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                    (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                    LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                // Tenant-level exception logging check.
                if (NLogger.CheckExceptionNLog(dictionary["tenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        // Input serialized only if still empty.
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary });
                    }
                    string errorMessage = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                    LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), errorMessage);
                }
                // Rethrow unchanged.
                throw;
            }
            return obj;
        }

        /// <summary>
        /// Deletes a template report layout and returns the untyped list the repository gives back
        /// after the delete.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("DeleteReportLayout")]
        public System.Collections.IList DeleteReportLayout([FromBody] Dictionary<string, string> dictionary)
        {
            // Null until the repository returns.
            System.Collections.IList obj = null;
            try
            {
                // Tracing check before anything is deleted.
                bool enableNLog = NLogger.CheckEnableNLog(dictionary["tenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["tenantCode"],
                  (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), LoggingConstants.CALL_FROM_COMMON);

                if (enableNLog)
                {
                    // The start entry records which ids were asked for, before the delete runs.
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary });
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                    LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                // Repository over the tenant's context.
                Data.Local.LocalRepository repository = new Data.Local.LocalRepository(cs.SetContext(dictionary["tenantCode"]));
                // Both keys are required and parsed: templateReportId goes first, templateId
                // second. A non-numeric value in either throws FormatException before any delete
                // happens.
                obj = repository.DeleteReportLayout(Convert.ToInt32(dictionary["templateReportId"]), Convert.ToInt32(dictionary["templateId"]));

                if (enableNLog)
                {
                    // End entry, written after the delete succeeded.
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                    (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                    LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                // Exception logging check for the tenant.
                if (NLogger.CheckExceptionNLog(dictionary["tenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        // Serializes the ids for the exception entry if not already done.
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary });
                    }
                    string errorMessage = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                    LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), errorMessage);
                }
                // Rethrow so a failed delete surfaces to the caller.
                throw;
            }
            return obj;
        }

        /// <summary>
        /// Stores a banner for a template report from a TemplateReport body. The manager also
        /// receives the configuration manager, and the list it returns is sent back.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("UploadBanner")]
        public System.Collections.IList UploadBanner([FromBody] eForms.Model.FormEngine.TemplateReport? mstTempRpt)
        {
            // Null until the manager returns.
            System.Collections.IList objList = null;
            try
            {
                // A null body fails here with NullReferenceException, as in the other model
                // endpoints.
                bool enableNLog = NLogger.CheckEnableNLog(mstTempRpt.TenantCode, "api") && NLogger.CheckUserTraceNLog(mstTempRpt.TenantCode,
                (mstTempRpt.currentUser != null ? mstTempRpt.currentUser : string.Empty), LoggingConstants.CALL_FROM_COMMON);

                if (enableNLog)
                {
                    // The whole TemplateReport, banner content included, is serialized into the
                    // start entry.
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { mstTempRpt });
                    // This endpoint always logs module id 0 and does not read one from the body.
                    NLogger.AddLogDetails(0, mstTempRpt.TenantCode,
                    (mstTempRpt.currentUser != null ? mstTempRpt.currentUser : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                    LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                // New manager over the distributed cache.
                _objReportLayoutManager = new ReportLayoutManager(_distributedCache);
                // The configuration manager is passed along with the body, so the upload uses
                // application settings resolved by the manager.
                objList = _objReportLayoutManager.UploadBanner(mstTempRpt, _configManager);

                if (enableNLog)
                {
                    // End entry with module id 0.
                    NLogger.AddLogDetails(0, mstTempRpt.TenantCode,
                    (mstTempRpt.currentUser != null ? mstTempRpt.currentUser : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                    LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                // Exception logging check on the body's TenantCode.
                if (NLogger.CheckExceptionNLog(mstTempRpt.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        // Lazy serialization of the body for the exception entry.
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { mstTempRpt });
                    }
                    string errorMessage = NLogger.GetSerializedData(ex);
                    // Exception entry, again with module id 0.
                    NLogger.AddLogDetails(0, mstTempRpt.TenantCode,
                    (mstTempRpt.currentUser != null ? mstTempRpt.currentUser : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                    LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), errorMessage);
                }
                // Rethrow unchanged.
                throw;
            }
            return objList;
        }

        /// <summary>
        /// Builds the HTML for a template report and returns it as a string.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GenerateTemplateHtml")]
        public string GenerateTemplateHtml([FromBody] Dictionary<string, string> dictionary)
        {
            // Initial empty string. The result is returned from inside the try, so this value is
            // never sent back by itself.
            string output = "";
            try
            {
                // Tracing check on tenantCode and currentUser.
                bool enableNLog = NLogger.CheckEnableNLog(dictionary["tenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["tenantCode"],
                  (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), LoggingConstants.CALL_FROM_COMMON);

                if (enableNLog)
                {
                    // Serializes every dictionary key, including Culture and reportNumbering.
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary });
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                // New manager over the distributed cache.
                _objReportLayoutManager = new ReportLayoutManager(_distributedCache);
                // Passes the full dictionary, the content root path, the tenant code, the
                // configuration manager, the character 'N', the Culture value and reportNumbering.
                // Culture is read under that capitalized key, and a body without it throws
                // KeyNotFoundException. reportNumbering goes through Convert.ToBoolean: "true" or
                // "False" parse in any letter case, null gives false, and "1" or "yes" throw
                // FormatException.
                output = _objReportLayoutManager.GenerateReportHtml(dictionary, _hostingEnvironment.ContentRootPath, dictionary["tenantCode"].ToString(), _configManager, 'N', dictionary["Culture"], Convert.ToBoolean(dictionary["reportNumbering"]));

                if (enableNLog)
                {
                    // End entry after the HTML was produced.
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_END, source);
                }

                // Returns inside the try; the catch always rethrows, so there is no later return.
                return output;
            }
            catch (Exception ex)
            {
                // Exception logging check for the tenant.
                if (NLogger.CheckExceptionNLog(dictionary["tenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        // Serializes input on demand.
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary });
                    }
                    string errorMessage = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), errorMessage);
                }
                // Rethrow with the original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Takes the same dictionary as GenerateTemplateHtml but calls the manager's
        /// GenerateTemplateHtml instead of GenerateReportHtml. It writes no log entries at all.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GenerateTemplateHtmlOld")]
        public string GenerateTemplateHtmlOld([FromBody] Dictionary<string, string> templateReportInfo)
        {
            try
            {
                // New manager over the distributed cache.
                _objReportLayoutManager = new ReportLayoutManager(_distributedCache);
                // tenantCode, Culture and reportNumbering are read and converted exactly as in
                // GenerateTemplateHtml, with the same exceptions for missing keys or unparsable
                // numbering values.
                return _objReportLayoutManager.GenerateTemplateHtml(templateReportInfo, _hostingEnvironment.ContentRootPath, templateReportInfo["tenantCode"].ToString(), _configManager, 'N', templateReportInfo["Culture"], Convert.ToBoolean(templateReportInfo["reportNumbering"]));
            }
            catch (Exception)
            {
                // The catch only rethrows, so the exception reaches the caller unchanged and
                // nothing is logged.
                throw;
            }
        }

        /// <summary>
        /// Produces preview HTML for a report from the dictionary, the content root and the
        /// configuration. Unlike GenerateTemplateHtml, it reads no Culture or reportNumbering keys
        /// here.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("PreviewReport")]
        public string PreviewReport([FromBody] Dictionary<string, string> dictionary)
        {
            // Empty until the manager returns the preview.
            string output = "";
            try
            {
                // Tracing check on tenantCode and currentUser.
                bool enableNLog = NLogger.CheckEnableNLog(dictionary["tenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["tenantCode"],
                  (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), LoggingConstants.CALL_FROM_COMMON);

                if (enableNLog)
                {
                    // Serializes the whole request for the start entry.
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary });
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                // New manager per call.
                _objReportLayoutManager = new ReportLayoutManager(_distributedCache);
                // The dictionary is forwarded whole, so the manager picks the report and any
                // options from its keys.
                output = _objReportLayoutManager.PreviewReport(dictionary, _hostingEnvironment.ContentRootPath, dictionary["tenantCode"].ToString(), _configManager);

                if (enableNLog)
                {
                    // End entry after the preview was built.
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                // Exception logging check for the tenant.
                if (NLogger.CheckExceptionNLog(dictionary["tenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        // Serialized here if still empty.
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary });
                    }
                    string errorMessage = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), errorMessage);
                }
                // Rethrow unchanged.
                throw;
            }
            return output;
        }

        /// <summary>
        /// Saves a banner configuration and returns nothing. On success ASP.NET Core sends an empty
        /// 200 response, and a failure surfaces as the rethrown exception.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("InsertReportBannerConfiguration")]
        public void InsertReportBannerConfiguration([FromBody] eForms.Model.FormEngine.ReportBannerConfiguration? rBC)
        {
            try
            {
                // A null body fails at rBC.TenantCode, and the catch reads the same property.
                bool enableNLog = NLogger.CheckEnableNLog(rBC.TenantCode, "api") && NLogger.CheckUserTraceNLog(rBC.TenantCode,
                  (rBC.currentUser != null ? rBC.currentUser : string.Empty), LoggingConstants.CALL_FROM_COMMON);

                if (enableNLog)
                {
                    // Serializes the configuration model for the start entry.
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { rBC });
                    // Module id is always logged as 0 here.
                    NLogger.AddLogDetails(0, rBC.TenantCode,
                    (rBC.currentUser != null ? rBC.currentUser : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                // New manager over the distributed cache.
                _objReportLayoutManager = new ReportLayoutManager(_distributedCache);
                // The configuration model and the configuration manager go to the manager, which
                // performs the save.
                _objReportLayoutManager.InsertReportBannerConfiguration(rBC, _configManager);

                if (enableNLog)
                {
                    // End entry with module id 0.
                    NLogger.AddLogDetails(0, rBC.TenantCode,
                    (rBC.currentUser != null ? rBC.currentUser : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                // Exception logging check on the body's tenant.
                if (NLogger.CheckExceptionNLog(rBC.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        // Lazy serialization of the model.
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { rBC });
                    }
                    string errorMessage = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(0, rBC.TenantCode,
                    (rBC.currentUser != null ? rBC.currentUser : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), errorMessage);
                }
                // Rethrow so the caller sees the save failure.
                throw;
            }
        }

        /// <summary>
        /// Tells whether numbering is on for a template and report layout pair. The false initial
        /// value is replaced by the manager's answer.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("IsReportNumbering")]
        public bool IsReportNumbering([FromBody] Dictionary<string, string> dictionary)
        {
            bool isReportNumbered = false;
            try
            {
                // Tracing check on tenantCode and currentUser.
                bool enableNLog = NLogger.CheckEnableNLog(dictionary["tenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["tenantCode"],
                  (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), LoggingConstants.CALL_FROM_COMMON);

                if (enableNLog)
                {
                    // Serializes the dictionary for the start entry.
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary });
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                // New manager over the distributed cache.
                _objReportLayoutManager = new ReportLayoutManager(_distributedCache);
                // The ids are passed as text. Convert.ToString returns a string argument
                // unchanged, so "15" stays "15" and any parsing happens in the manager. A missing
                // templateId or reportLayoutId key still throws KeyNotFoundException.
                isReportNumbered = _objReportLayoutManager.IsReportNumbering(Convert.ToString(dictionary["templateId"]), Convert.ToString(dictionary["reportLayoutId"]), Convert.ToString(dictionary["tenantCode"]));

                if (enableNLog)
                {
                    // End entry after the manager answered.
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                // Exception logging check for the tenant.
                if (NLogger.CheckExceptionNLog(dictionary["tenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        // Serializes input on demand.
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary });
                    }
                    string errorMessage = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), errorMessage);
                }
                // Rethrow; false is never returned in place of a failure.
                throw;
            }
            return isReportNumbered;
        }

        /// <summary>
        /// Returns the orientation string the manager holds for a template report. The result
        /// starts as empty text and is replaced by the manager's value.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetOrientation")]
        public string GetOrientation([FromBody] Dictionary<string, string> dictionary)
        {
            string orientation = "";
            try
            {
                // Tracing check for tenant and user.
                bool enableNLog = NLogger.CheckEnableNLog(dictionary["tenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["tenantCode"],
                  (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), LoggingConstants.CALL_FROM_COMMON);

                if (enableNLog)
                {
                    // Start-entry input for the orientation lookup.
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary });
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_START, source, methodInput);
                }


                // New manager per call.
                _objReportLayoutManager = new ReportLayoutManager(_distributedCache);
                // templateReportId and tenantCode are passed as text, unchanged by
                // Convert.ToString.
                orientation = _objReportLayoutManager.GetOrientation(Convert.ToString(dictionary["templateReportId"]), Convert.ToString(dictionary["tenantCode"]));

                if (enableNLog)
                {
                    // End entry.
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                // Exception logging check for the tenant.
                if (NLogger.CheckExceptionNLog(dictionary["tenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        // Serialized only if not captured earlier.
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary });
                    }
                    string errorMessage = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), errorMessage);
                }
                // Rethrow with the original stack trace.
                throw;
            }
            return orientation;
        }

        /// <summary>
        /// Sets a template report's restriction state from the state key and returns the manager's
        /// boolean result.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("RestrictReport")]
        public bool RestrictReport([FromBody] Dictionary<string, string> dictionary)
        {
            // False until the manager returns; a failure rethrows instead of returning this value.
            bool isReportRestricted = false;
            try
            {
                // Tracing check before any change is made.
                bool enableNLog = NLogger.CheckEnableNLog(dictionary["tenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["tenantCode"],
                  (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), LoggingConstants.CALL_FROM_COMMON);

                if (enableNLog)
                {
                    // The start entry records the requested id and state.
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary });
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                // New manager over the distributed cache.
                _objReportLayoutManager = new ReportLayoutManager(_distributedCache);
                // templateReportId is parsed to an integer, for example "42" to 42. state goes
                // through Convert.ToBoolean, so "true" passes true, "false" passes false, null
                // passes false, and any other text throws FormatException before the manager is
                // called.
                isReportRestricted = _objReportLayoutManager.RestrictReport(Convert.ToInt32(dictionary["templateReportId"]), Convert.ToBoolean(dictionary["state"]), dictionary["tenantCode"]);

                if (enableNLog)
                {
                    // End entry after the state change returned.
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                // Exception logging check for the tenant.
                if (NLogger.CheckExceptionNLog(dictionary["tenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        // Lazy serialization of the request.
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary });
                    }
                    string errorMessage = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), errorMessage);
                }
                // Rethrow unchanged.
                throw;
            }
            return isReportRestricted;
        }

        /// <summary>
        /// Asks whether a report is restricted. It is keyed by reportId, while RestrictReport takes
        /// templateReportId.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("IsReportRestricted")]
        public bool IsReportRestricted([FromBody] Dictionary<string, string> dictionary)
        {
            // False until the manager answers.
            bool isReportRestricted = false;
            try
            {
                // Tracing check on tenantCode and currentUser.
                bool enableNLog = NLogger.CheckEnableNLog(dictionary["tenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["tenantCode"],
                  (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), LoggingConstants.CALL_FROM_COMMON);

                if (enableNLog)
                {
                    // Serializes the dictionary for the start entry.
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary });
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                // New manager per call.
                _objReportLayoutManager = new ReportLayoutManager(_distributedCache);
                // reportId is parsed with Convert.ToInt32, so a null value becomes 0 and
                // non-numeric text throws FormatException.
                isReportRestricted = _objReportLayoutManager.IsReportRestricted(Convert.ToInt32(dictionary["reportId"]), dictionary["tenantCode"]);


                if (enableNLog)
                {
                    // End entry.
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                // Exception logging check for the tenant.
                if (NLogger.CheckExceptionNLog(dictionary["tenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        // Serialized here if still empty.
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary });
                    }
                    string errorMessage = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), errorMessage);
                }
                // Rethrow with the original stack trace.
                throw;
            }
            return isReportRestricted;
        }

        /// <summary>
        /// Returns the banner bytes for a template report. JSON output writes a byte array as a
        /// base64 string, and a null result is written as JSON null.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetReportBanner")]
        public byte[]? GetReportBanner([FromBody] Dictionary<string, string> dictionary)
        {
            // Null until the manager returns the banner.
            byte[]? banner = null;
            try
            {
                // Tracing check for tenant and user.
                bool enableNLog = NLogger.CheckEnableNLog(dictionary["tenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["tenantCode"],
                  (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), LoggingConstants.CALL_FROM_COMMON);

                if (enableNLog)
                {
                    // Start entry records the requested templateReportId.
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary });
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                // New manager over the distributed cache.
                _objReportLayoutManager = new ReportLayoutManager(_distributedCache);
                // templateReportId is parsed to an integer before the lookup; the tenant code is
                // passed as sent.
                banner = _objReportLayoutManager.GetReportBanner(Convert.ToInt32(dictionary["templateReportId"]), dictionary["tenantCode"]);

                if (enableNLog)
                {
                    // End entry; the banner bytes are not logged.
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                // Exception logging check for the tenant.
                if (NLogger.CheckExceptionNLog(dictionary["tenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        // Lazy serialization of the request.
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary });
                    }
                    string errorMessage = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), errorMessage);
                }
                // Rethrow unchanged.
                throw;
            }
            return banner;
        }

        /// <summary>
        /// Returns banner bytes selected by company and selectedSC rather than by a report id,
        /// serialized in the same way as GetReportBanner's result.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetServiceCenterBanner")]
        public byte[]? GetServiceCenterBanner([FromBody] Dictionary<string, string> dictionary)
        {
            // Null until the manager returns.
            byte[]? banner = null;
            try
            {
                // Tracing check on tenantCode and currentUser.
                bool enableNLog = NLogger.CheckEnableNLog(dictionary["tenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["tenantCode"],
                  (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), LoggingConstants.CALL_FROM_COMMON);

                if (enableNLog)
                {
                    // Serializes the dictionary, including company and selectedSC.
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary });
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                // New manager per call.
                _objReportLayoutManager = new ReportLayoutManager(_distributedCache);
                // company, selectedSC and tenantCode are passed as raw strings with no parsing.
                // Any of the three keys missing throws KeyNotFoundException.
                banner = _objReportLayoutManager.GetServiceCenterBanner(dictionary["company"], dictionary["selectedSC"], dictionary["tenantCode"]);

                if (enableNLog)
                {
                    // End entry.
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                // Exception logging check for the tenant.
                if (NLogger.CheckExceptionNLog(dictionary["tenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        // Serialized here if still empty.
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary });
                    }
                    string errorMessage = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), errorMessage);
                }
                // Rethrow with the original stack trace.
                throw;
            }
            return banner;
        }

        /// <summary>
        /// Returns the ReportLayoutAll data for a template and report. The keys read here are
        /// TenantCode, TemplateId and ReportId, written with capitals, while moduleId and
        /// currentUser keep lower case as in the other endpoints.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetReportData")]
        public eForms.Model.Master.ReportLayoutAll? GetReportData([FromBody] Dictionary<string, string> dictionary)
        {
            // Null until the manager returns.
            eForms.Model.Master.ReportLayoutAll? obj = null;
            try
            {
                // Both tracing switches are checked with the TenantCode key, not tenantCode.
                bool enableNLog = NLogger.CheckEnableNLog(dictionary["TenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"],
                  (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), LoggingConstants.CALL_FROM_COMMON);

                if (enableNLog)
                {
                    // Serializes the dictionary for the start entry.
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary });
                    // Logs under TenantCode, matching the key used for the lookup.
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["TenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                // New manager over the distributed cache.
                _objReportLayoutManager = new ReportLayoutManager(_distributedCache);
                // TemplateId "15" and ReportId "7" arrive as the integers 15 and 7. A null value
                // becomes 0, and non-numeric text throws FormatException before the manager runs.
                obj = _objReportLayoutManager.GetReportData(Convert.ToInt32(dictionary["TemplateId"]), Convert.ToInt32(dictionary["ReportId"]), dictionary["TenantCode"]);

                if (enableNLog)
                {
                    // End entry.
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["TenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                // Exception logging is also checked under TenantCode.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        // Lazy serialization of the request.
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary });
                    }
                    string errorMessage = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["TenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), errorMessage);
                }
                // Rethrow unchanged.
                throw;
            }
            return obj;
        }

        /// <summary>
        /// Removes the current banner of a template report and returns the manager's string result.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("DeleteCurrentBanner")]
        public string DeleteCurrentBanner([FromBody] Dictionary<string, string> dictionary)
        {
            // Empty until the manager returns.
            string output = "";
            try
            {
                // Tracing check before the banner is removed.
                bool enableNLog = NLogger.CheckEnableNLog(dictionary["tenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["tenantCode"],
                  (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), LoggingConstants.CALL_FROM_COMMON);

                if (enableNLog)
                {
                    // The start entry records which template report was targeted.
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary });
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                // New manager per call.
                _objReportLayoutManager = new ReportLayoutManager(_distributedCache);
                // templateReportId is parsed to an integer, and the tenant code is passed as sent.
                output = _objReportLayoutManager.DeleteCurrentBanner(Convert.ToInt32(dictionary["templateReportId"]), dictionary["tenantCode"]);

                if (enableNLog)
                {
                    // End entry after the removal returned.
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                // Exception logging check for the tenant.
                if (NLogger.CheckExceptionNLog(dictionary["tenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        // Serialized only if still empty.
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary });
                    }
                    string errorMessage = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), errorMessage);
                }
                // Rethrow so the caller sees the failure.
                throw;
            }
            return output;
        }

        /// <summary>
        /// Removes banners for the service centers named in companiesServiceCenters and passes the
        /// userId key along. The manager interprets the format of that string.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("DeleteCurrentBannerForSC")]
        public string DeleteCurrentBannerForSC([FromBody] Dictionary<string, string> dictionary)
        {
            // Empty until the manager returns.
            string output = "";
            try
            {
                // Tracing check on tenantCode and currentUser. userId is a separate key from
                // currentUser, which only feeds logging.
                bool enableNLog = NLogger.CheckEnableNLog(dictionary["tenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["tenantCode"],
                  (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), LoggingConstants.CALL_FROM_COMMON);

                if (enableNLog)
                {
                    // Serializes the dictionary, including the centers list.
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary });
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                // New manager over the distributed cache.
                _objReportLayoutManager = new ReportLayoutManager(_distributedCache);
                // All three keys are passed as raw strings in the order centers, tenant, user. Any
                // of them missing throws KeyNotFoundException.
                output = _objReportLayoutManager.DeleteCurrentBannerForSC(dictionary["companiesServiceCenters"], dictionary["tenantCode"], dictionary["userId"]);

                if (enableNLog)
                {
                    // End entry.
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                // Exception logging check for the tenant.
                if (NLogger.CheckExceptionNLog(dictionary["tenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        // Lazy serialization of the request.
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary });
                    }
                    string errorMessage = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), errorMessage);
                }
                // Rethrow unchanged.
                throw;
            }
            return output;
        }

        /// <summary>
        /// Returns typed QuestionInfo items for a template and question category, read through the
        /// manager rather than the repository that GetQuestions uses.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetQuestionInfoBySection")]
        public List<eForms.Model.FormEngine.QuestionInfo>? GetQuestionInfoBySection([FromBody] Dictionary<string, string> dictionary)
        {
            // Null until the manager returns the list.
            List<eForms.Model.FormEngine.QuestionInfo> obj = null;
            try
            {
                // Tracing check for tenant and user.
                bool enableNLog = NLogger.CheckEnableNLog(dictionary["tenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["tenantCode"],
                  (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), LoggingConstants.CALL_FROM_COMMON);

                if (enableNLog)
                {
                    // Serializes templateId and queCatId along with the rest.
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary });
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                // New manager per call.
                _objReportLayoutManager = new ReportLayoutManager(_distributedCache);
                // Both ids are parsed to integers first, for example templateId "15" and queCatId
                // "3" become 15 and 3. A missing or non-numeric value fails before the manager is
                // called.
                obj = _objReportLayoutManager.GetQuestionsInfo(Convert.ToInt32(dictionary["templateId"]), Convert.ToInt32(dictionary["queCatId"]), dictionary["tenantCode"]);

                if (enableNLog)
                {
                    // End entry.
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                // Exception logging check for the tenant.
                if (NLogger.CheckExceptionNLog(dictionary["tenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        // Serialized here if still empty.
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary });
                    }
                    string errorMessage = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"],
                   (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), errorMessage);
                }
                // Rethrow with the original stack trace.
                throw;
            }
            return obj;
        }

        /// <summary>
        /// Renames a template report. The body supplies TemplateReportId, ReportLayoutName,
        /// TenantCode and ModifiedBy, and this endpoint always logs module id 0.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("UpdateReportName")]
        public string UpdateReportName([FromBody] eForms.Model.FormEngine.TemplateReport report)
        {
            // Empty until the manager returns. The value is returned from inside the try.
            string output = "";
            try
            {
                // A null body fails here with NullReferenceException, and the catch's read of
                // report.TenantCode fails the same way.
                bool enableNLog = NLogger.CheckEnableNLog(report.TenantCode, "api") && NLogger.CheckUserTraceNLog(report.TenantCode,
                  (report.currentUser != null ? report.currentUser : string.Empty), LoggingConstants.CALL_FROM_COMMON);

                if (enableNLog)
                {
                    // Serializes the whole TemplateReport for the start entry.
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { report });
                    NLogger.AddLogDetails(0, report.TenantCode,
                    (report.currentUser != null ? report.currentUser : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                // New manager over the distributed cache.
                _objReportLayoutManager = new ReportLayoutManager(_distributedCache);
                // Only these four model properties reach the manager. Other properties in the body
                // appear in the logged input and have no other use in this endpoint.
                output = _objReportLayoutManager.UpdateReportName(report.TemplateReportId, report.ReportLayoutName, report.TenantCode, report.ModifiedBy);

                if (enableNLog)
                {
                    // End entry with module id 0.
                    NLogger.AddLogDetails(0, report.TenantCode,
                    (report.currentUser != null ? report.currentUser : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_END, source);
                }
                // Returns inside the try; the catch below always rethrows.
                return output;
            }
            catch (Exception ex)
            {
                // Exception logging check on the body's TenantCode.
                if (NLogger.CheckExceptionNLog(report.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        // Lazy serialization of the body.
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { report });
                    }
                    string errorMessage = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(0, report.TenantCode,
                    (report.currentUser != null ? report.currentUser : string.Empty), MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                   LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), errorMessage);
                }
                // Rethrow unchanged, so a failed rename reaches the caller as the original
                // exception.
                throw;
            }
        }
        #endregion
    }
}
