/*
 * Renders the equipment history page of the forms web client for a signed-in user. Every argument
 * of the action is copied unchanged into ViewBag for the view's scripts, together with two tenant
 * settings read through UserCacheManager. DecryptQueryString fills those arguments from the
 * protected "q" parameter when the request has one. When tracing is on for the tenant and the
 * user, NLogger records the start and end of the call. An exception is logged if the tenant logs
 * exceptions, and is then rethrown.
 */
using System;
using System.Collections.Generic;
using eForms.Common;
using eForms.Data;
using eForms.Logging;
using eForms.Model;
using eForms.Model.Master;
using eForms.Model.Transaction;
using eForms.Web.Common;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;

namespace eForms.Web.Areas.Client.Controllers
{
    public partial class FormsController : Controller
    {
        /// <summary>
        /// With a "q" parameter, the filter overwrites each argument named inside it. Without one,
        /// the arguments keep their usual binding from the plain query string.
        /// </summary>
        [HttpGet]
        [DecryptQueryString]
        public IActionResult EquipmentHistory(string tenantCode, string languageCode, string moduleId, string serviceCenter, string serviceCenterCode, string company, string unitNo, string manufacturer, string serviceType, string jobCode,
                                                string productLine, string segmentType, string checkListId, string productCategory, string userId, string userName, string userRole, string authorization, string serviceOrderNo, string serviceOrderSegmentNo,
                                                string modelCode, string modelDesc, string customerId, string foreman, string serialNo, string positionNo, string rentalContractNo, string sequenceNo,
                                                string shortDateFormat, string timeZone, string timeZoneOffset, string timeFormat, string minResolutionEdge, string imgScalingFactor, string callbackURL)
        {
            try
            {
                // The session entry "eFormsUser" holds the signed-in user as JSON. When it is
                // absent or empty, the request goes to Unauthorized instead of the view.
                string sessionUser = HttpContext.Session.GetString("eFormsUser");
                if (!string.IsNullOrEmpty(sessionUser))
                {
                    User? currentUser = JsonConvert.DeserializeObject<User>(sessionUser);

                    // Tracing needs both the tenant's "api" switch and the per-user trace switch.
                    // The result stays in the addNLog field so the end entry below checks the same
                    // decision.
                    addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, userId, LoggingConstants.CALL_FROM_EFORMS);

                    // NLog entry for method start prameters in json format
                    if (addNLog)
                    {
                        // methodInput is a controller field, so the exception handler below reuses
                        // these captured parameters instead of building them again.
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod());
                        NLogger.AddLogDetails(0, tenantCode, userId, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                LoggingConstants.MSG_METHOD_START, source, methodInput);
                    }

                    // Puts the localized script messages into ViewBag.JavascriptMsg before the
                    // view renders.
                    SetJavascriptMessages();
                    RestClient restclient = new RestClient(httpContextAccessor);

                    var externalCall = new Dictionary<string, object>
                {
                    { "TenantCode", tenantCode },
                    { "currentUser", currentUser.UserName}
                };

                    string requestJson = JsonConvert.SerializeObject(externalCall);

                    ViewBag.vdPath = config.Value.VdPath;
                    // Both values come as strings from the tenant's cached application settings
                    // and are left for the view's scripts to interpret.
                    ViewBag.MessageDelay = _userSpecific.GetAppSettingByKey("MessageDelay");
                    ViewBag.TransactionPageSize = _userSpecific.GetAppSettingByKey("TransactionPageSize");
                    ViewBag.TenantCode = tenantCode;
                    ViewBag.LanguageCode = languageCode;
                    ViewBag.ModuleId = moduleId;
                    ViewBag.ServiceCenter = serviceCenter;
                    ViewBag.ServiceCenterCode = serviceCenterCode;
                    ViewBag.UnitNo = unitNo;
                    ViewBag.UserId = userId;
                    ViewBag.UserName = userName;
                    ViewBag.UserRole = userRole;
                    ViewBag.Authorization = authorization;
                    ViewBag.UserName = userName;
                    ViewBag.Company = company;
                    ViewBag.ServiceOrderNo = serviceOrderNo;
                    ViewBag.ServiceOrderSegmentNo = serviceOrderSegmentNo;
                    ViewBag.ModelCode = modelCode;
                    ViewBag.ModelDesc = modelDesc;
                    ViewBag.Manufacturer = manufacturer;
                    ViewBag.ServiceType = serviceType;
                    ViewBag.JobCode = jobCode;
                    ViewBag.ProductLine = productLine;
                    ViewBag.SegmentType = segmentType;
                    ViewBag.CheckListId = checkListId;
                    ViewBag.ProductCategory = productCategory;
                    ViewBag.CustomerId = customerId;
                    ViewBag.Foreman = foreman;
                    ViewBag.SerialNo = serialNo;
                    ViewBag.PositionNo = positionNo;
                    ViewBag.RentalContractNo = rentalContractNo;
                    ViewBag.SequenceNo = sequenceNo;
                    ViewBag.ShortDateFormat = shortDateFormat;
                    ViewBag.TimeZone = timeZone;
                    ViewBag.TimeZoneOffset = timeZoneOffset;
                    ViewBag.TimeFormat = timeFormat;
                    ViewBag.MinResolutionEdge = minResolutionEdge;
                    ViewBag.ImgScalingFactor = imgScalingFactor;
                    ViewBag.CallbackURL = callbackURL;

                    // NLog entry for method end prameters in json format
                    if (addNLog)
                    {
                        // Written only after every ViewBag value is set, so a failure earlier
                        // leaves just a start entry and an exception entry.
                        NLogger.AddLogDetails(0, tenantCode, userId, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                LoggingConstants.MSG_METHOD_END, source);
                    }
                }
                else
                {
                    // Unauthorized is this controller's action that shows the page for a missing
                    // session.
                    return RedirectToAction("Unauthorized");
                }
            }
            catch (Exception e)
            {
                // This check does not depend on addNLog, so errors are recorded even for users who
                // are not traced, as long as the tenant's "api" exception logging is on.
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    // Empty here means tracing did not capture the parameters before the failure.
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod());
                    }
                    string SerializedData = NLogger.GetSerializedData(e, userId);
                    NLogger.AddLogDetails(0, tenantCode, userId, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(e.Message), Convert.ToString(e.StackTrace), SerializedData);
                }
                // A bare throw keeps the stack trace, and the exception then reaches the
                // /Error/Index handler set up in Startup.
                throw;
            }
            // Reached only from the signed-in branch; the view reads everything it needs from
            // ViewBag.
            return View();
        }
    }
}
