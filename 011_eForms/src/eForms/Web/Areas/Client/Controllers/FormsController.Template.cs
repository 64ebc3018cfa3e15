/*
 * Connects the web client's form pages to the eForms Web API. GetTemplate sends a form's launch
 * values, together with some fixed fields, to api/FormTransaction/GetTemplate and turns the JSON
 * answer into a TemplateInfo. SaveTemplate takes the page's transaction as a JSON string and
 * replaces its date and time formats with the tenant's settings. It then rebuilds additionalInfo
 * from a fixed set of keys, posts the result to api/FormTransaction/SaveTemplate and returns the
 * transaction id the API sends back. SaveTemplate uses the same NLog start, end and exception
 * pattern as EquipmentHistory.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using eForms.Model.FormEngine;
using Newtonsoft.Json;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Caching.Memory;
using System.Net.Http;
using Microsoft.Extensions.Configuration;
using eForms.Common;
using System.Data;
using eForms.Logging;
using Newtonsoft.Json.Serialization;

using Microsoft.Extensions.Logging;

namespace eForms.Web.Areas.Client.Controllers
{
    public partial class FormsController : Controller
    {
        public TemplateInfo GetTemplate(string moduleId, string tenantCode, string templateId, string company, string serviceSegmentNo, string activityTypeId, string unitNo, string userName, string serviceOrderNo, string customerCode)
        {
            TemplateInfo templateInfo = new TemplateInfo();
            try
            {
                // EquipmentType, rentalPositionNo and rentalContractNo are always sent empty, and
                // IsUserMeterAuthorized is always "true". The other keys carry the arguments as
                // given, so a null argument is serialized as JSON null.
                Dictionary<String, String> postData = new Dictionary<String, String>();
                postData.Add("EquipmentType", "");
                postData.Add("rentalPositionNo", "");
                postData.Add("tenantCode", tenantCode);
                postData.Add("IsUserMeterAuthorized", "true");
                postData.Add("rentalContractNo", "");
                postData.Add("templateId", templateId);
                postData.Add("company", company);
                postData.Add("serviceSegment", serviceSegmentNo);
                postData.Add("serviceOrder", serviceOrderNo);
                postData.Add("ActivityID", activityTypeId);
                postData.Add("moduleId", moduleId);
                postData.Add("unitNo", unitNo);
                postData.Add("customerCode", customerCode);
                postData.Add("currentUser", userName);

                var postInput = JsonConvert.SerializeObject(postData);

                var responseClient = new Common.RestClient(httpContextAccessor);

                // The setting is a string: Convert.ToInt32 gives 0 for a null value and throws
                // FormatException for text that is not a number.
                string timeout = _userSpecific.GetAppSettingByKey("eFormsWebClientRequestTimeout");
                string template = responseClient.MakeRequestPost(postInput, "api/FormTransaction/GetTemplate", Convert.ToInt32(timeout));

                // The JSON answer must match the shape of TemplateInfo; a body of "null" gives
                // null.
                templateInfo = JsonConvert.DeserializeObject<TemplateInfo>(template);
                return templateInfo;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Takes the transaction as one JSON string rather than a bound model. Returns the
        /// transaction id, or 0 when there is no session user or the answer has no TransactionId.
        /// </summary>
        [HttpPost]
        public int SaveTemplate(string templateTransactionInfoStr)
        {
            int transactionId = 0;

            // Declared outside the try so the exception handler can log whatever tenant and user
            // were read before the failure. A failure while parsing the JSON leaves both empty.
            string currentUser = "";
            string tenantCode = "";
            try
            {
                TemplateTransactionInfo templateTransactionInfo = JsonConvert.DeserializeObject<TemplateTransactionInfo>(templateTransactionInfoStr);
                currentUser = templateTransactionInfo.currentUser;
                tenantCode = templateTransactionInfo.tenantCode;
                string userData = HttpContext.Session.GetString("eFormsUser");

                // Without a session user, nothing is sent to the Web API and 0 is returned.
                if (userData != null)
                {
                    // if Nlog is enabled for particular tenent & particular user then only method paramters are logged
                    addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_EFORMS);

                    if (addNLog)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod());
                        NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                    }

                    // Whatever formats the client sent are replaced; the tenant's TimeFormat and
                    // ShortDateFormat settings always win.
                    templateTransactionInfo.trnTimeFormat = _userSpecific.GetAppSettingByKey("TimeFormat");
                    templateTransactionInfo.trnDateFormat = _userSpecific.GetAppSettingByKey("ShortDateFormat");
                    // addInfo keeps the client's dictionary. A null additionalInfo makes the first
                    // ContainsKey call throw, and the handler below logs and rethrows that
                    // exception.
                    Dictionary<String, String> addInfo = templateTransactionInfo.additionalInfo;

                    string unitNo = "";
                    string contNo = "";
                    string soNo = "";
                    string sosNo = "";
                    string seqNo = "";
                    string serialNo = "";
                    string posNo = "";
                    string timeOffset = "";
                    string model = "";
                    string modelDesc = "";
                    string userName = "";

                    // Each ContainsKey guard matters because TryGetValue sets its out variable to
                    // null for a missing key. With the guard, a missing key keeps the "" default,
                    // so it is sent as an empty string rather than null.
                    if (addInfo.ContainsKey("unitNo"))
                    {
                        addInfo.TryGetValue("unitNo", out unitNo);
                    }
                    if (addInfo.ContainsKey("rentalContractNo"))
                    {
                        addInfo.TryGetValue("rentalContractNo", out contNo);
                    }
                    if (addInfo.ContainsKey("SONumber"))
                    {
                        addInfo.TryGetValue("SONumber", out soNo);
                    }
                    if (addInfo.ContainsKey("SOSNumber"))
                    {
                        addInfo.TryGetValue("SOSNumber", out sosNo);
                    }
                    if (addInfo.ContainsKey("SequenceNo"))
                    {
                        addInfo.TryGetValue("SequenceNo", out seqNo);
                    }
                    if (addInfo.ContainsKey("SerialNumber"))
                    {
                        addInfo.TryGetValue("SerialNumber", out serialNo);
                    }

                    if (addInfo.ContainsKey("PositionNo"))
                    {
                        addInfo.TryGetValue("PositionNo", out posNo);
                    }

                    if (addInfo.ContainsKey("TimeZoneOffset"))
                    {
                        addInfo.TryGetValue("TimeZoneOffset", out timeOffset);
                    }

                    if (addInfo.ContainsKey("Model"))
                    {
                        addInfo.TryGetValue("Model", out model);
                    }
                    if (addInfo.ContainsKey("ModelDescription"))
                    {
                        addInfo.TryGetValue("ModelDescription", out modelDesc);
                    }

                    if (addInfo.ContainsKey("UserName"))
                    {
                        addInfo.TryGetValue("UserName", out userName);
                    }
                    // Only these eleven keys plus currentUser reach the Web API; any other key the
                    // client sent is dropped. For example, {"unitNo":"U7","Extra":"x"} becomes
                    // unitNo "U7", every other listed key "", currentUser from the transaction,
                    // and no Extra.
                    templateTransactionInfo.additionalInfo = new Dictionary<String, String>();
                    templateTransactionInfo.additionalInfo.Add("TimeZoneOffset", timeOffset);
                    templateTransactionInfo.additionalInfo.Add("SOSNumber", sosNo);
                    templateTransactionInfo.additionalInfo.Add("unitNo", unitNo);
                    templateTransactionInfo.additionalInfo.Add("UserName", userName);
                    templateTransactionInfo.additionalInfo.Add("PositionNo", posNo);
                    templateTransactionInfo.additionalInfo.Add("rentalContractNo", contNo);
                    templateTransactionInfo.additionalInfo.Add("SONumber", soNo);
                    templateTransactionInfo.additionalInfo.Add("SerialNumber", serialNo);
                    templateTransactionInfo.additionalInfo.Add("SequenceNo", seqNo);
                    templateTransactionInfo.additionalInfo.Add("Model", model);
                    templateTransactionInfo.additionalInfo.Add("ModelDescription", modelDesc);
                    // currentUser comes from the transaction object itself, not from the client's
                    // additionalInfo.
                    templateTransactionInfo.additionalInfo.Add("currentUser", templateTransactionInfo.currentUser);

                    var postInput = JsonConvert.SerializeObject(templateTransactionInfo);

                    var responseClient = new Common.RestClient(httpContextAccessor);
                    // The 100 is passed as MakeRequestPost's timeout argument, rather than taken
                    // from the eFormsWebClientRequestTimeout setting that GetTemplate uses.
                    string transaction = responseClient.MakeRequestPost(postInput, "api/FormTransaction/SaveTemplate", 100);
                    // The answer is read as a map of names to integers. If TransactionId is
                    // missing from it, TryGetValue sets transactionId to 0.
                    Dictionary<String, int> transPostData = JsonConvert.DeserializeObject<Dictionary<String, int>>(transaction);
                    transPostData.TryGetValue("TransactionId", out transactionId);

                    templateTransactionInfo.transactionId = transactionId;

                    if (addNLog)
                    {
                        NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged only when the tenant's exception logging is on, with currentUser in place
                // of a user id.
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod());
                    }
                    string serializedException = NLogger.GetSerializedData(ex, currentUser);

                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedException);
                }
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
            return transactionId;
        }
    }
}
