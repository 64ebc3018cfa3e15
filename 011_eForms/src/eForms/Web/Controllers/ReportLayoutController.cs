/*
 * Serves the report-layout screens of a form template. Most actions read the signed-in user from
 * the "eFormsUser" session entry and post a JSON payload to a backend service through RestClient.
 * They turn the reply into a view, a JSON value, a redirect or a PDF file. Insert and update save
 * the layout, then upload a banner that createBanner composes from up to three images over a base
 * PNG, then call GenerateHtml in-process so the service renders the report. Redirects back to
 * Index carry an encrypted query string plus TempData messages that the next request shows.
 */
using Microsoft.AspNetCore.Antiforgery;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Primitives;
using eForms.Common;
using eForms.Logging;
using eForms.Model.Common;
using eForms.Model.FormEngine;
using eForms.Model.Master;
using eForms.Web.Areas.Admin.Controllers;
using eForms.Web.Common;
using eForms.Web.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace eForms.Web.Controllers
{
    /// <summary>
    /// Access rules are set per action rather than per class. The UserRoleAuthorization filter
    /// takes the "ReportLayout" area and an operation name, and DecryptQueryString sits on the
    /// actions reached through links built by EncryptString. Actions without the role filter, such
    /// as GetQuestions, GetReportBanner and GenerateHtml, have no role filter of their own and only
    /// check the session inside the method.
    /// </summary>
    public class ReportLayoutController : Controller
    {
        /// <summary>
        /// Configuration value taken once in the constructor. ServiceUrl and VdPath are read from
        /// it, and VdPath is the prefix of every encrypted Index URL this controller returns or
        /// redirects to.
        /// </summary>
        private readonly MyConfiguration myConfiguration;
        private readonly IOptions<MyConfiguration> config;
        /// <summary>
        /// Gives access to wwwroot through WebRootFileProvider, where the base banner image is
        /// looked up on each banner request.
        /// </summary>
        private readonly IWebHostEnvironment _environment;
        /// <summary>
        /// Resolves resource keys into the user's language. It is used for layout names, TempData
        /// success and error messages, and the script messages built by SetJavascriptMessages.
        /// </summary>
        private GlobalLocalization glob;

        private IHttpContextAccessor httpContextAccessor;
        /// <summary>
        /// Reads application settings by key; Index uses it for the date and time formats and the
        /// AllowMultipleReport flag.
        /// </summary>
        private AppConfigController _configController;

        /// <summary>
        /// Rebuilt from scratch inside each action as the request body for the service, so no keys
        /// carry over from one call to the next on the same instance.
        /// </summary>
        Dictionary<string, string> generalDictionary;
        List<ReportLayout> lstReportLayout = new List<ReportLayout>();

        /// <summary>
        /// tenantCode and currentUser are set at the start of an action and read again by its catch
        /// block. They are still empty when the failure happens before the session user is read,
        /// and the exception entry then carries empty tenant and user values.
        /// </summary>
        private string tenantCode = string.Empty;
        private string currentUser = string.Empty;
        /// <summary>
        /// Serialized action parameters for the log. They are filled on entry only when tracing is
        /// on; otherwise the catch block builds them, testing for the empty string to tell the two
        /// cases apart.
        /// </summary>
        private string methodInput = string.Empty;
        /// <summary>
        /// Origin tag passed with every start, end and exception log entry written by this
        /// controller.
        /// </summary>
        private string source = "Web";
        /// <summary>
        /// Handed to the helper objects built in the constructor, together with the HTTP context
        /// accessor.
        /// </summary>
        private IDistributedCache _distributedCache;
        /// <summary>
        /// Supplies the role rights for the "ReportLayout" area that Index passes to its view.
        /// </summary>
        UserCacheManager _userSpecific;
        /// <summary>
        /// Builds the encrypted query-string URLs that point back to Index; Index decodes them
        /// through its DecryptQueryString attribute.
        /// </summary>
        EncryptQueryStringHelper _customQueryStringHelper;

        /// <summary>
        /// True only when both general logging and per-user tracing are on for the tenant. It gates
        /// the start and end entries, while exception entries have their own separate check.
        /// </summary>
        private bool addNLog;
        /// <summary>
        /// Session user of the current request, deserialized again by each action that needs it.
        /// </summary>
        private User user;
        /// <summary>
        /// Service base URL, copied from the configuration and exposed to views as
        /// ViewData["ServiceUrl"].
        /// </summary>
        string Baseurl = "";

        /// <summary>
        /// Only the options, environment, accessor, cache and query-string helper come from
        /// dependency injection. The settings, localization and user-cache helpers are created here
        /// from the same accessor and cache, so each controller instance gets its own set.
        /// </summary>
        public ReportLayoutController(IOptions<MyConfiguration> config, IWebHostEnvironment IHostingEnvironment, IHttpContextAccessor _httpContextAccessor,
            IDistributedCache distributedCache, EncryptQueryStringHelper customQueryStringHelper)
        {
            myConfiguration = config.Value;
            _distributedCache = distributedCache;
            _environment = IHostingEnvironment;
            this.httpContextAccessor = _httpContextAccessor;
            _configController = new AppConfigController(httpContextAccessor, distributedCache);
            glob = new GlobalLocalization(httpContextAccessor, distributedCache);            
            _userSpecific = new UserCacheManager(_httpContextAccessor, _distributedCache);
            _customQueryStringHelper = customQueryStringHelper;
        }


        /// <summary>
        /// Method to display list of report lay out according to the Template id
        /// </summary>
        /// <param name="template_id">The template ID.</param>
        /// <param name="template_name">The template Name.</param>
        /// <returns>returns view to report lay out page</returns>
        [TypeFilter(typeof(UserRoleAuthorization), Arguments = new object[] { "ReportLayout", "View" })]
        [DecryptQueryString]
        public IActionResult Index([FromQuery] string template_id, [FromQuery] string template_name, [FromQuery] string add_update = "", [FromQuery] string ViewEdit = "")
        {
            try
            {
                // Reads the session user and fetches the template's layouts from
                // api/ReportLayout/GetReportLayoutList. It then shifts their timestamps into the
                // user's zone, localizes their names, sorts them newest first, and fills ViewBag,
                // ViewData and TempData for the list view. A missing session, or one that
                // deserializes to null, sends the user to the login page.
                ListTemplateReport lstTempReport = new ListTemplateReport();
                List<ApplicationConfiguration> lstAppConfig = new List<ApplicationConfiguration>();
                // The session holds the user as JSON under "eFormsUser"; a null string means
                // nobody is signed in.
                string objUser = HttpContext.Session.GetString("eFormsUser");

                if (objUser != null)
                {
                    User loggedUser = JsonConvert.DeserializeObject<User>(objUser);
                    if (loggedUser != null)
                    {
                        // The view receives the first rights entry for the "ReportLayout" area, or
                        // null when the user has none.
                        ViewData["roleAuthReportLayout"] = _userSpecific.GetUserAccessDetails("ReportLayout").FirstOrDefault();

                        user = loggedUser;
                        tenantCode = user.TenantCode;
                        currentUser = user.UserName;

                        // Both flags must be on; when either is off, no start or end entry is
                        // written for this request.
                        addNLog = eForms.Logging.NLogger.CheckEnableNLog(tenantCode, "api") && eForms.Logging.NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_EFORMS);
                        if (addNLog)
                        {
                            // Parameters are captured here so the catch block can reuse them
                            // instead of serializing them again.
                            methodInput = eForms.Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { template_id, template_name, add_update });
                            eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                        }

                        // ServiceUrl must be configured; a null value makes ToString throw, which
                        // the catch block logs and rethrows.
                        Baseurl = myConfiguration.ServiceUrl.ToString();
                        ViewData["ServiceUrl"] = this.Baseurl;

                        // The service receives tenant, user and template id. template_id is passed
                        // as given, so a missing query value reaches the service as null.
                        generalDictionary = new Dictionary<string, string>();
                        generalDictionary.Add("tenantCode", user.TenantCode);
                        generalDictionary.Add("currentUser", user.UserName);
                        generalDictionary.Add("templateId", template_id);

                        var strDictionary = JsonConvert.SerializeObject(generalDictionary);

                        RestClient restClient = new RestClient(httpContextAccessor);
                        // The reply is the JSON form of ListTemplateReport; only its lstTempReport
                        // list and its isdeleted flag are used below.
                        var data = restClient.MakeRequestPost(strDictionary, "api/ReportLayout/GetReportLayoutList", 100);
                        lstTempReport = JsonConvert.DeserializeObject<ListTemplateReport>(data);

                        // The id and decoded name go to TempData so they outlive this request
                        // until read; for example, a name "Site%20Audit" is stored as "Site
                        // Audit".
                        if (template_id != string.Empty && template_id != null)
                            TempData["tempId"] = template_id;
                        if (template_name != string.Empty && template_name != null)
                            TempData["tempName"] = Uri.UnescapeDataString(template_name);

                        // Insert and update stamp UtcNow, so each CreatedOn is shifted into the
                        // user's TimeZone for display. ModifiedOn is shifted only when present,
                        // because rows never updated carry null there.
                        foreach (var data1 in lstTempReport.lstTempReport)
                        {
                            data1.CreatedOn = UserTimezone.GetLocalDateTime(data1.CreatedOn, user.TimeZone);
                            if (data1.ModifiedOn != null)
                                data1.ModifiedOn = UserTimezone.GetLocalDateTime((DateTime)(data1.ModifiedOn), user.TimeZone);
                            // Each name is passed through GetCultureValue, so a name that is a
                            // resource key shows in the user's language.
                            data1.ReportLayoutName = glob.GetCultureValue(data1.ReportLayoutName);
                        }
                        // Sorting runs after the zone shift, so index 0 below is the newest layout
                        // by creation time.
                        lstTempReport.lstTempReport = lstTempReport.lstTempReport.OrderByDescending(o => o.CreatedOn).ToList();

                        // showEditPop is "true" only when at least one layout exists and the
                        // newest one is not published; an empty list gives "false".
                        if (lstTempReport.lstTempReport.Count > 0 && !lstTempReport.lstTempReport[0].IsPublish)
                            TempData["showEditPop"] = "true";
                        else
                            TempData["showEditPop"] = "false";

                        ViewBag.IsDeleted = lstTempReport.isdeleted;
                        ViewBag.IsSuperUser = user.IsSuperAdmin;
                        // Joins the two settings with a space; for example "dd/MM/yyyy" and
                        // "HH:mm" give "dd/MM/yyyy HH:mm".
                        ViewBag.DtFormat = _configController.GetAppSettingByKey("ShortDateFormat") + " " + _configController.GetAppSettingByKey("TimeFormat");
                        ViewBag.AllowMultipleReport = _configController.GetAppSettingByKey("AllowMultipleReport");
                        // Must run before View is returned so ViewBag.JavascriptMsg exists when
                        // the page renders.
                        this.SetJavascriptMessages();

                        // The value comes from the URLs that InsertReportLayout and
                        // UpdateReportLayout return. "add" and "update" each pick a success
                        // message, and any other value shows none.
                        if (add_update != "" && add_update == "add")
                            TempData["successAddReportMsg"] = glob.GetCultureValue("SuccessAddReportMsg");
                        else if (add_update != "" && add_update == "update")
                            TempData["successUpdateReportMsg"] = glob.GetCultureValue("SuccessUpdateReportMsg");

                        if (addNLog)
                            eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                        ViewBag.ViewEdit = ViewEdit;
                        // The model is the sorted list itself, not the ListTemplateReport wrapper.
                        return View(lstTempReport.lstTempReport);
                    }
                    else
                    {
                        return RedirectToAction("Index", "Login", null);
                    }
                }
                else
                {
                    return RedirectToAction("Index", "Login", null);
                }
            }
            catch (Exception ex)
            {
                // Exception logging has its own switch, independent of addNLog. The exception is
                // rethrown in every case, so the error pipeline still sees it.
                if (eForms.Logging.NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    // methodInput is empty here when tracing was off or the failure came before it
                    // was set, so the parameters are captured now for the exception record.
                    if (methodInput == string.Empty)
                        methodInput = eForms.Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { template_id, template_name, add_update });

                    var exDetails = eForms.Logging.NLogger.GetSerializedData(ex, currentUser, "", "", "");
                    eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exDetails);
                }
                throw;
            }
        }

        public JsonResult GetQuestions(string queCatId, string templateId)
        {
            // Returns the questions of one section of a template as JSON from
            // api/ReportLayout/GetQuestionInfoBySection. Without a session user it returns a JSON
            // null instead of redirecting.
            try
            {
                List<QuestionInfo> lstQuestionInfo = new List<QuestionInfo>();
                string objUser = HttpContext.Session.GetString("eFormsUser");

                if (objUser != null)
                {
                    User loggedUser = JsonConvert.DeserializeObject<User>(objUser);

                    if (loggedUser != null)
                    {
                        user = loggedUser;

                        tenantCode = user.TenantCode;
                        currentUser = user.UserName;

                        addNLog = eForms.Logging.NLogger.CheckEnableNLog(tenantCode, "api") && eForms.Logging.NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_EFORMS);
                        if (addNLog)
                        {
                            methodInput = eForms.Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { queCatId, templateId });
                            eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                        }

                        Baseurl = myConfiguration.ServiceUrl.ToString();
                        ViewData["ServiceUrl"] = this.Baseurl;

                        generalDictionary = new Dictionary<string, string>();
                        generalDictionary.Add("tenantCode", user.TenantCode);
                        generalDictionary.Add("currentUser", user.UserName);
                        generalDictionary.Add("templateId", templateId);
                        // Both ids travel to the service as the strings the client sent.
                        generalDictionary.Add("queCatId", Convert.ToString(queCatId));

                        var strDictionary = JsonConvert.SerializeObject(generalDictionary);

                        RestClient restClient = new RestClient(httpContextAccessor);
                        var data = restClient.MakeRequestPost(strDictionary, "api/ReportLayout/GetQuestionInfoBySection", 100);
                        // The reply is a JSON array of QuestionInfo; it is passed on to the caller
                        // unchanged.
                        lstQuestionInfo = JsonConvert.DeserializeObject<List<QuestionInfo>>(data);

                        if (addNLog)
                            eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                        return Json(lstQuestionInfo);
                    }
                    else
                    {
                        return Json(null); ;
                    }
                }
                else
                {
                    return Json(null);
                }
            }
            catch (Exception ex)
            {
                if (eForms.Logging.NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                        methodInput = eForms.Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { queCatId, templateId });

                    var exDetails = eForms.Logging.NLogger.GetSerializedData(ex, currentUser, "", "", "");
                    eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exDetails);
                }
                throw;
            }
        }

        [TypeFilter(typeof(UserRoleAuthorization), Arguments = new object[] { "ReportLayout", "New" })]
        [HttpPost]
        public IActionResult InsertReportLayout(ReportLayoutList tempReportList, IFormFile file, IFormFile file2, IFormFile file3)
        {
            // Saves a new layout, then optionally a banner, then has the service render the
            // report. It answers with an object holding status "success" and a URL back to Index.
            // Status "fail" is returned when there is no session user or the service returned no
            // record.
            try
            {
                string objUser = HttpContext.Session.GetString("eFormsUser");
                if (objUser != null)
                {
                    User loggedUser = JsonConvert.DeserializeObject<User>(objUser);

                    if (loggedUser != null)
                    {
                        user = loggedUser;

                        tenantCode = user.TenantCode;
                        currentUser = user.UserName;

                        addNLog = eForms.Logging.NLogger.CheckEnableNLog(tenantCode, "api") && eForms.Logging.NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_EFORMS);
                        if (addNLog)
                        {
                            methodInput = eForms.Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { tempReportList, file, file2, file3 });
                            eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                        }

                        // The form posts the layout rows as a JSON array inside the TenantCode
                        // field. They must be parsed into lstRptActList before TenantCode is
                        // overwritten with the session tenant below, or the rows are lost.
                        tempReportList.lstRptActList = JsonConvert.DeserializeObject<List<ReportLayout>>(tempReportList.TenantCode);
                        Baseurl = myConfiguration.ServiceUrl.ToString();
                        ViewData["ServiceUrl"] = this.Baseurl;

                        // Tenant, user, creator id and creation time come from the session and the
                        // server clock, replacing whatever the form sent in those fields.
                        tempReportList.TenantCode = user.TenantCode;
                        tempReportList.currentUser = user.UserName;
                        tempReportList.CreatedBy = Convert.ToString(user.UserId);
                        // Stored in UTC; Index converts it into the user's zone for display.
                        tempReportList.CreatedOn = System.DateTime.UtcNow;


                        string strDictionary = JsonConvert.SerializeObject(tempReportList);

                        RestClient restClient = new RestClient(httpContextAccessor);
                        // The service answers with the saved TemplateReport. Its TemplateReportId
                        // is needed by both the banner upload and the render step, so both wait
                        // for this reply.
                        var data = restClient.MakeRequestPost(strDictionary, "api/ReportLayout/InsertReportLayout", 100);
                        TemplateReport tempReport = JsonConvert.DeserializeObject<TemplateReport>(data);

                        // A JSON null reply ends with status "fail" and skips the banner and
                        // render steps.
                        if (tempReport != null)
                        {
                            // create banner and save it as image file to db
                            if (file != null || file2 != null || file3 != null)
                            {
                                // Any one of the three files is enough, and absent ones leave
                                // their slot empty in createBanner. The composed image is written
                                // into this stream and then sent as a byte array, which Json.NET
                                // serializes as base64.
                                using (MemoryStream ms = new MemoryStream())
                                {
                                    try
                                    {
                                        // get the default image
                                        string baseBannerPath = _environment.WebRootFileProvider.GetFileInfo("images/reportLayout/BaseBanner.png")?.PhysicalPath;
                                        // The base image is read from
                                        // wwwroot/images/reportLayout/BaseBanner.png on every
                                        // request, so drawing on it never changes the file. A
                                        // missing file leaves the path null, and FromFile then
                                        // throws.
                                        Image baseImage = Image.FromFile(baseBannerPath);

                                        // createBanner draws onto baseImage itself and returns
                                        // that same object.
                                        Image imgBanner = createBanner(baseImage, file, file2, file3);

                                        // RawFormat is the format the base file was decoded from,
                                        // so the stored bytes keep that format.
                                        imgBanner.Save(ms, imgBanner.RawFormat);

                                        TemplateReport repDB = new TemplateReport();
                                        byte[] image = ms.ToArray();
                                        repDB.Banner = image;
                                        // The banner is tied to the record just inserted through
                                        // its TemplateReportId, which is why this upload must
                                        // follow the insert.
                                        repDB.TemplateReportId = tempReport.TemplateReportId;
                                        repDB.TenantCode = user.TenantCode;
                                        string template = JsonConvert.SerializeObject(repDB);
                                        restClient = new RestClient(httpContextAccessor);
                                        restClient.MakeRequestPost(template, "api/ReportLayout/UploadBanner", 100);
                                    }
                                    catch (Exception)
                                    {
                                        throw;
                                    }
                                    finally
                                    {
                                        ms.Close();
                                        ms.Flush();
                                        ms.Dispose();
                                    }
                                }
                            }

                            // Report numbering is taken from the first posted row; with an empty
                            // list, FirstOrDefault gives false.
                            bool is_reportNumbering = (from b in tempReportList.lstRptActList
                                                       select b.ReportNumbering).FirstOrDefault();
                            // GenerateHtml runs in-process on this same instance. It re-reads the
                            // session, overwrites tenantCode, addNLog and methodInput, and its
                            // ActionResult is discarded. Its lasting effect is the service call
                            // that renders the report. When the service returns an empty path, it
                            // also leaves TempData["RptConfigMissing"] for the Index page reached
                            // through the returned URL.
                            this.GenerateHtml(tempReport.TemplateReportId, tempReport.TemplateId, tempReport.TemplateName, is_reportNumbering);
                            // add_update = "add" makes Index show SuccessAddReportMsg. The route
                            // values are encrypted, so Index has to decode them through
                            // DecryptQueryString.
                            var param = _customQueryStringHelper.EncryptString("", "Index", "ReportLayout", new { template_id = tempReport.TemplateId, template_name = tempReport.TemplateName, add_update = "add" });

                            if (addNLog)
                                eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                            // The target is returned as data, not as an HTTP redirect; navigating
                            // to url is left to the caller.
                            return new ObjectResult(new { status = "success", url = myConfiguration.VdPath + param });
                        }
                        else
                        {
                            return new ObjectResult(new { status = "fail" });
                        }
                    }
                    else
                    {
                        return new ObjectResult(new { status = "fail" });
                    }
                }
                else
                {
                    return new ObjectResult(new { status = "fail" });
                }
            }
            catch (Exception ex)
            {
                // Same logging pattern as Index: log only when exception logging is on, build the
                // parameters if tracing did not, then rethrow.
                if (eForms.Logging.NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                        methodInput = eForms.Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { tempReportList, file, file2, file3 });

                    var exDetails = eForms.Logging.NLogger.GetSerializedData(ex, currentUser, "", "", "");
                    eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exDetails);
                }
                throw;
            }
        }

        [TypeFilter(typeof(UserRoleAuthorization), Arguments = new object[] { "ReportLayout", "Edit" })]
        [HttpPost]
        public IActionResult UpdateReportLayout(ReportLayoutList tempReportList, IFormFile file, IFormFile file2, IFormFile file3)
        {
            // Follows the same sequence as InsertReportLayout, but against
            // api/ReportLayout/UpdateReportLayout. It stamps ModifiedBy and ModifiedOn instead of
            // the creation fields, and its URL carries add_update = "update".
            try
            {
                string objUser = HttpContext.Session.GetString("eFormsUser");
                if (objUser != null)
                {
                    User loggedUser = JsonConvert.DeserializeObject<User>(objUser);

                    if (loggedUser != null)
                    {
                        user = loggedUser;

                        tenantCode = user.TenantCode;
                        currentUser = user.UserName;

                        addNLog = eForms.Logging.NLogger.CheckEnableNLog(tenantCode, "api") && eForms.Logging.NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_EFORMS);
                        if (addNLog)
                        {
                            methodInput = eForms.Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { tempReportList, file, file2, file3 });
                            eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                        }

                        // Same ordering rule as for insert: the rows travel in TenantCode and must
                        // be read before that field is replaced with the session tenant.
                        tempReportList.lstRptActList = JsonConvert.DeserializeObject<List<ReportLayout>>(tempReportList.TenantCode);
                        Baseurl = myConfiguration.ServiceUrl.ToString();
                        ViewData["ServiceUrl"] = this.Baseurl;

                        tempReportList.TenantCode = user.TenantCode;
                        tempReportList.ModifiedBy = Convert.ToString(user.UserId);
                        tempReportList.currentUser = user.UserName;
                        // UTC again, so Index can shift it into the user's zone like CreatedOn.
                        tempReportList.ModifiedOn = System.DateTime.UtcNow;

                        string strDictionary = JsonConvert.SerializeObject(tempReportList);
                        RestClient restClient = new RestClient(httpContextAccessor);
                        // The reply is the updated TemplateReport; a JSON null ends with status
                        // "fail" before any banner or render work.
                        var data = restClient.MakeRequestPost(strDictionary, "api/ReportLayout/UpdateReportLayout", 100);

                        TemplateReport tempReport = JsonConvert.DeserializeObject<TemplateReport>(data);

                        if (tempReport != null)
                        {
                            // create banner and save it as image file to db
                            if (file != null || file2 != null || file3 != null)
                            {
                                // A banner is composed and uploaded only when at least one new
                                // file was posted; without files, no banner call is made.
                                using (MemoryStream ms = new MemoryStream())
                                {
                                    try
                                    {
                                        // get the default image
                                        string baseBannerPath = _environment.WebRootFileProvider.GetFileInfo("images/reportLayout/BaseBanner.png")?.PhysicalPath;
                                        Image baseImage = Image.FromFile(baseBannerPath);
                                        Image imgBanner = createBanner(baseImage, file, file2, file3);

                                        imgBanner.Save(ms, imgBanner.RawFormat);

                                        TemplateReport repDB = new TemplateReport();
                                        byte[] image = ms.ToArray();
                                        repDB.Banner = image;
                                        repDB.TemplateReportId = tempReport.TemplateReportId;
                                        repDB.TenantCode = user.TenantCode;
                                        string template = JsonConvert.SerializeObject(repDB);
                                        restClient = new RestClient(httpContextAccessor);
                                        restClient.MakeRequestPost(template, "api/ReportLayout/UploadBanner", 100);
                                    }
                                    catch (Exception)
                                    {
                                        throw;
                                    }
                                    finally
                                    {
                                        ms.Close();
                                        ms.Flush();
                                        ms.Dispose();
                                    }
                                }
                            }

                            bool is_reportNumbering = (from b in tempReportList.lstRptActList
                                                       select b.ReportNumbering).FirstOrDefault();

                            // The report is rendered again after every successful update, through
                            // the same in-process GenerateHtml call as insert.
                            this.GenerateHtml(tempReport.TemplateReportId, tempReport.TemplateId, tempReport.TemplateName, is_reportNumbering);

                            if (addNLog)
                                eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                            return new ObjectResult(new { status = "success", url = myConfiguration.VdPath + _customQueryStringHelper.EncryptString("", "Index", "ReportLayout", new { template_id = tempReport.TemplateId, template_name = tempReport.TemplateName, add_update = "update" }) });
                        }
                        else
                        {
                            return new ObjectResult(new { status = "fail" });
                        }
                    }
                    else
                    {
                        return new ObjectResult(new { status = "fail" });
                    }
                }
                else
                {
                    return new ObjectResult(new { status = "fail" });
                }
            }
            catch (Exception ex)
            {
                if (eForms.Logging.NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                        methodInput = eForms.Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { tempReportList, file, file2, file3 });

                    var exDetails = eForms.Logging.NLogger.GetSerializedData(ex, currentUser, "", "", "");
                    eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exDetails);
                }
                throw;
            }
        }

        [TypeFilter(typeof(UserRoleAuthorization), Arguments = new object[] { "ReportLayout", "Delete" })]
        [DecryptQueryString]
        public IActionResult DeleteReportLayout(string tempRptId, string template_id, string template_name)
        {
            // Deletes one layout, then redirects to Index for the same template with the id, the
            // decoded name and a success message in TempData. The service reply is not inspected,
            // so the success message is set whatever the service answered.
            try
            {
                string objUser = HttpContext.Session.GetString("eFormsUser");
                if (objUser != null)
                {
                    User loggedUser = JsonConvert.DeserializeObject<User>(objUser);

                    if (loggedUser != null)
                    {
                        user = loggedUser;

                        tenantCode = user.TenantCode;
                        currentUser = user.UserName;

                        addNLog = eForms.Logging.NLogger.CheckEnableNLog(tenantCode, "api") && eForms.Logging.NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_EFORMS);
                        if (addNLog)
                        {
                            methodInput = eForms.Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { tempRptId, template_id, template_name });
                            eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                        }

                        ReportLayout rptLayoutDel = new ReportLayout();
                        Baseurl = myConfiguration.ServiceUrl.ToString();
                        ViewData["ServiceUrl"] = this.Baseurl;

                        generalDictionary = new Dictionary<string, string>();
                        generalDictionary.Add("tenantCode", user.TenantCode);
                        generalDictionary.Add("currentUser", user.UserName);
                        generalDictionary.Add("templateId", template_id);
                        // The service receives the template id and the report id exactly as
                        // decoded from the query string.
                        generalDictionary.Add("templateReportId", tempRptId);

                        var strDictionary = JsonConvert.SerializeObject(generalDictionary);

                        RestClient restClient = new RestClient(httpContextAccessor);
                        var data = restClient.MakeRequestPost(strDictionary, "api/ReportLayout/DeleteReportLayout", 100);

                        TempData["tempId"] = template_id;
                        // template_name must be present; Uri.UnescapeDataString throws on null,
                        // and that failure would come after the delete was already sent.
                        TempData["tempName"] = Uri.UnescapeDataString(template_name);
                        // Left in TempData for the Index page that the redirect below opens.
                        TempData["successDeleteReportMsg"] = glob.GetCultureValue("SuccessDeleteReport");

                        if (addNLog)
                            eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                    }
                    else
                        return View("Index", "Login");
                }
                else
                    return View("Index", "Login");
            }
            catch (Exception ex)
            {
                if (eForms.Logging.NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                        methodInput = eForms.Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { tempRptId, template_id, template_name });

                    var exDetails = eForms.Logging.NLogger.GetSerializedData(ex, "", "", "", "");
                    eForms.Logging.NLogger.AddLogDetails(0, tenantCode, user.UserName, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exDetails);
                }
                throw;
            }
            // Reached only after the delete path, since every other path returns or throws inside
            // the try.
            this.SetJavascriptMessages();
            // Reading TempData here marks the id and name for removal at the end of this request.
            // They still travel on inside the encrypted query string, and Index puts them back
            // into TempData. LocalRedirect accepts only a local URL, so VdPath must be an
            // app-relative path.
            return this.LocalRedirect(myConfiguration.VdPath + _customQueryStringHelper.EncryptString("", "Index", "ReportLayout", new { template_id = TempData["tempId"], template_name = TempData["tempName"] }));
        }

        [TypeFilter(typeof(UserRoleAuthorization), Arguments = new object[] { "ReportLayout", "Edit" })]
        [HttpPost]
        public IActionResult UploadBanner(TemplateReport mstReport, IFormFile file, IFormFile file2, IFormFile file3)
        {

            // Uploads a banner for an existing report on its own. It composes the posted images
            // over the base banner and sends the bytes to api/ReportLayout/UploadBanner. It
            // returns status "success" with the bytes, which JSON output writes as base64.
            try
            {
                string objUser = HttpContext.Session.GetString("eFormsUser");
                if (objUser != null)
                {
                    User loggedUser = JsonConvert.DeserializeObject<User>(objUser);

                    if (loggedUser != null)
                    {
                        // The base image is loaded before the start entry is written, so a missing
                        // base file fails before anything is logged as started.
                        string baseBannerPath = _environment.WebRootFileProvider.GetFileInfo("images/reportLayout/BaseBanner.png")?.PhysicalPath;
                        Image baseImage = Image.FromFile(baseBannerPath);

                        user = loggedUser;

                        tenantCode = user.TenantCode;
                        currentUser = user.UserName;

                        addNLog = eForms.Logging.NLogger.CheckEnableNLog(tenantCode, "api") && eForms.Logging.NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_EFORMS);

                        if (addNLog)
                        {
                            methodInput = eForms.Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { mstReport, file, file2, file3 });
                            eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                        }

                        Baseurl = myConfiguration.ServiceUrl.ToString();
                        using (MemoryStream ms = new MemoryStream())
                        {
                            try
                            {
                                // With no file posted, createBanner draws nothing and the stored
                                // banner is the plain base image.
                                Image imgBanner = createBanner(baseImage, file, file2, file3);

                                imgBanner.Save(ms, imgBanner.RawFormat);

                                byte[] image = ms.ToArray();

                                mstReport.Banner = image;
                                mstReport.TemplateReportId = mstReport.TemplateReportId;
                                // Tenant and user come from the session, replacing whatever the
                                // form posted in those fields.
                                mstReport.TenantCode = user.TenantCode;
                                mstReport.currentUser = user.UserName;
                                string template = JsonConvert.SerializeObject(mstReport);
                                RestClient restClient = new RestClient(httpContextAccessor);
                                var data = restClient.MakeRequestPost(template, "api/ReportLayout/UploadBanner", 100);

                                // TemplateName must be posted, because UnescapeDataString throws
                                // on null, and that failure would come after the service has
                                // already received the banner.
                                TempData["tempName"] = Uri.UnescapeDataString(mstReport.TemplateName);
                                TempData["tempId"] = mstReport.TemplateId;
                            }
                            catch (Exception ex)
                            {
                                // A failure here is logged by this catch and, after the rethrow,
                                // by the outer catch as well when exception logging is on.
                                if (eForms.Logging.NLogger.CheckExceptionNLog(tenantCode, "api"))
                                {
                                    if (methodInput == string.Empty)
                                        methodInput = eForms.Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { });

                                    var exDetails = eForms.Logging.NLogger.GetSerializedData(ex, currentUser, "", "", "");
                                    eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exDetails);
                                }
                                throw;
                            }
                            finally
                            {
                                // The end entry is written in finally, so with tracing on it also
                                // appears after a failure.
                                if (addNLog)
                                    eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                                ms.Close();
                                ms.Flush();
                                ms.Dispose();
                            }
                            // Returning inside the using disposes the stream after the result
                            // object is built. The bytes were copied out by ToArray, so the
                            // returned array stays valid.
                            return new ObjectResult(new { status = "success", banner = mstReport.Banner });
                        }
                    }
                }
                else
                {
                    return new ObjectResult(new { status = "fail" });
                }
            }
            catch (Exception ex)
            {
                if (eForms.Logging.NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                        methodInput = eForms.Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { mstReport, file, file2, file3 });

                    var exDetails = eForms.Logging.NLogger.GetSerializedData(ex, currentUser, "", "", "");
                    eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exDetails);
                }
                throw;
            }
            // Reached only when the session holds a value that deserializes to null; the redirect
            // then uses whatever TempData already holds for id and name.
            return this.LocalRedirect(myConfiguration.VdPath + _customQueryStringHelper.EncryptString("", "Index", "ReportLayout", new { template_id = TempData["tempId"], template_name = TempData["tempName"] }));
        }

        public ActionResult GenerateHtml([FromQuery] int templateReportId, [FromQuery] int templateId, [FromQuery] string templateName, bool reportNumbering)
        {
            // Asks api/ReportLayout/GenerateTemplateHtml to render the report in the user's
            // culture, numbered or not, and streams back the PDF at the returned path. An empty
            // path puts the RptConfigMissing message into TempData and sends the user back to
            // Index. Insert and update also call this method directly and ignore its result.
            try
            {
                string objUser = HttpContext.Session.GetString("eFormsUser");
                if (objUser != null)
                {
                    User loggedUser = JsonConvert.DeserializeObject<User>(objUser);

                    if (loggedUser != null)
                    {
                        user = loggedUser;

                        tenantCode = user.TenantCode;
                        currentUser = user.UserName;

                        addNLog = eForms.Logging.NLogger.CheckEnableNLog(tenantCode, "api") && eForms.Logging.NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_EFORMS);
                        if (addNLog)
                        {
                            methodInput = eForms.Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { templateReportId, templateId, templateName });
                            eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                        }

                        Baseurl = myConfiguration.ServiceUrl.ToString();
                        ViewData["ServiceUrl"] = this.Baseurl;
                        generalDictionary = new Dictionary<string, string>();
                        generalDictionary.Add("templateReportId", Convert.ToString(templateReportId));
                        generalDictionary.Add("templateId", Convert.ToString(templateId));
                        generalDictionary.Add("userId", Convert.ToString(user.UserId));
                        generalDictionary.Add("tenantCode", user.TenantCode);
                        generalDictionary.Add("currentUser", user.UserName);
                        // Culture selects the language of the rendered report. reportNumbering
                        // travels as "True" or "False", the text bool.ToString produces.
                        generalDictionary.Add("Culture", user.Culture);
                        generalDictionary.Add("reportNumbering", reportNumbering.ToString());

                        string strDictionary = JsonConvert.SerializeObject(generalDictionary);
                        RestClient restClient = new RestClient(httpContextAccessor);
                        var data = restClient.MakeRequestPost(strDictionary, "api/ReportLayout/GenerateTemplateHtml", 100);
                        // The reply is a JSON string holding a file path that is then read from
                        // this web server's disk.
                        string pdfPath = JsonConvert.DeserializeObject<string>(data);
                        if (pdfPath == "")
                        {
                            if (addNLog)
                                eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                            TempData["RptConfigMissing"] = glob.GetCultureValue("RptConfigMissing");
                            // templateName is decoded before being encrypted into the Index link;
                            // a null name makes UnescapeDataString throw.
                            return this.LocalRedirect(myConfiguration.VdPath + _customQueryStringHelper.EncryptString("", "Index", "ReportLayout", new { template_id = Convert.ToString(templateId), template_name = Uri.UnescapeDataString(templateName) }));
                        }
                        else
                        {
                            if (addNLog)
                                eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                            // PhysicalFileResult needs an absolute path and reads the file when
                            // the result executes. A missing file therefore fails after this
                            // method has returned, outside its catch block.
                            return new PhysicalFileResult(pdfPath, "application/pdf");
                        }
                    }
                    else
                    {
                        return RedirectToAction("Index", "Login", null);
                    }
                }
                else
                {
                    return RedirectToAction("Index", "Login", null);
                }
            }
            catch (Exception ex)
            {
                if (eForms.Logging.NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                        methodInput = eForms.Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { templateReportId, templateId, templateName });

                    var exDetails = eForms.Logging.NLogger.GetSerializedData(ex, currentUser, "", "", "");
                    eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exDetails);
                }
                throw;
            }
        }

        /// <summary>
        /// Method to preview a particular report based on report id
        /// </summary>
        /// <param name="templateReportId"></param>
        /// <param name="templateId"></param>
        /// <returns></returns>
        [DecryptQueryString]
        public ActionResult PreviewReport([FromQuery] int templateReportId, [FromQuery] int templateId, [FromQuery] string templateName)
        {
            // Works like GenerateHtml, but calls api/ReportLayout/PreviewReport and sends no
            // culture or numbering flag. It is reached through encrypted links decoded by
            // DecryptQueryString.
            try
            {
                string objUser = HttpContext.Session.GetString("eFormsUser");
                if (objUser != null)
                {
                    User loggedUser = JsonConvert.DeserializeObject<User>(objUser);

                    if (loggedUser != null)
                    {
                        user = loggedUser;

                        tenantCode = user.TenantCode;
                        currentUser = user.UserName;

                        addNLog = eForms.Logging.NLogger.CheckEnableNLog(tenantCode, "api") && eForms.Logging.NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_EFORMS);
                        if (addNLog)
                        {
                            methodInput = eForms.Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { templateReportId, templateId, templateName });
                            eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                        }

                        Baseurl = myConfiguration.ServiceUrl.ToString();
                        ViewData["ServiceUrl"] = this.Baseurl;
                        generalDictionary = new Dictionary<string, string>();
                        generalDictionary.Add("templateReportId", Convert.ToString(templateReportId));
                        generalDictionary.Add("templateId", Convert.ToString(templateId));
                        generalDictionary.Add("userId", Convert.ToString(user.UserId));
                        generalDictionary.Add("tenantCode", user.TenantCode);
                        generalDictionary.Add("currentUser", user.UserName);

                        string strDictionary = JsonConvert.SerializeObject(generalDictionary);
                        RestClient restClient = new RestClient(httpContextAccessor);
                        var data = restClient.MakeRequestPost(strDictionary, "api/ReportLayout/PreviewReport", 100);
                        // An empty string means no file was produced, so the RptConfigMissing
                        // message is set before redirecting to Index.
                        string pdfPath = JsonConvert.DeserializeObject<string>(data);
                        if (pdfPath == "")
                        {
                            TempData["RptConfigMissing"] = glob.GetCultureValue("RptConfigMissing");
                            if (addNLog)
                                eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                            return this.LocalRedirect(myConfiguration.VdPath + _customQueryStringHelper.EncryptString("", "Index", "ReportLayout", new { template_id = Convert.ToString(templateId), template_name = Uri.UnescapeDataString(templateName) }));
                        }
                        else
                        {
                            if (addNLog)
                                eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                            // As in GenerateHtml, the file is read only when the result executes,
                            // after this method has returned.
                            return new PhysicalFileResult(pdfPath, "application/pdf");
                        }
                    }
                    else
                    {
                        return RedirectToAction("Index", "Login", null);
                    }
                }
                else
                {
                    return RedirectToAction("Index", "Login", null);
                }
            }
            catch (Exception ex)
            {
                if (eForms.Logging.NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                        methodInput = eForms.Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { templateReportId, templateId, templateName });

                    var exDetails = eForms.Logging.NLogger.GetSerializedData(ex, currentUser, "", "", "");
                    eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exDetails);
                }
                throw;
            }
        }

        [TypeFilter(typeof(UserRoleAuthorization), Arguments = new object[] { "ReportLayout", "View" })]
        public JsonResult RestrictReport(string reportid, bool state)
        {
            // Sends a report id and the wanted state to api/ReportLayout/RestrictReport and
            // returns the service's boolean as JSON. A JSON null instead means there was no
            // session user.
            try
            {
                string objUser = HttpContext.Session.GetString("eFormsUser");
                if (objUser != null)
                {
                    User loggedUser = JsonConvert.DeserializeObject<User>(objUser);

                    if (loggedUser != null)
                    {
                        user = loggedUser;

                        tenantCode = user.TenantCode;
                        currentUser = user.UserName;

                        addNLog = eForms.Logging.NLogger.CheckEnableNLog(tenantCode, "api") && eForms.Logging.NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_EFORMS);
                        if (addNLog)
                        {
                            methodInput = eForms.Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { reportid, state });
                            eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                        }

                        generalDictionary = new Dictionary<string, string>();
                        generalDictionary.Add("tenantCode", user.TenantCode);
                        generalDictionary.Add("currentUser", user.UserName);
                        generalDictionary.Add("templateReportId", reportid);
                        // state travels as "True" or "False", the text bool.ToString produces.
                        generalDictionary.Add("state", state.ToString());

                        string strDictionary = JsonConvert.SerializeObject(generalDictionary);
                        RestClient restClient = new RestClient(httpContextAccessor);
                        var data = restClient.MakeRequestPost(strDictionary, "api/ReportLayout/RestrictReport", 100);
                        // The reply must be a JSON boolean; anything else makes DeserializeObject
                        // throw, which is logged and rethrown.
                        bool restrict = JsonConvert.DeserializeObject<bool>(data);

                        if (addNLog)
                            eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                        return Json(restrict);
                    }
                    else
                    {
                        return Json(null); ;
                    }
                }
                else
                {
                    return Json(null);
                }
            }
            catch (Exception ex)
            {
                if (eForms.Logging.NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                        methodInput = eForms.Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { reportid, state });

                    var exDetails = eForms.Logging.NLogger.GetSerializedData(ex, currentUser, "", "", "");
                    eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exDetails);
                }
                throw;
            }
        }

        public JsonResult GetReportBanner(string reportId)
        {
            // Fetches the stored banner bytes of one report from api/ReportLayout/GetReportBanner
            // and returns them as JSON, where a byte array is written as a base64 string.
            try
            {
                string objUser = HttpContext.Session.GetString("eFormsUser");
                if (objUser != null)
                {
                    User loggedUser = JsonConvert.DeserializeObject<User>(objUser);

                    if (loggedUser != null)
                    {
                        user = loggedUser;

                        tenantCode = user.TenantCode;
                        currentUser = user.UserName;

                        addNLog = eForms.Logging.NLogger.CheckEnableNLog(tenantCode, "api") && eForms.Logging.NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_EFORMS);
                        if (addNLog)
                        {
                            methodInput = eForms.Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { reportId });
                            eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                        }

                        generalDictionary = new Dictionary<string, string>();
                        generalDictionary.Add("tenantCode", user.TenantCode);
                        generalDictionary.Add("currentUser", user.UserName);
                        generalDictionary.Add("templateReportId", reportId);

                        string strDictionary = JsonConvert.SerializeObject(generalDictionary);
                        RestClient restClient = new RestClient(httpContextAccessor);
                        var data = restClient.MakeRequestPost(strDictionary, "api/ReportLayout/GetReportBanner", 100);
                        // Json.NET reads a base64 string into the byte array, and a JSON null
                        // gives a null array, which is returned as a JSON null.
                        byte[] banner = JsonConvert.DeserializeObject<byte[]>(data);

                        if (addNLog)
                            eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                        return Json(banner);
                    }
                    else
                    {
                        return Json(null); ;
                    }
                }
                else
                {
                    return Json(null);
                }
            }
            catch (Exception ex)
            {
                if (eForms.Logging.NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                        methodInput = eForms.Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { reportId });

                    var exDetails = eForms.Logging.NLogger.GetSerializedData(ex, currentUser, "", "", "");
                    eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exDetails);
                }
                throw;
            }
        }

        [TypeFilter(typeof(UserRoleAuthorization), Arguments = new object[] { "ReportLayout", "Edit" })]
        [DecryptQueryString]
        public IActionResult Report([FromQuery] string template_id, [FromQuery] string template_name, [FromQuery] string tempRptId, [FromQuery] string ViewEdit = "")
        {

            // Opens the layout editor for a template. It fetches sections, questions and layouts
            // through api/ReportLayout/GetReportData, and returns to Index with a message when the
            // template has no sections. Without tempRptId the request is for a new report, and
            // ReportId is sent as "0".
            try
            {
                string objUser = HttpContext.Session.GetString("eFormsUser");
                if (objUser != null)
                {
                    User loggedUser = JsonConvert.DeserializeObject<User>(objUser);

                    if (loggedUser != null)
                    {
                        ReportLayoutAll rptLayoutAll = new ReportLayoutAll();
                        user = loggedUser;

                        tenantCode = user.TenantCode;
                        currentUser = user.UserName;

                        addNLog = eForms.Logging.NLogger.CheckEnableNLog(tenantCode, "api") && eForms.Logging.NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_EFORMS);
                        if (addNLog)
                        {
                            methodInput = eForms.Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { template_id, template_name, tempRptId });
                            eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                        }

                        Baseurl = myConfiguration.ServiceUrl.ToString();
                        ViewData["ServiceUrl"] = this.Baseurl;

                        generalDictionary = new Dictionary<string, string>();
                        generalDictionary.Add("TenantCode", user.TenantCode);
                        generalDictionary.Add("currentUser", user.UserName);
                        generalDictionary.Add("TemplateId", Convert.ToString(template_id));
                        // A null id becomes "0"; an empty string is sent unchanged.
                        generalDictionary.Add("ReportId", Convert.ToString(tempRptId == null ? "0" : tempRptId));

                        var strDictionary = JsonConvert.SerializeObject(generalDictionary);

                        RestClient restClient = new RestClient(httpContextAccessor);
                        var data = restClient.MakeRequestPost(strDictionary, "api/ReportLayout/GetReportData", 100);
                        rptLayoutAll = JsonConvert.DeserializeObject<ReportLayoutAll>(data);

                        // Sections feed a drop-down of id and name pairs, and the first section's
                        // id is also stored in TempData.
                        if (rptLayoutAll.listSections.Count > 0)
                        {
                            ViewBag.listSections = rptLayoutAll.listSections.Select(x => new SelectListItem() { Value = x.QuestionCategoryId.ToString(), Text = x.QuestionCategoryName }); ;
                            var firstCatId = rptLayoutAll.listSections.Select(x => x.QuestionCategoryId).FirstOrDefault();
                            TempData["firstQCategoryid"] = firstCatId;
                        }
                        else
                        {
                            TempData["NoSectionOrQues"] = glob.GetCultureValue("NoSectionOrQues");
                            return this.LocalRedirect(myConfiguration.VdPath + _customQueryStringHelper.EncryptString("", "Index", "ReportLayout", new { template_id = template_id, template_name = template_name }));
                        }

                        // Layout names are localized the same way report names are in Index.
                        foreach (var data1 in rptLayoutAll.listLayouts)
                        {
                            data1.LayoutName = glob.GetCultureValue(data1.LayoutName);
                        }

                        ViewBag.Questions = rptLayoutAll.listQuestions;
                        ViewBag.TemplateName = Uri.UnescapeDataString(template_name);
                        // The template id is kept both in TempData, where it outlives this
                        // request, and in ViewData, for this render only.
                        TempData["template_id"] = template_id;
                        ViewData["tempId"] = template_id;
                        this.SetJavascriptMessages();

                        if (addNLog)
                            eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                        ViewBag.ViewEdit = ViewEdit;
                        // Renders the view named "Report" with the whole ReportLayoutAll as its
                        // model.
                        return View("Report", rptLayoutAll);
                    }
                    else
                    {
                        if (addNLog)
                            eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                        return RedirectToAction("Index", "Login", null);
                    }
                }
                else
                {
                    if (addNLog)
                        eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                    return RedirectToAction("Index", "Login", null);
                }
            }
            catch (Exception ex)
            {
                if (eForms.Logging.NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                        methodInput = eForms.Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { template_id, template_name, tempRptId });

                    var exDetails = eForms.Logging.NLogger.GetSerializedData(ex, currentUser, "", "", "");
                    eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exDetails);
                }
                throw;
            }
        }

        /// <summary>
        /// Gets the layout.
        /// </summary>
        /// <param name="layoutId">The lay out identifier.</param>
        /// <returns>returns a partial view with particular layout</returns>
        public IActionResult GetLayout(string layoutId)
        {
            // Returns the "ReportLayout" view component for one layout id. The component runs when
            // the result executes, after this method returns, so this catch only sees errors
            // raised while creating the result.
            try
            {
                return ViewComponent("ReportLayout", new { layoutId = layoutId });
            }
            catch (Exception ex)
            {
                throw ex; ;
            }
        }

        [TypeFilter(typeof(UserRoleAuthorization), Arguments = new object[] { "ReportLayout", "Edit" })]
        public JsonResult DeleteCurrentBanner(string reportId)
        {
            // Asks api/ReportLayout/DeleteCurrentBanner to remove the banner of one report and
            // returns the service's string reply as JSON, or a JSON null without a session user.
            try
            {
                string objUser = HttpContext.Session.GetString("eFormsUser");
                if (objUser != null)
                {
                    User loggedUser = JsonConvert.DeserializeObject<User>(objUser);

                    if (loggedUser != null)
                    {
                        user = loggedUser;

                        tenantCode = user.TenantCode;
                        currentUser = user.UserName;

                        addNLog = eForms.Logging.NLogger.CheckEnableNLog(tenantCode, "api") && eForms.Logging.NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_EFORMS);
                        if (addNLog)
                        {
                            methodInput = eForms.Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { reportId });
                            eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                        }

                        generalDictionary = new Dictionary<string, string>();
                        generalDictionary.Add("tenantCode", user.TenantCode);
                        generalDictionary.Add("currentUser", user.UserName);
                        generalDictionary.Add("templateReportId", reportId);

                        string strDictionary = JsonConvert.SerializeObject(generalDictionary);
                        RestClient restClient = new RestClient(httpContextAccessor);
                        var data = restClient.MakeRequestPost(strDictionary, "api/ReportLayout/DeleteCurrentBanner", 100);
                        // The reply must be a JSON string; it is returned to the caller without
                        // being inspected.
                        string retVal = JsonConvert.DeserializeObject<string>(data);

                        if (addNLog)
                            eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                        return Json(retVal);
                    }
                    else
                    {
                        return Json(null); ;
                    }
                }
                else
                {
                    return Json(null);
                }
            }
            catch (Exception ex)
            {
                if (eForms.Logging.NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                        methodInput = eForms.Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { reportId });

                    var exDetails = eForms.Logging.NLogger.GetSerializedData(ex, currentUser, "", "", "");
                    eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exDetails);
                }
                throw;
            }
        }

        [HttpPost]
        public IActionResult GetQuestionViewComponent([FromBody] QuestionInfo questionInfo)
        {
            // Renders the "QuestionTypes" component for a question posted as JSON in the request
            // body. As with GetLayout, the component runs after this method has returned.
            try
            {
                return ViewComponent("QuestionTypes", questionInfo);
            }
            catch (Exception ex)
            {
                throw ex; ;
            }
        }

        /// <summary>
        /// Sets the javascript messages.
        /// </summary>
        public void SetJavascriptMessages()
        {
            // Builds one script block of JavaScript assignments in the form Key="localized text";
            // from resource keys and stores it in ViewBag.JavascriptMsg. If "Remove" resolves to
            // "Remove", the block starts with Remove="Remove";. Values are placed between double
            // quotes without escaping, so a translation containing a double quote or a line break
            // would end the string early and break the script.
            try
            {
                string key;
                string value;
                StringBuilder sb = new StringBuilder();
                key = "Remove";
                value = glob.GetCultureValue("Remove");
                // There is no var or let, so in non-strict page script each assignment creates or
                // overwrites a global variable of that name.
                sb.Append(key + "=\"" + value + "\";");
                key = "Edit";
                value = glob.GetCultureValue("Edit");
                sb.Append(key + "=\"" + value + "\";");
                key = "Delete";
                value = glob.GetCultureValue("Delete");
                sb.Append(key + "=\"" + value + "\";");
                key = "SelectAll";
                value = glob.GetCultureValue("SelectAll");
                sb.Append(key + "=\"" + value + "\";");
                key = "Update";
                value = glob.GetCultureValue("Update");
                sb.Append(key + "=\"" + value + "\";");
                key = "AddOneRecordMsg";
                value = glob.GetCultureValue("AddOneRecordMsg");
                sb.Append(key + "=\"" + value + "\";");
                key = "EnterFrmNameMsg";
                value = glob.GetCultureValue("EnterFrmNameMsg");
                sb.Append(key + "=\"" + value + "\";");
                key = "RptLayoutSaveMsg";
                value = glob.GetCultureValue("RptLayoutSaveMsg");
                sb.Append(key + "=\"" + value + "\";");
                key = "SessionTimeOut";
                value = glob.GetCultureValue("SessionTimeOut");
                sb.Append(key + "=\"" + value + "\";");
                key = "RptLayoutUpdateMsg";
                value = glob.GetCultureValue("RptLayoutUpdateMsg");
                sb.Append(key + "=\"" + value + "\";");
                key = "FileExtMsg";
                value = glob.GetCultureValue("FileExtMsg");
                sb.Append(key + "=\"" + value + "\";");
                key = "SectExistMsg";
                value = glob.GetCultureValue("SectExistMsg");
                sb.Append(key + "=\"" + value + "\";");
                key = "SelAtleastOneQues";
                value = glob.GetCultureValue("SelAtleastOneQues");
                sb.Append(key + "=\"" + value + "\";");
                key = "HdrPanAlreadyExtMsg";
                value = glob.GetCultureValue("HdrPanAlreadyExtMsg");
                sb.Append(key + "=\"" + value + "\";");
                key = "AddOneRecordMsg";
                value = glob.GetCultureValue("AddOneRecordMsg");
                // AddOneRecordMsg is assigned a second time here with the same value, so the later
                // assignment changes nothing; the repeated SelectAll assignments behave the same
                // way.
                sb.Append(key + "=\"" + value + "\";");
                key = "BannerUploadSuccessMsg";
                value = glob.GetCultureValue("BannerUploadSuccessMsg");
                sb.Append(key + "=\"" + value + "\";");
                key = "RptConfigMissing";
                value = glob.GetCultureValue("RptConfigMissing");
                sb.Append(key + "=\"" + value + "\";");
                key = "SelectAll";
                value = glob.GetCultureValue("SelectAll");
                sb.Append(key + "=\"" + value + "\";");
                key = "UnSelectAll";
                value = glob.GetCultureValue("UnSelectAll");
                sb.Append(key + "=\"" + value + "\";");
                key = "Add";
                value = glob.GetCultureValue("Add");
                sb.Append(key + "=\"" + value + "\";");
                key = "ConfirmEditCommonMsg";
                value = glob.GetCultureValue("ConfirmEditCommonMsg");
                sb.Append(key + "=\"" + value + "\";");
                key = "FirstSelImg";
                value = glob.GetCultureValue("FirstSelImg");
                sb.Append(key + "=\"" + value + "\";");
                key = "FailedBanner";
                value = glob.GetCultureValue("FailedBanner");
                sb.Append(key + "=\"" + value + "\";");
                key = "OnlyImageUpload";
                value = glob.GetCultureValue("OnlyImageUpload");
                sb.Append(key + "=\"" + value + "\";");
                key = "FailedRestrictMsg";
                value = glob.GetCultureValue("FailedRestrictMsg");
                sb.Append(key + "=\"" + value + "\";");
                key = "DeleteBannerFailed";
                value = glob.GetCultureValue("DeleteBannerFailed");
                sb.Append(key + "=\"" + value + "\";");
                key = "BannerDeleteSuccessMsg";
                value = glob.GetCultureValue("BannerDeleteSuccessMsg");
                sb.Append(key + "=\"" + value + "\";");
                key = "Areyousure";
                // The JavaScript name drops the question mark, while the resource key keeps it.
                value = glob.GetCultureValue("Areyousure?");
                sb.Append(key + "=\"" + value + "\";");
                key = "ChangeLayoutMsg";
                value = glob.GetCultureValue("ChangeLayoutMsg");
                sb.Append(key + "=\"" + value + "\";");
                key = "Cancel";
                value = glob.GetCultureValue("Cancel");
                sb.Append(key + "=\"" + value + "\";");
                key = "Continue";
                value = glob.GetCultureValue("Continue");
                sb.Append(key + "=\"" + value + "\";");
                key = "NoLayoutFound";
                value = glob.GetCultureValue("NoLayoutFound");
                sb.Append(key + "=\"" + value + "\";");
                key = "UnableToLoadLayout";
                value = glob.GetCultureValue("UnableToLoadLayout");
                sb.Append(key + "=\"" + value + "\";");
                key = "UnableToAddQstSectionMsg";
                value = glob.GetCultureValue("UnableToAddQstSectionMsg");
                sb.Append(key + "=\"" + value + "\";");
                key = "TechnicalError";
                value = glob.GetCultureValue("TechnicalError");
                sb.Append(key + "=\"" + value + "\";");
                key = "UnableUpdateReport";
                value = glob.GetCultureValue("UnableUpdateReport");
                sb.Append(key + "=\"" + value + "\";");
                key = "UnableInsertReport";
                value = glob.GetCultureValue("UnableInsertReport");
                sb.Append(key + "=\"" + value + "\";");
                key = "UnableToLoadQuestion";
                value = glob.GetCultureValue("UnableToLoadQuestion");
                sb.Append(key + "=\"" + value + "\";");
                key = "NoQuesToSave";
                value = glob.GetCultureValue("NoQuesToSave");
                sb.Append(key + "=\"" + value + "\";");
                key = "NoQuesToUpdate";
                value = glob.GetCultureValue("NoQuesToUpdate");
                sb.Append(key + "=\"" + value + "\";");
                key = "FileSizeExceedMsg";
                value = glob.GetCultureValue("FileSizeExceedMsg");
                sb.Append(key + "=\"" + value + "\";");
                key = "SuccessDeleteReport";
                value = glob.GetCultureValue("SuccessDeleteReport");
                sb.Append(key + "=\"" + value + "\";");
                key = "SuccessAddReportMsg";
                value = glob.GetCultureValue("SuccessAddReportMsg");
                sb.Append(key + "=\"" + value + "\";");
                key = "SuccessUpdateReportMsg";
                value = glob.GetCultureValue("SuccessUpdateReportMsg");
                sb.Append(key + "=\"" + value + "\";");
                key = "ClickToPotrait";
                value = glob.GetCultureValue("ClickToPotrait");
                sb.Append(key + "=\"" + value + "\";");
                key = "ClickToLandscape";
                value = glob.GetCultureValue("ClickToLandscape");
                sb.Append(key + "=\"" + value + "\";");
                key = "MeterInHeaderPanelMsg";
                value = glob.GetCultureValue("MeterInHeaderPanelMsg");
                sb.Append(key + "=\"" + value + "\";");
                key = "RepeaterInHeaderPanelMsg";
                value = glob.GetCultureValue("RepeaterInHeaderPanelMsg");
                sb.Append(key + "=\"" + value + "\";");
                key = "LinkedIdInHeaderPanelMsg";
                value = glob.GetCultureValue("LinkedIdInHeaderPanelMsg");
                sb.Append(key + "=\"" + value + "\";");
                key = "TemplateNameRqd";
                value = glob.GetCultureValue("TemplateNameRqd");
                sb.Append(key + "=\"" + value + "\";");
                key = "DeselectAll";
                value = glob.GetCultureValue("DeselectAll");
                sb.Append(key + "=\"" + value + "\";");
                key = "SelectAll";
                value = glob.GetCultureValue("SelectAll");
                sb.Append(key + "=\"" + value + "\";");
                key = "Landscape";
                value = glob.GetCultureValue("Landscape");
                sb.Append(key + "=\"" + value + "\";");
                key = "Potrait";
                value = glob.GetCultureValue("Potrait");
                sb.Append(key + "=\"" + value + "\";");
                // The extra semicolon after the last assignment is an empty statement. Razor
                // HTML-encodes ViewBag strings by default, so the page has to write this value out
                // raw for the script tag to work.
                ViewBag.JavascriptMsg = "<script>" + sb.ToString() + ";</script>";
            }
            catch (Exception)
            {
                throw;
            }
        }

        [TypeFilter(typeof(UserRoleAuthorization), Arguments = new object[] { "ReportLayout", "Edit" })]
        public JsonResult UpdateReportName(string reportId, string reportName)
        {
            // Renames one report through api/ReportLayout/UpdateReportName/ and returns the
            // service's string reply as JSON. The id is parsed before the try, so a non-numeric
            // reportId throws FormatException without an exception log entry, while a null
            // reportId parses to 0.
            string retVal = "";
            TemplateReport templateReport = new TemplateReport();
            templateReport.TemplateReportId = Convert.ToInt32(reportId);
            templateReport.ReportLayoutName = reportName;

            try
            {
                string objUser = HttpContext.Session.GetString("eFormsUser");

                if (objUser != null)
                {
                    User loggedUser = JsonConvert.DeserializeObject<User>(objUser);

                    tenantCode = loggedUser.TenantCode;
                    currentUser = loggedUser.UserName;

                    addNLog = eForms.Logging.NLogger.CheckEnableNLog(tenantCode, "api") && eForms.Logging.NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_EFORMS);
                    if (addNLog)
                    {
                        methodInput = eForms.Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { reportId, reportName });
                        eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                    }

                    if (loggedUser != null)
                    {
                        user = loggedUser;
                        Baseurl = myConfiguration.ServiceUrl.ToString();
                        ViewData["ServiceUrl"] = this.Baseurl;

                        // Tenant, user name and modifying user id come from the session; only the
                        // id and the new name come from the request.
                        templateReport.TenantCode = loggedUser.TenantCode;
                        templateReport.currentUser = loggedUser.UserName;
                        templateReport.ModifiedBy = loggedUser.UserId.ToString();

                        string strDictionary = JsonConvert.SerializeObject(templateReport);

                        RestClient restClient = new RestClient(httpContextAccessor);
                        var data = restClient.MakeRequestPost(strDictionary, "api/ReportLayout/UpdateReportName/", 100);
                        // The reply must be a JSON string; it is handed back to the caller as it
                        // arrives.
                        retVal = JsonConvert.DeserializeObject<string>(data);

                        if (addNLog)
                            eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                        return Json(retVal);
                    }
                    else
                    {
                        return Json(null); ;
                    }
                }
                else
                {
                    return Json(null);
                }
            }
            catch (Exception ex)
            {
                if (eForms.Logging.NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                        methodInput = eForms.Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { reportId, reportName });

                    var exDetails = eForms.Logging.NLogger.GetSerializedData(ex, currentUser, "", "", "");
                    eForms.Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exDetails);
                }
                throw;
            }
        }

        private System.Drawing.Image createBanner(Image baseImage, IFormFile file, IFormFile file2, IFormFile file3)
        {
            try
            {
                // Draws up to three logos onto baseImage in place: file at the left, file2 centred
                // in the usable width, and file3 ending at the usable width. All of them sit 5
                // pixels from the top. Each logo first shrinks to the usable height, keeping its
                // aspect ratio. If their widths together still exceed the usable width, every
                // present logo is narrowed and its height recomputed from its ratio.
                using (Graphics grfx = Graphics.FromImage(baseImage))
                {
                    // An Image decoded from a stream needs that stream for its whole lifetime, so
                    // these streams stay open until all drawing is done.
                    using (var ms = new MemoryStream())
                    using (var ms2 = new MemoryStream())
                    using (var ms3 = new MemoryStream())
                    {
                        // The usable area is the base size minus 10 pixels in each direction; an
                        // 800×110 base gives 790×100.
                        int baseWidth = baseImage.Width - 10;
                        int baseHeight = baseImage.Height - 10;
                        Image imgBanner1 = null;
                        Image imgBanner2 = null;
                        Image imgBanner3 = null;
                        int imgBanner1Width = 0, imgBanner1Height = 0, imgBanner2Width = 0, imgBanner2Height = 0, imgBanner3Width = 0, imgBanner3Height = 0;
                        bool isBanner1 = false;
                        bool isBanner2 = false;
                        bool isBanner3 = false;
                        // The upload is copied into memory, decoded, and its natural size
                        // recorded; isBanner1 marks the slot as used for the steps below.
                        if (file != null)
                        {
                            file.CopyTo(ms);
                            imgBanner1 = Image.FromStream(ms);isBanner1 = true;
                            imgBanner1Width = imgBanner1.Width; imgBanner1Height = imgBanner1.Height;
                            // Only logos taller than the usable height are scaled here; wide but
                            // short logos keep their size until the width step. For example,
                            // 400×200 with a usable height of 100 becomes 200×100.
                            if (imgBanner1.Height > baseHeight)
                            {
                                imgBanner1Width = resizeLogoWidth(baseHeight, imgBanner1Width, imgBanner1Height);
                                imgBanner1Height = baseHeight;
                            }
                        }

                        // Second logo, handled like the first.
                        if (file2 != null)
                        {
                            file2.CopyTo(ms2);
                            imgBanner2 = Image.FromStream(ms2);isBanner2 = true;
                            imgBanner2Width = imgBanner2.Width; imgBanner2Height = imgBanner2.Height;
                            if (imgBanner2.Height > baseHeight)
                            {
                                imgBanner2Width = resizeLogoWidth(baseHeight, imgBanner2Width, imgBanner2Height);
                                imgBanner2Height = baseHeight;
                            }
                        }

                        // Third logo, handled like the first.
                        if (file3 != null)
                        {
                            file3.CopyTo(ms3);
                            imgBanner3 = Image.FromStream(ms3);isBanner3 = true;
                            imgBanner3Width = imgBanner3.Width; imgBanner3Height = imgBanner3.Height;
                            if (imgBanner3.Height > baseHeight)
                            {
                                imgBanner3Width = resizeLogoWidth(baseHeight, imgBanner3Width, imgBanner3Height);
                                imgBanner3Height = baseHeight;
                            }
                        }

                        // Absent logos count as width 0. Take logos of 200×100, 300×100 and 500×50
                        // after the height step: they total 1000, which is above 790.
                        int imgbannerWidth = imgBanner1Width + imgBanner2Width + imgBanner3Width;
                        if (imgbannerWidth > baseWidth)
                        {
                            int gapBetweenBanner = 0;
                            // The excess is divided by the number of present logos, and integer
                            // division drops any remainder. In the example (1000 − 790) / 3 gives
                            // 70 to remove from each logo; with one logo, the whole excess comes
                            // off it.
                            if (isBanner1 && isBanner2 && isBanner3) gapBetweenBanner = (imgbannerWidth - baseWidth) / 3;//devided by 3 as gap between 3 banner
                            else if (isBanner1 && isBanner2 || isBanner1 && isBanner3 || isBanner3 && isBanner2) gapBetweenBanner = (imgbannerWidth - baseWidth) / 2;
                            else if (isBanner1 || isBanner2 || isBanner3) gapBetweenBanner = imgbannerWidth - baseWidth;
                            // The gap is split equally unless a banner is too narrow to give its
                            // share; then every banner is scaled to the base width.
                            bool equalSplit = (!isBanner1 || imgBanner1Width > gapBetweenBanner) && (!isBanner2 || imgBanner2Width > gapBetweenBanner) && (!isBanner3 || imgBanner3Width > gapBetweenBanner);

                            // With equal split, the example gives widths 130, 230 and 430 and,
                            // from each ratio, heights 65, 77 and 43. Otherwise each width is
                            // scaled by baseWidth over the total: logos of 20 and 900 against 790
                            // give a share of 65, which is wider than 20, so they become 17 and
                            // 772. The long cast keeps width × baseWidth from overflowing int, and
                            // Math.Max keeps each width at least 1.
                            if (isBanner1)
                            {
                                int imgBanner1WidthResized = equalSplit ? imgBanner1Width - gapBetweenBanner : Math.Max(1, (int)((long)imgBanner1Width * baseWidth / imgbannerWidth));
                                // The height comes from the old width and height, so the aspect
                                // ratio is kept.
                                imgBanner1Height = resizeLogoHeight(imgBanner1WidthResized, imgBanner1Width, imgBanner1Height);
                                // The width is replaced only after the height has been computed
                                // from the old value.
                                imgBanner1Width = imgBanner1WidthResized;
                            }
                            if (isBanner2)
                            {
                                int imgBanner2WidthResized = equalSplit ? imgBanner2Width - gapBetweenBanner : Math.Max(1, (int)((long)imgBanner2Width * baseWidth / imgbannerWidth));
                                imgBanner2Height = resizeLogoHeight(imgBanner2WidthResized, imgBanner2Width, imgBanner2Height);
                                imgBanner2Width = imgBanner2WidthResized;
                            }
                            if (isBanner3)
                            {
                                int imgBanner3WidthResized = equalSplit ? imgBanner3Width - gapBetweenBanner : Math.Max(1, (int)((long)imgBanner3Width * baseWidth / imgbannerWidth));
                                imgBanner3Height = resizeLogoHeight(imgBanner3WidthResized, imgBanner3Width, imgBanner3Height);
                                imgBanner3Width = imgBanner3WidthResized;
                            }
                        }
                        if (isBanner1)
                        {
                            // ResizeImage produces a bitmap of exactly the target size, so
                            // DrawImage below places it without scaling it again.
                            Bitmap bmpImg = ResizeImage(imgBanner1, imgBanner1Width, imgBanner1Height);//resize image
                            // First logo at (5, 5), which matches the 5-pixel margin implied by
                            // the usable area.
                            grfx.DrawImage(bmpImg, 5, 5, imgBanner1Width, imgBanner1Height);
                        }

                        if (isBanner2)
                        {
                            Bitmap bmpImg = ResizeImage(imgBanner2, imgBanner2Width, imgBanner2Height);//resize image
                            // Centred in the usable width; in the example (790 − 230) / 2 = 280.
                            int getX = (baseWidth - imgBanner2Width) / 2;
                            grfx.DrawImage(bmpImg, getX, 5, imgBanner2Width, imgBanner2Height);
                        }

                        if (isBanner3)
                        {
                            Bitmap bmpImg = ResizeImage(imgBanner3, imgBanner3Width, imgBanner3Height);//resize image
                            // In the example 790 − 430 = 360, so the logo ends at x = 790, 10
                            // pixels from the right edge of an 800-pixel base.
                            int startFromRight = baseWidth - imgBanner3Width;
                            grfx.DrawImage(bmpImg, startFromRight, 5, imgBanner3Width, imgBanner3Height);
                        }
                    }
                }
                // The caller's image is returned after drawing; no copy is made.
                return baseImage;
            }
            catch (Exception chk)
            {
                throw chk;
            }
        }

        public static Bitmap ResizeImage(Image image, int width, int height)
        {
            // Redraws image into a new bitmap of width × height using bicubic interpolation and
            // high-quality compositing, smoothing and pixel offset.
            try
            {
                var destRect = new Rectangle(0, 0, width, height);
                // Bitmap needs a positive width and height.
                var destImage = new Bitmap(width, height);
                // A JPG without a density unit reports 0 dpi under libgdiplus: the new bitmap keeps its own 96 dpi then, as on Windows.
                if (image.HorizontalResolution > 0 && image.VerticalResolution > 0)
                    destImage.SetResolution(image.HorizontalResolution, image.VerticalResolution);
                using (var graphics = Graphics.FromImage(destImage))
                {
                    // SourceCopy writes source pixels as they are instead of blending them with
                    // the blank bitmap, so the logo's transparency carries over.
                    graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                    graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                    graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                    using (var wrapMode = new System.Drawing.Imaging.ImageAttributes())
                    {
                        // TileFlipXY mirrors the image at its borders, so bicubic sampling near
                        // the edges reads mirrored pixels instead of empty ones and leaves no
                        // faint border.
                        wrapMode.SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipXY);
                        // The whole source rectangle is mapped onto destRect, scaling each
                        // direction independently; createBanner supplies sizes that keep the
                        // ratio.
                        graphics.DrawImage(image, destRect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, wrapMode);
                    }
                }

                // The returned bitmap is new and belongs to the caller.
                return destImage;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private int resizeLogoWidth(int baseHeight, int w, int h)
        {
            try
            {
                // Keeps the aspect ratio: new width = baseHeight × w / h, rounded to the nearest
                // integer, with ties to even under Convert.ToInt32. For example, 400×200 fitted to
                // height 100 gives 2 × 100 = 200.
                float ratio = (float)w / (float)h;
                h = baseHeight;
                w = Convert.ToInt32(h * ratio);
                return w;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        private int resizeLogoHeight(int baseWidth, int w, int h)
        {
            try
            {
                // The first parameter receives the target width. New height = target width × h /
                // w; for example, 300×100 narrowed to 230 gives 230 / 3 = 76.67, rounded to 77.
                float ratio = (float)w / (float)h;
                w = baseWidth;
                h = Convert.ToInt32(w / ratio);
                return h;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
