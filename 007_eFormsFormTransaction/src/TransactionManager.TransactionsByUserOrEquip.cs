/*
 * Builds a paged history of form transactions for a tenant from the master database, using one of
 * three filters: each service segment in the request, each unit number in the request, or a single
 * query when neither list has items. Each returned row becomes a TransactionHistory entry, with
 * its activity name localized and its AdditionalInfo JSON turned into a dictionary. For the
 * unit-number filter, service order numbers found in that JSON are looked up in the ERP database,
 * and their creation date and status are written back into matching entries. Download URLs for the
 * entries' pdf reports are then attached by file name. Errors are logged when the tenant allows it
 * and then rethrown.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Linq;
using EMTransaction = eForms.Model.FormEngine;
using EMReport = eForms.Model.Report;
using EMRequest = eForms.Model.Request;
using ECCommon = eForms.Common.CommonManager;
using CMTransaction = eForms.FormTransaction.TransactionManager;
using HelperCommon = eForms.Data.Common;
using DBParameterERP = eForms.Data.ERP.DBParameter;
using DBPropertyERP = eForms.Data.ERP.DBProperty;
using eForms.Common;
using System.Data.Common;
using System.Data;
using System.Text.Json;
using eForms.Data.Common;
using System.Text.Json.Serialization;
using eForms.Data.Local;
using System.Reflection;
using eForms.Master;
using eForms.DocumentManagement;
using eForms.Logging;
using Microsoft.Extensions.Options;
using eForms.Model;
using eForms.Model.Common;
using Microsoft.Extensions.Caching.Distributed;
#endregion Using Directives

namespace eForms.FormTransaction
{
    /// <summary>
    /// This class handles the operations for form transactions.
    /// </summary>
    public partial class TransactionManager
    {
        #region User management

        #region Get transaction list by User, Equipment number and service order

        /// <summary>
        /// Get transactions by user.
        /// </summary>
        public EMTransaction.TransactionHistoryList GetTransactionsByUserOrEquip(EMRequest.TransactionRequest transactionRequest, AppConfigManager configManager, IOptions<DefaultSetting> defaultSetting, string currentUser)
        {
            // The language code is used only to localize each entry's activity type name. A null
            // code falls back to "en-US", but an empty string is passed on unchanged.
            string langCode = string.Empty;
            langCode = transactionRequest.LanguageCode == null ? "en-US" : transactionRequest.LanguageCode;

            // The list and its inner collection are created before the try block. If no query
            // returns rows, the method still returns an empty list and a zero total rather than
            // null.
            EMTransaction.TransactionHistoryList transactionHistoryList = new EMTransaction.TransactionHistoryList();
            transactionHistoryList.transactionHistory = new List<EMTransaction.TransactionHistory>();

            try
            {
                // Start and end logging need two settings to be true: API logging must be enabled
                // for the tenant, and tracing must be enabled for the current user. The flag is
                // computed once, so the end log in the try block appears only when the start log
                // was written.
                bool isNLogEnabled = NLogger.CheckEnableNLog(transactionRequest.tenantCode, "api") && NLogger.CheckUserTraceNLog(transactionRequest.tenantCode, transactionRequest.currentUser != null ? transactionRequest.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isNLogEnabled)
                {
                    // methodInput is filled here only when tracing is on. The catch block checks
                    // it for an empty string and builds it again if this line did not run.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), transactionRequest);
                    NLogger.AddLogDetails(Convert.ToInt16(transactionRequest.moduleId), transactionRequest.tenantCode, transactionRequest.currentUser != null ? transactionRequest.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "");
                }
                // Tenant data chooses the databases for this request. The same tenant gets a
                // Master helper for the transaction queries and an ERP helper that is used only
                // for the service order lookup in the unit-number branch.
                tenantHelper = new HelperCommon.TenantHelper();

                TenantData tenantData = tenantHelper.GetTenantData(transactionRequest.tenantCode);
                DBHelper dbHelper = new DBHelper(tenantData, DBHelper.DatabaseType.Master);
                DBHelper dbHelperERP = new DBHelper(tenantData, DBHelper.DatabaseType.ERP);
                DataSet dsResponse;
                List<DbParameter> parameters;
                // This list of quoted service order numbers lives outside the unit-number loop. It
                // therefore grows across units, and each later lookup includes the numbers from
                // earlier units.
                List<string> ListServiceOrder = new List<string>();


                // The branches are checked in order. When service segments are given, any unit
                // numbers in the request are ignored, and the final single query runs only when
                // both lists are null or empty.
                if (transactionRequest.listServiceSegment != null && transactionRequest.listServiceSegment.Count > 0)
                {
                    foreach (var item in transactionRequest.listServiceSegment)
                    {
                        // One query runs per segment. The segment is passed in its own parameter
                        // and the unit number is blank. Every query gets the same PageSize from
                        // the TransactionPageSize config and the same PageIndex, so each segment
                        // is paged on its own and its rows are appended to the shared list.
                        parameters = new List<DbParameter>() { dbHelper.GetParameter(DBParameterLocal.ModuleId, transactionRequest.moduleId),
                                    dbHelper.GetParameter(DBParameterLocal.Company, transactionRequest.company),
                                    dbHelper.GetParameter(DBParameterLocal.ServiceOrder, transactionRequest.serviceOrder),
                                    dbHelper.GetParameter(DBParameterLocal.ServiceSegment, item),
                                    dbHelper.GetParameter(DBParameterLocal.UnitNo, ""),
                                    dbHelper.GetParameter(DBParameterLocal.PageSize, configManager.GetAppConfigByKey("TransactionPageSize", transactionRequest.tenantCode, currentUser, Convert.ToInt16(transactionRequest.moduleId)).Value),
                                    dbHelper.GetParameter(DBParameterLocal.PageIndex, Convert.ToInt32(transactionRequest.pageIndex)),
                                    dbHelper.GetParameter(DBParameterLocal.UserId, transactionRequest.userId),
                                    dbHelper.GetParameter(DBParameterLocal.TransactionStatus, transactionRequest.transactionStatus),
                                    dbHelper.GetParameter(DBParameterLocal.TransactionId, transactionRequest.transactionId),
                                    dbHelper.GetParameter(DBParameterLocal.ShowAllTransaction, transactionRequest.showAllTrn)
                                    };
                        // Only the first table of the returned DataSet is read. An empty table
                        // adds no entries and leaves the total unchanged.
                        dsResponse = dbHelper.GetDataSet(DBPropertyLocal.GetTransactionByUserOrEquip, parameters, CommandType.StoredProcedure);
                        if (dsResponse.Tables[0].Rows.Count > 0)
                        {
                            for (int i = 0; i <= dsResponse.Tables[0].Rows.Count - 1; i++)
                            {
                                EMTransaction.TransactionHistory transactionHistory = new EMTransaction.TransactionHistory();

                                transactionHistory.transactionId = dsResponse.Tables[0].Rows[i]["TransactionId"].ToString();
                                // Date columns are turned into strings and then parsed back with
                                // Convert.ToDateTime. The result therefore depends on the current
                                // culture being able to read its own date format.
                                transactionHistory.lastModifiedDate = Convert.ToDateTime(dsResponse.Tables[0].Rows[i]["ModifiedOn"].ToString());
                                transactionHistory.isSubmitted = Convert.ToInt32(dsResponse.Tables[0].Rows[i]["IsSubmitted"].ToString());
                                transactionHistory.userId = dsResponse.Tables[0].Rows[i]["UserId"].ToString();
                                transactionHistory.userName = dsResponse.Tables[0].Rows[i]["UserName"].ToString();
                                // ReportName holds several report file names joined by the "#$!"
                                // delimiter. Splitting it gives the array that is later matched
                                // against download URLs. A single name with no delimiter becomes a
                                // one-item array.
                                transactionHistory.reportName = dsResponse.Tables[0].Rows[i]["ReportName"].ToString().Split("#$!");
                                transactionHistory.templateId = dsResponse.Tables[0].Rows[i]["TemplateId"].ToString();
                                transactionHistory.templateName = dsResponse.Tables[0].Rows[i]["TemplateName"].ToString();
                                // AdditionalInfo is deserialized with Newtonsoft into a dictionary
                                // of dynamic values. The unit-number branch reads SONumber from
                                // this dictionary and later adds SOCreationDate and SOStatus to
                                // it.
                                transactionHistory.additionalInfo = ECCommon.DeserializeObjectUsingNewtonsoft<Dictionary<string, dynamic>>(dsResponse.Tables[0].Rows[i]["AdditionalInfo"].ToString());
                                transactionHistory.activityId = dsResponse.Tables[0].Rows[i]["ActivityTypeId"].ToString();
                                // The stored activity type name is used as a localization key for
                                // the request's language and tenant. Convert.ToString turns a
                                // DBNull name into an empty key instead of throwing.
                                transactionHistory.activityName = GetLocalizationDataByKey(langCode, Convert.ToString(dsResponse.Tables[0].Rows[i]["ActivityTypeName"]), transactionRequest.tenantCode);
                                transactionHistory.activityNo = dsResponse.Tables[0].Rows[i]["ActivityNo"].ToString();
                                transactionHistory.transactionChecksum = dsResponse.Tables[0].Rows[i]["TransactionChecksum"].ToString();
                                transactionHistory.IDMSession = dsResponse.Tables[0].Rows[i]["IDMSession"].ToString();
                                // Convert.ToBoolean is given the raw column value. A DBNull here
                                // throws, which sends control to the catch block, where the error
                                // is logged and rethrown.
                                transactionHistory.isFinalSubmitted = Convert.ToBoolean(dsResponse.Tables[0].Rows[i]["isFinalSubmitted"]);
                                transactionHistory.creationDate = Convert.ToDateTime(dsResponse.Tables[0].Rows[i]["CreatedOn"].ToString());
                                transactionHistoryList.transactionHistory.Add(transactionHistory);
                            }
                            // Every query result carries the same TotalRecords value, so the first
                            // row is read. The segments' totals are added up, as their entries are.
                            transactionHistoryList.totalTransaction += Convert.ToInt32(dsResponse.Tables[0].Rows[0]["TotalRecords"]);
                        }
                    }

                }
                else if (transactionRequest.listUnitNo != null && transactionRequest.listUnitNo.Count > 0)
                {
                    // Each unit number gets its own query with a blank service segment. The same
                    // paging and filter parameters are used as in the segment branch, and the
                    // totals are added together in the same way.
                    foreach (var item in transactionRequest.listUnitNo)
                    {
                        parameters = new List<DbParameter>() { dbHelper.GetParameter(DBParameterLocal.ModuleId, transactionRequest.moduleId),
                                    dbHelper.GetParameter(DBParameterLocal.Company, transactionRequest.company),
                                    dbHelper.GetParameter(DBParameterLocal.ServiceOrder, transactionRequest.serviceOrder),
                                    dbHelper.GetParameter(DBParameterLocal.ServiceSegment, ""),
                                    dbHelper.GetParameter(DBParameterLocal.UnitNo, item),
                                    dbHelper.GetParameter(DBParameterLocal.PageSize, configManager.GetAppConfigByKey("TransactionPageSize", transactionRequest.tenantCode, currentUser, Convert.ToInt16(transactionRequest.moduleId)).Value),
                                    dbHelper.GetParameter(DBParameterLocal.PageIndex, Convert.ToInt32(transactionRequest.pageIndex)),
                                    dbHelper.GetParameter(DBParameterLocal.UserId, transactionRequest.userId),
                                    dbHelper.GetParameter(DBParameterLocal.TransactionStatus, transactionRequest.transactionStatus),
                                    dbHelper.GetParameter(DBParameterLocal.TransactionId, transactionRequest.transactionId),
                                    dbHelper.GetParameter(DBParameterLocal.ShowAllTransaction, transactionRequest.showAllTrn) };
                        dsResponse = dbHelper.GetDataSet(DBPropertyLocal.GetTransactionByUserOrEquip, parameters, CommandType.StoredProcedure);
                        if (dsResponse.Tables[0].Rows.Count > 0)
                        {
                            for (int i = 0; i <= dsResponse.Tables[0].Rows.Count - 1; i++)
                            {
                                EMTransaction.TransactionHistory transactionHistory = new EMTransaction.TransactionHistory();

                                transactionHistory.transactionId = dsResponse.Tables[0].Rows[i]["TransactionId"].ToString();
                                transactionHistory.lastModifiedDate = Convert.ToDateTime(dsResponse.Tables[0].Rows[i]["ModifiedOn"].ToString());
                                transactionHistory.isSubmitted = Convert.ToInt32(dsResponse.Tables[0].Rows[i]["IsSubmitted"].ToString());
                                transactionHistory.userId = dsResponse.Tables[0].Rows[i]["UserId"].ToString();
                                transactionHistory.userName = dsResponse.Tables[0].Rows[i]["UserName"].ToString();
                                transactionHistory.reportName = dsResponse.Tables[0].Rows[i]["ReportName"].ToString().Split("#$!");
                                transactionHistory.templateId = dsResponse.Tables[0].Rows[i]["TemplateId"].ToString();
                                transactionHistory.templateName = dsResponse.Tables[0].Rows[i]["TemplateName"].ToString();
                                transactionHistory.additionalInfo = ECCommon.DeserializeObjectUsingNewtonsoft<Dictionary<string, dynamic>>(dsResponse.Tables[0].Rows[i]["AdditionalInfo"].ToString());
                                // Only entries whose SONumber key exists and is neither null nor
                                // empty add a service order to the ERP lookup. The comparisons run
                                // on dynamic values at runtime.
                                if (transactionHistory.additionalInfo.ContainsKey("SONumber") && transactionHistory.additionalInfo["SONumber"] != null && transactionHistory.additionalInfo["SONumber"] != "")
                                {
                                    string soNumber = transactionHistory.additionalInfo["SONumber"].ToString();
                                    // Each number is wrapped in single quotes, and any single
                                    // quote inside it is doubled, before it joins the
                                    // comma-separated list. For example, AB'1 becomes 'AB''1'. The
                                    // Contains check keeps each quoted number in the list only
                                    // once.
                                    string quotedServiceOrder = "'" + soNumber.Replace("'", "''") + "'";
                                    if (!ListServiceOrder.Contains(quotedServiceOrder))
                                    {
                                        ListServiceOrder.Add(quotedServiceOrder);
                                    }
                                }
                                transactionHistory.activityId = dsResponse.Tables[0].Rows[i]["ActivityTypeId"].ToString();
                                transactionHistory.activityName = GetLocalizationDataByKey(langCode, Convert.ToString(dsResponse.Tables[0].Rows[i]["ActivityTypeName"]), transactionRequest.tenantCode);
                                transactionHistory.activityNo = dsResponse.Tables[0].Rows[i]["ActivityNo"].ToString();
                                transactionHistory.transactionChecksum = dsResponse.Tables[0].Rows[i]["TransactionChecksum"].ToString();
                                transactionHistory.IDMSession = dsResponse.Tables[0].Rows[i]["IDMSession"].ToString();
                                transactionHistory.creationDate = Convert.ToDateTime(dsResponse.Tables[0].Rows[i]["CreatedOn"].ToString());
                                transactionHistory.isFinalSubmitted = Convert.ToBoolean(dsResponse.Tables[0].Rows[i]["isFinalSubmitted"]);


                                transactionHistoryList.transactionHistory.Add(transactionHistory);
                            }
                            // The total is added here for every unit whose query returned rows,
                            // just as in the segment branch.
                            transactionHistoryList.totalTransaction += Convert.ToInt32(dsResponse.Tables[0].Rows[0]["TotalRecords"]);
                        }
                        // This lookup runs after each unit's query, not once after the loop.
                        // Entries from earlier units can have their service order fields written
                        // again with the same ERP values.
                        if (ListServiceOrder.Count > 0)
                        {
                            // Joining gives one parameter string such as 'A1','B2', which is sent
                            // to the ERP stored procedure together with the request's company.
                            string serviceOrders = string.Join(",", ListServiceOrder.ToArray());
                            List<DbParameter> SOparameters = new List<DbParameter>() { dbHelperERP.GetParameter(DBParameterERP.ServiceOrder, serviceOrders),
                            dbHelperERP.GetParameter(DBParameterERP.Company,transactionRequest.company)};
                            DataSet ServiceOrderDetails = dbHelperERP.GetDataSet(DBPropertyERP.GetServiceOrderDetails, SOparameters, CommandType.StoredProcedure);
                            // A null DataSet or an empty first table leaves every entry's
                            // additional info as it was.
                            if (ServiceOrderDetails != null && ServiceOrderDetails.Tables[0].Rows.Count > 0)
                            {
                                for (int i = 0; i < ServiceOrderDetails.Tables[0].Rows.Count; i++)
                                {
                                    // Each ERP row is matched by comparing its ServiceOrderNo with
                                    // the entry's raw, unquoted SONumber text. FirstOrDefault
                                    // means only the first entry in the list with that number
                                    // receives the details; later entries with the same SONumber
                                    // are not updated.
                                    var matchingHistory = transactionHistoryList.transactionHistory.Where(e => (e.additionalInfo.ContainsKey("SONumber") && e.additionalInfo["SONumber"] != null && e.additionalInfo["SONumber"].ToString() == ServiceOrderDetails.Tables[0].Rows[i]["ServiceOrderNo"].ToString())).FirstOrDefault();

                                    if (matchingHistory != null)
                                    {
                                        // SOCreationDate is stored as a DateTime parsed from the
                                        // ERP CreatedOn column. It replaces an existing value or
                                        // adds the key, so the entry always ends up with the ERP
                                        // date.
                                        if (matchingHistory.additionalInfo.ContainsKey("SOCreationDate"))
                                            matchingHistory.additionalInfo["SOCreationDate"] = Convert.ToDateTime(ServiceOrderDetails.Tables[0].Rows[i]["CreatedOn"].ToString());
                                        else
                                            matchingHistory.additionalInfo.Add("SOCreationDate", Convert.ToDateTime(ServiceOrderDetails.Tables[0].Rows[i]["CreatedOn"].ToString()));

                                        // SOStatus is stored as the ERP status text. Like the
                                        // date, it overwrites any value that came from the
                                        // transaction's own AdditionalInfo.
                                        if (matchingHistory.additionalInfo.ContainsKey("SOStatus"))
                                            matchingHistory.additionalInfo["SOStatus"] = ServiceOrderDetails.Tables[0].Rows[i]["ServiceOrderStatus"].ToString();
                                        else
                                            matchingHistory.additionalInfo.Add("SOStatus", ServiceOrderDetails.Tables[0].Rows[i]["ServiceOrderStatus"].ToString());
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // With no segment or unit list, one query runs with both of those parameters
                    // blank. Filtering then relies only on the service order, user, status,
                    // transaction ID and show-all values from the request.
                    parameters = new List<DbParameter>() { dbHelper.GetParameter(DBParameterLocal.ModuleId, transactionRequest.moduleId),
                                    dbHelper.GetParameter(DBParameterLocal.Company, transactionRequest.company),
                                    dbHelper.GetParameter(DBParameterLocal.ServiceOrder, transactionRequest.serviceOrder),
                                    dbHelper.GetParameter(DBParameterLocal.ServiceSegment, ""),
                                    dbHelper.GetParameter(DBParameterLocal.UnitNo, ""),
                                    dbHelper.GetParameter(DBParameterLocal.PageSize, configManager.GetAppConfigByKey("TransactionPageSize", transactionRequest.tenantCode, currentUser, Convert.ToInt16(transactionRequest.moduleId)).Value),
                                    dbHelper.GetParameter(DBParameterLocal.PageIndex, Convert.ToInt32(transactionRequest.pageIndex)),
                                    dbHelper.GetParameter(DBParameterLocal.UserId, transactionRequest.userId),
                                    dbHelper.GetParameter(DBParameterLocal.TransactionStatus, transactionRequest.transactionStatus),
                                    dbHelper.GetParameter(DBParameterLocal.TransactionId, transactionRequest.transactionId),
                                    dbHelper.GetParameter(DBParameterLocal.ShowAllTransaction, transactionRequest.showAllTrn) };
                    dsResponse = dbHelper.GetDataSet(DBPropertyLocal.GetTransactionByUserOrEquip, parameters, CommandType.StoredProcedure);
                    if (dsResponse.Tables[0].Rows.Count > 0)
                    {
                        for (int i = 0; i <= dsResponse.Tables[0].Rows.Count - 1; i++)
                        {
                            EMTransaction.TransactionHistory transactionHistory = new EMTransaction.TransactionHistory();

                            transactionHistory.transactionId = dsResponse.Tables[0].Rows[i]["TransactionId"].ToString();
                            transactionHistory.lastModifiedDate = Convert.ToDateTime(dsResponse.Tables[0].Rows[i]["ModifiedOn"].ToString());
                            transactionHistory.isSubmitted = Convert.ToInt32(dsResponse.Tables[0].Rows[i]["IsSubmitted"].ToString());
                            transactionHistory.userId = dsResponse.Tables[0].Rows[i]["UserId"].ToString();
                            transactionHistory.userName = dsResponse.Tables[0].Rows[i]["UserName"].ToString();
                            transactionHistory.reportName = dsResponse.Tables[0].Rows[i]["ReportName"].ToString().Split("#$!");
                            transactionHistory.templateId = dsResponse.Tables[0].Rows[i]["TemplateId"].ToString();
                            transactionHistory.templateName = dsResponse.Tables[0].Rows[i]["TemplateName"].ToString();
                            transactionHistory.additionalInfo = ECCommon.DeserializeObjectUsingNewtonsoft<Dictionary<string, dynamic>>(dsResponse.Tables[0].Rows[i]["AdditionalInfo"].ToString());
                            transactionHistory.activityId = dsResponse.Tables[0].Rows[i]["ActivityTypeId"].ToString();
                            transactionHistory.activityName = GetLocalizationDataByKey(langCode, Convert.ToString(dsResponse.Tables[0].Rows[i]["ActivityTypeName"]), transactionRequest.tenantCode);
                            transactionHistory.activityNo = dsResponse.Tables[0].Rows[i]["ActivityNo"].ToString();
                            transactionHistory.transactionChecksum = dsResponse.Tables[0].Rows[i]["TransactionChecksum"].ToString();
                            transactionHistory.IDMSession = dsResponse.Tables[0].Rows[i]["IDMSession"].ToString();
                            transactionHistory.isFinalSubmitted = Convert.ToBoolean(dsResponse.Tables[0].Rows[i]["isFinalSubmitted"]);
                            transactionHistory.creationDate = Convert.ToDateTime(dsResponse.Tables[0].Rows[i]["CreatedOn"].ToString());
                            transactionHistoryList.transactionHistory.Add(transactionHistory);
                        }
                        // Only one query runs in this branch, so the total is assigned directly
                        // instead of being added up.
                        transactionHistoryList.totalTransaction = Convert.ToInt32(dsResponse.Tables[0].Rows[0]["TotalRecords"]);
                    }
                }


                // The document lookup is skipped when no entries were loaded. In that case
                // reportList stays as the TransactionHistory constructor left it.
                if (transactionHistoryList.transactionHistory.Count > 0)
                {
                    // Download URLs for pdf documents are requested once for the whole list, using
                    // the master database helper and the request's module, company and tenant.
                    // They are then matched to entries in memory.
                    List<EMTransaction.DownloadUrl> urlList = new DocumentManager(_distributedCache).GetAllDocumentUrls(transactionHistoryList.transactionHistory, Convert.ToInt32(transactionRequest.moduleId), transactionRequest.company, "pdf", transactionRequest.tenantCode, dbHelper, configManager, defaultSetting, false);
                    // When the lookup returns null or no URLs, no entry gets a reportList from
                    // this method.
                    if (urlList != null && urlList.Count > 0)
                    {
                        foreach (EMTransaction.TransactionHistory transactionHistory in transactionHistoryList.transactionHistory)
                        {
                            transactionHistory.reportList = new List<EMTransaction.DownloadUrl>();
                            // Reports are matched in the order their names appear in reportName. A
                            // name with no matching URL is skipped, so reportList can be shorter
                            // than reportName.
                            foreach (string fileName in transactionHistory.reportName)
                            {
                                foreach (EMTransaction.DownloadUrl item in urlList)
                                {
                                    // File names are compared after trimming both sides, and the
                                    // comparison is case-sensitive. The break attaches only the
                                    // first URL with a matching name, even if urlList holds more
                                    // than one.
                                    if (item.filename.Trim() == fileName.Trim())
                                    {
                                        transactionHistory.reportList.Add(item);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }


                // The end entry uses the flag computed at the start, so a logging setting changed
                // during the call does not affect it.
                if (isNLogEnabled)
                {
                    NLogger.AddLogDetails(Convert.ToInt16(transactionRequest.moduleId), transactionRequest.tenantCode, transactionRequest.currentUser != null ? transactionRequest.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "");
                }
            }
            catch (Exception ex)
            {
                // Exception logging is controlled by its own tenant setting, separate from the
                // user trace check. Errors can therefore be logged even when start and end logging
                // were off.
                if (NLogger.CheckExceptionNLog(transactionRequest.tenantCode, "api"))
                {
                    // If tracing was off, methodInput was never filled at the start, so the
                    // request parameters are serialized here for the exception entry.
                    if (methodInput == string.Empty)
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), transactionRequest);
                    string exSerialiseObject = NLogger.GetSerializedData(ex, "", "");
                    NLogger.AddLogDetails(Convert.ToInt16(transactionRequest.moduleId), transactionRequest.tenantCode, transactionRequest.currentUser != null ? transactionRequest.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exSerialiseObject);
                }

                // A bare throw rethrows the original exception with its stack trace intact, so
                // callers get the failure instead of a partly filled list.
                throw;
            }
            // On success this list holds every entry from all queries run, plus the sum of their
            // TotalRecords, or zero when no query returned rows.
            return transactionHistoryList;
        }
        #endregion Get transaction list by User, Equipment number and service order

    }
    #endregion User management
}
