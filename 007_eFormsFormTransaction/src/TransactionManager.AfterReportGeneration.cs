/*
 * Runs the follow-up steps after a form transaction's report exists: it hands out report links,
 * signs in to and notifies an external inspection service, records staging file paths, and tracks
 * document upload status per tenant. AfterReportGenerationProcess shortens each report URL and
 * sends a push notification for it, unless the UploadDocViaETools setting is on.
 * SendNotificationToInspection first calls AuthoriseInspectionSecretKey for a JWT, then posts the
 * report URLs with it. UpdateStagingFilePath, GetIDMFileUploadStatus and
 * AcknowledgeIDMFileUploadStatus each replace the class-level tenantHelper, open that tenant's
 * database and run one stored procedure. The last two also read transaction data by id and share
 * the class-level methodInput and source fields for their log entries.
 */
using eForms.Common;
using eForms.Data.Common;
using eForms.Data.Local;
using eForms.DocumentManagement;
using eForms.Logging;
using eForms.Master;
using eForms.Model;
using eForms.Model.Common;
using eForms.Model.FormEngine;
using eForms.Model.Master;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Net.Http;
using System.Reflection;

namespace eForms.FormTransaction
{
    public partial class TransactionManager
    {
        #region[AfterReportGenerationProcess]
        /// <summary>
        /// AfterReportGenerationProcess
        /// </summary>
        /// <param name="transactionId"></param>
        /// <param name="generateReportInfo"></param>
        /// <param name="chunkDetails"></param>
        /// <param name="configManager"></param>
        /// <param name="reportUrl"></param>
        public void AfterReportGenerationProcess(int transactionId, GenerateReportInfo generateReportInfo, ChunkDetails chunkDetails, AppConfigManager configManager, List<DownloadUrl> reportUrl, string employeeCode, IOptions<DefaultSetting> _config, string userName)
        {
            try
            {
                // Resolves the tenant: generateReportInfo.tenantCode wins, chunkDetails.tenantCode
                // is the fallback, and an empty string is used when both are null.
                // generateReportInfo is read without a null check. chunkDetails is dereferenced on
                // the fallback branch only if generateReportInfo.tenantCode is null.
                string currentTenant = "";
                if (generateReportInfo.tenantCode != null)
                {
                    currentTenant = generateReportInfo.tenantCode;
                }
                else if (chunkDetails.tenantCode != null)
                {
                    currentTenant = chunkDetails.tenantCode;
                }

                // Convert.ToBoolean turns a null value into false, so a missing setting means URLs
                // are shortened and notified here. "true" in any letter case skips all work and
                // leaves reportUrl unchanged. Text other than true/false throws FormatException.
                if (!Convert.ToBoolean(configManager.GetAppConfigByKey("UploadDocViaETools", currentTenant, userName, chunkDetails?.ModuleId ?? 0).Value))
                {
                    string tinyUrlEnabled = "";
                    // The TinyUrl setting is read once and passed to ShrinkURL for every item, so
                    // all URLs in one call are shortened under the same setting.
                    tinyUrlEnabled = Convert.ToString(configManager.GetAppConfigByKey("TinyUrl", currentTenant, userName, chunkDetails?.ModuleId ?? 0).Value);

                    // Items are changed in place, so the caller's list holds the shortened URLs
                    // after return. An empty list sends no notification, and a null list throws
                    // here.
                    foreach (var item in reportUrl)
                    {
                        item.fileurl = ShrinkURL(currentTenant, generateReportInfo.currentUser != null ? generateReportInfo.currentUser : string.Empty, generateReportInfo.moduleId, tinyUrlEnabled, item.fileurl, configManager, false);
                        // Sends file id 0 and an empty user, and uses the URL just shortened.
                        // AcknowledgeIDMFileUploadStatus sends the real FileId and user to the
                        // same method.
                        SendPushNotificationIDMFileUploadStatus(0, transactionId, currentTenant, item.fileurl, configManager, _config, generateReportInfo.RentalContractNo, generateReportInfo.IDMSession, "");
                    }                  
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region[AuthoriseInspectionSecretKey]
        /// <summary>
        /// AuthoriseInspectionSecretKey
        /// </summary>
        /// <param name="configManager"></param>
        /// <param name="tenantCode"></param>
        /// <param name="currentUser"></param>
        /// <param name="moduleId"></param>
        public Dictionary<string, string> AuthoriseInspectionSecretKey(AppConfigManager configManager, string tenantCode, string currentUser, int moduleId)
        {
            // Stays empty unless authentication returns a token. SendNotificationToInspection
            // treats Count == 0 as an authorization failure.
            Dictionary<string, string> inspectionPlusJWt = new Dictionary<string, string>();
            try
            {
                User userInfo = new User();
                Dictionary<string, string> inspectionPlusParameters = new Dictionary<string, string>();

                // Reads four per-tenant settings. Client id, secret and tenant code form the JSON
                // body, and the base API string becomes the HttpClient base address.
                string eInspectionClientId = configManager.GetAppConfigByKey("eInspectionPlusClientId", tenantCode, currentUser, moduleId).Value;
                string eInspetionClientSecretKey = configManager.GetAppConfigByKey("eInspectionPlusClientSecretKey", tenantCode, currentUser, moduleId).Value;
                string eInspetionTenantCode = configManager.GetAppConfigByKey("eInspectionPlusTenantCode", tenantCode, currentUser, moduleId).Value;
                string eInspetionBaseApi = configManager.GetAppConfigByKey("eInspectionPlusBaseApi", tenantCode, currentUser, moduleId).Value;

                inspectionPlusParameters.Add("ClientId", eInspectionClientId);
                inspectionPlusParameters.Add("ClientSecretKey", eInspetionClientSecretKey);
                inspectionPlusParameters.Add("TenantCode", eInspetionTenantCode);

                // Serialized as one JSON object with the keys ClientId, ClientSecretKey and
                // TenantCode, sent as UTF-8 application/json.
                var data = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(inspectionPlusParameters), System.Text.Encoding.UTF8, "application/json");

                // A new handler and client are built for every call and disposed when the using
                // blocks end.
                using (var handler = new System.Net.Http.HttpClientHandler())
                {
                    using (var client = new System.Net.Http.HttpClient(handler))
                    {
                        DirectoryFileManager uriBuilder = new DirectoryFileManager();
                        uriBuilder._httpUrl = eInspetionBaseApi;
                        // The relative path "User/Authenticate/" is resolved against this Uri by
                        // standard relative-URI rules. If the base path lacks a trailing slash,
                        // its last segment is replaced rather than extended.
                        client.BaseAddress = uriBuilder.createUri();

                        client.DefaultRequestHeaders.Clear();
                        // .Result blocks the calling thread until the response arrives, and
                        // transport failures surface as AggregateException. A non-success status
                        // leaves userInfo as the empty User made above, so the method returns an
                        // empty dictionary and throws nothing.
                        System.Net.Http.HttpResponseMessage response = client.PostAsync("User/Authenticate/", data).Result;
                        if (response.IsSuccessStatusCode)
                        {
                            userInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<User>(response.Content.ReadAsStringAsync().Result);

                        }
                    }
                }
                // Only the token is checked. The user name is stored whatever its value.
                if (userInfo.JwtToken != null)
                {
                    inspectionPlusJWt.Add("eInspPlusJWTToken", userInfo.JwtToken);
                    inspectionPlusJWt.Add("eInspPlusUserName", userInfo.UserName);
                }
            }
            catch (Exception)
            {
                throw;
            }
            return inspectionPlusJWt;
        }
        #endregion

        #region[SendNotificationToInspection]
        /// <summary>
        /// SendNotificationToInspection
        /// </summary>
        /// <param name="transactionId"></param>
        /// <param name="reportUrl"></param>
        /// <param name="tenantCode"></param>
        /// <param name="configManager"></param>
        public bool SendNotificationToInspection(int transactionId, List<DownloadUrl> reportUrl, string tenantCode, AppConfigManager configManager, string employeeCode, string currentUser, int moduleId)
        {
            try
            {
                // Stays false for a null or empty reportUrl, and then the inspection service is
                // never contacted.
                bool response = false;

                if (reportUrl != null && reportUrl.Count > 0 )
                {
                    Dictionary<string, string> inspectionPlusParameters = new Dictionary<string, string>();
                    // Authenticates again on every call. The dictionary created on the line above
                    // is simply replaced.
                    inspectionPlusParameters = AuthoriseInspectionSecretKey(configManager, tenantCode, currentUser, moduleId);
                    // An empty result means no token was issued. That case throws instead of
                    // returning false, so callers must handle both outcomes.
                    if (inspectionPlusParameters.Count > 0)
                    {
                        Dictionary<string, object> dictionary = new Dictionary<string, object>();

                        Dictionary<string, string> headerParameters = new Dictionary<string, string>();

                        string eInspetionTenantCode = configManager.GetAppConfigByKey("eInspectionPlusTenantCode", tenantCode, currentUser, moduleId).Value;
                        string eInspetionBaseApi = configManager.GetAppConfigByKey("eInspectionPlusBaseApi", tenantCode, currentUser, moduleId).Value;
                        ApplicationConfiguration IdmConfigDetails = configManager.GetAppConfigByKey("IDMEnabled", tenantCode, currentUser, moduleId);


                        // Payload: the transaction id as a string, the DownloadUrl list serialized
                        // as is, the inspection tenant code, the employee code and the raw
                        // IDMEnabled setting text.
                        dictionary.Add("TransactionId", transactionId.ToString());
                        dictionary.Add("ReportUrls", reportUrl);
                        dictionary.Add("TenantCode", eInspetionTenantCode);
                        dictionary.Add("EmployeeCode", employeeCode);
                        dictionary.Add("IDMEnabled", IdmConfigDetails.Value);

                        // These three entries go to RestClient.MakeInspectionRequestPost, using
                        // the key names as written here: endpoint path, base address and bearer
                        // token.
                        headerParameters.Add("inspPlusSendNotifEndpoint", "Notification/SendNotifications");
                        headerParameters.Add("inpsPlusBaseAddress", eInspetionBaseApi);
                        headerParameters.Add("eInspPlusJWTToken", Convert.ToString(inspectionPlusParameters["eInspPlusJWTToken"]));

                        var replyJson = Common.RestClient.MakeInspectionRequestPost(Newtonsoft.Json.JsonConvert.SerializeObject(dictionary), headerParameters);
                        // The reply is read as a JSON string value. Only an exact, case-sensitive
                        // "Success" gives true, so "success" or any other text returns false.
                        var replyStatus = Newtonsoft.Json.JsonConvert.DeserializeObject<string>(replyJson);
                        if (replyStatus == "Success")
                        {
                            response = true;
                        }
                    }
                    else
                    {
                        throw new Exception("eInspectionPlus Authorization Failed, Kindly check credentials.");
                    }
                }
                return response;
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region[UpdateStagingFilePath]
        /// <summary>
        /// UpdateStagingFilePath
        /// </summary>
        /// <param name="fullOutputPath"></param>
        /// <param name="fullThumbnailPath"></param>
        /// <param name="chunkDetails"></param>
        /// <param name="height"></param>
        /// <param name="width"></param>
        /// <param name="fileSize"></param>
        public Dictionary<string, string> UpdateStagingFilePath(string fullOutputPath, string fullThumbnailPath, ChunkDetails chunkDetails, double height, double width, double fileSize = 0)
        {
            // Stays empty when the procedure returns no rows or no reader.
            Dictionary<string, string> response = new Dictionary<string, string>();
            try
            {
                // Overwrites the shared tenantHelper field and picks the database from
                // chunkDetails.tenantCode, so chunkDetails must not be null.
                tenantHelper = new TenantHelper();
                DBHelper dbHelper = new DBHelper(tenantHelper.GetTenantData(chunkDetails.tenantCode));

                // fileSize defaults to 0 when the caller omits it. Height and width are passed as
                // given.
                List<DbParameter> parms = new List<DbParameter>()
                {
                    dbHelper.GetParameter(DBParameterLocal.TransactionId, chunkDetails.TransactionId),
                    dbHelper.GetParameter(DBParameterLocal.FilePath, fullOutputPath),
                    dbHelper.GetParameter(DBParameterLocal.FileName, chunkDetails.FileName),
                    dbHelper.GetParameter(DBParameterLocal.FileHeight, height),
                    dbHelper.GetParameter(DBParameterLocal.FileWidth, width),
                    dbHelper.GetParameter(DBParameterLocal.FileSize, fileSize),
                };
                using (var dbReaderprop = dbHelper.GetDataReader(DBPropertyLocal.UpdateStagingFilePath, parms, CommandType.StoredProcedure))
                {
                    if (dbReaderprop is not null && dbReaderprop.HasRows)
                    {
                        // Dictionary.Add throws ArgumentException on a repeated key, so a second
                        // result row makes this loop throw. In effect the procedure must return at
                        // most one row.
                        while (dbReaderprop.Read())
                        {
                            response.Add("FileId", dbReaderprop["FileId"] == null ? "0" : Convert.ToString(dbReaderprop["FileId"]));
                            response.Add("IDM_PID", dbReaderprop["IDM_PID"] == null ? "" : Convert.ToString(dbReaderprop["IDM_PID"]));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return response;
        }
        #endregion

        #region[GetIDMFileUploadStatus]
        /// <summary>
        /// GetIDMFileUploadStatus
        /// </summary>
        /// <param name="transactionId"></param>
        /// <param name="fileName"></param>
        /// <param name="fileType"></param>
        /// <param name="tenantCode"></param>
        public List<DownloadUrl> GetIDMFileUploadStatus(Dictionary<string, string> dictionary, int transactionId, string fileName, string fileType, string tenantCode, AppConfigManager configManager, IOptions<DefaultSetting> defaultSetting)
        {
            try
            {
                // The dictionary must contain "tenantCode", or the indexer throws
                // KeyNotFoundException, both here and again in the catch block. "currentUser" and
                // "moduleId" are optional. isTrue is computed once and gates both the start and
                // end log entries.
                bool isTrue = NLogger.CheckEnableNLog(dictionary["tenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["tenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), LoggingConstants.CALL_FROM_COMMON);
                if (isTrue)
                {
                    // methodInput is a class field. It is kept for the catch block, which only
                    // recomputes it when it is still empty.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    // moduleId goes through Convert.ToInt16, so a value outside -32768..32767,
                    // such as 40000, throws OverflowException.
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                // Returned empty when no uploaded row is found or the document store gives no
                // link.
                List<DownloadUrl> reportDetails = new List<DownloadUrl>();
                bool isSent = false;
                tenantHelper = new TenantHelper();
                // The database comes from the tenantCode parameter, while logging uses
                // dictionary["tenantCode"]. The two can differ.
                DBHelper dbHelper = new DBHelper(tenantHelper.GetTenantData(tenantCode));
                List<DbParameter> parms = new List<DbParameter>()
                {
                    dbHelper.GetParameter(DBParameterLocal.TransactionId, transactionId),
                    dbHelper.GetParameter(DBParameterLocal.FileName, fileName),
                    dbHelper.GetParameter(DBParameterLocal.FileType, fileType)
                };
                using (var dbReaderprop = dbHelper.GetDataReader(DBPropertyLocal.GetIDMFileUploadStatus, parms, CommandType.StoredProcedure))
                {
                    if (dbReaderprop is not null && dbReaderprop.HasRows)
                    {
                        while (dbReaderprop.Read())
                        {
                            // isSent never goes back to false, so one positive FileId among all
                            // rows is enough. For example, rows with FileId 0 and 12 give true.
                            var fileId = dbReaderprop["FileId"] == null ? 0 : Convert.ToInt32(dbReaderprop["FileId"]);
                            if (fileId > 0)
                            {
                                isSent = true;
                            }
                        }
                    }
                }
                if (isSent)
                {
                    Dictionary<string, object> keyValuePairs = new Dictionary<string, object>();
                    // When this returns null, every metadata field below keeps its default (empty
                    // string or 0) and the document-store query still runs.
                    keyValuePairs = GetTransactionDataByTrnId(transactionId, tenantCode);
                    string Company = string.Empty;
                    string ReportName = string.Empty;
                    int ModuleId = 0;
                    int ActivityTypeId = 0;
                    string ActitivyTypeName = string.Empty;
                    string productVendor = string.Empty;
                    string SONumber = string.Empty;
                    string SOSNumber = string.Empty;
                    string unitNo = string.Empty;

                    TemplateInfo templateInfo = new TemplateInfo();
                    Dictionary<string, object> additionalInformation = new Dictionary<string, object>();
                    if (keyValuePairs != null)
                    {
                        // Each key read here must exist in keyValuePairs, or the indexer throws.
                        // The two casts below throw InvalidCastException if the stored objects
                        // have other types.
                        Company = Convert.ToString(keyValuePairs["Company"]);
                        ReportName = Convert.ToString(keyValuePairs["ReportName"]);
                        ModuleId = Convert.ToInt32(keyValuePairs["ModuleId"]);
                        ActivityTypeId = Convert.ToInt32(keyValuePairs["ActivityTypeId"]);
                        ActitivyTypeName = Convert.ToString(keyValuePairs["ActivityTypeName"]);
                        templateInfo = (TemplateInfo)keyValuePairs["templateInfo"];
                        additionalInformation = (Dictionary<string, object>)keyValuePairs["additionalInformation"];

                        if (templateInfo != null)
                        {
                            transactionId = Convert.ToInt32(templateInfo.TransactionId);
                        }

                        // A non-empty additionalInformation must hold all three keys SONumber,
                        // SOSNumber and unitNo.
                        if (additionalInformation.Count > 0)
                        {
                            SONumber = Convert.ToString(additionalInformation["SONumber"]);
                            SOSNumber = Convert.ToString(additionalInformation["SOSNumber"]);
                            unitNo = Convert.ToString(additionalInformation["unitNo"]);
                        }
                    }

                    // Queries the document store by transaction metadata plus the input file name.
                    // The ModuleId comes from the transaction data, not the caller's dictionary,
                    // and the user falls back to empty only when the key is absent.
                    IDMReadQuery result = new IdmManager().readQuery(new Dictionary<string, string>
                    {
                        ["Company"] = Company, ["ReportName"] = ReportName, ["ModuleId"] = ModuleId.ToString(), ["ActivityName"] = ActitivyTypeName,
                        ["ServiceOrderNo"] = SONumber, ["SegmentNo"] = SOSNumber, ["UnitNo"] = unitNo, ["FileName"] = fileName
                    }, tenantCode, configManager, ModuleId, dictionary.ContainsKey("currentUser") ? dictionary["currentUser"] : string.Empty);
                    DocumentDetails completeResult = new DocumentDetails();
                    string reportPath = string.Empty;
                    // Only the first response entry's IDMlink is used. An empty Response gives
                    // null, and then nothing is added.
                    reportPath = result.Response.FirstOrDefault()?.IDMlink;
                    // At most one DownloadUrl is returned, named with the caller's fileName.
                    if (!string.IsNullOrEmpty(reportPath))
                    {
                        DownloadUrl downUrl = new DownloadUrl();
                        downUrl.filename = fileName;
                        downUrl.fileurl = reportPath;
                        reportDetails.Add(downUrl);
                    }
                }

                // The end entry is written only on a normal return. Failures are logged by the
                // catch block instead.
                if (isTrue)
                {
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }
                return reportDetails;
            }
            catch (Exception ex)
            {
                // Exception logging has its own switch, separate from isTrue, so it can run even
                // when start/end tracing is off.
                if (NLogger.CheckExceptionNLog(dictionary["tenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }

                    string exceptionDetails = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);

                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["tenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exceptionDetails);
                }
                throw;
            }
        }
        #endregion

        #region[AcknowledgeIDMFileUploadStatus]
        /// <summary>
        /// AcknowledgeIDMFileUploadStatus
        /// </summary>
        /// <param name="documentDetails"></param>
        /// <param name="configManager"></param>
        /// <param name="defaultSetting"></param>
        public int AcknowledgeIDMFileUploadStatus(DocumentDetails documentDetails, AppConfigManager configManager, IOptions<DefaultSetting> defaultSetting)
        {
            // Holds the FileId returned by the update procedure. 0 means no row came back, and
            // then no notification is sent.
            int response = 0;
            int transactionId = 0;
            try
            {
                // documentDetails is dereferenced directly here and below, so it must not be null.
                bool isTrue = NLogger.CheckEnableNLog(documentDetails.TenantCode, "api") && NLogger.CheckUserTraceNLog(documentDetails.TenantCode, documentDetails.currentUser != null ? documentDetails.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isTrue)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), documentDetails);
                    NLogger.AddLogDetails((documentDetails?.ModuleId ?? 0), documentDetails.TenantCode, documentDetails.currentUser != null ? documentDetails.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, string.Empty, string.Empty, string.Empty, string.Empty); 
                }

                tenantHelper = new TenantHelper();
                DBHelper dbHelper = new DBHelper(tenantHelper.GetTenantData(documentDetails.TenantCode));
                // Both conditions must hold. Status is trimmed and lower-cased, so " Uploaded "
                // passes and "Upload" fails. A null Status throws NullReferenceException.
                if (documentDetails.IsUploaded && documentDetails.Status.Trim().ToLower() == "uploaded")
                {
                    // Maps OtherId to FileId, DocumentID to eToolsId, PId to IDM_PID and
                    // UploadDateTime to PIDDate.
                    List<DbParameter> parms = new List<DbParameter>()
                    {
                    dbHelper.GetParameter(DBParameterLocal.FileId, documentDetails.OtherId),
                    dbHelper.GetParameter(DBParameterLocal.eToolsId, documentDetails.DocumentID),
                    dbHelper.GetParameter(DBParameterLocal.IDM_PID, documentDetails.PId),
                    dbHelper.GetParameter(DBParameterLocal.PIDDate, documentDetails.UploadDateTime),
                    };
                    using (var dbReaderprop = dbHelper.GetDataReader(DBPropertyLocal.UpdateIdmFileUploadStatus, parms, CommandType.StoredProcedure))
                    {
                        if (dbReaderprop is not null && dbReaderprop.HasRows)
                        {
                            // With several rows, the last row's FileId and TransactionId win.
                            while (dbReaderprop.Read())
                            {
                                response = dbReaderprop["FileId"] == null ? 0 : Convert.ToInt32(dbReaderprop["FileId"]);
                                transactionId = dbReaderprop["TransactionId"] == null ? 0 : Convert.ToInt32(dbReaderprop["TransactionId"]);
                            }
                        }
                    }

                    // Notifies only when both ids are positive. Otherwise the method returns
                    // response, possibly 0, without an end log entry.
                    if (response > 0 && transactionId > 0)
                    {
                        Dictionary<string, object> keyValuePairs = new Dictionary<string, object>();
                        keyValuePairs = GetTransactionDataByTrnId(transactionId, documentDetails.TenantCode);

                        string rentalContractNo = "";
                        string idmSession = "";

                        if (keyValuePairs != null)
                        {
                            // keyValuePairs must contain "additionalInformation" and "IDMSession".
                            // rentalContractNo is optional and defaults to an empty string.
                            Dictionary<string, object> additionalInformation = (Dictionary<string, object>)keyValuePairs["additionalInformation"];
                            if (additionalInformation.Count > 0 && additionalInformation.ContainsKey("rentalContractNo") && additionalInformation["rentalContractNo"] != null)
                            {
                                rentalContractNo = Convert.ToString(additionalInformation["rentalContractNo"]);
                            }

                            idmSession = Convert.ToString(keyValuePairs["IDMSession"]);
                        }

                        // Sends the stored FileId, the document's own FilePath and the current
                        // user, instead of the 0 id and shortened URL sent after report
                        // generation.
                        SendPushNotificationIDMFileUploadStatus(response, transactionId, documentDetails.TenantCode, documentDetails.FilePath, configManager, defaultSetting, rentalContractNo, idmSession, documentDetails.currentUser != null ? documentDetails.currentUser : string.Empty);
                        if (isTrue)
                        {
                            NLogger.AddLogDetails((documentDetails?.ModuleId ?? 0), documentDetails.TenantCode, documentDetails.currentUser != null ? documentDetails.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", ""); 
                        }
                    }
                }
                else
                {
                    if (isTrue)
                    {
                        NLogger.AddLogDetails((documentDetails?.ModuleId ?? 0), documentDetails.TenantCode, documentDetails.currentUser != null ? documentDetails.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", ""); 
                    }

                    // Writes the end entry and then throws, so with logging on, a rejected
                    // acknowledgement leaves both an end entry and an exception entry. Example
                    // message: "IsUploaded: False Status: pending".
                    throw new Exception("eTools Acknowlegment Failed. IsUploaded: " + documentDetails.IsUploaded + " Status: " + documentDetails.Status);
                }

            }
            catch (Exception ex)
            {
                 
                // Uses the same tenant as the start entry. methodInput is filled here only if
                // start logging left it empty.
                if (NLogger.CheckExceptionNLog(documentDetails.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), documentDetails);
                    }

                    string exceptionDetails = NLogger.GetSerializedData(ex);

                    NLogger.AddLogDetails((documentDetails?.ModuleId ?? 0), documentDetails.TenantCode, documentDetails.currentUser != null ? documentDetails.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exceptionDetails);
                }
                throw;
            }
            // Returns the FileId read from the update procedure, or 0 when no row or id came back.
            return response;
        }
        #endregion
    }
}
