/*
 * Builds the client form page from an encrypted query string, but only when the session holds an
 * "eFormsUser" value; otherwise the caller is redirected to Unauthorized. The query values and
 * several app settings are copied into ViewBag and TempData for the view, and the form is chosen
 * in one of three ways. A nonzero transactionId loads that saved transaction through the API.
 * Without one, the API is asked for a previous transaction, and the reuse flag decides whether to
 * reuse it, continue it, start fresh or redirect. Each returning path writes an end log entry when
 * tracing is on, and any exception is logged and rethrown.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using eForms.Model;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Http;
using eForms.Web.Common;
using Newtonsoft.Json;
using eForms.Model.FormEngine;
using Shyjus.BrowserDetection;
using eForms.Logging;
using System.Reflection;
using Microsoft.AspNetCore.DataProtection;
using eForms.Web.Controllers;

namespace eForms.Web.Areas.Client.Controllers
{
    public partial class FormsController : Controller
    {
        /// <summary>
        /// Parameters arrive already decrypted by DecryptQueryString and bind as plain strings, so
        /// flags such as reuse and isSubmit are compared as text ("true", "false") and never
        /// parsed. Every branch sets ViewBag.TransactionType to "continue", "reuse" or "new", and
        /// TempData["TransactionId"] to the id the view should work with, where "0" means a new
        /// transaction.
        /// </summary>
        [HttpGet]
        [DecryptQueryString()]
        public IActionResult Template([FromQuery] string tenantCode, string languageCode, string moduleId, string serviceCenter, string serviceCenterCode, string company, string unitNo, string userId, string userName, string userRole, string authorization, string 
        serviceOrderNo, string serviceOrderSegmentNo, string modelCode, string modelDesc, string manufacturer, string serviceType, string jobCode, string productLine, string segmentType,
                string checkListId, string productCategory, string customerId, string foreman, string serialNo, string positionNo, string rentalContractNo, string sequenceNo, string
                shortDateFormat, string timeZone, string timeZoneOffset, string timeFormat, string minResolutionEdge, string imgScalingFactor, string callbackURL,
        string activityTypeId, string activityType, string activityNo, string reuse, string isSubmit, string templateId, string transactionId)
        {
            try
            {
                string serializeObject;
               // The session value is only tested for being null or empty; its content is not read
               // here.
               var sessionData = HttpContext.Session.GetString("eFormsUser");

                if ((!string.IsNullOrEmpty(sessionData)))
                {
                    // Start and end entries are written only when both checks pass: logging is
                    // enabled for the tenant's api source, and this user is traced for calls from
                    // eForms.
                    addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, userId, LoggingConstants.CALL_FROM_EFORMS);
                    if (addNLog)
                    {
                        // The captured parameter text is kept so the exception handler can reuse
                        // it instead of rebuilding it.
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod());
                        NLogger.AddLogDetails(0, tenantCode, userId, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START,
                            source, methodInput, "", "", "", "");
                    }
                    SetJavascriptMessages();
                    // Clearing first drops TempData left by an earlier request, so the keys
                    // written below (TemplateId, AllowReuse, TransactionId, IsSubmitted) are the
                    // only ones this page sees.
                    TempData.Clear();
                    TempData["TemplateId"] = templateId;
                    // The virtual directory path is also prefixed to the local redirect further
                    // down.
                    ViewBag.vdPath = config.Value.VdPath;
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
                    ViewBag.ActivityTypeId = activityTypeId;
                    ViewBag.ActivityTypeName = activityType;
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
                    ViewBag.ActivityNo = activityNo;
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
                    ViewBag.IsSubmit = isSubmit;
                    var restClient = new RestClient(httpContextAccessor);
                    var data = new Dictionary<string, object>();
                    data.Add("TenantCode", tenantCode);
                    data.Add("currentUser", userName);
                    var _serializeObject = JsonConvert.SerializeObject(data);
                    // These settings are read as raw strings and passed to the view unchanged,
                    // with no checks on size or type here.
                    ViewBag.ImageFileType = _userSpecific.GetAppSettingByKey("ImageFileType");
                    ViewBag.VideoFileType = _userSpecific.GetAppSettingByKey("VideoFileType");
                    ViewBag.MaxSizeOfImage = _userSpecific.GetAppSettingByKey("ImageMaxSize");
                    ViewBag.MaxSizeOfVideo = _userSpecific.GetAppSettingByKey("MaxSizeOfVideo");
                    ViewBag.MaxTimeForVideo = _userSpecific.GetAppSettingByKey("MaxTimeForVideo");
                    ViewBag.CommentsMaxChar = _userSpecific.GetAppSettingByKey("CommentsMaxChar");

                    ViewBag.ChunkSizeForWiFiNetwork = _userSpecific.GetAppSettingByKey("ChunkSizeForWiFiNetwork");
                    ViewBag.MessageDelay = _userSpecific.GetAppSettingByKey("MessageDelay");
                    ViewBag.SignatureNameQueMaxChar = _userSpecific.GetAppSettingByKey("SignatureNameQueMaxChar");
                    // The raw string is kept for the reuse decision below, where only the exact
                    // text "true" allows a submitted transaction to be reused.
                    var shouldReuse = _userSpecific.GetAppSettingByKey("1_AllowReuseData");
                    TempData["AllowReuse"] = shouldReuse;

                    // Only a non-empty value other than "0" counts as an explicit transaction to
                    // resume. For example, "57" takes this branch, while "0" or an empty value
                    // falls through to the previous-transaction lookup.
                    if (!string.IsNullOrEmpty(transactionId) && transactionId != "0")
                    {
                        TempData["TransactionId"] = transactionId;
                        var param = new Dictionary<string, string>();
                        param.Add("tenantCode", tenantCode);
                        param.Add("currentUser", userName);
                        param.Add("moduleId", moduleId);
                        param.Add("transactionId", transactionId);
                        var _data = JsonConvert.SerializeObject(param);
                        var client = new RestClient(httpContextAccessor);

                        // The request body has just four fields (tenant, user, module and
                        // transaction id), and the JSON response is expected to be a TemplateInfo.
                        var response = client.MakeRequestPost(_data, "api/FormTransaction/GetTransactionData", (int)RestClient.WebRequestType.TemplateLoad);

                        // The template is deserialized and then serialized again, so the view
                        // receives JSON in TemplateInfo's own shape rather than the raw API text.
                        var template = JsonConvert.DeserializeObject<TemplateInfo>(response);
                        var serialized = JsonConvert.SerializeObject(template);
                        serialized = serialized.Replace("'", "\'");
                        ViewBag.Template = serialized;
                        // An explicitly requested transaction is always treated as "continue",
                        // whatever its submission state.
                        ViewBag.TransactionType = "continue";
                        if (addNLog)
                        {
                            NLogger.AddLogDetails(0, tenantCode, userId, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END,
                                    source, "", "", "", "", "");
                        }
                        return View(template);
                    }
                    else 
                    {
                        // With no explicit id, the server is asked for the latest transaction that
                        // matches this tenant, company, unit, activity type, service order,
                        // segment and template.
                        var apiClient = new RestClient(httpContextAccessor);
                        var param = new Dictionary<string, object>();
                        param.Add("tenantCode", tenantCode);
                        param.Add("currentUser", userName);
                        param.Add("unitNo", unitNo);
                        param.Add("isSubmitted", "");
                        param.Add("activityTypeId", activityTypeId);
                        // isSubmitted and transactionChecksum are sent empty and IsMigratedData
                        // false. transactionId is forwarded as received, so here it is null, empty
                        // or "0".
                        param.Add("IsMigratedData", false);
                        param.Add("transactionId", transactionId);
                        param.Add("transactionChecksum", "");
                        param.Add("company", company);
                        param.Add("moduleId", moduleId);
                        param.Add("serviceSegment", serviceOrderSegmentNo);
                        param.Add("serviceOrder", serviceOrderNo);
                        param.Add("templateId", templateId);
                        param.Add("userId", userId);
                        var transactionData = JsonConvert.SerializeObject(param);
                        var transactionResponse = apiClient.MakeRequestPost(transactionData, "api/FormTransaction/GetPreviousTransaction", (int)RestClient.WebRequestType.TemplateLoad);
                        var previousTransactionInfo = JsonConvert.DeserializeObject<PreviousTransactionInfo>(transactionResponse);
                        // Deserialization is used directly. If the response body is the JSON
                        // literal null, reading transactionId throws and control passes to the
                        // catch block.
                        var previousTransactionId = previousTransactionInfo.transactionId;
                        // A positive id means a prior transaction exists. Zero or a negative value
                        // skips to the new-form path after this block.
                        if (previousTransactionId > 0)
                        {
                            // The redirect query is built without reuse, templateId, transactionId
                            // or isSubmit. A request that follows it therefore reaches its target
                            // with no reuse choice and no explicit transaction.
                            var previousTransactionUrl = _customQueryStringHelper.EncryptString("Client", "Templates", "Forms", new
                            {
                                tenantCode = tenantCode,
                                languageCode = languageCode,
                                moduleId = moduleId,
                                serviceCenter = serviceCenter,
                                serviceCenterCode = serviceCenterCode,
                                company = company,
                                unitNo = unitNo,
                                userId = userId,
                                userName = userName,
                                userRole = userRole,
                                authorization = authorization,
                                serviceOrderNo = serviceOrderNo,
                                serviceOrderSegmentNo = serviceOrderSegmentNo,
                                modelCode = modelCode,
                                modelDesc = modelDesc,
                                manufacturer = manufacturer,
                                serviceType = serviceType,
                                jobCode = jobCode,
                                productLine = productLine,
                                segmentType = segmentType,
                                checkListId = checkListId,
                                productCategory = productCategory,
                                customerId = customerId,
                                foreman = foreman,
                                serialNo = serialNo,
                                positionNo = positionNo,
                                rentalContractNo = rentalContractNo,
                                sequenceNo = sequenceNo,
                                activityTypeId = activityTypeId,
                                activityType = activityType,
                                activityNo = activityNo,
                                shortDateFormat = shortDateFormat,
                                timeZone = timeZone,
                                timeFormat = timeFormat,
                                timeZoneOffset = timeZoneOffset,
                                minResolutionEdge = minResolutionEdge,
                                imgScalingFactor = imgScalingFactor,
                                callbackURL = callbackURL
                            });
                            // Both values are stored before the reuse check. The branches below
                            // then overwrite TransactionId, with the numeric id or the string "0",
                            // so readers of this key can receive either type.
                            TempData["TransactionId"] = previousTransactionInfo.transactionId;
                            TempData["IsSubmitted"] = previousTransactionInfo.isSubmitted;
                            // The reuse value is matched exactly. "true" and "false" each have
                            // their own branch, and any other value, including a missing one,
                            // leads to the redirect.
                            if (reuse == "true")
                            {
                                // Worked cases with reuse="true": an AllowReuse setting of "true"
                                // and isSubmitted "1" gives "reuse" with id "0". isSubmitted "0"
                                // gives "continue" with the previous id. An AllowReuse setting of
                                // "false" with isSubmitted "1" gives "new" with id "0".
                                if (shouldReuse == "true" && previousTransactionInfo.isSubmitted == "1")
                                {
                                    TempData["TransactionId"] = "0";
                                    ViewBag.TransactionType = "reuse";
                                }
                                else if (previousTransactionInfo.isSubmitted == "0")
                                {
                                    // An unsubmitted prior transaction is resumed in place, so
                                    // saves go to the same id.
                                    TempData["TransactionId"] = previousTransactionInfo.transactionId;
                                    ViewBag.TransactionType = "continue";
                                }
                                else
                                {
                                    TempData["TransactionId"] = "0";
                                    ViewBag.TransactionType = "new";
                                }
                                // All three reuse outcomes render the prior transaction's
                                // templateInfo. Only TransactionType and TransactionId tell the
                                // view whether to prefill, continue or start over.
                                serializeObject = JsonConvert.SerializeObject(previousTransactionInfo.templateInfo);
                                serializeObject = serializeObject.Replace("'", "\'");
                                ViewBag.Template = serializeObject;
                                if (addNLog)
                                {
                                    NLogger.AddLogDetails(0, tenantCode, userId, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END,
                                            source, "", "", "", "", "");
                                }
                                return View(previousTransactionInfo.templateInfo);

                            }
                            else if (reuse == "false")
                            {
                                // With reuse="false", the prior transaction is ignored and a fresh
                                // template is loaded, although TempData still carries its
                                // IsSubmitted value.
                                ViewBag.TransactionType = "new";
                                TempData["TransactionId"] = "0";
                                // GetTemplate is called with the same arguments as on the
                                // no-previous-transaction path below, so both "new" routes render
                                // the same template.
                                var template = GetTemplate(moduleId, tenantCode, templateId, company, serviceOrderSegmentNo, activityTypeId, unitNo, userName, serviceOrderNo, customerId);
                                serializeObject = JsonConvert.SerializeObject(template);
                                serializeObject = serializeObject.Replace("'", "\'");
                                ViewBag.Template = serializeObject;
                                if (addNLog)
                                {
                                    NLogger.AddLogDetails(0, tenantCode, userId, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END,
                                            source, "", "", "", "", "");
                                }
                                return View(template);
                            }
                            else
                            {
                                // This ViewBag value is lost once the redirect completes, because
                                // ViewBag does not survive the extra request.
                                ViewBag.TransactionType = "new";
                                if (addNLog)
                                {
                                    NLogger.AddLogDetails(0, tenantCode, userId, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END,
                                            source, "", "", "", "", "");
                                }
                                // LocalRedirect only accepts a local URL, and the virtual
                                // directory is prefixed here because the encrypted string is
                                // relative.
                                return LocalRedirect(config.Value.VdPath + previousTransactionUrl);
                            }
                        }
                        // This is reached only when no prior transaction was found (id not
                        // positive). Such a request always starts a new transaction.
                        TempData["TransactionId"] = "0";
                        ViewBag.TransactionType = "new";
                        var template1 = GetTemplate(moduleId, tenantCode, templateId, company, serviceOrderSegmentNo, activityTypeId, unitNo, userName, serviceOrderNo, customerId);
                        serializeObject = JsonConvert.SerializeObject(template1);
                        serializeObject = serializeObject.Replace("'", "\'");
                        ViewBag.Template = serializeObject;
                        if (addNLog)
                        {
                            NLogger.AddLogDetails(0, tenantCode, userId, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END,
                                    source, "", "", "", "", "");
                        }
                        // The template object is passed both as the model and, serialized, in
                        // ViewBag.Template.
                        return View(template1);
                    }
                }
                else
                {
                    // A missing session skips all logging, because addNLog is decided only inside
                    // the authorized branch.
                    return RedirectToAction("Unauthorized");
                }
            }
            catch (Exception ex)
            {
                // Exception logging has its own tenant check, separate from the trace check that
                // controls start and end entries.
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    // If the start entry was not written, methodInput may still be empty, so the
                    // parameters are captured here to record the input with the exception.
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod());
                    }
                    var serializeData = NLogger.GetSerializedData(ex, userId, "", "", "");
                    NLogger.AddLogDetails(0, tenantCode, userId, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION,
                           source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializeData);
                }
                // A bare throw rethrows the same exception with its original stack trace, so
                // callers and middleware see the real error after it is logged.
                throw;
            }

        }
    }
}
