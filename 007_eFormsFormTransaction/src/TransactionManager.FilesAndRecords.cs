/*
 * Loads transaction records and their documents from a per-tenant database, builds document and
 * report link lists, reads template signature settings and saves question-and-answer rows. Every
 * method here builds its own TenantHelper, TenantData and Character-type DBHelper; the
 * tenantHelper field is reassigned on every call. DisplayFiles reads the transaction through
 * GetTransactionDataByTrnId, then asks DocumentManager for all URLs and adds thumbnail paths.
 * DownloadReport reads the transaction row through GetTransactionInfo, keeps only documents named
 * in its ReportName list and shortens their links through ShrinkURL. The logging methods share the
 * methodInput and source fields for start, end and exception entries.
 */
using eForms.Common;
using eForms.Data;
using eForms.Data.Common;
using eForms.Data.Local;
using eForms.DocumentManagement;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Options;
using eForms.Logging;
using eForms.Master;
using eForms.Model;
using eForms.Model.Common;
using eForms.Model.FormEngine;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Reflection;

namespace eForms.FormTransaction
{
    public partial class TransactionManager
    {
        #region DisplayFiles
        /// <summary>
        /// This method provides services to fetch the documents of a transaction
        /// </summary>
        /// <param name="dictionary"></param>
        /// <param name="transactionId"></param>
        /// <param name="tenantCode"></param>
        /// <param name="configManager"></param>
        /// <param name="defaultSetting"></param>
        /// <returns></returns>
        public List<DownloadUrl> DisplayFiles(Dictionary<string, string> dictionary, int transactionId, string tenantCode, AppConfigManager configManager, IOptions<DefaultSetting> defaultSetting)
        {
            // Returned as-is, so an empty list comes back when DocumentManager returns an empty
            // list.
            List<DownloadUrl> documentInfos = new List<DownloadUrl>();
            List<PictureInfo> pictureInfos = new List<PictureInfo>();
            try
            {
                // Start and end entries are written only when NLog is enabled for the tenant and
                // user tracing is on for the current user. "TenantCode" must be present in the
                // dictionary, because the indexer throws on a missing key; "currentUser" is
                // optional and falls back to an empty string.
                bool loggingCheck = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (loggingCheck)
                {
                    // Stored in the shared methodInput field so the exception handler can reuse it
                    // instead of serialising the parameters again.
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null) ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, string.Empty, string.Empty, string.Empty, string.Empty);
                }
                Dictionary<string, object> transactionData = new Dictionary<string, object>();
                // The keys read below are the ones this call adds from the transaction's row; it
                // returns an empty dictionary rather than null when the row isn't found.
                transactionData = GetTransactionDataByTrnId(transactionId, tenantCode);
                string company = string.Empty;
                string serviceCenterCode = string.Empty;
                string moduleId = string.Empty;
                string serviceOrderNo = string.Empty;
                string segmentNo = string.Empty;
                string unitNo = string.Empty;
                string IDMSession = string.Empty;
                string userId = string.Empty;
                string activityTypeName = string.Empty;
                if (transactionData != null)
                {
                    // ActivityTypeId is stored as a string by GetTransactionDataByTrnId, so it is
                    // converted back to an int here.
                    int activityTypeId = Convert.ToInt32(transactionData["ActivityTypeId"]); //Activity Type Id
                    activityTypeName = Convert.ToString(transactionData["ActivityTypeName"]); //Activity Type Name
                    moduleId = Convert.ToString(transactionData["ModuleId"]); //Module Id
                    company = Convert.ToString(transactionData["Company"]); //Company
                    serviceCenterCode = Convert.ToString(transactionData["ServiceCenterCode"]);
                    Dictionary<string, object> additionalInfo = new Dictionary<string, object>();
                    // The cast holds because GetTransactionDataByTrnId always stores a
                    // Dictionary<string, object> under this key, substituting an empty one when
                    // nothing was saved.
                    additionalInfo = (Dictionary<string, object>)transactionData["additionalInformation"];
                    // An empty dictionary skips the lookups, leaving unit, service order and
                    // segment numbers as empty strings.
                    if (additionalInfo.Count > 0)
                    {
                        if (additionalInfo["unitNo"] != null)
                            unitNo = Convert.ToString(additionalInfo["unitNo"]);
                        if (additionalInfo["SONumber"] != null)
                            serviceOrderNo = Convert.ToString(additionalInfo["SONumber"]);
                        if (additionalInfo["SOSNumber"] != null)
                            segmentNo = Convert.ToString(additionalInfo["SOSNumber"]);
                    }
                }
                // Data queries use the tenantCode parameter, while logging uses
                // dictionary["TenantCode"]; the two are read independently.
                tenantHelper = new TenantHelper();
                TenantData tenantConfig = tenantHelper.GetTenantData(tenantCode);
                DBHelper dbHelperObject = new DBHelper(tenantConfig, DBHelper.DatabaseType.Character);
                // Requests every file type ("all") with no rental contract, template name or IDM
                // session. The module id from the transaction is converted to an int, so a
                // non-numeric ModuleId makes this call throw.
                documentInfos = new DocumentManager(_distributedCache).GetDocumentUrls(transactionId, unitNo, serviceOrderNo, segmentNo, string.Empty, Convert.ToInt32(moduleId), company, activityTypeName, string.Empty, "all", tenantCode, dbHelperObject, configManager, defaultSetting, string.Empty, (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty);
                if (documentInfos != null)
                {
                    // Each DownloadUrl is changed in place, so the thumbnail and name fields are
                    // set on the same objects that are returned.
                    foreach (var x in documentInfos)
                    {
                        string thumbnailFolder = x.fileurl;
                        // Paths are split on the platform's separator only. For "/docs/a.pdf" (on Linux) the last
                        // segment is "a.pdf" and the thumbnail becomes "/docs/thumb_a.pdf".
                        string tempext = x.fileurl.Split(Path.DirectorySeparatorChar).Last();
                        string thumbnailName = "thumb_" + tempext;
                        // When the URL has no separator, or starts with one, pos is not above zero
                        // and the whole URL is kept as the folder. "a.pdf" then becomes
                        // "a.pdf/thumb_a.pdf".
                        var pos = thumbnailFolder.LastIndexOf(Path.DirectorySeparatorChar);
                        if (pos > 0)
                        {
                            thumbnailFolder = thumbnailFolder.Substring(0, pos);
                        }
                        x.thumbnailUrl = thumbnailFolder + Path.DirectorySeparatorChar + thumbnailName;
                        // Keeps the text before the first dot, not the last: "report.v2.pdf" gives
                        // "report", and a name with no dot is kept whole.
                        x.filenameWOExt = x.filename.Split('.').First();
                    }
                }
                // Same condition as the start entry, so traced calls get a matching end entry.
                if (loggingCheck)
                {
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null) ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }
            }
            catch (Exception e)
            {
                // Exception logging has its own switch, separate from tracing, so failures can be
                // logged while start and end entries are off.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    // Reuses the parameter snapshot taken at the start when there is one;
                    // otherwise it is built here so the exception entry still carries the inputs.
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), dictionary);
                    }
                    string exceptionDetails = NLogger.GetSerializedData(e, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null) ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, Convert.ToString(e.Message), Convert.ToString(e.StackTrace), exceptionDetails);
                }
                // A bare rethrow keeps the original stack trace for the caller.
                throw;
            }
            return documentInfos;
        }
        #endregion
        #region DownloadReport
        /// <summary>
        /// Returns report documents for one transaction with shortened file, gallery and SMS links.
        /// When the transaction has no IDM_PID, nothing is fetched and an empty list is returned.
        /// </summary>
        public List<DownloadUrl> DownloadReport(SearchRequest searchDocumentRequest, string tenantCode, AppConfigManager configManager, IOptions<DefaultSetting> defaultSetting)
        {
            DataSet transactionInfo;
            List<DownloadUrl> documentInfos = new List<DownloadUrl>();
            try
            {
                // Logging uses the tenant code and user carried in the request, while database and
                // configuration lookups below use the tenantCode parameter.
                bool loggingCheck = NLogger.CheckEnableNLog(searchDocumentRequest.tenantCode, "api") && NLogger.CheckUserTraceNLog(searchDocumentRequest.tenantCode, searchDocumentRequest.currentUser != null ? searchDocumentRequest.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (loggingCheck)
                {
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), searchDocumentRequest);
                    NLogger.AddLogDetails(Convert.ToInt16(searchDocumentRequest?.moduleId), searchDocumentRequest.tenantCode, searchDocumentRequest.currentUser != null ? searchDocumentRequest.currentUser : string.Empty, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, string.Empty, string.Empty, string.Empty, string.Empty);
                }
                tenantHelper = new TenantHelper();
                TenantData tenantConfig = tenantHelper.GetTenantData(tenantCode);
                DBHelper dbHelperLocalObject = new DBHelper(tenantConfig, DBHelper.DatabaseType.Character);
                // TransactionId is converted to an int for this lookup. The code below reads
                // Tables[0].Rows[0], so the transaction must produce at least one row.
                transactionInfo = GetTransactionInfo(Convert.ToInt32(searchDocumentRequest.TransactionId), tenantCode);
                // A database null also fails this test, because DBNull.ToString() returns an empty
                // string; only a non-blank IDM_PID goes on to fetch documents.
                if (transactionInfo.Tables[0].Rows[0]["IDM_PID"] != null && transactionInfo.Tables[0].Rows[0]["IDM_PID"].ToString() != string.Empty)
                {
                    // The template JSON is deserialised only to supply templateName to the
                    // document lookup.
                    TemplateInfo templateJsonBody = CommonManager.DeserializeObjectUsingNewtonsoft<TemplateInfo>(transactionInfo.Tables[0].Rows[0]["TemplateJson"].ToString());
                    // Unlike DisplayFiles, the file type, rental contract number and IDM session
                    // come from the request, and the template name is passed.
                    documentInfos = new DocumentManager(_distributedCache).GetDocumentUrls(searchDocumentRequest.TransactionId, searchDocumentRequest.UnitNo, searchDocumentRequest.ServiceOrderNo, searchDocumentRequest.SegmentNo, searchDocumentRequest.RentalContractNo, searchDocumentRequest.moduleId, transactionInfo.Tables[0].Rows[0]["Company"].ToString(), transactionInfo.Tables[0].Rows[0]["ActivityTypeName"].ToString(), templateJsonBody.templateName, searchDocumentRequest.FileType, tenantCode, dbHelperLocalObject, configManager, defaultSetting, searchDocumentRequest.IDMSession, string.Empty);
                    // ReportName holds several names separated by semicolons. For "a.pdf;b.pdf",
                    // only documents whose filename is exactly "a.pdf" or "b.pdf" are kept;
                    // matching is case-sensitive and whole-name.
                    var lstReport = transactionInfo.Tables[0].Rows[0]["ReportName"].ToString().Split(';');
                    documentInfos = documentInfos.Where(x => lstReport.Contains(x.filename)).ToList();
                    // The gallery link is the WebsiteBaseAddress configuration value followed by
                    // an encrypted query string for the Index/ImageDisplay route. It carries the
                    // full ReportName string and an empty FileName, so it is the same for every
                    // document in the list.
                    string WebsiteBaseAddress = configManager.GetAppConfigByKey("WebsiteBaseAddress", tenantCode, searchDocumentRequest.currentUser != null ? searchDocumentRequest.currentUser : string.Empty, Convert.ToInt16(searchDocumentRequest?.moduleId)).Value + _customQueryStringHelper.EncryptStringMobile("", "Index", "ImageDisplay", new { TransactionId = searchDocumentRequest.TransactionId, TenantCode = tenantCode, ReportName = transactionInfo.Tables[0].Rows[0]["ReportName"].ToString(), FileName = string.Empty, Company = transactionInfo.Tables[0].Rows[0]["Company"].ToString(), ModuleId = searchDocumentRequest.moduleId, UnitNo = searchDocumentRequest.UnitNo, ServiceOrderNo = searchDocumentRequest.ServiceOrderNo, SegmentNo = searchDocumentRequest.SegmentNo });
                    // The TinyUrl setting is read once and passed to every ShrinkURL call below.
                    var TinyURL = Convert.ToString(configManager.GetAppConfigByKey("TinyUrl", tenantCode, searchDocumentRequest.currentUser != null ? searchDocumentRequest.currentUser : string.Empty, Convert.ToInt16(searchDocumentRequest?.moduleId)).Value);
                    if (documentInfos != null)
                    {
                        foreach (var x in documentInfos)
                        {
                            // The file link is shortened per document, so each entry keeps its own
                            // target.
                            x.fileurl = ShrinkURL(searchDocumentRequest.tenantCode, searchDocumentRequest.currentUser != null ? searchDocumentRequest.currentUser : string.Empty, searchDocumentRequest.moduleId, TinyURL, x.fileurl, configManager, false);
                            // gallery and SMS links shorten the same shared address and differ
                            // only in the final flag passed to ShrinkURL.
                            x.galleryURL = ShrinkURL(searchDocumentRequest.tenantCode, searchDocumentRequest.currentUser != null ? searchDocumentRequest.currentUser : string.Empty, searchDocumentRequest.moduleId, TinyURL, WebsiteBaseAddress, configManager, false);
                            x.smsURL = ShrinkURL(searchDocumentRequest.tenantCode, searchDocumentRequest.currentUser != null ? searchDocumentRequest.currentUser : string.Empty, searchDocumentRequest.moduleId, TinyURL, WebsiteBaseAddress, configManager, true);
                        }
                    }
                }
                if (loggingCheck)
                {
                    NLogger.AddLogDetails(Convert.ToInt16(searchDocumentRequest?.moduleId), searchDocumentRequest.tenantCode, searchDocumentRequest.currentUser != null ? searchDocumentRequest.currentUser : string.Empty, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }
            }
            catch (Exception e)
            {
                if (NLogger.CheckExceptionNLog(searchDocumentRequest.tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), searchDocumentRequest);
                    }
                    string exceptionDetails = NLogger.GetSerializedData(e, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(Convert.ToInt16(searchDocumentRequest?.moduleId), searchDocumentRequest.tenantCode, searchDocumentRequest.currentUser != null ? searchDocumentRequest.currentUser : string.Empty, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, Convert.ToString(e.Message), Convert.ToString(e.StackTrace), exceptionDetails);
                }
                throw;
            }
            // Guards the return in case the document lookup handed back null.
            return documentInfos ?? new List<DownloadUrl>();
        }
        #endregion
        #region GetSignatureInfo
        /// <summary>
        /// This method provides services to fetch the signature type info 
        /// </summary>
        /// <param name="templateId"></param>
        /// <param name="tenantCode"></param>
        /// <returns></returns>
        public List<SignatureDetails> GetTemplateSignatureInfo(int templateId, string tenantCode)
        {
            try
            {
                tenantHelper = new TenantHelper();
                TenantData tenantConfig = tenantHelper.GetTenantData(tenantCode);
                DBHelper dbHelperObject = new DBHelper(tenantConfig, DBHelper.DatabaseType.Character);
                List<DbParameter> sqlParameters = new List<DbParameter>();
                // The template id is passed as a string parameter to the signature query.
                sqlParameters.Add(dbHelperObject.GetParameter(DBParameterLocal.TemplateId, templateId.ToString()));
                var signatureInfoSet = dbHelperObject.GetDataSet(DBPropertyLocal.GetSignatureInfo, sqlParameters);
                List<SignatureDetails> signatureDetailsLst = new List<SignatureDetails>();
                // A missing data set or one with no tables gives an empty list; only the first
                // table is read.
                if (signatureInfoSet != null && signatureInfoSet.Tables.Count > 0)
                {
                    // Every row becomes one SignatureDetails holding its SignatureType and
                    // DisplayName columns, in the order the query returns them.
                    for (int rowIndex = 0; rowIndex <= signatureInfoSet.Tables[0].Rows.Count - 1; rowIndex++)
                    {
                        SignatureDetails signatureDetails = new SignatureDetails();
                        signatureDetails.signatureType = signatureInfoSet.Tables[0].Rows[rowIndex]["SignatureType"].ToString();
                        signatureDetails.displayName = signatureInfoSet.Tables[0].Rows[rowIndex]["DisplayName"].ToString();
                        signatureDetailsLst.Add(signatureDetails);
                    }
                }
                return signatureDetailsLst;
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion
        #region GetTransactionDataByTrnId
        /// <summary>
        /// This method will provide data of that transaction id
        /// </summary>
        /// <param name="trnId"></param>
        /// <param name="tenantCode"></param>
        /// <returns></returns>
        public Dictionary<string, object> GetTransactionDataByTrnId(int trnId, string tenantCode)
        {
            // Returned even when the reader is null or has no rows, so callers get an empty
            // dictionary in those cases.
            Dictionary<string, object> transactionInfo = new Dictionary<string, object>();
            TemplateInfo templateInfo = new TemplateInfo();
            Dictionary<string, object> additionalInfo = new Dictionary<string, object>();
            try
            {
                tenantHelper = new TenantHelper();
                TenantData tenantConfig = tenantHelper.GetTenantData(tenantCode);
                DBHelper dbHelperObject = new DBHelper(tenantConfig, DBHelper.DatabaseType.Character);
                List<DbParameter> sqlParameters = new List<DbParameter>();
                // The id is passed boxed as an object, so the parameter carries the integer itself
                // rather than its text.
                sqlParameters.Add(dbHelperObject.GetParameter(DBParameterLocal.TransactionId, (object)trnId));
                using (var reader = dbHelperObject.GetDataReader(DBPropertyLocal.GetTransactionDataByTrnId, sqlParameters))
                {
                    if (reader != null)
                    {
                        if (reader.HasRows)
                        {
                            // The loop expects at most one row. Dictionary.Add throws
                            // ArgumentException on a key that already exists, so a second row
                            // would end the call with an exception.
                            while (reader.Read())// looping everyrecord
                            {
                                templateInfo = new TemplateInfo();
                                templateInfo = CommonManager.DeserializeObjectUsingNewtonsoft<TemplateInfo>(reader["TemplateJson"].ToString());
                                // A transaction saved without additional information gets an
                                // empty dictionary, so callers can check Count.
                                additionalInfo = CommonManager.DeserializeObjectUsingNewtonsoft<Dictionary<string, object>>(reader["AdditionalInfo"].ToString()) ?? new Dictionary<string, object>();
                                // The id from the row is copied onto the deserialised template so
                                // callers holding only templateInfo still know which transaction
                                // it came from.
                                templateInfo.TransactionId = Convert.ToInt32(reader["TransactionId"]);
                                transactionInfo.Add("templateInfo", templateInfo);
                                transactionInfo.Add("additionalInformation", additionalInfo);
                                transactionInfo.Add("Company", reader["Company"].ToString());
                                transactionInfo.Add("ServiceCenterCode", reader["ServiceCenterCode"].ToString());
                                // Ids and names are stored as strings; callers such as
                                // DisplayFiles convert them back as needed.
                                transactionInfo.Add("ActivityTypeId", reader["ActivityTypeId"].ToString());
                                transactionInfo.Add("UserId", reader["UserId"].ToString());
                                transactionInfo.Add("ReportName", reader["ReportName"].ToString());
                                transactionInfo.Add("ModuleId", reader["ModuleId"].ToString());
                                transactionInfo.Add("ActivityTypeName", reader["ActivityTypeName"].ToString());
                                // Both counts are converted to int when read, so a database null
                                // in either column makes Convert.ToInt32 throw.
                                transactionInfo.Add("TotalFileCount", Convert.ToInt32(reader["TotalFileCount"]));
                                transactionInfo.Add("TotalOfflineReportCount", Convert.ToInt32(reader["TotalOfflineReportCount"]));
                                transactionInfo.Add("IDMSession", reader["IDMSession"].ToString());
                                transactionInfo.Add("UserName", reader["UserName"].ToString());
                            }
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
            return transactionInfo;
        }
        /// <summary>
        /// Same lookup as GetTransactionDataByTrnId, keyed by a checksum string instead of the
        /// numeric id. It adds one more entry, "TransactionId", so callers learn the numeric id the
        /// checksum resolved to.
        /// </summary>
        public Dictionary<string, object> GetTransactionDataByTrnChecksum(string trnChecksum, string tenantCode)
        {
            Dictionary<string, object> transactionInfo = new Dictionary<string, object>();
            TemplateInfo templateInfo = new TemplateInfo();
            Dictionary<string, object> additionalInfo = new Dictionary<string, object>();
            try
            {
                tenantHelper = new TenantHelper();
                TenantData tenantConfig = tenantHelper.GetTenantData(tenantCode);
                DBHelper dbHelperObject = new DBHelper(tenantConfig, DBHelper.DatabaseType.Character);
                List<DbParameter> sqlParameters = new List<DbParameter>();
                // The checksum is sent under the TransactionId parameter name, as a string, to the
                // checksum query.
                sqlParameters.Add(dbHelperObject.GetParameter(DBParameterLocal.TransactionId, trnChecksum));
                using (var reader = dbHelperObject.GetDataReader(DBPropertyLocal.GetTransactionDataByTrnChecksum, sqlParameters))
                {
                    if (reader != null)
                    {
                        if (reader.HasRows)
                        {
                            while (reader.Read())// looping everyrecord
                            {
                                templateInfo = new TemplateInfo();
                                templateInfo = CommonManager.DeserializeObjectUsingNewtonsoft<TemplateInfo>(reader["TemplateJson"].ToString());
                                // A transaction saved without additional information gets an
                                // empty dictionary, so callers can check Count.
                                additionalInfo = CommonManager.DeserializeObjectUsingNewtonsoft<Dictionary<string, object>>(reader["AdditionalInfo"].ToString()) ?? new Dictionary<string, object>();
                                templateInfo.TransactionId = Convert.ToInt32(reader["TransactionId"]);
                                transactionInfo.Add("templateInfo", templateInfo);
                                transactionInfo.Add("additionalInformation", additionalInfo);
                                transactionInfo.Add("Company", reader["Company"].ToString());
                                transactionInfo.Add("ServiceCenterCode", reader["ServiceCenterCode"].ToString());
                                transactionInfo.Add("ActivityTypeId", reader["ActivityTypeId"].ToString());
                                transactionInfo.Add("UserId", reader["UserId"].ToString());
                                transactionInfo.Add("ReportName", reader["ReportName"].ToString());
                                transactionInfo.Add("ModuleId", reader["ModuleId"].ToString());
                                transactionInfo.Add("ActivityTypeName", reader["ActivityTypeName"].ToString());
                                transactionInfo.Add("TotalFileCount", Convert.ToInt32(reader["TotalFileCount"]));
                                transactionInfo.Add("TotalOfflineReportCount", Convert.ToInt32(reader["TotalOfflineReportCount"]));
                                transactionInfo.Add("IDMSession", reader["IDMSession"].ToString());
                                transactionInfo.Add("UserName", reader["UserName"].ToString());
                                // Stored as a string here, while templateInfo.TransactionId above
                                // holds the same value as an int.
                                transactionInfo.Add("TransactionId", reader["TransactionId"].ToString());
                            }
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
            return transactionInfo;
        }
        #endregion
        #region GetTransactionIds
        /// <summary>
        /// Returns every TransactionId the query yields, in reader order, or an empty list when the
        /// reader is null or has no rows.
        /// </summary>
        public List<int> GetTransactionIds(string tenantCode)
        {
            List<int> transactionIds = new List<int>();
            try
            {
                tenantHelper = new TenantHelper();
                TenantData tenantConfig = tenantHelper.GetTenantData(tenantCode);
                DBHelper dbHelperObject = new DBHelper(tenantConfig, DBHelper.DatabaseType.Character);
                // This query takes no parameters.
                using (var reader = dbHelperObject.GetDataReader(DBPropertyLocal.GetTransactionIds))
                {
                    if (reader != null)
                    {
                        if (reader.HasRows)
                        {
                            while (reader.Read())// looping everyrecord
                            {
                                // Each value is converted to int as it is read, so a database null
                                // here would make Convert.ToInt32 throw.
                                transactionIds.Add(Convert.ToInt32(reader["TransactionId"]));
                            }
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
            return transactionIds;
        }
        #endregion
        #region SaveTransactionRecords
        /// <summary>
        /// Writes one question-and-answer record for a transaction; the dictionary supplies the
        /// tenant code and every column value as strings.
        /// </summary>
        public void SaveTransactionRecords(Dictionary<string, string> transactionData)
        {
            try
            {
                Dictionary<string, int> statusResults = new Dictionary<string, int>();
                tenantHelper = new TenantHelper();
                TenantData tenantConfig = tenantHelper.GetTenantData(transactionData["TenantCode"]);
                DBHelper dbHelperObject = new DBHelper(tenantConfig, DBHelper.DatabaseType.Character);
                // All eleven keys plus "TenantCode" must be present, since the indexer throws
                // KeyNotFoundException on a missing one. The ActivityTypeId parameter is filled
                // from the "ActivityId" key, not "ActivityTypeId".
                List<DbParameter> sqlParameters = new List<DbParameter>() {
                    dbHelperObject.GetParameter(DBParameterLocal.QuestionId, (object)transactionData["QuestionId"]),
                   dbHelperObject.GetParameter(DBParameterLocal.AnswerId, (object)transactionData["AnswerId"]),
                   dbHelperObject.GetParameter(DBParameterLocal.QuestionText, (object)transactionData["QuestionText"]),
                       dbHelperObject.GetParameter(DBParameterLocal.AnswerText, (object)transactionData["AnswerText"]),
                       dbHelperObject.GetParameter(DBParameterLocal.TransactionId, (object)transactionData["TransactionId"]),
                       dbHelperObject.GetParameter(DBParameterLocal.Company, (object)transactionData["Company"]),
                       dbHelperObject.GetParameter(DBParameterLocal.ServiceCenterCode, (object)transactionData["ServiceCenterCode"]),
                       dbHelperObject.GetParameter(DBParameterLocal.ActivityTypeId, (object)transactionData["ActivityId"]),
                       dbHelperObject.GetParameter(DBParameterLocal.UserId, (object)transactionData["UserId"]),
                       dbHelperObject.GetParameter(DBParameterLocal.ReportName, (object)transactionData["ReportName"]),
                       dbHelperObject.GetParameter(DBParameterLocal.ModuleId, (object)transactionData["ModuleId"])
                   };
                // The scalar result is converted with Convert.ToInt32, so a value that isn't
                // numeric makes the save end with an exception even after the statement has run.
                var result = dbHelperObject.ExecuteScalar(DBPropertyLocal.SaveTransactionRecords, sqlParameters);
                statusResults.Add("TransactionId", Convert.ToInt32(result));
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion
    }
}
