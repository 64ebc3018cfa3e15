/*
 * Deletes transactions and lists transaction history for a tenant. DeleteTransaction reads a
 * transaction's upload rows and removes each file from the enabled document store and from
 * staging. Only after that does it run the delete stored procedure.
 * GetTransactionsHistoryByUserOrEquip sorts the request entries into service-segment, unit-number
 * or plain queries, all against one history stored procedure. It maps the rows into
 * TransactionHistory objects, then attaches download URLs and size totals. Both methods log start
 * and end through NLogger when that is enabled, log any exception and rethrow it, and share the
 * methodInput and tenantHelper members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using System.Data;
using eForms.Logging;
using eForms.Model;
using eForms.Data.Common;
using eForms.Data.Local;
using eForms.DocumentManagement;
using eForms.Model.Request;
using eForms.Common;
using eForms.Model.Common;
using Microsoft.Extensions.Options;
using System.Reflection;
using Microsoft.Extensions.Caching.Distributed;
using eForms.Model.FormEngine;

namespace eForms.FormTransaction
{
    public partial class TransactionManager
    {
        /// <summary>
        /// Deletes a transaction's stored files from the document store (IDM or DRASAVEL) and its
        /// staging area, then deletes the transaction itself. dictionary must contain tenantCode
        /// and transactionId. currentUser and moduleId are optional and default to empty and 0.
        /// </summary>
        public bool DeleteTransaction(Dictionary<string, string> dictionary, Master.AppConfigManager configManager)
        {
            // Each IDM or DRASAVEL deletion overwrites result, so the returned value reflects only
            // the last file that reached a store deletion. With no such file, it stays true.
            bool result = true;
            try
            {
                // Start and end logging run only when NLog is enabled for the tenant's api calls
                // and user tracing is on for this user. tenantCode is read without a ContainsKey
                // check, so it must be present.
                bool isMethodAccess = NLogger.CheckEnableNLog(dictionary["tenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["tenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), LoggingConstants.CALL_FROM_COMMON);
                string currentuser = dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty;
                // A missing or null moduleId becomes 0. Otherwise Convert.ToInt16 parses it, so
                // "7" gives 7, and a value outside the short range throws OverflowException into
                // the catch block.
                int moduleId = !dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"]);
                if (isMethodAccess == true)
                {
                    // methodInput is stored on the instance so the catch block can reuse it
                    // instead of serializing the dictionary a second time.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(moduleId, dictionary["tenantCode"].ToString(), currentuser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                // The DRASAVEL settings are read even when IDM is enabled, because the staging-file
                // deletion below always impersonates the DRASAVEL account.
                var idmEnabled = Convert.ToBoolean(configManager.GetAppConfigByKey("IDMEnabled", dictionary["tenantCode"].ToString(), currentuser, moduleId).Value);
                // The three DRASAVEL settings are fetched once, before the file loop. Their Value
                // properties are used only when a staging file actually exists on disk.
                Model.Master.ApplicationConfiguration DRASAVELDomainName = configManager.GetAppConfigByKey("DRASAVELDomainName", dictionary["tenantCode"], currentuser, moduleId);
                Model.Master.ApplicationConfiguration DRASAVELUserName = configManager.GetAppConfigByKey("DRASAVELUserName", dictionary["tenantCode"], currentuser, moduleId);
                Model.Master.ApplicationConfiguration DRASAVELPassword = configManager.GetAppConfigByKey("DRASAVELPassword", dictionary["tenantCode"], currentuser, moduleId);
                List<Model.FormEngine.FileDetails> fileDetails = new List<Model.FormEngine.FileDetails>();
                tenantHelper = new TenantHelper();
                // One tenant-specific SQL Server helper serves both the upload-details lookup and
                // the final DeleteTransaction call.
                DBHelper dbHelper = new DBHelper(tenantHelper.GetTenantData(dictionary["tenantCode"]), DBHelper.DatabaseType.SqlServer);
                List<DbParameter> parameters = new List<DbParameter>
            {
                dbHelper.GetParameter(DBParameterLocal.TransactionId, dictionary["transactionId"]),
                dbHelper.GetParameter(DBParameterLocal.FileName, string.Empty)
            };

                // All rows are buffered into fileDetails, and the reader is disposed before any
                // store or file-system deletion begins. No external delete runs while the result
                // set is still open.
                using (DbDataReader dbDataReader = dbHelper.GetDataReader(DBPropertyLocal.GetFileUploadDetails, parameters, CommandType.StoredProcedure))
                {
                    // A null or empty reader leaves fileDetails empty. In that case only the
                    // transaction delete procedure runs, and result stays true.
                    if (dbDataReader != null && dbDataReader.HasRows)
                    {
                        while (dbDataReader.Read())
                        {
                            // A row is skipped only when both IDM_PID and FileStagingPath are
                            // empty; Convert.ToString turns DBNull into "". DRASAVELPath is not
                            // part of this test, so a row with only a DRASAVELPath is dropped. For
                            // example, IDM_PID "", FileStagingPath "" and DRASAVELPath "x" gives
                            // no entry.
                            if (!(string.IsNullOrEmpty(Convert.ToString(dbDataReader["IDM_PID"]))
                                  && string.IsNullOrEmpty(Convert.ToString(dbDataReader["FileStagingPath"]))))
                            {
                                Model.FormEngine.FileDetails fileDetail = new Model.FormEngine.FileDetails();
                                fileDetail.FileType = Convert.ToString(dbDataReader["FileType"]);
                                fileDetail.SignerName = Convert.ToString(dbDataReader["SignerName"]);
                                fileDetail.SignatureType = Convert.ToString(dbDataReader["SignatureType"]);
                                fileDetail.IDM_PID = Convert.ToString(dbDataReader["IDM_PID"]);
                                fileDetail.FileId = Convert.ToInt32(dbDataReader["FileId"]);
                                fileDetail.StagingFilePath = Convert.ToString(dbDataReader["FileStagingPath"]);
                                fileDetail.DRASAVELPath = Convert.ToString(dbDataReader["DRASAVELPath"]);

                                fileDetails.Add(fileDetail);
                            }
                        }
                    }

                }

                foreach (Model.FormEngine.FileDetails file in fileDetails)
                {
                    // Only one document store is used per tenant. When IDMEnabled is true, only
                    // IDM_PID is used and DRASAVELPath is ignored; otherwise the reverse.
                    if (idmEnabled)
                    {
                        // A file with no IDM_PID gets no store deletion when IDM is enabled, and
                        // result is left untouched for that file.
                        if (!string.IsNullOrEmpty(file.IDM_PID))
                        {
                            IdmManager idm = new IdmManager();
                            // The outcome of each IDM deletion replaces result. A false from one
                            // file does not stop the loop or the staging deletion.
                            result = idm.DeleteFile(dictionary["tenantCode"], configManager, file.IDM_PID, currentuser, moduleId);
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(file.DRASAVELPath))
                        {
                            DrasavelManager drasavel = new DrasavelManager();
                            // As with IDM, a false from DRASAVEL is recorded in result but stops
                            // nothing that follows.
                            result = drasavel.DeleteFile(dictionary["tenantCode"], configManager, file.DRASAVELPath, currentuser, moduleId);
                        }
                    }
                    // Staging cleanup runs whichever store is enabled and whatever the store
                    // deletion returned.
                    if (!string.IsNullOrEmpty(file.StagingFilePath))
                    {
                        // A staging path that no longer exists is skipped silently. If File.Delete
                        // throws, the exception reaches the catch block and the DeleteTransaction
                        // procedure is never run.
                        if (System.IO.File.Exists(file.StagingFilePath))
                        {
                            // A new GeneratePassword instance is created for each staging file
                            // that exists.
                            Data.Local.Models.GeneratePassword generatePw = new Data.Local.Models.GeneratePassword();

                            // The staging file is deleted under the DRASAVEL account. The stored
                            // password is decrypted on each pass, and the impersonation ends when
                            // the using block is left.
                            using (new eForms.DocumentManagement.Impersonator(DRASAVELDomainName.Value, DRASAVELUserName.Value, generatePw.Decrypt(DRASAVELPassword.Value)))
                            {
                                System.IO.File.Delete(file.StagingFilePath);
                            }
                        }
                    }

                }

                // The parameter list is replaced, not extended, because the delete procedure takes
                // only the transaction id.
                parameters = new List<DbParameter>
            {
                dbHelper.GetParameter(DBParameterLocal.TransactionId, dictionary["transactionId"])
            };

                // This runs only after every file has been handled. Its return value is ignored,
                // so result never reflects the database delete.
                dbHelper.ExecuteNonQuery(DBPropertyLocal.DeleteTransaction, parameters, CommandType.StoredProcedure);

                if (isMethodAccess == true)
                {
                    // moduleId is recomputed from the dictionary with the same rules as the
                    // earlier line.
                    int moduleId1 = !dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"]);
                    NLogger.AddLogDetails(moduleId1, dictionary["tenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }
            }

            catch (Exception err)
            {
                // Exception logging has its own check, CheckExceptionNLog, separate from
                // isMethodAccess. Errors can therefore be logged even when start and end tracing
                // is off.
                if (NLogger.CheckExceptionNLog(dictionary["tenantCode"].ToString(), "api"))
                {
                    // If start logging did not run, methodInput still holds the empty string, so
                    // the parameters are serialized here for the exception entry.
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string serializedData = NLogger.GetSerializedData(err, string.Empty, string.Empty, string.Empty, string.Empty);
                    int moduleId = !dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null ? 0 : Convert.ToInt16(dictionary["moduleId"]);
                    NLogger.AddLogDetails(moduleId, dictionary["tenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, Convert.ToString(err.Message), Convert.ToString(err.StackTrace), serializedData);
                }
                // The bare throw keeps the original stack trace. Callers get the exception, never
                // a false result, when any step fails.
                throw;
            }
            return result;
        }

        /// <summary>
        /// Returns one page of history for the request's entries and fills reportList and size
        /// totals from DocumentManager.GetAllDocumentUrls. The query mode is chosen from what the
        /// entries contain: service segments, unit numbers, or neither. Each mode calls
        /// GetTransactionHistoryByUserOrEquip with different filter columns.
        /// </summary>
        public TransactionHistoryList GetTransactionsHistoryByUserOrEquip(ListTransactionRequest transactionRequest, Master.AppConfigManager configManager, IOptions<DefaultSetting> defaultSetting, string currentUser)
        {
            string LangCulture = string.Empty;
            // Only a null LanguageCode falls back to "en-US". An empty string is passed unchanged
            // to GetLocalizationDataByKey.
            LangCulture = transactionRequest.LanguageCode == null ? "en-US" : transactionRequest.LanguageCode;
            TransactionHistoryList transactionHistoryList = new TransactionHistoryList();
            transactionHistoryList.transactionHistory = new List<TransactionHistory>();
            // totalTransaction starts at 0 because the service-segment path adds each query's
            // TotalRecords rather than assigning it.
            transactionHistoryList.totalTransaction = 0;
            // These three flags record which kinds of entries appeared. After the loop they pick
            // exactly one post-processing branch, in the order unit numbers, then service
            // segments, then plain.
            bool isserviceOrder = false;
            bool isunitNo = false;
            bool istransaction = false;
            // unitNo starts with one quote. Numbers are appended comma-separated, and the closing
            // quote is added before the query, so units "U1" and "U2" become 'U1,U2'.
            string unitNo = "'";
            try
            {
                bool isMethodAccess = NLogger.CheckEnableNLog(transactionRequest.TenantCode, "api") && NLogger.CheckUserTraceNLog(transactionRequest.TenantCode, (transactionRequest.currentUser != null ? transactionRequest.currentUser : string.Empty), LoggingConstants.CALL_FROM_COMMON);

                if (isMethodAccess == true)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), transactionRequest);
                    int moduleId1 = transactionRequest.ModuleId == null ? 0 : Convert.ToInt16(transactionRequest.ModuleId);
                    NLogger.AddLogDetails(moduleId1, transactionRequest.TenantCode, (transactionRequest.currentUser != null ? transactionRequest.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, string.Empty, string.Empty, string.Empty, string.Empty);
                }                

                // Each entry is classified by priority. A non-empty ListServiceSegment wins, then
                // a non-empty UnitNo, and anything else counts as plain. Service-segment entries
                // are queried at once, one database call per entry; unit numbers are only
                // collected here. A null ListTransactions throws into the catch block.
                foreach (var listTransactions in transactionRequest.ListTransactions)
                {
                    if (listTransactions.ListServiceSegment != null && listTransactions.ListServiceSegment.Count > 0)
                    {
                        isserviceOrder = true;
                        // Builds a quoted, comma-joined segment string. For example, segments "10"
                        // and "20" give '10,20'. The check against a lone quote detects the first
                        // segment, so the first one gets no leading comma.
                        string serviceSegment = "'";
                        foreach (var serviceSegments in listTransactions.ListServiceSegment)
                        {
                            if (serviceSegment != "'")
                            {
                                serviceSegment += ",";
                            }
                            serviceSegment += serviceSegments;
                        }
                        serviceSegment += "'";

                        // tenantHelper is assigned on the instance here. The service-order branch
                        // after the loop relies on that, because it calls tenantHelper without
                        // creating a new one.
                        tenantHelper = new TenantHelper();
                        DBHelper dbHelper = new DBHelper(tenantHelper.GetTenantData(transactionRequest.TenantCode), DBHelper.DatabaseType.SqlServer);

                        List<DbParameter> parameters = new List<DbParameter>
                    {
                        dbHelper.GetParameter(DBParameterLocal.ModuleId, transactionRequest.ModuleId),
                        dbHelper.GetParameter(DBParameterLocal.Company, transactionRequest.Company),
                        dbHelper.GetParameter(DBParameterLocal.ServiceOrder, listTransactions.ServiceOrder),
                        dbHelper.GetParameter(DBParameterLocal.ServiceSegment,serviceSegment),
                        dbHelper.GetParameter(DBParameterLocal.UnitNo, ""),
                        dbHelper.GetParameter(DBParameterLocal.PageSize, configManager.GetAppConfigByKey("TransactionPageSize", transactionRequest.TenantCode, currentUser, transactionRequest.ModuleId == null ? 0 : Convert.ToInt16(transactionRequest.ModuleId)).Value),
                        dbHelper.GetParameter(DBParameterLocal.PageIndex, Convert.ToInt32(transactionRequest.PageIndex)),
                        dbHelper.GetParameter(DBParameterLocal.UserId, transactionRequest.UserId),
                        dbHelper.GetParameter(DBParameterLocal.TransactionStatus, transactionRequest.TransactionStatus)
                    };

                        // Only the first table of the returned DataSet is read. Its rows must
                        // carry every column used below, including TotalRecords.
                        DataSet ds = dbHelper.GetDataSet(DBPropertyLocal.GetTransactionHistoryByUserOrEquip, parameters, CommandType.StoredProcedure);
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            for (int counter = 0; counter <= (ds.Tables[0].Rows.Count - 1); counter++)
                            {
                                TransactionHistory transactionHistory = new TransactionHistory();
                                transactionHistory.transactionId = ds.Tables[0].Rows[counter]["TransactionId"].ToString();
                                // ModifiedOn goes through ToString and back through
                                // Convert.ToDateTime, so parsing follows the current culture.
                                transactionHistory.lastModifiedDate = Convert.ToDateTime(ds.Tables[0].Rows[counter]["ModifiedOn"].ToString());
                                transactionHistory.isSubmitted = Convert.ToInt32(ds.Tables[0].Rows[counter]["IsSubmitted"].ToString());
                                transactionHistory.userId = ds.Tables[0].Rows[counter]["UserId"].ToString();
                                transactionHistory.userName = ds.Tables[0].Rows[counter]["UserName"].ToString();
                                // ReportName holds several names joined by "#$!". For example,
                                // "A#$!B" becomes ["A","B"], and an empty value gives a single
                                // empty string.
                                transactionHistory.reportName = ds.Tables[0].Rows[counter]["ReportName"].ToString().Split("#$!", StringSplitOptions.None);
                                transactionHistory.templateName = ds.Tables[0].Rows[counter]["TemplateName"].ToString();
                                // AdditionalInfo is JSON turned into a string-keyed dictionary.
                                // The unit-number mode later reads rentalContractNo from it.
                                transactionHistory.additionalInfo = CommonManager.DeserializeObjectUsingNewtonsoft<Dictionary<string, object>>(ds.Tables[0].Rows[counter]["AdditionalInfo"].ToString());
                                transactionHistory.activityId = ds.Tables[0].Rows[counter]["ActivityTypeId"].ToString();
                                // The activity name is looked up as a localization key in the
                                // chosen culture and tenant.
                                transactionHistory.activityName = GetLocalizationDataByKey(LangCulture, Convert.ToString(ds.Tables[0].Rows[counter]["ActivityTypeName"]), transactionRequest.TenantCode);
                                transactionHistory.activityNo = ds.Tables[0].Rows[counter]["ActivityNo"].ToString();
                                transactionHistory.transactionChecksum = ds.Tables[0].Rows[counter]["TransactionChecksum"].ToString();
                                transactionHistoryList.transactionHistory.Add(transactionHistory);
                            }
                            // TotalRecords is read from the first row and added up across
                            // service-segment entries. For example, entries with totals 12 and 5
                            // give 17. Rows in this mode set neither IDMSession nor creationDate.
                            transactionHistoryList.totalTransaction += Convert.ToInt32(ds.Tables[0].Rows[0]["TotalRecords"]);
                        }
                    }
                    else if (listTransactions.UnitNo != null && listTransactions.UnitNo != "")
                    {
                        // Unit-number entries only add to the shared unitNo string, so all units
                        // are later sent in a single query.
                        isunitNo = true;
                        if (unitNo != "'")
                        {
                            unitNo += ",";
                        }
                        unitNo += listTransactions.UnitNo;
                    }
                    else
                    {
                        // A plain entry, with no segments and no unit number, only sets this flag.
                        // Its ServiceOrder is not used in any query.
                        istransaction = true;
                    }
                }

                // The unit query runs only when no service-segment entry was seen. If any entry
                // has segments, the collected unit numbers and plain entries are ignored. Plain
                // entries are also ignored whenever unit numbers are present.
                if (isunitNo == true && isserviceOrder == false)
                {
                    unitNo += "'";
                    tenantHelper = new TenantHelper();
                    DBHelper dbHelper = new DBHelper(tenantHelper.GetTenantData(transactionRequest.TenantCode), DBHelper.DatabaseType.SqlServer);

                    List<DbParameter> parameters = new List<DbParameter>
                    {
                        dbHelper.GetParameter(DBParameterLocal.ModuleId, transactionRequest.ModuleId),
                        dbHelper.GetParameter(DBParameterLocal.Company, transactionRequest.Company),
                        dbHelper.GetParameter(DBParameterLocal.ServiceOrder, ""),
                        dbHelper.GetParameter(DBParameterLocal.ServiceSegment,""),
                        dbHelper.GetParameter(DBParameterLocal.UnitNo, unitNo),
                        dbHelper.GetParameter(DBParameterLocal.PageSize, configManager.GetAppConfigByKey("TransactionPageSize", transactionRequest.TenantCode, currentUser, transactionRequest.ModuleId == null ? 0 : Convert.ToInt16(transactionRequest.ModuleId)).Value),
                        dbHelper.GetParameter(DBParameterLocal.PageIndex, Convert.ToInt32(transactionRequest.PageIndex)),
                        dbHelper.GetParameter(DBParameterLocal.UserId, transactionRequest.UserId),
                        dbHelper.GetParameter(DBParameterLocal.TransactionStatus, transactionRequest.TransactionStatus)
                    };

                    // One query covers every collected unit. ServiceOrder and ServiceSegment are
                    // sent empty.
                    DataSet ds = dbHelper.GetDataSet(DBPropertyLocal.GetTransactionHistoryByUserOrEquip, parameters, CommandType.StoredProcedure);
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // Only one DocumentManager is created per call, backed by the injected
                        // distributed cache.
                        DocumentManager documentManager = new DocumentManager(_distributedCache);
                        for (int counter = 0; counter <= (ds.Tables[0].Rows.Count - 1); counter++)
                        {
                            TransactionHistory transactionHistory = new TransactionHistory();
                            transactionHistory.transactionId = ds.Tables[0].Rows[counter]["TransactionId"].ToString();
                            transactionHistory.lastModifiedDate = Convert.ToDateTime(ds.Tables[0].Rows[counter]["ModifiedOn"].ToString());
                            transactionHistory.isSubmitted = Convert.ToInt32(ds.Tables[0].Rows[counter]["IsSubmitted"].ToString());
                            transactionHistory.userId = ds.Tables[0].Rows[counter]["UserId"].ToString();
                            transactionHistory.userName = ds.Tables[0].Rows[counter]["UserName"].ToString();
                            transactionHistory.reportName = ds.Tables[0].Rows[counter]["ReportName"].ToString().Split("#$!", StringSplitOptions.None);
                            transactionHistory.templateName = ds.Tables[0].Rows[counter]["TemplateName"].ToString();
                            transactionHistory.additionalInfo = CommonManager.DeserializeObjectUsingNewtonsoft<Dictionary<string, object>>(ds.Tables[0].Rows[counter]["AdditionalInfo"].ToString());
                            transactionHistory.activityId = ds.Tables[0].Rows[counter]["ActivityTypeId"].ToString();
                            transactionHistory.activityName = GetLocalizationDataByKey(LangCulture, Convert.ToString(ds.Tables[0].Rows[counter]["ActivityTypeName"]), transactionRequest.TenantCode);
                            transactionHistory.activityNo = ds.Tables[0].Rows[counter]["ActivityNo"].ToString();
                            // Unlike the service-segment rows, unit and plain rows also carry
                            // IDMSession.
                            transactionHistory.IDMSession = ds.Tables[0].Rows[counter]["IDMSession"].ToString();
                            // In this mode every row's AdditionalInfo must contain a non-null
                            // rentalContractNo. Otherwise the cast, indexer or ToString throws and
                            // the whole call fails through the catch block.
                            transactionHistory.rentalContractNo = ((Dictionary<string, object>)transactionHistory.additionalInfo)["rentalContractNo"].ToString();
                            transactionHistory.creationDate = Convert.ToDateTime(ds.Tables[0].Rows[counter]["CreatedOn"].ToString());
                            transactionHistoryList.transactionHistory.Add(transactionHistory);
                        }
                        // Sizes are split into three buckets by file extension, and only in the
                        // unit-number mode.
                        int totalReportSize = 0;
                        int totalVideosSize = 0;
                        int totalImagesSize = 0;
                        if (transactionHistoryList.transactionHistory.Count > 0)
                        {
                            // This mode passes true as the last argument of GetAllDocumentUrls,
                            // while the other two modes pass false.
                            List<DownloadUrl> reportlist = documentManager.GetAllDocumentUrls(transactionHistoryList.transactionHistory, Convert.ToInt32(transactionRequest.ModuleId), transactionRequest.Company, "pdf", transactionRequest.TenantCode, dbHelper, configManager, defaultSetting, true);
                            if (reportlist != null && reportlist.Count > 0)
                            {
                                // Each history item gets a fresh reportList, filled by matching on
                                // transactionId. Every URL is compared with every item, so the
                                // cost grows with items times URLs.
                                foreach (var item in transactionHistoryList.transactionHistory)
                                {
                                    item.reportList = new List<DownloadUrl>();
                                    foreach (var filepath in reportlist)
                                    {
                                        if (filepath.transactionId == item.transactionId)
                                        {
                                            item.reportList.Add(filepath);
                                            // The extension is the text after the last dot,
                                            // compared in lowercase. "clip.MP4" counts as video
                                            // and "photo.jpg" as an image. "photo.jpeg",
                                            // "scan.png" or a name without a dot count as report
                                            // size.
                                            if (filepath.filename.Split('.').Last().ToLower() == "mp4")
                                            {
                                                totalVideosSize += Convert.ToInt32(filepath.size);
                                            }
                                            else if (filepath.filename.Split('.').Last().ToLower() == "jpg")
                                            {
                                                totalImagesSize += Convert.ToInt32(filepath.size);
                                            }
                                            else
                                            {
                                                totalReportSize += Convert.ToInt32(filepath.size);
                                            }
                                        }
                                    }

                                }
                            }
                        }
                        // Here totalTransaction is assigned from the first row, because this mode
                        // makes only one query.
                        transactionHistoryList.totalTransaction = Convert.ToInt32(ds.Tables[0].Rows[0]["TotalRecords"]);
                        // The three bucket totals are written only when the unit query returned
                        // rows. Otherwise they keep their default values.
                        transactionHistoryList.totalReportSize = totalReportSize;
                        transactionHistoryList.totalImagesSize = totalImagesSize;
                        transactionHistoryList.totalVideosSize = totalVideosSize;
                    }
                }
                else if (isserviceOrder == true)
                {
                    // There is no new query in this branch; it works on the rows the loop already
                    // collected. tenantHelper is not recreated because the loop's service-segment
                    // branch has set it whenever isserviceOrder is true.
                    DBHelper dbHelper = new DBHelper(tenantHelper.GetTenantData(transactionRequest.TenantCode), DBHelper.DatabaseType.SqlServer);
                    DocumentManager documentManager = new DocumentManager(_distributedCache);
                    int totalReportSize = 0;
                    if (transactionHistoryList.transactionHistory.Count > 0)
                    {
                        // URLs are fetched for every service-segment entry at once, and all of
                        // their sizes go into totalReportSize.
                        List<DownloadUrl> reportlist = documentManager.GetAllDocumentUrls(transactionHistoryList.transactionHistory, Convert.ToInt32(transactionRequest.ModuleId), transactionRequest.Company, "pdf", transactionRequest.TenantCode, dbHelper, configManager, defaultSetting, false);
                        if (reportlist != null && reportlist.Count > 0)
                        {
                            foreach (var item in transactionHistoryList.transactionHistory)
                            {
                                item.reportList = new List<DownloadUrl>();
                                foreach (var file in reportlist)
                                {
                                    if (file.transactionId == item.transactionId)
                                    {
                                        item.reportList.Add(file);
                                        totalReportSize += Convert.ToInt32(file.size);
                                    }
                                }

                            }
                        }
                    }
                    // Only totalReportSize is set in this mode. Image and video sizes keep their
                    // defaults, and totalTransaction keeps the sum built in the loop.
                    transactionHistoryList.totalReportSize = totalReportSize;

                }
                else if (istransaction == true)
                {
                    // The plain mode runs one query with empty service-order, segment and unit
                    // filters, so only module, company, user and status narrow the results.
                    tenantHelper = new TenantHelper();
                    DBHelper dbHelper = new DBHelper(tenantHelper.GetTenantData(transactionRequest.TenantCode), DBHelper.DatabaseType.SqlServer);

                    List<DbParameter> parameters = new List<DbParameter>
                    {
                        dbHelper.GetParameter(DBParameterLocal.ModuleId, transactionRequest.ModuleId),
                        dbHelper.GetParameter(DBParameterLocal.Company, transactionRequest.Company),
                        dbHelper.GetParameter(DBParameterLocal.ServiceOrder, ""),
                        dbHelper.GetParameter(DBParameterLocal.ServiceSegment,""),
                        dbHelper.GetParameter(DBParameterLocal.UnitNo, ""),
                        dbHelper.GetParameter(DBParameterLocal.PageSize, configManager.GetAppConfigByKey("TransactionPageSize", transactionRequest.TenantCode, currentUser, transactionRequest.ModuleId == null ? 0 : Convert.ToInt16(transactionRequest.ModuleId)).Value),
                        dbHelper.GetParameter(DBParameterLocal.PageIndex, Convert.ToInt32(transactionRequest.PageIndex)),
                        dbHelper.GetParameter(DBParameterLocal.UserId, transactionRequest.UserId),
                        dbHelper.GetParameter(DBParameterLocal.TransactionStatus, transactionRequest.TransactionStatus)
                    };

                    DataSet ds = dbHelper.GetDataSet(DBPropertyLocal.GetTransactionHistoryByUserOrEquip, parameters, CommandType.StoredProcedure);
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        DocumentManager documentManager = new DocumentManager(_distributedCache);
                        for (int counter = 0; counter <= (ds.Tables[0].Rows.Count - 1); counter++)
                        {
                            TransactionHistory transactionHistory = new TransactionHistory();
                            transactionHistory.transactionId = ds.Tables[0].Rows[counter]["TransactionId"].ToString();
                            transactionHistory.lastModifiedDate = Convert.ToDateTime(ds.Tables[0].Rows[counter]["ModifiedOn"].ToString());
                            transactionHistory.isSubmitted = Convert.ToInt32(ds.Tables[0].Rows[counter]["IsSubmitted"].ToString());
                            transactionHistory.userId = ds.Tables[0].Rows[counter]["UserId"].ToString();
                            transactionHistory.userName = ds.Tables[0].Rows[counter]["UserName"].ToString();
                            transactionHistory.reportName = ds.Tables[0].Rows[counter]["ReportName"].ToString().Split("#$!", StringSplitOptions.None);
                            transactionHistory.templateName = ds.Tables[0].Rows[counter]["TemplateName"].ToString();
                            transactionHistory.additionalInfo = CommonManager.DeserializeObjectUsingNewtonsoft<Dictionary<string, object>>(ds.Tables[0].Rows[counter]["AdditionalInfo"].ToString());
                            transactionHistory.activityId = ds.Tables[0].Rows[counter]["ActivityTypeId"].ToString();
                            transactionHistory.activityName = GetLocalizationDataByKey(LangCulture, Convert.ToString(ds.Tables[0].Rows[counter]["ActivityTypeName"]), transactionRequest.TenantCode);
                            transactionHistory.activityNo = ds.Tables[0].Rows[counter]["ActivityNo"].ToString();
                            // Plain rows carry IDMSession but not rentalContractNo or
                            // creationDate, so AdditionalInfo may lack that key here.
                            transactionHistory.IDMSession = ds.Tables[0].Rows[counter]["IDMSession"].ToString();
                            transactionHistoryList.transactionHistory.Add(transactionHistory);
                        }
                        int totalReportSize = 0;
                        if (transactionHistoryList.transactionHistory.Count > 0)
                        {
                            // Matching works as in the other modes, and every file's size counts
                            // toward totalReportSize, whatever its extension.
                            List<DownloadUrl> reportlist = documentManager.GetAllDocumentUrls(transactionHistoryList.transactionHistory, Convert.ToInt32(transactionRequest.ModuleId), transactionRequest.Company, "pdf", transactionRequest.TenantCode, dbHelper, configManager, defaultSetting, false);
                            if (reportlist != null && reportlist.Count > 0)
                            {
                                foreach (var item in transactionHistoryList.transactionHistory)
                                {
                                    item.reportList = new List<DownloadUrl>();
                                    foreach (var filepath in reportlist)
                                    {
                                        if (filepath.transactionId == item.transactionId)
                                        {
                                            item.reportList.Add(filepath);
                                            totalReportSize += Convert.ToInt32(filepath.size);
                                        }
                                    }

                                }
                            }
                        }
                        // As in the unit mode, the total comes from the single query's first row.
                        transactionHistoryList.totalTransaction = Convert.ToInt32(ds.Tables[0].Rows[0]["TotalRecords"]);
                        transactionHistoryList.totalReportSize = totalReportSize;
                    }
                }
                // getDataSize runs on every path, including when no entries matched and the list
                // is empty.
                transactionHistoryList.totalDataSize = getDataSize(transactionHistoryList);
                if (isMethodAccess == true)
                {
                    // moduleId1 is recomputed for the end log entry, in the same way as for the
                    // start entry.
                    int moduleId1 = transactionRequest.ModuleId == null ? 0 : Convert.ToInt16(transactionRequest.ModuleId);
                    NLogger.AddLogDetails(moduleId1, transactionRequest.TenantCode, (transactionRequest.currentUser != null ? transactionRequest.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }
            }

            catch (Exception err)
            {
                // Exception logging depends only on CheckExceptionNLog for the tenant, not on
                // whether start tracing ran.
                if (NLogger.CheckExceptionNLog(transactionRequest.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), transactionRequest);
                    }
                    string serializedData = NLogger.GetSerializedData(err, string.Empty, string.Empty, string.Empty, string.Empty);
                    int moduleId = transactionRequest.ModuleId == null ? 0 : Convert.ToInt16(transactionRequest.ModuleId);
                    NLogger.AddLogDetails(moduleId, transactionRequest.TenantCode, (transactionRequest.currentUser != null ? transactionRequest.currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, Convert.ToString(err.Message), Convert.ToString(err.StackTrace), serializedData);
                }
                // The exception is rethrown with its stack intact, so a partly built
                // transactionHistoryList is never returned.
                throw;
            }
            // If ListTransactions is empty, no flag is set and the result has an empty list, zero
            // totals and whatever getDataSize computes.
            return transactionHistoryList;
        }
    }
}
