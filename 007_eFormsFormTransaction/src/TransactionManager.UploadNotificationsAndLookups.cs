/*
 * Sends completion notifications once a transaction's files have reached the document store, and
 * serves several database lookups used by form rendering and document search.
 * SendPushNotificationIDMFileUploadStatus loads the transaction's data, uses CheckAllFilesUploaded
 * to gate on the upload state, fetches report URLs from DocumentManager, shortens them through
 * ShrinkURL and then posts them to a downstream service chosen by module. getSearchQueryMapping
 * reads attribute rows that createJsonObjectForFileSearch turns into a SearchDocumentRequest, and
 * GetActivities localizes each activity name through GetLocalizationDataByKey. Most methods assign
 * a new TenantHelper to the shared tenantHelper field before opening a tenant-specific SQL
 * DBHelper, and the traced methods share the methodInput and source fields for their logging.
 */
using eForms.Common;
using eForms.DocumentManagement;
using eForms.Data.Common;
using eForms.Data.ERP;
using eForms.Data.Local;
using eForms.Logging;
using eForms.Master;
using eForms.Model.Common;
using eForms.Model.FormEngine;
using eForms.Model.IDM;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Reflection;
using static eForms.Common.AppEnums;
using Module = eForms.Common.AppEnums.Module;

namespace eForms.FormTransaction
{
    public partial class TransactionManager
    {
        /// <summary>
        /// Picks one of three paths by the transaction's module: Field_Service, Inspection or
        /// Claims. For a module matching none of them it does nothing and returns normally. Each
        /// path does work only when CheckAllFilesUploaded reports true; otherwise it returns
        /// without sending anything. A null URL list from DocumentManager is turned into an
        /// exception rather than an empty notification.
        /// </summary>
        public void SendPushNotificationIDMFileUploadStatus(int fileId, int transactionId, string tenantCode,
            string filePath, AppConfigManager configManager, IOptions<DefaultSetting> defaultSetting, string rentalContractNo = "", string idmSession = "", string currentUser = "")
        {
            try
            {
                Dictionary<string, object> templateData = new Dictionary<string, object>();
                // If this returns null, every local below keeps its empty default and moduleId
                // stays 0, so the module checks further down compare against 0.
                templateData = GetTransactionDataByTrnId(transactionId, tenantCode);
                var company = string.Empty;
                var reportname = string.Empty;
                int totalfilecount = 0, moduleId = 0, activityTypeId = 0;
                var serviceCenterCode = string.Empty;
                string SONumber = string.Empty, SOSNumber = string.Empty, unitNo = string.Empty,
                    SerialNumber = string.Empty;
                var empNo = string.Empty;
                var activityName = string.Empty;
                var TemplateName = string.Empty;
                TemplateInfo templateInfo = new TemplateInfo();
                Dictionary<string, object> additionalInformation = new Dictionary<string, object>();
                if (templateData != null)
                {
                    // The dictionary indexer throws KeyNotFoundException if any of these keys is
                    // missing, so GetTransactionDataByTrnId must supply all of them whenever it
                    // returns a non-null dictionary.
                    company = Convert.ToString(templateData["Company"]);
                    reportname = Convert.ToString(templateData["ReportName"]);
                    totalfilecount = Convert.ToInt32(templateData["TotalFileCount"]);
                    moduleId = Convert.ToInt32(templateData["ModuleId"]);
                    activityTypeId = Convert.ToInt32(templateData["ActivityTypeId"]);
                    serviceCenterCode = Convert.ToString(templateData["ServiceCenterCode"]);
                    empNo = Convert.ToString(templateData["UserId"]);
                    activityName = Convert.ToString(templateData["ActivityTypeName"]);
                    // The direct casts require "templateInfo" to hold a TemplateInfo and
                    // "additionalInformation" to hold a Dictionary<string, object>; any other type
                    // raises InvalidCastException.
                    templateInfo = (TemplateInfo)templateData["templateInfo"];
                    additionalInformation = (Dictionary<string, object>)templateData["additionalInformation"];

                    if (templateInfo != null)
                    {
                        // Replaces the transactionId argument, so every later query, URL and
                        // payload uses the id stored in the template info rather than the caller's
                        // value.
                        transactionId = Convert.ToInt32(templateInfo.TransactionId);
                        TemplateName = Convert.ToString(templateInfo.templateName);
                    }

                    // additionalInformation must be non-null here. When it has entries, SONumber,
                    // SOSNumber and unitNo are required keys, and only SerialNumber is optional
                    // and falls back to an empty string.
                    if (additionalInformation.Count > 0)
                    {
                        SONumber = Convert.ToString(additionalInformation["SONumber"]);
                        SOSNumber = Convert.ToString(additionalInformation["SOSNumber"]);
                        unitNo = Convert.ToString(additionalInformation["unitNo"]);
                        SerialNumber = additionalInformation.ContainsKey("SerialNumber") ?
                            Convert.ToString(additionalInformation["SerialNumber"]) : "";
                    }
                }
                if (moduleId == Convert.ToInt32(Module.Field_Service))
                {
                    tenantHelper = new TenantHelper();
                    // Each module path opens its own SQL helper from the tenant's data, so the
                    // upload check and the URL lookup run against the tenant database named by
                    // tenantCode.
                    DBHelper dbHelper = new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.SQL);
                    // Gate on upload completion: while any file is still pending, the whole
                    // notification is skipped for this call.
                    if (CheckAllFilesUploaded(transactionId, dbHelper))
                    {
                        List<DownloadUrl> reportUrls = new List<DownloadUrl>();
                        // Field Service passes no rental contract number and asks for PDF report
                        // URLs, identifying the documents by unit, service order and segment.
                        reportUrls = new DocumentManager(_distributedCache).GetDocumentUrls(transactionId,
                            unitNo, SONumber, SOSNumber, "", Convert.ToInt32(moduleId),
                            company, activityName, "", AppEnums.RenderReport.pdf.ToString(),
                            tenantCode, dbHelper, configManager, defaultSetting, currentUser: currentUser);

                        // An empty list still passes this check and is posted with an empty
                        // ReportURL array; only null leads to the exception below.
                        if (reportUrls != null)
                        {
                            // The shortener base address is read once, and ShrinkURL prefixes it
                            // to each report URL.
                            string TinyURL = Convert.ToString(configManager.GetAppConfigByKey(AppConfigKey.TinyUrl.ToString(), tenantCode, currentUser, moduleId).Value);
                            foreach (var url in reportUrls)
                            {
                                // Overwrites each entry's fileurl in place, so the list serialized
                                // below carries the shortened links. The user and module passed to
                                // ShrinkURL come from templateInfo, not from this method's
                                // parameters.
                                url.fileurl = ShrinkURL(tenantCode, templateInfo.currentUser != null ? templateInfo.currentUser : string.Empty, templateInfo.ModuleId, TinyURL, url.fileurl, configManager);
                            }
                            Dictionary<string, string> apiDictionary = new Dictionary<string, string>();
                            // RestClient reads the base address and endpoint name from this
                            // dictionary, so the key names must be the ones the Service Tech call
                            // expects.
                            apiDictionary.Add("eSTBaseAddress", Convert.ToString(configManager.GetAppConfigByKey(AppConfigKey.eServiceTechBaseApi.ToString(), tenantCode, currentUser, moduleId).Value));
                            apiDictionary.Add("eSTSendNotifEndpoint", "GetEFromsReportData");

                            // Posts the JSON body to Service Tech. ReportURL is serialized as the
                            // full list of DownloadUrl objects, not as a single string.
                            RestClient.MakeServiceTechRequestPost(JsonConvert.SerializeObject(new Dictionary<string, object>
                            {
                            {"EmpNo",empNo },
                            {"Company",company },
                            {"ServiceOrder",SONumber},
                            {"SegmentNo",SOSNumber },
                            { "TransactionId", transactionId },
                            { "TemplateName", TemplateName},
                            { "ActivityName", activityName},
                            { "ReportURL", reportUrls}
                            }), apiDictionary);
                        }
                        else
                        {
                            // Raised when DocumentManager returns null; the outer catch rethrows
                            // it unchanged to the caller.
                            throw new Exception("File not present on IDM or its attributes were wrong while saving it on IDM");
                        }
                    }
                }
                else if (moduleId == Convert.ToInt32(Module.Inspection))
                {
                    tenantHelper = new TenantHelper();
                    DBHelper dbHelper = new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.SQL);
                    if (CheckAllFilesUploaded(transactionId, dbHelper))
                    {
                        DocumentManager documentManager = new DocumentManager(_distributedCache);
                        List<DownloadUrl> reportUrls = new List<DownloadUrl>();
                        // Chooses the document identifier. When moduleId is 2, activityTypeId is 2
                        // and unitNo is empty, the serial number is used with an "SR-" prefix; for
                        // example unitNo "" and SerialNumber "A7" give "SR-A7". Otherwise unitNo
                        // is passed as is. Unlike the other paths, this one passes
                        // rentalContractNo and idmSession positionally instead of the named
                        // currentUser.
                        reportUrls = documentManager.GetDocumentUrls(transactionId, (moduleId == 2 && activityTypeId == 2 && string.IsNullOrEmpty(unitNo)) ? "SR-" + SerialNumber : unitNo, SONumber, SOSNumber, rentalContractNo, Convert.ToInt32(moduleId),
                            company, activityName, "", AppEnums.RenderReport.pdf.ToString(),
                            tenantCode, dbHelper, configManager, defaultSetting, idmSession);

                        string WebsiteBaseAddress = configManager.GetAppConfigByKey(AppConfigKey.WebsiteBaseAddress.ToString(), tenantCode, currentUser, moduleId).Value;
                        // The gallery link is the site base address plus an encrypted query
                        // string. docNo falls back to SerialNumber when unitNo is empty. SONumber
                        // and SOSNo are sent only for module ids 1 and 5 and are blank otherwise.
                        // The activityName field carries the report name, not the activity type
                        // name.
                        string galleryURL = WebsiteBaseAddress +
                            _customQueryStringHelper.EncryptStringMobile(
                                "",
                                "Index",
                                "ImageDisplay",
                                new { transactionId, tenantCode, activityName = reportname, empNo = "", company, moduleId, docNo = string.IsNullOrEmpty(unitNo) ? SerialNumber : unitNo, SONumber = (moduleId == 1 || moduleId == 5) ? SONumber : "", SOSNo = (moduleId == 1 || moduleId == 5) ? SOSNumber : "", SerialNumber }
                                );
                        // Read before the null check, so the config lookup happens even when the
                        // URL list is null and the exception below follows.
                        string TinyURL = Convert.ToString(configManager.GetAppConfigByKey(AppConfigKey.TinyUrl.ToString(), tenantCode, currentUser, moduleId).Value);
                        if (reportUrls != null)
                        {
                            foreach (var url in reportUrls)
                            {
                                // The report link is shortened subject to the UseShrinkURL
                                // setting.
                                url.fileurl = ShrinkURL(tenantCode, templateInfo.currentUser != null ? templateInfo.currentUser : string.Empty, templateInfo.ModuleId, TinyURL, url.fileurl, configManager);

                                // The same gallery link is shortened again for every entry, so
                                // each entry ends up with an equivalent galleryURL.
                                url.galleryURL = ShrinkURL(tenantCode, templateInfo.currentUser != null ? templateInfo.currentUser : string.Empty, templateInfo.ModuleId, TinyURL, galleryURL, configManager);

                                // Passing true for IsSMS bypasses the UseShrinkURL switch, so
                                // smsURL always goes through the shortener service even when the
                                // other links are left unshortened.
                                url.smsURL = ShrinkURL(tenantCode, templateInfo.currentUser != null ? templateInfo.currentUser : string.Empty, templateInfo.ModuleId, TinyURL, galleryURL, configManager, true);
                            }
                            //send reportURL to inspection
                            SendNotificationToInspection(transactionId, reportUrls, tenantCode, configManager, empNo, currentUser, moduleId);
                        }
                        else
                        {
                            // Same failure as the other module paths: a null URL list is reported
                            // as an exception instead of sending an empty notification.
                            throw new Exception("File not present on IDM or its attributes were wrong while saving it on IDM");
                        }
                    }
                }
                else if (moduleId == Convert.ToInt32(Module.Claims))
                {
                    tenantHelper = new TenantHelper();
                    DBHelper dbHelper = new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.SQL);
                    // Claims follows the Field Service steps but targets the eLogistics service
                    // through its own base-address config key.
                    if (CheckAllFilesUploaded(transactionId, dbHelper))
                    {
                        List<DownloadUrl> reportUrls = new List<DownloadUrl>();
                        reportUrls = new DocumentManager(_distributedCache).GetDocumentUrls(transactionId,
                            unitNo, SONumber, SOSNumber, "", Convert.ToInt32(moduleId),
                            company, activityName, "", AppEnums.RenderReport.pdf.ToString(),
                            tenantCode, dbHelper, configManager, defaultSetting, currentUser: currentUser);

                        if (reportUrls != null)
                        {
                            string TinyURL = Convert.ToString(configManager.GetAppConfigByKey(AppConfigKey.TinyUrl.ToString(), tenantCode, currentUser, moduleId).Value);
                            foreach (var url in reportUrls)
                            {
                                url.fileurl = ShrinkURL(tenantCode, templateInfo.currentUser != null ? templateInfo.currentUser : string.Empty, templateInfo.ModuleId, TinyURL, url.fileurl, configManager);
                            }
                            Dictionary<string, string> apiDictionary = new Dictionary<string, string>();
                            // The logistics client expects these eLogistics-prefixed keys; they
                            // differ from the Service Tech keys in the first path.
                            apiDictionary.Add("eLogisticsBaseAddress", Convert.ToString(configManager.GetAppConfigByKey(AppConfigKey.eLogisticsBaseApi.ToString(), tenantCode, currentUser, moduleId).Value));
                            apiDictionary.Add("eLogisticsSendNotifEndpoint", "GetEFromsReportData");

                            // Sends the same payload shape as the Field Service path, through the
                            // logistics REST client.
                            RestClient.MakeLogisticsRequestPost(JsonConvert.SerializeObject(new Dictionary<string, object>
                            {
                            { "EmpNo",empNo },
                            {"Company",company },
                            {"ServiceOrder",SONumber},
                            {"SegmentNo",SOSNumber },
                            { "TransactionId", transactionId },
                            { "TemplateName", TemplateName},
                            { "ActivityName", activityName},
                            { "ReportURL", reportUrls}
                            }), apiDictionary);
                        }
                        else
                        {
                            throw new Exception("File not present on IDM or its attributes were wrong while saving it on IDM");
                        }
                    }
                }
            }
            catch (Exception)
            {
                // A bare throw keeps the original stack trace; nothing is logged here.
                throw;
            }
        }

        /// <summary>
        /// Returns the IsUploaded value of the last row the query returns, because each Read
        /// overwrites the flag. For example, rows 0 then 1 give true, and rows 1 then 0 give false.
        /// A null reader or no rows counts as all uploaded and gives true.
        /// </summary>
        public bool CheckAllFilesUploaded(int transactionId,DBHelper dBHelper)
        {
            try
            {
                bool areAllFilesUploaded = false;
                var queryParamterList = new List<DbParameter>() {
                    dBHelper.GetParameter(DBParameterLocal.TransactionId,transactionId.ToString()),
                };

                using (DbDataReader dr = dBHelper.GetDataReader(DBPropertyLocal.CheckAllFilesUploaded, queryParamterList))
                {
                    if (dr != null && dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            // The value goes through Int16 before Boolean, so the column must hold
                            // a number convertible to short (0 is false, any other value is true);
                            // DBNull would throw here.
                            areAllFilesUploaded = Convert.ToBoolean(Convert.ToInt16(dr["IsUploaded"]));
                        }
                    }
                    else
                    {
                        areAllFilesUploaded = true;
                    }
                }

                return areAllFilesUploaded;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Get template static data to bin it with controls where static data source table
        /// is mentioned in Control library
        /// </summary>
        /// <param name="staticInfo"></param>
        /// <param name="tenantCode"></param>
        /// <returns></returns>
        public Dictionary<string, List<StaticDataForForm>> GetStaticTemplateData(Dictionary<string, string> staticInfo, string tenantCode)
        {
            // Returns a map from static data source name to its key/value pairs. staticInfo must
            // contain "tenantCode" and "templateId"; "moduleId" and "currentUser" are optional and
            // used only for logging. The database is chosen by the tenantCode parameter, while
            // logging uses staticInfo["tenantCode"].
            Dictionary<string, List<StaticDataForForm>> staticData = new Dictionary<string, List<StaticDataForForm>>();
            try
            {
                // Tracing runs only when the tenant has API logging enabled and the current user
                // is flagged for tracing; a missing currentUser is checked as an empty string.
                bool isCallToBeTraced = NLogger.CheckEnableNLog(staticInfo["tenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(staticInfo["tenantCode"].ToString(), staticInfo.ContainsKey("currentUser") ? staticInfo["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isCallToBeTraced)
                {
                    // Stores the serialized arguments in the shared methodInput field so the
                    // exception path can reuse them without serializing again.
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), staticInfo);
                    // Module id falls back to 0 when the key is absent or null; otherwise it must
                    // be convertible to a 16-bit integer.
                    NLogger.AddLogDetails(!staticInfo.ContainsKey("moduleId") || staticInfo["moduleId"] == null ? 0 : Convert.ToInt16(staticInfo["moduleId"]), staticInfo["tenantCode"].ToString(), staticInfo.ContainsKey("currentUser") ? staticInfo["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                tenantHelper = new TenantHelper();
                DBHelper dBHelper = new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.SQL);
                var queryParamterList = new List<DbParameter>() {
                        dBHelper.GetParameter(DBParameterLocal.TemplateId, staticInfo["templateId"].ToString()),
                    };
                DataSet dataSet = dBHelper.GetDataSet(DBPropertyLocal.GetStaticControlList, queryParamterList);
                // Tables[0] is indexed directly, so the dataset must contain at least one table
                // even when no controls match.
                if (dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count > 0)
                {
                    StaticDataForForm staticItem = null;
                    // One extra database query runs for each control row, keyed by that row's
                    // StaticDataSourceName.
                    for (int index = 0; index <= dataSet.Tables[0].Rows.Count - 1; index++)
                    {
                        staticItem = new StaticDataForForm();
                        // A fresh list per control row; if the lookup returns no rows, an empty
                        // list is still stored under the name.
                        List<StaticDataForForm> FormStaticData = new List<StaticDataForForm>();

                        #region 
                        var queryParamterListStatic = new List<DbParameter>() {
                        dBHelper.GetParameter(DBParameter.StaticField,Convert.ToString(dataSet.Tables[0].Rows[index]["StaticDataSourceName"])),
                    };
                        using (DbDataReader dr = dBHelper.GetDataReader(DBPropertyLocal.GetStaticKeyValueByDataSourceName, queryParamterListStatic))
                        {
                            if (dr != null && dr.HasRows)
                            {
                                while (dr.Read())
                                {
                                    // A new object is created for every reader row so each list
                                    // entry is distinct rather than one instance overwritten
                                    // repeatedly.
                                    staticItem = new StaticDataForForm();
                                    staticItem.key = Convert.ToString(dr["Key"]);
                                    staticItem.value = Convert.ToString(dr["Value"]);
                                    FormStaticData.Add(staticItem);
                                }
                            }
                        }
                        #endregion

                        // Only the first row for a given source name is stored. For example, two
                        // controls both bound to "Country" produce one "Country" entry, but the
                        // lookup query still runs twice.
                        if (!staticData.ContainsKey(Convert.ToString(dataSet.Tables[0].Rows[index]["StaticDataSourceName"])))
                        {
                            staticData.Add(Convert.ToString(dataSet.Tables[0].Rows[index]["StaticDataSourceName"]), FormStaticData);
                        }
                    }
                }
                if (isCallToBeTraced)
                {
                    NLogger.AddLogDetails(!staticInfo.ContainsKey("moduleId") || staticInfo["moduleId"] == null ? 0 : Convert.ToInt16(staticInfo["moduleId"]), staticInfo["tenantCode"].ToString(), staticInfo.ContainsKey("currentUser") ? staticInfo["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
                return staticData;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(staticInfo["tenantCode"].ToString(), "api"))
                {
                    // Keeps the arguments captured at method start when tracing stored them;
                    // otherwise serializes them now so the exception log still includes the input.
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), staticInfo);
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(!staticInfo.ContainsKey("moduleId") || staticInfo["moduleId"] == null ? 0 : Convert.ToInt16(staticInfo["moduleId"]), staticInfo["tenantCode"].ToString(), staticInfo.ContainsKey("currentUser") ? staticInfo["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                // Rethrows after optional logging so callers still see the original failure.
                throw;
            }
        }
        /// <summary>
        /// Returns strURL unchanged when the UseShrinkURL setting is not "true" (compared
        /// case-insensitively) and the call is not for SMS. Otherwise it issues a GET to TinyURL +
        /// strURL and returns the response body as the short link.
        /// </summary>
        public string ShrinkURL(string tenantCode, string currentUser, int moduleId, string TinyURL, string strURL, AppConfigManager configManager, bool IsSMS = false)
        {
            try
            {
                bool isCallToBeTraced = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_COMMON);
                if (isCallToBeTraced)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), TinyURL, strURL);
                    NLogger.AddLogDetails(moduleId, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                // Convert.ToString turns a null config value into "", so a missing setting counts
                // as disabled rather than throwing. IsSMS set to true forces shortening regardless
                // of the setting.
                if (Convert.ToString(configManager.GetAppConfigByKey(AppConfigKey.UseShrinkURL.ToString(), tenantCode, currentUser, moduleId).Value).ToLower() != "true" && !IsSMS)
                {
                    return strURL;
                }
                // The target URL is appended to the shortener base without encoding, so the base
                // address must end in a form that accepts a raw URL.
                String httpURL = TinyURL + strURL;
                DirectoryFileManager requestFactory = new DirectoryFileManager();
                // _httpUrl must be assigned before createWebRequest, which builds the request from
                // it.
                requestFactory._httpUrl = httpURL;
                var webrequest = requestFactory.createWebRequest();
                webrequest.Method = "GET";

                // Any failure while sending or reading the request goes to the catch block, is
                // logged if enabled and is then rethrown; no unshortened fallback is returned.
                System.Net.HttpWebResponse objWResponse = (System.Net.HttpWebResponse)webrequest.GetResponse();
                System.IO.StreamReader strmrdr = new System.IO.StreamReader(objWResponse.GetResponseStream());
                string tinyURL = strmrdr.ReadToEnd();
                strmrdr.Close();
                objWResponse.Close();
                webrequest.Abort();
                if (isCallToBeTraced)
                {
                    NLogger.AddLogDetails(moduleId, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
                return tinyURL.Replace("http://", "https://");
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), TinyURL, strURL);
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(moduleId, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
        }
        /// <summary>
        /// Get Idm Query Mapping for dynamic serach query from db
        /// </summary>
        /// <param name="searchbyfilter"></param>
        /// <returns></returns>
        public List<IdmArgument> getSearchQueryMapping(string session, string searchbyfilter, int module, DBHelper dBHelper)
        {
            try
            {
                DataSet dataSet;
                var queryParamterList = new List<DbParameter>() {
                    dBHelper.GetParameter(DBParameterLocal.Session,session),
                    dBHelper.GetParameter(DBParameterLocal.ModuleId,module),
                    dBHelper.GetParameter(DBParameterLocal.SearchByFilter,searchbyfilter),
                };
                dataSet = dBHelper.GetDataSet(DBPropertyLocal.GetIdmSearchQuery, queryParamterList);

                IdmArgument idmQuery = null;
                List<IdmArgument> idmQueryMappinglist = null;
                // When the dataset is non-null, it must contain at least one table for Rows to be
                // read here.
                if (dataSet != null && dataSet.Tables[0].Rows.Count > 0)
                {
                    idmQueryMappinglist = new List<IdmArgument>();
                    for (int index = 0; index < dataSet.Tables[0].Rows.Count; index++)
                    {
                        idmQuery = new IdmArgument();
                        idmQuery.key = dataSet.Tables[0].Rows[index]["AttributeType"].ToString();
                        idmQuery.@operator = dataSet.Tables[0].Rows[index]["Operator"].ToString();
                        idmQuery.value = dataSet.Tables[0].Rows[index]["AttributeValue"].ToString();
                        idmQuery.logicalType = dataSet.Tables[0].Rows[index]["LogicalType"].ToString();
                        idmQueryMappinglist.Add(idmQuery);
                    }

                }
                return idmQueryMappinglist;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Create Json Object using query argument from database for dynamic search 
        /// </summary>
        /// <param name="querymappinglist"></param>
        /// <returns></returns>
        public SearchDocumentRequest createJsonObjectForFileSearch(List<IdmArgument> querymappinglist)
        {
            SearchDocumentRequest searchDocumentRequest = null;
            try
            {
                var entityName = "MDS_GenericDocument";
                searchDocumentRequest = new SearchDocumentRequest();
                Queries queries = new Queries();

                var idmArg = new List<Argument>();

                if (querymappinglist != null && querymappinglist.Count > 0)
                {
                    for (int index = 0; index < querymappinglist.Count; index++)
                    {
                        if (querymappinglist[index].key == "MDS_EntityName")
                        {
                            entityName = querymappinglist[index].value;
                        }
                        else if (querymappinglist[index].key == "MDS_id18")
                        {
                            var idmArgs = new Argument();
                            idmArgs.key = querymappinglist[index].key;
                            idmArgs.value = querymappinglist[index].value;
                            idmArgs.@operator = querymappinglist[index].@operator;
                            idmArgs.logicalType = querymappinglist[index].logicalType;
                            idmArg.Add(idmArgs);
                        }
                        else
                        {
                            var idmArgs2 = new Argument();
                            idmArgs2.key = querymappinglist[index].key;
                            idmArgs2.value = querymappinglist[index].value;
                            idmArgs2.@operator = querymappinglist[index].@operator;
                            idmArgs2.logicalType = querymappinglist[index].logicalType;
                            idmArg.Add(idmArgs2);
                        }
                    }
                }
                // The argument list is attached even when it is empty, so the serialized request
                // always contains an arguments object.
                Arguments argument = new Arguments();
                argument.argument = idmArg;
                Query query = new Query();
                query.entities = entityName;
                query.useTextSearch = false;
                query.arguments = argument;
                List<Query> querylist = new List<Query>();
                querylist.Add(query);
                queries.query = querylist;
                searchDocumentRequest.queries = queries;
            }
            catch (Exception)
            {
                throw;
            }
            return searchDocumentRequest;
        }
        /// <summary>
        /// Get File type
        /// </summary>
        /// <param name="FileName"></param>
        /// <param name="tenantCode"></param>
        /// <returns></returns>
        public FileDetails GetFileType(int transactionId, string fileName, string tenantCode)
        {
            FileDetails fileDetails = new FileDetails();
            try
            {
                tenantHelper = new TenantHelper();
                DBHelper dBHelper = new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.SQL);
                var queryParamterList = new List<DbParameter>() {
                    dBHelper.GetParameter(DBParameterLocal.TransactionId,transactionId),
                    dBHelper.GetParameter(DBParameterLocal.FileName,fileName),
                };
                using (DbDataReader dr = dBHelper.GetDataReader(DBPropertyLocal.GetFileUploadDetails, queryParamterList))
                {
                    if (dr != null && dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            fileDetails.FileType = Convert.ToString(dr["FileType"]);
                            fileDetails.SignerName = Convert.ToString(dr["SignerName"]);
                            fileDetails.SignatureType = Convert.ToString(dr["SignatureType"]);
                            // Only file types other than Document and Report carry a capture date;
                            // for those, the column must hold a convertible date value or the
                            // conversion throws.
                            if (!(fileDetails.FileType == "Document" || fileDetails.FileType == "Report"))
                            {
                                fileDetails.CapturedDate = Convert.ToDateTime(dr["CapturedDate"]);
                            }

                            fileDetails.IDM_PID = Convert.ToString(dr["IDM_PID"]);
                            fileDetails.FileId = Convert.ToInt32(dr["FileId"]);
                            fileDetails.StagingFilePath = Convert.ToString(dr["FileStagingPath"]);
                            fileDetails.eToolsId = Convert.ToInt32(dr["eToolsId"]);
                            // The status is converted straight to bool, so the column must hold a
                            // boolean-convertible, non-null value.
                            fileDetails.IDMUploadStatus = Convert.ToBoolean(dr["IDMUploadStatus"]);
                        }
                    }
                }

                return fileDetails;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Thin wrapper. Note that it passes resourceKey before languageCode, the reverse of this
        /// method's own parameter order.
        /// </summary>
        public string GetLocalizationDataByKey(string languageCode, string resourceKey, string tenantCode)
        {
            try
            {
                LanguageManager languageManager = new LanguageManager();
                return (languageManager.GetLocalizationForKey(resourceKey, languageCode, tenantCode));
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Get Localized Activities 
        /// </summary>
        /// <returns></returns>
        public List<ActivityType> GetActivities(Dictionary<string, string> dictionary)
        {
            try
            {
                bool isCallToBeTraced = NLogger.CheckEnableNLog(dictionary["tenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["tenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isCallToBeTraced)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["tenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                string languageCode = string.Empty;
                if (dictionary.ContainsKey("LanguageCode"))
                {
                    // A missing or null language code falls back to "en-US"; an empty string is
                    // passed through as is.
                    languageCode = dictionary["LanguageCode"] == null ? "en-US" : dictionary["LanguageCode"];

                }
                else
                    languageCode = "en-US";
                List<ActivityType> activities = new List<ActivityType>();
                tenantHelper = new TenantHelper();
                DBHelper dBHelper = new DBHelper(tenantHelper.GetTenantData(dictionary["tenantCode"]), DBHelper.DatabaseType.SQL);
                var queryParamterList = new List<DbParameter>() {
                        dBHelper.GetParameter(DBParameterLocal.ModuleId, dictionary["moduleId"]),
                    };

                using (DbDataReader dr = dBHelper.GetDataReader(DBPropertyLocal.GetActivityTypesByModule, queryParamterList))
                {
                    if (dr != null && dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            ActivityType activityType = new ActivityType();
                            activityType.ActivityTypeId = Convert.ToInt32(dr["ActivityTypeId"]);
                            // The stored ActivityTypeName is treated as a resource key and
                            // replaced by its translation, costing one localization lookup per
                            // row.
                            activityType.ActivityTypeName = GetLocalizationDataByKey(languageCode, Convert.ToString(dr["ActivityTypeName"]), dictionary["tenantCode"]);
                            activityType.ActivityNo = Convert.ToString(dr["ActivityNo"]);
                            // ModuleId is kept as a string on ActivityType, unlike the integer
                            // ActivityTypeId.
                            activityType.ModuleId = Convert.ToString(dr["ModuleId"]);
                            activities.Add(activityType);
                        }
                    }
                }

                if (isCallToBeTraced)
                {
                    NLogger.AddLogDetails(!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["tenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }

                return activities;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["tenantCode"].ToString(), "api"))
                {
                    // Reuses parameters captured at method start when tracing ran; otherwise
                    // serializes the dictionary now for the exception log.
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["tenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                // Rethrows after logging so the caller receives the original exception and stack
                // trace.
                throw;
            }
        }
    }
}
