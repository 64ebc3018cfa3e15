/*
 * Reads a service order's task sign-off record from a SOAP web service and maps it into the app's
 * SignOffDetails model. It also stores an uploaded file's path for a form transaction in the
 * tenant's PostgreSQL database, and lists checklist documents with a gallery link for each.
 * GetSignOffDetails sends a request with a single entry built from dictionary values and maps only
 * the first returned entry. It fills a header, including four text fields joined by the
 * getTextFromArray helpers, and three body arrays. SaveIDMBHLFilePath and GetChecklist follow one
 * pattern: check the tenant and user logging flags, log the start, do the work, log the end, and
 * on an exception log the details and rethrow. All three methods reassign the instance field
 * tenantHelper, and the two logging methods share the instance field methodInput.
 */
using Microsoft.Extensions.Caching.Distributed;
using Newtonsoft.Json.Linq;
using System.Data.Common;
using System.Reflection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;
using System.Data;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using eForms.Common;
using eForms.Master;
using eForms.Model.Common;
using eForms.Data;
using eForms.Data.Common;
using eForms.Data.Local;
using eForms.DocumentManagement;
using eForms.Model.FormEngine;
using eForms.BDE;
using eForms.Logging;
using Microsoft.Extensions.Options;
using System.Net.Http.Headers;
using System.Text.Json;
using TaskSignOffWS;

