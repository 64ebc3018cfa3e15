/*
 * Serves the admin pages that list, add, edit, download and delete authorized applications for the
 * signed-in user's tenant, and relays each action to a back-end API rather than touching data
 * itself. Every action reads the "eFormsUser" session entry, deserializes it into the user model
 * and copies its tenant code and user name into instance fields. Those fields, together with
 * addNLog and methodInput, let the start, end and exception log calls in the same action share one
 * set of values. Each action wraps its arguments in a dictionary, serializes it to JSON and posts
 * it through RestClient. It then deserializes the reply, and either renders a view or redirects
 * back to the list, or to the login page when there is no session.
 */
using eForms.Web.Common;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Distributed;
using System;
using System.Collections.Generic;
using System.Linq;
using EFA = eForms.Model.Master.AuthorizedApps;
using EFAL = eForms.Model.Master.AuthorizedAppsList;
using EFCP = eForms.Model.Common.Pager;
using EFMR = eForms.Model.Master.MasterRequest;
using EFR = eForms.Model.Master.RoleAuthorization;
using EFU = eForms.Model.Master.User;

namespace eForms.Web.Areas.Admin.Controllers
{
    /// <summary>
    /// SessionTimeoutAttribute is resolved from dependency injection as a service filter, so it has
    /// to be registered there. The Area attribute puts the routes under Admin, which matches the
    /// "/Admin/AuthorizedApps" URLs built below.
    /// </summary>
    [ServiceFilter(typeof(SessionTimeoutAttribute))]
    [Area("Admin")]
    public class AuthorizedAppsController : Controller
    {
        /// <summary>
        /// These helpers are all built from the same accessor and distributed cache in the
        /// constructor: glob supplies localized messages, _configController and _userSpecific
        /// supply app settings, and _userSpecific also supplies role details.
        /// </summary>
        private IHttpContextAccessor _httpContextAccessor;
        private GlobalLocalization glob;
        private IDistributedCache _distributedCache;
        private AppConfigController _configController;
        /// <summary>
        /// Each read constructs a new HttpContextAccessor and returns its HttpContext. Nothing else
        /// in this class reads this property.
        /// </summary>
        public static HttpContext Current => new HttpContextAccessor().HttpContext;
        UserCacheManager _userSpecific;
        /// <summary>
        /// The one menu code serves three purposes: it is the first argument of every
        /// UserRoleAuthorization filter, the dictionary key under which Save, Update and Download
        /// send the model, and the controller segment of the redirect URLs.
        /// </summary>
        const string _menuCode = "AuthorizedApps";
        /// <summary>
        /// These three fields are overwritten at the start of each action and read again in its
        /// catch block. The exception log therefore gets whatever tenant, user and parameter text
        /// had been set before the failure, and empty strings if the failure came earlier.
        /// </summary>
        private string tenantCode = string.Empty;
        private string currentUser = string.Empty;
        private string methodInput = string.Empty;
        /// <summary>
        /// This value is passed as the source argument of every log entry this controller writes.
        /// </summary>
        string source = "Web";
        private eForms.Common.EncryptQueryStringHelper _customQueryStringHelper;
        readonly eForms.Web.Models.MyConfiguration myConfiguration;
        /// <summary>
        /// This flag is true only when both the tenant-level NLog check and the per-user trace
        /// check pass. It gates the start and end log entries, but not the exception entry.
        /// </summary>
        bool addNLog = false;

        /// <summary>
        ///  AuthorizedAppsController
        /// </summary>
        public AuthorizedAppsController(IHttpContextAccessor httpContextAccessor, IDistributedCache distributedCache, Microsoft.Extensions.Options.IOptions<Models.MyConfiguration> config, eForms.Common.EncryptQueryStringHelper customQueryStringHelper)
        {
            // The accessor and cache must be assigned before the three helpers are created,
            // because each helper is constructed from them.
            _httpContextAccessor = httpContextAccessor;
            _distributedCache = distributedCache;
            glob = new GlobalLocalization(_httpContextAccessor, _distributedCache);
            _configController = new AppConfigController(_httpContextAccessor, _distributedCache);
            _userSpecific = new UserCacheManager(_httpContextAccessor, _distributedCache);
            this.myConfiguration = config.Value;
            this._customQueryStringHelper = customQueryStringHelper;
        }