namespace eForms.FormTransaction
{
    public partial class TransactionManager
    {
        /// <summary>
        /// Needs the keys company, orderNumber, segmentNo, employeeNo and estLang; a missing key
        /// throws KeyNotFoundException, and company must parse as an integer. It returns a new
        /// SignOffDetails whose HEADER and CONTENT stay unset when the service sends back no
        /// entries.
        /// </summary>
        public async Task<SignOffDetails> GetSignOffDetails(Dictionary<string, string> dictionary)
        {
            try
            {
                tenantHelper = new eForms.Data.Common.TenantHelper();
                TaskSignOffWS.GetTasksSignOffListRequestType GetESTGetTasksSignOffListReq = new TaskSignOffWS.GetTasksSignOffListRequestType();
                TaskSignOffWS.GetTasksSignOffListRequestTypeControlArea GetESTGetTasksSignOffListReqControlArea = new TaskSignOffWS.GetTasksSignOffListRequestTypeControlArea();
                TaskSignOffWS.GetTasksSignOffListRequestTypeESTGetTasksSignOffList InputDataArea = new TaskSignOffWS.GetTasksSignOffListRequestTypeESTGetTasksSignOffList();
                TaskSignOffWS.GetTasksSignOffListRequest GetESTGetTasksSignOffListRequest = new TaskSignOffWS.GetTasksSignOffListRequest();
                // The request's DataArea is an array of exactly one entry, the input built below.
                TaskSignOffWS.GetTasksSignOffListRequestTypeESTGetTasksSignOffList[] dataAreaEntries = new TaskSignOffWS.GetTasksSignOffListRequestTypeESTGetTasksSignOffList[1];
                TaskSignOffWS.GetTasksSignOffListResponseTypeESTGetTasksSignOffList[] ObjectResponseTasksSignOffList = new TaskSignOffWS.GetTasksSignOffListResponseTypeESTGetTasksSignOffList[1];
                TaskSignOffWS.ActivationType TasksSignOffListActivationType = new TaskSignOffWS.ActivationType();

                // The company number goes on the activation object, not the data area.
                // companySpecified must be true so the generated SOAP serializer emits the company
                // value at all.
                TasksSignOffListActivationType.company = Convert.ToInt32(dictionary["company"]);
                TasksSignOffListActivationType.companySpecified = true;
                // Marks the call as a plain request under the service's processing scope enum.
                GetESTGetTasksSignOffListReqControlArea.processingScope = TaskSignOffWS.processingScope.request;
                InputDataArea.orderNumber = dictionary["orderNumber"];//serviceOrderNumber
                InputDataArea.segmentNo = dictionary["segmentNo"];
                InputDataArea.employeeNo = dictionary["employeeNo"];
                InputDataArea.estLang = dictionary["estLang"];
                dataAreaEntries[0] = InputDataArea;
                GetESTGetTasksSignOffListReq.ControlArea = GetESTGetTasksSignOffListReqControlArea;
                GetESTGetTasksSignOffListReq.DataArea = dataAreaEntries;

                TaskSignOffWS.GetTasksSignOffListResponse GetESTGetTasksSignOffListRes = new TaskSignOffWS.GetTasksSignOffListResponse();
                // A new proxy is built on each call, using the named SOAP port binding and a fixed
                // service address passed as the second argument.
                TaskSignOffWS.ESTGetTasksSignOffListClient ESTGetTasksSignOffListProxy = new TaskSignOffWS.ESTGetTasksSignOffListClient(TaskSignOffWS.ESTGetTasksSignOffListClient.EndpointConfiguration.ESTGetTasksSignOffListSoapPort, "http://erp-host.example:8312/c4ws/services/ESTGetTasksSignOffList/PLUTO?wsdl");
                // Transport or SOAP faults from this await leave the method through the catch
                // below, which rethrows them unchanged.
                GetESTGetTasksSignOffListRes = await ESTGetTasksSignOffListProxy.GetTasksSignOffListAsync(TasksSignOffListActivationType, GetESTGetTasksSignOffListReq);

                // Both lookups use null-conditional access, so they yield null when DataArea is
                // null or empty.
                var NotifyServiceOrderRequest = GetESTGetTasksSignOffListRes.GetTasksSignOffListResponse1.DataArea?.FirstOrDefault()?.JobCode;
                var NotifyExtCustomerRequest = GetESTGetTasksSignOffListRes.GetTasksSignOffListResponse1.DataArea?.FirstOrDefault()?.customerName;

                TaskSignOffWS.GetTasksSignOffListResponseTypeESTGetTasksSignOffList[] ObjectResponseSignOffDetails = GetESTGetTasksSignOffListRes.GetTasksSignOffListResponse1.DataArea;

                SignOffDetails objSignoffDetails = new SignOffDetails();

                // Only the first response entry, index 0, is mapped; any further entries are
                // ignored. An empty or null array returns the bare SignOffDetails object.
                if (ObjectResponseSignOffDetails != null && ObjectResponseSignOffDetails.Length > 0)
                {
                    TS_Header header = new TS_Header();
                    TaskSignOffWS.GetTasksSignOffListResponseTypeESTGetTasksSignOffList signOffEntry = ObjectResponseSignOffDetails[0];
                    header.SERVICE_ORDER = signOffEntry.orderNumber;
                    // Convert.ToInt32 turns a null segment number into 0 and throws
                    // FormatException for text that is not an integer. The error then propagates
                    // to the caller.
                    header.SEG_NO = Convert.ToInt32(signOffEntry.segmentNo);
                    header.SERVICE_TYPE = signOffEntry.serviceType;
                    header.SERIAL_NUM = signOffEntry.serailNo;
                    header.COMP_CLASS = signOffEntry.compClass;
                    header.CUSTOMER_CODE = signOffEntry.customerCode;
                    header.JOB_CODE = signOffEntry.JobCode;
                    header.MODEL_NUM = signOffEntry.modelEquipment;
                    header.UNIT_NO = signOffEntry.unit;
                    header.METER_1 = Convert.ToDouble(signOffEntry.meter1);
                    header.JOB_DESCRIPTION = signOffEntry.jobDescription;
                    header.CONTACT_NAME = signOffEntry.contactName;
                    header.CUSTOMER_PO = signOffEntry.customerPO;
                    header.REFERENCE_NUM = signOffEntry.referenceNo;
                    header.CUSTOMER_NAME = signOffEntry.customerName;
                    header.WORKSITE_ADDR_1 = signOffEntry.workSite1;
                    header.WORKSITE_ADDR_2 = signOffEntry.workSite2;
                    header.WORKSITE_ADDR_3 = signOffEntry.workSite3;
                    header.WORKSITE_ADDR_4 = signOffEntry.workSite4;
                    header.WORKSITE_ADDR_5 = signOffEntry.workSite5;
                    header.WORKSITE_ADDR_6 = signOffEntry.workSite6;
                    // The header's four text segments: c1 complaint, c2 cause, c3 correction and c4 coverage.
                    var segmentText = "c1,c2,c3,c4";
                    // segmentText is fixed to all four codes, so each of these four checks passes
                    // and every text field is filled. Removing a code from the string would leave
                    // that header field unset.
                    if (segmentText.Contains("c1"))
                    {
                        // The service returns each text block as an array of pieces. The helper
                        // joins them in order into one string.
                        header.COMPLAINT = getTextFromArrayCompaint(signOffEntry.complaint);
                    }
                    if (segmentText.Contains("c2"))
                    {
                        header.CAUSE = getTextFromArrayCause(signOffEntry.cause);
                    }
                    if (segmentText.Contains("c3"))
                    {
                        header.CORRECTION = getTextFromArrayCorrection(signOffEntry.correction);
                    }
                    if (segmentText.Contains("c4"))
                    {
                        header.COVERAGE = getTextFromArrayCoverage(signOffEntry.coverage);
                    }
                    header.INVOICE_TO_1 = signOffEntry.invTo1;
                    header.INVOICE_TO_2 = signOffEntry.invTo2;
                    header.INVOICE_TO_3 = signOffEntry.invTo3;
                    header.INVOICE_TO_4 = signOffEntry.invTo4;
                    header.INVOICE_TO_5 = signOffEntry.invTo5;

                    objSignoffDetails.HEADER = header;
                    // Each body list is set to an empty array rather than left null when the
                    // service returns none. Consumers can then iterate PARTS, TASKS and OTHERS
                    // without null checks.
                    TS_ListBody objSignoffDetailsContent = new TS_ListBody();
                    if (signOffEntry.Parts != null && signOffEntry.Parts.Length > 0)
                    {
                        // The target array has the same length as the source, and the loop fills
                        // it index for index, so part order is preserved.
                        TS_Parts[] tsPartsArray = new TS_Parts[signOffEntry.Parts.Length];
                        for (int l = 0; l < signOffEntry.Parts.Length; l++)
                        {
                            tsPartsArray[l] = new TS_Parts();
                            tsPartsArray[l].PARTS_AMOUNT = Convert.ToDouble(signOffEntry.Parts[l].partsAmt);
                            tsPartsArray[l].PARTS_CORE_CHARGE = Convert.ToDouble(signOffEntry.Parts[l].partsCoreCharge);
                            tsPartsArray[l].PARTS_DESC = signOffEntry.Parts[l].partsDesc;
                            tsPartsArray[l].PARTS_DIS_AMT = Convert.ToDouble(signOffEntry.Parts[l].partsDiscountAmt);
                            tsPartsArray[l].PARTS_ITEM = signOffEntry.Parts[l].partsItem;
                            tsPartsArray[l].PARTS_PRICE = Convert.ToDouble(signOffEntry.Parts[l].partsPrice);
                            tsPartsArray[l].PARTS_QTY = Convert.ToDouble(signOffEntry.Parts[l].partsQty);
                        }

                        objSignoffDetailsContent.PARTS = tsPartsArray;
                    }
                    else
                    {
                        objSignoffDetailsContent.PARTS = new TS_Parts[0];
                    }

                    if (signOffEntry.Task != null && signOffEntry.Task.Length > 0)
                    {
                        // Tasks are mapped the same way as parts, one TS_Tasks per service task in
                        // the same order.
                        TS_Tasks[] tsTasksArray = new TS_Tasks[signOffEntry.Task.Length];
                        for (int t = 0; t < signOffEntry.Task.Length; t++)
                        {
                            tsTasksArray[t] = new TS_Tasks();
                            tsTasksArray[t].WORK_DATE = signOffEntry.Task[t].workDate;
                            tsTasksArray[t].TASK_DESC = signOffEntry.Task[t].description;
                            // Hours are kept as text, formatted by hoursSpent's own ToString,
                            // unlike the numeric part and other quantities.
                            tsTasksArray[t].HRS_SPENT = signOffEntry.Task[t].hoursSpent.ToString();
                            tsTasksArray[t].TASK_CODE = signOffEntry.Task[t].taskCode;
                        }

                        objSignoffDetailsContent.TASKS = tsTasksArray;
                    }
                    else
                    {
                        objSignoffDetailsContent.TASKS = new TS_Tasks[0];
                    }

                    if (signOffEntry.Others != null && signOffEntry.Others.Length > 0)
                    {
                        // Other cost lines map component, description and quantity. Quantity is
                        // converted to double under the same null-is-zero rule as the part
                        // amounts.
                        TS_Others[] tsOthersArray = new TS_Others[signOffEntry.Others.Length];
                        for (int o = 0; o < signOffEntry.Others.Length; o++)
                        {
                            tsOthersArray[o] = new TS_Others();
                            tsOthersArray[o].COST_COMP = signOffEntry.Others[o].costComponent;
                            tsOthersArray[o].OTHERS_DESC = signOffEntry.Others[o].otherDescription;
                            tsOthersArray[o].OTHERS_QTY = Convert.ToDouble(signOffEntry.Others[o].quantity);
                        }

                        objSignoffDetailsContent.OTHERS = tsOthersArray;
                    }
                    else
                    {
                        objSignoffDetailsContent.OTHERS = new TS_Others[0];
                    }

                    objSignoffDetails.CONTENT = objSignoffDetailsContent;
                }
                // Reached both after full mapping and when the service returned nothing, so
                // callers must check HEADER for the empty case.
                return objSignoffDetails;
            }
            catch (Exception ex)
            {
                // Rethrows with the original stack trace. Unlike the two methods below, this
                // method writes no exception log of its own.
                throw;
            }
        }