        /// <summary>
        /// Method to return the Index view of the authorized applications .
        /// </summary>
        /// <returns>List of authorized applications.</returns>
        [TypeFilter(typeof(UserRoleAuthorization), Arguments = new object[] { _menuCode, "View" })]
        [DecryptQueryString]
        public IActionResult Index(int? page, string SortBy, string SortOrder, string PrevSortBy)
        {
            // The session stores the signed-in user as a JSON string under "eFormsUser". A null
            // result means no session, and the action then redirects to login instead of calling
            // the API.
            string UserSession = HttpContext.Session.GetString("eFormsUser");

            // The view model is created before the try, so the final View call always has a model,
            // even when the API returns nothing.
            var viewModel = new EFAL();
            try
            {
                if (UserSession != null)
                {
                    EFU oUser = Newtonsoft.Json.JsonConvert.DeserializeObject<EFU>(UserSession);
                    tenantCode = oUser.TenantCode;
                    currentUser = oUser.UserName;
                    // The && short-circuits, so the per-user trace check runs only when NLog is
                    // enabled for the tenant.
                    addNLog = Logging.NLogger.CheckEnableNLog(tenantCode, "api") && Logging.NLogger.CheckUserTraceNLog(tenantCode, currentUser, Logging.LoggingConstants.CALL_FROM_AD);
                    if (addNLog)
                    {
                        // The parameters are captured here only when tracing is on. The catch
                        // block captures them itself if this line never ran.
                        methodInput = Logging.NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), page, SortBy, SortOrder, PrevSortBy);
                        Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, Logging.LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                    }

                    // SingleOrDefault yields null when no access entry exists for this menu and
                    // throws when there is more than one. The result is handed to the view through
                    // ViewData.
                    var roleAuth = _userSpecific.GetUserAccessDetails(_menuCode).SingleOrDefault();
                    ViewData["roleAuth"] = roleAuth;
                    // A missing setting converts to 0 here, and that value goes into the pager and
                    // the request unchanged.
                    int PageSize = Convert.ToInt32(_userSpecific.GetAppSettingByKey("PageSize"));

                    var dictReq = new Dictionary<string, object>();
                    var request = new RestClient(_httpContextAccessor);
                    var AuthorizedAppsList = new List<EFA>();
                    EFMR Req = new EFMR();
                    // This pager is built with a total of 0 only to get the CurrentPage and
                    // PageSize values sent in the request. The real total is known only after the
                    // API replies.
                    EFCP Pager = new EFCP(0, page, PageSize);
                    //Adding paging parameters to master request model
                    Req.TenantCode = oUser.TenantCode;
                    Req.PageIndex = Pager.CurrentPage;
                    Req.PageSize = Pager.PageSize;
                    Req.currentUser = currentUser;
                    // The list falls back to sorting by "createdby" when no column is given.
                    Req.Sorting = string.IsNullOrEmpty(SortBy) ? "createdby" : SortBy;
                    // The requested order is kept only when no previous column was given or the
                    // column is unchanged. Switching columns always starts at "desc". For example,
                    // SortBy "clientname" with PrevSortBy "createdby" and SortOrder "asc" gives
                    // "desc", while SortBy and PrevSortBy both "clientname" with "asc" keeps
                    // "asc".
                    Req.SortOrder = string.IsNullOrEmpty(SortOrder) ? "desc" : ((PrevSortBy == SortBy || string.IsNullOrEmpty(PrevSortBy)) ? SortOrder : "desc");
                    ViewBag.SortOrder = Req.SortOrder;

                    // The body sent is {"UserId": ..., "MasterRequest": {...}}, with the paging
                    // and sorting fields nested inside MasterRequest.
                    dictReq.Add("UserId", oUser.UserId);
                    dictReq.Add("MasterRequest", Req);
                    string jsonReq = Newtonsoft.Json.JsonConvert.SerializeObject(dictReq);

                    //Getting the list of authorized applications .
                    string reqst = request.MakeRequestPost(jsonReq, "api/AuthorizedApps/GetAuthorizedAppsList", 100);
                    // A null result leaves the view model without a list or pager, but the date
                    // format and messages below are still set.
                    AuthorizedAppsList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<EFA>>(reqst);

                    if (AuthorizedAppsList != null)
                    {
                        // The total record count comes from the TotalCount field of the first
                        // returned row. An empty page gives a total of 0.
                        EFCP OPager = new EFCP(AuthorizedAppsList.Count > 0 ? AuthorizedAppsList[0].TotalCount : 0, Pager.CurrentPage, PageSize);
                        // The view gets the opposite of the order just applied, so a click on the
                        // same column toggles it. An applied "asc" gives "desc", and anything else
                        // gives "asc".
                        viewModel.SortOrder = Req.SortOrder == "asc" ? "desc" : "asc";
                        // Both SortBy and PrevSortBy are set to the column just used. The next
                        // request can then compare them in the rule above to decide whether to
                        // keep the order.
                        viewModel.SortBy = viewModel.PrevSortBy = string.IsNullOrEmpty(SortBy) ? "createdby" : SortBy;

                        // The paging link carries the current sort column and order and ends in
                        // "page=", so paging keeps the sort.
                        OPager.PageURL = ("/Admin/AuthorizedApps/Index?SortBy=" + Req.Sorting + "&SortOrder=" + Req.SortOrder + "&page=");
                        // This holds the number of rows actually returned on this page, which can
                        // be fewer than PageSize on the last page.
                        OPager.ActualRecordPerPage = AuthorizedAppsList.Count;
                        viewModel.listAuthorizedApps = AuthorizedAppsList;
                        viewModel.Pager = OPager;

                        // The list was already assigned to the view model above, but the rows are
                        // the same objects, so these conversions still reach the view. ModifiedOn
                        // is converted only when it has a value.
                        foreach (var item in AuthorizedAppsList)
                        {
                            item.CreatedOn = UserTimezone.GetLocalDateTime(item.CreatedOn, oUser.TimeZone);
                            if (item.ModifiedOn != null)
                            {
                                item.ModifiedOn = UserTimezone.GetLocalDateTime((DateTime)item.ModifiedOn, oUser.TimeZone);
                            }
                        }
                    }

                    // The display format joins the short date format and the time format with a
                    // single space.
                    ViewBag.DtFormat = _configController.GetAppSettingByKey("ShortDateFormat") + " " + _configController.GetAppSettingByKey("TimeFormat");
                    if (addNLog)
                    {
                        Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, Logging.LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                    }
                }
                else
                {
                    // The login redirect builds an encrypted path with no area and carries the
                    // customer code from TempData, prefixed with the configured virtual directory
                    // path.
                    return LocalRedirect(myConfiguration.VdPath + _customQueryStringHelper.EncryptString("", "Index", "Login", new { urlCustomerCode = TempData["urlCustomerCode"].ToString() }));
                }
                // The localized script messages are set only on the normal path; the redirect
                // above returns before this line.
                SetJavascriptMessages();
            }
            catch (Exception ce)
            {
                // Exception logging depends only on the tenant-level exception setting, not on
                // addNLog, so failures are recorded even when tracing is off.
                if (Logging.NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    // The parameters are serialized here only if the tracing path at the start did
                    // not already do so.
                    if (methodInput == string.Empty)
                    {
                        methodInput = Logging.NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), page, SortBy, SortOrder, PrevSortBy);
                    }
                    // This call returns an id, which goes into the final argument of the log
                    // entry.
                    string id = Logging.NLogger.GetSerializedData(ce, currentUser, "", "", "");
                    Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, Logging.LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ce.Message), Convert.ToString(ce.StackTrace), id);
                }
                // A bare throw rethrows the same exception with its original stack trace, so the
                // error still reaches the framework after it is logged.
                throw;
            }

            // On success, or when the API returned no list, this renders the Index view with
            // whatever the model holds.
            return View(viewModel);
        }

        /// <summary>
        /// Method to return the Add view of the authorized applications .
        /// </summary>
        /// <returns>View of authorized applications.</returns>
        [TypeFilter(typeof(UserRoleAuthorization), Arguments = new object[] { _menuCode, "New" })]
        [DecryptQueryString]
        public IActionResult Add()
        {
            // This action loads the blank form model from the API and logs the session JSON itself
            // as its input parameters.
            string UserSession = HttpContext.Session.GetString("eFormsUser");
            EFA authApp = new EFA();
            try
            {
                if (UserSession != null)
                {
                    EFU oUser = Newtonsoft.Json.JsonConvert.DeserializeObject<EFU>(UserSession);
                    tenantCode = oUser.TenantCode;
                    currentUser = oUser.UserName;
                    addNLog = Logging.NLogger.CheckEnableNLog(tenantCode, "api") && Logging.NLogger.CheckUserTraceNLog(tenantCode, currentUser, Logging.LoggingConstants.CALL_FROM_AD);
                    if (addNLog)
                    {
                        methodInput = Logging.NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), UserSession);
                        Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, Logging.LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                    }

                    // The Add request sends only the user name and tenant code, as string values.
                    var dictReq = new Dictionary<string, string>();
                    var request = new RestClient(_httpContextAccessor);
                    dictReq.Add("currentUser", oUser.UserName);
                    dictReq.Add("TenantCode", oUser.TenantCode);
                    string jsonReq = Newtonsoft.Json.JsonConvert.SerializeObject(dictReq);
                    string reqst = request.MakeRequestPost(jsonReq, "api/AuthorizedApps/Add", 100);
                    // The API's reply becomes the model of the Add view, so any defaults it fills
                    // in, such as generated client values, appear on the form.
                    authApp = Newtonsoft.Json.JsonConvert.DeserializeObject<EFA>(reqst);
                    SetJavascriptMessages();
                    if (addNLog)
                    {
                        Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, Logging.LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                    }
                }
                else
                {
                    return LocalRedirect(myConfiguration.VdPath + _customQueryStringHelper.EncryptString("", "Index", "Login", new { urlCustomerCode = TempData["urlCustomerCode"].ToString() }));
                }
                SetJavascriptMessages();
            }
            catch (Exception ce)
            {
                if (Logging.NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = Logging.NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), UserSession);
                    }
                    string id = Logging.NLogger.GetSerializedData(ce, currentUser, "", "", "");
                    Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, Logging.LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ce.Message), Convert.ToString(ce.StackTrace), id);
                }
                throw;
            }

            // The Add view is rendered with the model from the API, or with an empty model if the
            // reply deserialized to null.
            return View(authApp);
        }

        /// <summary>
        /// Method to save the added authorized application.
        /// </summary>
        /// <param name="authApps"></param>
        [HttpPost]
        [TypeFilter(typeof(UserRoleAuthorization), Arguments = new object[] { _menuCode, "New" })]
        public IActionResult Save(EFA authApps)
        {
            // This action saves the posted model: it stamps the tenant and creator on it and posts
            // it to the API. It then either re-shows the form on a duplicate or redirects to the
            // list.
            string UserSession = HttpContext.Session.GetString("eFormsUser");
            EFA authApp = new EFA();
            try
            {
                if (UserSession != null)
                {
                    EFU oUser = Newtonsoft.Json.JsonConvert.DeserializeObject<EFU>(UserSession);
                    tenantCode = oUser.TenantCode;
                    currentUser = oUser.UserName;
                    addNLog = Logging.NLogger.CheckEnableNLog(tenantCode, "api") && Logging.NLogger.CheckUserTraceNLog(tenantCode, currentUser, Logging.LoggingConstants.CALL_FROM_AD);
                    if (addNLog)
                    {
                        methodInput = Logging.NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), authApps);
                        Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, Logging.LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                    }

                    var dictReq = new Dictionary<string, object>();
                    var request = new RestClient(_httpContextAccessor);
                    // The tenant, the creator and a UTC creation time are overwritten from the
                    // session here, so values posted from the form for these fields are not used.
                    authApps.TenantCode = oUser.TenantCode;
                    authApps.CreatedBy = oUser.UserName;
                    authApps.CreatedOn = DateTime.UtcNow;
                    // Here the model is added as an object, so it is nested as a JSON object under
                    // the "AuthorizedApps" key, unlike Update, where it is sent as a string.
                    dictReq.Add(_menuCode, authApps);

                    string jsonReq = Newtonsoft.Json.JsonConvert.SerializeObject(dictReq);
                    string reqst = request.MakeRequestPost(jsonReq, "api/AuthorizedApps/Save", 100);
                    authApp = Newtonsoft.Json.JsonConvert.DeserializeObject<EFA>(reqst);
                    SetJavascriptMessages();

                    if (authApp != null)
                    {
                        // When the API flags a duplicate, the action returns the Add view with the
                        // model the API sent back, plus a TempData message, instead of
                        // redirecting.
                        if (authApp.ChkDuplicateRecord == true)
                        {
                            TempData["AuthAppsRecordExists"] = glob.GetCultureValue("AuthAppsExistMsg");
                            return View("Add", authApp);
                        }
                        else if (authApp.ChkDuplicateRecord == false)
                        {
                            // A success message is stored only when the flag is false. If the
                            // reply is null, no message is set and the redirect below still runs.
                            TempData["AuthSuccessMsg"] = glob.GetCultureValue("AuthAppsSuccessMsg");
                        }
                    }
                    if (addNLog)
                    {
                        Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, Logging.LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                    }
                }
                else
                {
                    return LocalRedirect(myConfiguration.VdPath + _customQueryStringHelper.EncryptString("", "Index", "Login", new { urlCustomerCode = TempData["urlCustomerCode"].ToString() }));
                }
            }
            catch (Exception ce)
            {
                if (Logging.NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = Logging.NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), authApps);
                    }
                    string id = Logging.NLogger.GetSerializedData(ce, currentUser, "", "", "");
                    Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, Logging.LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ce.Message), Convert.ToString(ce.StackTrace), id);
                }
                throw;
            }
            // The list reopens with the page, SortBy and SortOrder values held in TempData under
            // those keys. A missing key yields a null value in the route values.
            return LocalRedirect(myConfiguration.VdPath + _customQueryStringHelper.EncryptString("Admin", "Index", _menuCode, new { page = TempData["page"], SortBy = TempData["SortBy"], SortOrder = TempData["SortOrder"] }));
        }

        /// <summary>
        /// This action loads one authorized application by its id through the API and shows it in
        /// the Edit view. The action itself does not check that the id is present.
        /// </summary>
        [TypeFilter(typeof(UserRoleAuthorization), Arguments = new object[] { _menuCode, "Edit" })]
        [DecryptQueryString]
        public IActionResult Edit(string authAppsId)
        {
            string UserSession = HttpContext.Session.GetString("eFormsUser");

            EFA authApp = new EFA();
            try
            {
                if (UserSession != null)
                {
                    EFU oUser = Newtonsoft.Json.JsonConvert.DeserializeObject<EFU>(UserSession);
                    tenantCode = oUser.TenantCode;
                    currentUser = oUser.UserName;

                    addNLog = Logging.NLogger.CheckEnableNLog(tenantCode, "api") && Logging.NLogger.CheckUserTraceNLog(tenantCode, currentUser, Logging.LoggingConstants.CALL_FROM_AD);
                    if (addNLog)
                    {
                        methodInput = Logging.NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), authAppsId);
                        Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, Logging.LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                    }

                    // The UserId is sent as a string here because the dictionary holds only
                    // strings.
                    var dictReq = new Dictionary<string, string>();
                    var request = new RestClient(_httpContextAccessor);
                    dictReq.Add("UserId", oUser.UserId.ToString());
                    dictReq.Add("TenantCode", oUser.TenantCode);
                    dictReq.Add("currentUser", oUser.UserName);
                    dictReq.Add("AuthAppsId", authAppsId);
                    string jsonReq = Newtonsoft.Json.JsonConvert.SerializeObject(dictReq);
                    // The reply is taken as the edit model as it is. A reply of null leaves the
                    // model null when the view is rendered.
                    string reqst = request.MakeRequestPost(jsonReq, "api/AuthorizedApps/Edit", 100);
                    authApp = Newtonsoft.Json.JsonConvert.DeserializeObject<EFA>(reqst);
                    if (addNLog)
                    {
                        Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, Logging.LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                    }
                }
                else
                {
                    return LocalRedirect(myConfiguration.VdPath + _customQueryStringHelper.EncryptString("", "Index", "Login", new { urlCustomerCode = TempData["urlCustomerCode"].ToString() }));
                }
                SetJavascriptMessages();

            }
            catch (Exception ce)
            {
                if (Logging.NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = Logging.NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), authAppsId);
                    }
                    string id = Logging.NLogger.GetSerializedData(ce, currentUser, "", "", "");
                    Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, Logging.LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ce.Message), Convert.ToString(ce.StackTrace), id);
                }
                throw;
            }

            return View(authApp);
        }

        /// <summary>
        /// This action posts the edited model to the update endpoint and redirects back to the list
        /// with a localized message.
        /// </summary>
        [HttpPost]
        [TypeFilter(typeof(UserRoleAuthorization), Arguments = new object[] { _menuCode, "Edit" })]
        public IActionResult Update(EFA authApps)
        {
            string UserSession = HttpContext.Session.GetString("eFormsUser");
            EFA authApp = new EFA();
            try
            {
                if (UserSession != null)
                {
                    EFU oUser = Newtonsoft.Json.JsonConvert.DeserializeObject<EFU>(UserSession);
                    tenantCode = oUser.TenantCode;
                    currentUser = oUser.UserName;

                    addNLog = Logging.NLogger.CheckEnableNLog(tenantCode, "api") && Logging.NLogger.CheckUserTraceNLog(tenantCode, currentUser, Logging.LoggingConstants.CALL_FROM_AD);
                    if (addNLog)
                    {
                        methodInput = Logging.NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), authApps);
                        Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, Logging.LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                    }

                    var dictReq = new Dictionary<string, string>();
                    var request = new RestClient(_httpContextAccessor);

                    // The tenant, the modifier and a UTC modification time come from the session
                    // and overwrite any posted values.
                    authApps.TenantCode = oUser.TenantCode;
                    authApps.ModifiedBy = oUser.UserName;
                    authApps.ModifiedOn = DateTime.UtcNow;
                    // The model is serialized into a string first and then wrapped, so the API
                    // receives it as a JSON string inside the outer JSON object under
                    // "AuthorizedApps".
                    dictReq.Add(_menuCode, Newtonsoft.Json.JsonConvert.SerializeObject(authApps));
                    string jsonReq = Newtonsoft.Json.JsonConvert.SerializeObject(dictReq);
                    string reqst = request.MakeRequestPost(jsonReq, "api/AuthorizedApps/Update", 100);
                    authApp = Newtonsoft.Json.JsonConvert.DeserializeObject<EFA>(reqst);

                    // The update message is set whenever the reply deserializes to a non-null
                    // object; its fields are not inspected.
                    if (authApp != null)
                    {
                        TempData["AuthAppsUpdateMsg"] = glob.GetCultureValue("AuthAppsUpdateMsg");
                    }
                    if (addNLog)
                    {
                        Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, Logging.LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                    }
                }
                else
                {
                    return LocalRedirect(myConfiguration.VdPath + _customQueryStringHelper.EncryptString("", "Index", "Login", new { urlCustomerCode = TempData["urlCustomerCode"].ToString() }));
                }
            }
            catch (Exception ce)
            {
                if (Logging.NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = Logging.NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), authApps);
                    }
                    string id = Logging.NLogger.GetSerializedData(ce, currentUser, "", "", "");
                    Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, Logging.LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ce.Message), Convert.ToString(ce.StackTrace), id);
                }
                throw;
            }
            // This redirect to the list uses the same TempData-driven page and sort values as
            // Save.
            return LocalRedirect(myConfiguration.VdPath + _customQueryStringHelper.EncryptString("Admin", "Index", _menuCode, new { page = TempData["page"], SortBy = TempData["SortBy"], SortOrder = TempData["SortOrder"] }));
        }

        /// <summary>
        /// This action first sends the posted model through the same update call as Update. It then
        /// returns a text file with the client credentials and service endpoint built from the
        /// updated record.
        /// </summary>
        [HttpPost]
        [TypeFilter(typeof(UserRoleAuthorization), Arguments = new object[] { _menuCode, "Edit" })]
        public IActionResult Download(EFA authApps)
        {
            string UserSession = HttpContext.Session.GetString("eFormsUser");
            EFA authApp = new EFA();
            try
            {
                if (UserSession != null)
                {
                    EFU oUser = Newtonsoft.Json.JsonConvert.DeserializeObject<EFU>(UserSession);
                    tenantCode = oUser.TenantCode;
                    currentUser = oUser.UserName;

                    addNLog = Logging.NLogger.CheckEnableNLog(tenantCode, "api") && Logging.NLogger.CheckUserTraceNLog(tenantCode, currentUser, Logging.LoggingConstants.CALL_FROM_AD);
                    if (addNLog)
                    {
                        methodInput = Logging.NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), authApps);
                        Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, Logging.LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                    }

                    var dictReq = new Dictionary<string, string>();
                    var request = new RestClient(_httpContextAccessor);

                    // The stamping and wrapping match Update, so the record is saved with these
                    // modification values before the file is produced.
                    authApps.TenantCode = oUser.TenantCode;
                    authApps.ModifiedBy = oUser.UserName;
                    authApps.ModifiedOn = DateTime.UtcNow;

                    dictReq.Add(_menuCode, Newtonsoft.Json.JsonConvert.SerializeObject(authApps));
                    string jsonReq = Newtonsoft.Json.JsonConvert.SerializeObject(dictReq);
                    // The credentials written below come from this reply, not from the posted
                    // form, so they reflect what the API stored.
                    string reqst = request.MakeRequestPost(jsonReq, "api/AuthorizedApps/Update", 100);
                    authApp = Newtonsoft.Json.JsonConvert.DeserializeObject<EFA>(reqst);

                    // When the reply is null, no file is produced and the action falls through to
                    // the redirect at the end.
                    if (authApp != null)
                    {
                        TempData["AuthAppsUpdateMsg"] = glob.GetCultureValue("AuthAppsUpdateMsg");
                        string serviceUrl = myConfiguration.ServiceUrl;
                        string serviceEndpt = "api/User/Authenticate";

                        // The file text is assembled by string concatenation: one line per field,
                        // with the ClientId, ClientName and ClientSecretKey values quoted as they
                        // stand. The configured ServiceUrl is written as 'baseURL', and the fixed
                        // "api/User/Authenticate" path as 'serviceEndpoint'.
                        string text = "{" + Environment.NewLine + "'clientId':'" + authApp.ClientId + "', " + Environment.NewLine + "'clientName':'" + authApp.ClientName + "', " + Environment.NewLine + "'clientSercretKey':'" + authApp.ClientSecretKey + "' ," + Environment.NewLine + "'baseURL':'" + serviceUrl + "' ," + Environment.NewLine + "'serviceEndpoint':'" + serviceEndpt + "'}";
                        var bytes = System.Text.Encoding.UTF8.GetBytes(text);

                        // The user's local time is used only to make the download file name differ
                        // between downloads.
                        DateTime now = UserTimezone.GetCurrentLocalTime(oUser.TimeZone);

                        // DateTime.ToString() follows the current culture, so the date and time
                        // format in the file name depends on the server culture. Returning here
                        // skips the method-end log entry below.
                        return File(bytes, "text/plain", "AuthorizedAppCredentials" + now.ToString() + ".txt");
                    }
                    // This end-of-method log entry is reached only when no file was returned.
                    if (addNLog)
                    {
                        Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, Logging.LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                    }
                }
                else
                {
                    return LocalRedirect(myConfiguration.VdPath + _customQueryStringHelper.EncryptString("", "Index", "Login", new { urlCustomerCode = TempData["urlCustomerCode"].ToString() }));
                }
            }
            catch (Exception ce)
            {
                if (Logging.NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = Logging.NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), authApps);
                    }
                    string id = Logging.NLogger.GetSerializedData(ce, currentUser, "", "", "");
                    Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, Logging.LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ce.Message), Convert.ToString(ce.StackTrace), id);
                }
                throw;
            }
            return LocalRedirect(myConfiguration.VdPath + _customQueryStringHelper.EncryptString("Admin", "Index", _menuCode, new { page = TempData["page"], SortBy = TempData["SortBy"], SortOrder = TempData["SortOrder"] }));
        }

        /// <summary>
        /// Method to delete an authorized application
        /// </summary>
        /// <param name="authAppsId">The unique identifier of an authorized application</param>
        /// <returns>View of authorized applications list</returns>
        [TypeFilter(typeof(UserRoleAuthorization), Arguments = new object[] { _menuCode, "Delete" })]
        [DecryptQueryString]
        public IActionResult Delete(string authAppsId)
        {
            // Unlike the other actions, this one reads the session inside the try, and every path
            // inside returns a redirect.
            try
            {
                string UserSession = HttpContext.Session.GetString("eFormsUser");
                if (UserSession != null)
                {
                    EFU oUser = Newtonsoft.Json.JsonConvert.DeserializeObject<EFU>(UserSession);
                    tenantCode = oUser.TenantCode;
                    currentUser = oUser.UserName;
                    addNLog = Logging.NLogger.CheckEnableNLog(tenantCode, "api") && Logging.NLogger.CheckUserTraceNLog(tenantCode, currentUser, Logging.LoggingConstants.CALL_FROM_AD);
                    if (addNLog)
                    {
                        methodInput = Logging.NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), authAppsId);
                        Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, Logging.LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                    }

                    var dictReq = new Dictionary<string, string>();
                    // The id goes into the request with the tenant and user name. An id of null
                    // throws here, and the exception is logged and rethrown by the catch.
                    dictReq.Add("AuthAppsId", authAppsId.ToString());
                    dictReq.Add("TenantCode", oUser.TenantCode);
                    dictReq.Add("currentUser", oUser.UserName);
                    string jsonReq = Newtonsoft.Json.JsonConvert.SerializeObject(dictReq);

                    var request = new RestClient(_httpContextAccessor);
                    //Delete authorized application
                    string reqst = request.MakeRequestPost(jsonReq, "api/AuthorizedApps/Delete", 100);
                    // The API's reply is not read. The delete message is set whenever the call
                    // returns without throwing.
                    TempData["DeleteAuthAppsMsg"] = glob.GetCultureValue("AuthAppsDeleteMsg");
                    if (addNLog)
                    {
                        Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, Logging.LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                    }
                    // After deletion the list reopens with the same TempData page and sort values
                    // used by Save and Update.
                    return LocalRedirect(myConfiguration.VdPath + _customQueryStringHelper.EncryptString("Admin", "Index", _menuCode, new { page = TempData["page"], SortBy = TempData["SortBy"], SortOrder = TempData["SortOrder"] }));
                }
                else
                {
                    return LocalRedirect(myConfiguration.VdPath + _customQueryStringHelper.EncryptString("", "Index", "Login", new { urlCustomerCode = TempData["urlCustomerCode"].ToString() }));
                }
            }
            catch (Exception ce)
            {
                if (Logging.NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = Logging.NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), authAppsId);
                    }
                    string id = Logging.NLogger.GetSerializedData(ce, currentUser, "", "", "");
                    Logging.NLogger.AddLogDetails(0, tenantCode, currentUser, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, Logging.LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ce.Message), Convert.ToString(ce.StackTrace), id);
                }
                throw;
            }
        }

        /// <summary>
        /// Function to set the javascript message in view bag
        /// </summary>
        public void SetJavascriptMessages()
        {
            // This method builds one script block that defines a JavaScript variable for each
            // localized message, so client-side code can read the text by variable name.
            string key, val;

            var strJsMsgList = new System.Text.StringBuilder();

            key = "SelectActMsg";
            val = glob.GetCultureValue("SelectActMsg");
            // Each entry appends text of the form name="value"; so a key K with value V adds
            // K="V"; to the script. The values are inserted without escaping.
            strJsMsgList.Append(key + "=\"" + val + "\";");

            // The script variable name and the resource key differ here: SelectServCen takes its
            // text from "SelSCMsg".
            key = "SelectServCen";
            val = glob.GetCultureValue("SelSCMsg");
            strJsMsgList.Append(key + "=\"" + val + "\";");

            // The same applies here: SelectCompanyMsg is read from the resource key "SelCompMsg".
            key = "SelectCompanyMsg";
            val = glob.GetCultureValue("SelCompMsg");
            strJsMsgList.Append(key + "=\"" + val + "\";");

            key = "FailDetailsMsg";
            val = glob.GetCultureValue("FailDetailsMsg");
            strJsMsgList.Append(key + "=\"" + val + "\";");

            key = "SelectSendTo";
            val = glob.GetCultureValue("SelectSendTo");
            strJsMsgList.Append(key + "=\"" + val + "\";");

            // The result is wrapped in script tags for the view to emit. Every call rebuilds and
            // replaces ViewBag.JavascriptMsg.
            ViewBag.JavascriptMsg = "<script>" + strJsMsgList.ToString() + ";</script>";
        }
    }
}