        /// <summary>
        /// Concatenates each item's text in array order with no separator. For example, pieces
        /// "Leak at " and "pump seal" give "Leak at pump seal". A null or empty array gives an
        /// empty string, and a piece whose text is null adds nothing, because string concatenation
        /// treats null as empty.
        /// </summary>
        public string getTextFromArrayCompaint(TaskSignOffWS.GetTasksSignOffListResponseTypeESTGetTasksSignOffListComplaint[] ObjectResponseSignOffCompaint)
        {
            try
            {
                string compaintText = string.Empty;
                if (ObjectResponseSignOffCompaint != null && ObjectResponseSignOffCompaint.Length > 0)
                {
                    foreach (TaskSignOffWS.GetTasksSignOffListResponseTypeESTGetTasksSignOffListComplaint item in ObjectResponseSignOffCompaint)
                    {
                        compaintText = compaintText + item.text;
                    }
                }

                return compaintText;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Same joining rule as getTextFromArrayCompaint, applied to the cause pieces: array order,
        /// no separator, empty string for a null or empty array.
        /// </summary>
        public string getTextFromArrayCause(TaskSignOffWS.GetTasksSignOffListResponseTypeESTGetTasksSignOffListCause[] ObjectResponseSignOffCause)
        {
            try
            {
                string causeText = string.Empty;
                if (ObjectResponseSignOffCause != null && ObjectResponseSignOffCause.Length > 0)
                {
                    foreach (TaskSignOffWS.GetTasksSignOffListResponseTypeESTGetTasksSignOffListCause item in ObjectResponseSignOffCause)
                    {
                        causeText = causeText + item.text;
                    }
                }

                return causeText;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Joins the correction pieces in array order with nothing between them; a null or empty
        /// array returns string.Empty.
        /// </summary>
        public string getTextFromArrayCorrection(TaskSignOffWS.GetTasksSignOffListResponseTypeESTGetTasksSignOffListCorrection[] ObjectResponseSignOffCorrection)
        {
            try
            {
                string correctionText = string.Empty;
                if (ObjectResponseSignOffCorrection != null && ObjectResponseSignOffCorrection.Length > 0)
                {
                    foreach (TaskSignOffWS.GetTasksSignOffListResponseTypeESTGetTasksSignOffListCorrection item in ObjectResponseSignOffCorrection)
                    {
                        correctionText = correctionText + item.text;
                    }
                }

                return correctionText;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Joins the coverage pieces in array order with no separator; a null or empty array
        /// returns string.Empty.
        /// </summary>
        public string getTextFromArrayCoverage(TaskSignOffWS.GetTasksSignOffListResponseTypeESTGetTasksSignOffListCoverage[] ObjectResponseSignOffCoverage)
        {
            try
            {
                string coverageText = string.Empty;
                if (ObjectResponseSignOffCoverage != null && ObjectResponseSignOffCoverage.Length > 0)
                {
                    foreach (TaskSignOffWS.GetTasksSignOffListResponseTypeESTGetTasksSignOffListCoverage item in ObjectResponseSignOffCoverage)
                    {
                        coverageText = coverageText + item.text;
                    }
                }

                return coverageText;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Needs the keys TenantCode, TransactionId, QuestionId, FileName, FileURL and FileType;
        /// currentUser and moduleId are optional. It runs the SaveIDMBHLFilePath stored procedure
        /// in the tenant's database and returns the TrnFileId it reports, or 0 if no row comes
        /// back.
        /// </summary>
        public int SaveIDMBHLFilePath(Dictionary<string, string> dictionary)
        {
            try
            {
                // Start and end logging run only when tenant-level API logging is on and the
                // current user is traced. The flag is computed once, so the start and end entries
                // always come as a pair.
                bool logEnabled = eForms.Logging.NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") &&
                             eForms.Logging.NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") == true && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, eForms.Logging.LoggingConstants.CALL_FROM_COMMON);
                if (logEnabled)
                {
                    // methodInput is an instance field. Setting it here lets the catch block reuse
                    // the serialized parameters instead of rebuilding them.
                    methodInput = eForms.Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    eForms.Logging.NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") == true && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(),
                            dictionary.ContainsKey("currentUser") == true && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, eForms.Logging.LoggingConstants.MSG_METHOD_START,
                            source, methodInput, "", "", "", "");
                }

                int trnFileId = 0;
                tenantHelper = new eForms.Data.Common.TenantHelper();
                // The tenant code selects the connection data, so the file record is written to
                // that tenant's PostgreSQL database.
                DBHelper dbHelper = new DBHelper(tenantHelper.GetTenantData(dictionary["TenantCode"]), DBHelper.DatabaseType.PostgreSql);

                // The dictionary values are passed as strings straight to the procedure
                // parameters, which are named by the DBParameterLocal constants.
                List<DbParameter> Parameters = new List<DbParameter>
                {
                    dbHelper.GetParameter(DBParameterLocal.TransactionId, dictionary["TransactionId"]),
                    dbHelper.GetParameter(DBParameterLocal.QuestionId, dictionary["QuestionId"]),
                    dbHelper.GetParameter(DBParameterLocal.FileName, dictionary["FileName"]),
                    dbHelper.GetParameter(DBParameterLocal.FileURL, dictionary["FileURL"]),
                    dbHelper.GetParameter(DBParameterLocal.FileType, dictionary["FileType"]),
                };

                // The using block disposes the reader even when reading throws, before control
                // reaches the catch.
                using (DbDataReader reader = dbHelper.GetDataReader(DBPropertyLocal.SaveIDMBHLFilePath, Parameters, System.Data.CommandType.StoredProcedure))
                {
                    if (reader != null && reader.HasRows)
                    {
                        // Each row overwrites trnFileId, so if the procedure returns several rows,
                        // the last one wins. For example, rows with 17 then 18 return 18, and no
                        // rows leaves 0.
                        while (reader.Read())
                        {
                            trnFileId = reader["TrnFileId"] == null ? 0 : Convert.ToInt32(reader["TrnFileId"]);
                        }
                    }
                }

                // The end entry is written only under the same flag as the start entry, so the two
                // match up.
                if (logEnabled)
                {
                    eForms.Logging.NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") == true && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(),
                 dictionary.ContainsKey("currentUser") == true && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, eForms.Logging.LoggingConstants.MSG_METHOD_END,
                 source, "", "", "", "", "");
                }
                return trnFileId;
            }
            catch (Exception ex)
            {
                // Exception logging is switched on separately from logEnabled, so failures can be
                // recorded even when tracing is off.
                if (eForms.Logging.NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    // methodInput is rebuilt only when it equals string.Empty. When start logging
                    // was skipped, it keeps whatever value the field already held on this
                    // instance.
                    if (methodInput == string.Empty)
                    {
                        methodInput = eForms.Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    }
                    string errorLog = eForms.Logging.NLogger.GetSerializedData(ex, "", "", "", "");
                    eForms.Logging.NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") == true && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") == true && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, eForms.Logging.LoggingConstants.MSG_METHOD_EXCEPTION
                             , source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), errorLog);
                }
                // Rethrows after logging, so the caller still sees the original exception and
                // stack trace.
                throw;
            }
        }

        /// <summary>
        /// Uses the checklistRequest key "tenantCode" for logging and the tenantCode argument for
        /// the database, document and config lookups. It also needs serviceOrderNo, segments,
        /// module, company, activityid and fileType, plus unitno when files are found. It returns
        /// the document list from DocumentManager, with a galleryURL set on each item.
        /// </summary>
        public List<DownloadUrl> GetChecklist(Dictionary<string, string> checklistRequest, string tenantCode, AppConfigManager configManager, IOptions<DefaultSetting> defaultSetting)
        {
            try
            {
                // Here currentUser is checked only for presence, not for null, unlike the key
                // handling in SaveIDMBHLFilePath.
                bool logEnabled = eForms.Logging.NLogger.CheckEnableNLog(checklistRequest["tenantCode"].ToString(), "api") &&
                             eForms.Logging.NLogger.CheckUserTraceNLog(checklistRequest["tenantCode"].ToString(), checklistRequest.ContainsKey("currentUser") == true ? checklistRequest["currentUser"].ToString() : string.Empty, eForms.Logging.LoggingConstants.CALL_FROM_COMMON);
                if (logEnabled)
                {
                    methodInput = eForms.Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { checklistRequest });
                    eForms.Logging.NLogger.AddLogDetails(checklistRequest.ContainsKey("moduleId") == true && checklistRequest["moduleId"] != null ? Convert.ToInt16(checklistRequest["moduleId"]) : 0, checklistRequest["tenantCode"].ToString(),
                    checklistRequest.ContainsKey("currentUser") == true ? checklistRequest["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, eForms.Logging.LoggingConstants.MSG_METHOD_START
                   , source, methodInput, "", "", "", "");
                }

                List<DownloadUrl> lstFile = null;

                List<int> fileIDList = new List<int>();
                tenantHelper = new eForms.Data.Common.TenantHelper();
                DBHelper dbHelper = new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.PostgreSql);

                // The document manager gets the class's distributed cache and the tenant database
                // helper. The helper is passed into GetDocumentUrls below.
                DocumentManager documentManager = new DocumentManager(_distributedCache);
                // Looks up documents by service order, segments, module, company and file type.
                // The activity name is first resolved from the module and activity ids for this
                // tenant through CommonManager.GetActivityName.
                lstFile = documentManager.GetDocumentUrls(0, null, checklistRequest["serviceOrderNo"], checklistRequest["segments"], null, Convert.ToInt32(checklistRequest["module"]), checklistRequest["company"], CommonManager.GetActivityName(Convert.ToInt32(checklistRequest["module"]), Convert.ToInt32(checklistRequest["activityid"]), tenantCode), null, checklistRequest["fileType"], tenantCode, dbHelper, configManager, defaultSetting, "", "");

                // A null or empty result skips link building and is returned as is, so callers may
                // receive null.
                if (lstFile != null && lstFile.Count > 0)
                {
                    // The site base address comes from the tenant's app config entry
                    // WebsiteBaseAddress and is read once for all items.
                    string baseaddress = configManager.GetAppConfigByKey("WebsiteBaseAddress", tenantCode,
                      checklistRequest.ContainsKey("currentUser") == true ? checklistRequest["currentUser"].ToString() : string.Empty, checklistRequest.ContainsKey("moduleId") == true && checklistRequest["moduleId"] != null ? Convert.ToInt16(checklistRequest["moduleId"]) : 0).Value;

                    foreach (DownloadUrl item in lstFile)
                    {
                        // Each item is changed in place, so the returned list carries the links. A
                        // link is the base address followed by the string _customQueryStringHelper
                        // builds from the route parts and the transaction, tenant, file, company,
                        // module, unit, order and segment values.
                        item.galleryURL = baseaddress + _customQueryStringHelper.EncryptStringMobile("", "Index", "ImageDisplay", new { id = item.transactionId, tenantcode = tenantCode, filename = item.filename, processId = "", companycode = checklistRequest["company"].ToString(), moduleid = checklistRequest["module"], unit = checklistRequest["unitno"], orderid = checklistRequest["serviceOrderNo"], segmentid = item.segPosNo });
                    }
                }

                // Writes the end entry only when the start entry was written, matching the pair in
                // SaveIDMBHLFilePath.
                if (logEnabled)
                {
                    eForms.Logging.NLogger.AddLogDetails(checklistRequest.ContainsKey("moduleId") == true && checklistRequest["moduleId"] != null ? Convert.ToInt16(checklistRequest["moduleId"]) : 0, checklistRequest["tenantCode"].ToString(),
                  checklistRequest.ContainsKey("currentUser") == true ? checklistRequest["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, eForms.Logging.LoggingConstants.MSG_METHOD_END,
                  source, "", "", "", "", "");
                }
                return lstFile;
            }
            catch (Exception ex)
            {
                // The exception path again gates logging on the tenant's exception flag,
                // independent of whether tracing was on for this user.
                if (eForms.Logging.NLogger.CheckExceptionNLog(checklistRequest["tenantCode"].ToString(), "api"))
                {
                    // Serializes checklistRequest only when the shared methodInput field is still
                    // string.Empty, so an existing value is logged as is.
                    if (methodInput == string.Empty)
                    {
                        methodInput = eForms.Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { checklistRequest });
                    }
                    string errorLog = eForms.Logging.NLogger.GetSerializedData(ex, "", "", "", "");
                    eForms.Logging.NLogger.AddLogDetails(checklistRequest.ContainsKey("moduleId") == true && checklistRequest["moduleId"] != null ? Convert.ToInt16(checklistRequest["moduleId"]) : 0, checklistRequest["tenantCode"].ToString(), checklistRequest.ContainsKey("currentUser") == true ? checklistRequest["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, eForms.Logging.LoggingConstants.MSG_METHOD_EXCEPTION
                             , source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), errorLog);
                }
                // Rethrows the original exception after any logging.
                throw;
            }
        }
    }
}
