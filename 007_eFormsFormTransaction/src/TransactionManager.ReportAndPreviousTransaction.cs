/*
 * Builds PDF reports for a saved form transaction and loads the most recent matching transaction
 * so it can be shown again. GenerateReport calls GetTransactionInfo to read the transaction row,
 * then creates one PDF for each report layout tied to the transaction's template, company and
 * service center. It then stores the joined report file names back on the transaction.
 * GetPreviousTransaction reads a previous transaction, merges in fresh static and dynamic lookup
 * data, clears some answers and renumbers the top-level questions. All three methods create a
 * tenant-specific DBHelper for the primary database and reassign the shared tenantHelper field,
 * and the two logging methods also share the methodInput field.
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
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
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
        /// <summary>
        /// Generate report
        /// </summary>
        /// <param name="generateReportInfo">Object which holds data required to generate report</param>
        /// <param name="tenantCode">Tenant code</param>
        /// <param name="isOffline">Denotes whether app is opened in online mode or offline mode</param>
        /// <returns>List of generated report download details</returns>
        public List<DownloadUrl> GenerateReport(GenerateReportInfo generateReportInfo, string tenantCode, string rootPath, AppConfigManager configManager, ChunkDetails chunkDetails, IOptions<DefaultSetting> defaultSetting, bool isOffline = false)
        {
            // objDownload holds the result of the latest CreatePDF call. finalFileName collects
            // the names of the reports that were produced, joined by "#$!".
            DownloadUrl objDownload;
            string finalFileName = "";
            List<DownloadUrl> downloadUrl = new List<DownloadUrl>();
            // Any exception is logged when exception logging is enabled and is then rethrown, so
            // callers never get a partial list back on failure.
            try
            {
                //Logging
                bool bNLogEnabled = NLogger.CheckEnableNLog(generateReportInfo.tenantCode, "api") && NLogger.CheckUserTraceNLog(generateReportInfo.tenantCode, generateReportInfo.currentUser != null ? generateReportInfo.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                // Start and end logging need two things: API logging must be on for the tenant,
                // and tracing must be on for the current user. A null user is passed as an empty
                // string. Logging reads generateReportInfo.tenantCode, while the database work
                // uses the tenantCode argument.
                if (bNLogEnabled)
                {
                    //Method input parameters
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { generateReportInfo });

                    //Logging method start
                    NLogger.AddLogDetails(generateReportInfo?.moduleId ?? 0, generateReportInfo.tenantCode, generateReportInfo.currentUser != null ? generateReportInfo.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                // This reassigns the shared tenantHelper field. It then builds a DBHelper on the
                // tenant's primary database, which is used for signatures, layouts and the final
                // update.
                tenantHelper = new TenantHelper();
                DBHelper dbHelper = new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.PRIMARY_DB);
                //Get Transaction Info
                List<DbParameter> oParameterTransaction = new List<DbParameter>();
                oParameterTransaction.Add(dbHelper.GetParameter(DBParameterLocal.TransactionId, generateReportInfo.TransactionId));
                // Opens its own tenant connection through GetTransactionInfo. Only row 0 of table
                // 0 is read below, for template JSON, additional info, company, formats, time
                // zone, user and session values.
                DataSet dsTransactionDetails = GetTransactionInfo(generateReportInfo.TransactionId, tenantCode);

                // Signatures are loaded before the check for a transaction row. The same list is
                // then passed to every CreatePDF call.
                List<SignatureDetails> objSignatures = new PictureManager().GetSignaturesByTransaction(generateReportInfo.TransactionId, dbHelper);
                // When the transaction has no row, no report is built, the transaction is not
                // updated and an empty list is returned.
                if (dsTransactionDetails.Tables[0] != null && dsTransactionDetails.Tables[0].Rows.Count > 0)
                {
                    // AdditionalInfo is deserialized once into a string dictionary and reused for
                    // every layout.
                    Dictionary<string, string> dicAdditionalInfo = CommonManager.DeserializeObjectUsingNewtonsoft<Dictionary<string, string>>(dsTransactionDetails.Tables[0].Rows[0]["AdditionalInfo"].ToString());
                    DocumentManager oManager = new DocumentManager(_distributedCache);
                    List<DbParameter> oParameterTemplate = new List<DbParameter>() {
                        dbHelper.GetParameter(DBParameterLocal.TemplateId, Convert.ToInt32(dsTransactionDetails.Tables[0].Rows[0]["TemplateId"].ToString())),
                        dbHelper.GetParameter(DBParameterLocal.Company, Convert.ToInt32(dsTransactionDetails.Tables[0].Rows[0]["Company"].ToString())),
                        dbHelper.GetParameter(DBParameterLocal.ServiceCenter, dsTransactionDetails.Tables[0].Rows[0]["ServiceCenterCode"].ToString())
                    };

                    // Looks up the report layouts by template id, company and service center.
                    // TemplateId and Company are converted from the transaction row to Int32, so a
                    // non-numeric value throws here.
                    DataSet dsReportLayout = dbHelper.GetDataSet(DBPropertyLocal.GetReportHtmlPathByTemplateId, oParameterTemplate, CommandType.StoredProcedure);
                    if (dsReportLayout.Tables[0].Rows.Count > 0)
                    {
                        // Each layout row produces one CreatePDF call. The row supplies
                        // ReportPath, Banner, TemplateReportName, ReportLayoutId and Orientation,
                        // and transaction-level values come from row 0 of the transaction data.
                        for (int k = 0; k <= dsReportLayout.Tables[0].Rows.Count - 1; k++)
                        {
                            // The banner stays null when the column renders as an empty string,
                            // which includes a database null. Otherwise the stored value is cast
                            // directly to a byte array.
                            byte[] banner = null;
                            //Get banner if provided
                            if (dsReportLayout.Tables[0].Rows[k]["Banner"].ToString() != "")
                            {
                                banner = (byte[])dsReportLayout.Tables[0].Rows[k]["Banner"];
                            }
                            //Modify report file name when multiple reports are generated
                            if (dsReportLayout.Tables[0].Rows.Count > 1 && k == 0)
                            {
                                // With more than one layout, the first pass inserts "_1" before
                                // every dot in the file name. For example, "report.pdf" becomes
                                // "report_1.pdf".
                                generateReportInfo.FileName = generateReportInfo.FileName.Replace(".", "_" + (k + 1).ToString() + ".");
                            }
                            else if (dsReportLayout.Tables[0].Rows.Count > 1)
                            {
                                // Later passes swap the previous suffix for the next one. For
                                // example, on k=1 "report_1.pdf" becomes "report_2.pdf". FileName
                                // on the caller's object is changed in place, so after the loop it
                                // holds the last suffix.
                                generateReportInfo.FileName = generateReportInfo.FileName.Replace("_" + k.ToString() + ".", "_" + (k + 1).ToString() + ".");
                            }

                            //Generate report based on report settings provided
                            objDownload = oManager.CreatePDF(CommonManager.DeserializeObjectUsingNewtonsoft<TemplateInfo>(dsTransactionDetails.Tables[0].Rows[0]["TemplateJson"].ToString()), dicAdditionalInfo, dsTransactionDetails.Tables[0].Rows[0]["Company"].ToString(), dsTransactionDetails.Tables[0].Rows[0]["ActivityTypeName"].ToString(), generateReportInfo, objSignatures, tenantCode, rootPath, dbHelper, configManager, dsReportLayout.Tables[0].Rows[k]["ReportPath"].ToString(), banner, dsReportLayout.Tables[0].Rows[k]["TemplateReportName"].ToString(), dsReportLayout.Tables[0].Rows[k]["ReportLayoutId"].ToString(), chunkDetails, defaultSetting, dsTransactionDetails.Tables[0].Rows[0]["trnDateFormat"].ToString(), dsTransactionDetails.Tables[0].Rows[0]["trnTimeFormat"].ToString(), dsTransactionDetails.Tables[0].Rows[0]["trnTimeZone"].ToString(), dsTransactionDetails.Tables[0].Rows[0]["UserId"].ToString(), dsTransactionDetails.Tables[0].Rows[0]["ActivityTypeId"].ToString(), false, isOffline, dsTransactionDetails.Tables[0].Rows[0]["IDMSession"].ToString(), dsReportLayout.Tables[0].Rows[k]["Orientation"].ToString());

                            // A report counts as generated only when it has a non-empty fileurl.
                            // Reports without one are left out of both the returned list and the
                            // stored name.
                            if (objDownload.fileurl != null && objDownload.fileurl != "" && objDownload.fileurl != string.Empty)
                            {
                                //Return report details if report is generated
                                downloadUrl.Add(objDownload);
                                // The separator is added before every name except the one from row
                                // index 0. So two reports give "report_1.pdf#$!report_2.pdf".
                                if (k != 0)
                                    finalFileName += "#$!";
                                finalFileName += objDownload.filename;
                            }
                        }
                    }
                    //Update transaction with report name 
                    if (downloadUrl.Count > 0)
                    {
                        // The transaction's report name is updated only when at least one report
                        // was produced. The stored value is the joined name string built above.
                        List<DbParameter> oParameters = new List<DbParameter>() {
                            dbHelper.GetParameter(DBParameterLocal.TransactionId, generateReportInfo.TransactionId),
                            dbHelper.GetParameter(DBParameterLocal.ReportName, finalFileName)
                        };
                        dbHelper.ExecuteNonQuery(DBPropertyLocal.UpdateTransactionForSubmission, oParameters, CommandType.StoredProcedure);
                    }
                }

                //Logging
                if (bNLogEnabled)
                {
                    //Logging method end
                    NLogger.AddLogDetails(generateReportInfo?.moduleId ?? 0, generateReportInfo.tenantCode, generateReportInfo.currentUser != null ? generateReportInfo.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "");
                }
            }
            catch (Exception ex)
            {
                //Exception logging
                if (NLogger.CheckExceptionNLog(generateReportInfo.tenantCode, "api"))
                {
                    // methodInput is a shared member, not a local. It is filled here only if start
                    // logging did not already fill it.
                    if (methodInput == string.Empty)
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { generateReportInfo });
                    // The exception is serialized and logged along with its message and stack
                    // trace.
                    string exp = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(generateReportInfo?.moduleId ?? 0, generateReportInfo.tenantCode, generateReportInfo.currentUser != null ? generateReportInfo.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exp);
                }

                // A bare throw rethrows the original exception and keeps its stack trace.
                throw;
            }
            // The list is empty when there is no transaction row, when no layouts exist, or when
            // every CreatePDF result lacked a URL.
            return downloadUrl;
        }

        /// <summary>
        /// Get Transaction Info
        /// </summary>
        /// <param name="TransactionId">Transaction Id against which detail needs to be fetched</param>
        /// <param name="tenantCode">Tenant code</param>
        /// <returns>DataSet</returns>
        public DataSet GetTransactionInfo(int TransactionId, string tenantCode)
        {
            // Reassigns the shared tenantHelper field before the database work starts.
            tenantHelper = new TenantHelper();
            // The catch only rethrows, so any database error reaches the caller unchanged and
            // nothing is logged here.
            try
            {
                // Each call opens its own DBHelper for the tenant's primary database. This one is
                // separate from any helper the caller already holds.
                DBHelper dbHelper = new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.PRIMARY_DB);
                List<DbParameter> oParameter = new List<DbParameter>() {
                    dbHelper.GetParameter(DBParameterLocal.TransactionId, TransactionId)
                };
                // Returns the stored procedure's DataSet as it is. GenerateReport expects table 0
                // to hold the transaction's template and context columns.
                return dbHelper.GetDataSet(DBPropertyLocal.GetTransactionTemplateData, oParameter, CommandType.StoredProcedure);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Get Previous transaction information
        /// </summary>
        /// <param name="transactionInfo">PreviousTransactionInfo</param>
        /// <param name="tenantCode">tenantCode</param>
        /// <returns>PreviousTransactionInfo</returns>
        public PreviousTransactionInfo GetPreviousTransaction(PreviousTransactionInfo transactionInfo, string tenantCode)
        {
            // A new empty object is always returned when no previous row exists. In that case its
            // templateInfo is null, so the enrichment and numbering steps below are skipped.
            PreviousTransactionInfo objPrevInfo = new PreviousTransactionInfo();
            try
            {
                //Logging
                bool bNLogEnabled = NLogger.CheckEnableNLog(transactionInfo.tenantCode, "api") && NLogger.CheckUserTraceNLog(transactionInfo.tenantCode, transactionInfo.currentUser != null ? transactionInfo.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                // Start logging is enabled only when API logging is on for the tenant and tracing
                // is on for the user. The serialized input is kept in the shared methodInput
                // member.
                if (bNLogEnabled)
                {
                    //Input parameters
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { transactionInfo });

                    //Logging method start
                    NLogger.AddLogDetails(transactionInfo?.moduleId ?? 0, transactionInfo.tenantCode, transactionInfo.currentUser != null ? transactionInfo.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                tenantHelper = new TenantHelper();
                DBHelper dbHelper = new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.PRIMARY_DB);
                // The previous transaction is matched on template, module, activity type, company,
                // service order, service segment, unit and user.
                List<DbParameter> oParameters = new List<DbParameter>() {
                    dbHelper.GetParameter(DBParameterLocal.TemplateId, transactionInfo.templateId),
                    dbHelper.GetParameter(DBParameterLocal.ModuleId, transactionInfo.moduleId),
                    dbHelper.GetParameter(DBParameterLocal.ActivityTypeId, transactionInfo.ActivityTypeId),
                    dbHelper.GetParameter(DBParameterLocal.Company, transactionInfo.company),
                    dbHelper.GetParameter(DBParameterLocal.ServiceOrder, transactionInfo.serviceOrder),
                    dbHelper.GetParameter(DBParameterLocal.ServiceSegment, transactionInfo.serviceSegment),
                    dbHelper.GetParameter(DBParameterLocal.UnitNo, transactionInfo.unitNo),
                    dbHelper.GetParameter(DBParameterLocal.UserId, transactionInfo.userId)
                };
                DataSet dsDetails = dbHelper.GetDataSet(DBPropertyLocal.GetPreviousTemplateTransactionInfo, oParameters, CommandType.StoredProcedure);
                // Every returned row overwrites the same object, so when several rows come back,
                // the last row's values are the ones returned.
                for (int i = 0; i <= dsDetails.Tables[0].Rows.Count - 1; i++)
                {
                    // The key fields are copied from the request and not from the row, so they
                    // echo what the caller asked for.
                    objPrevInfo.templateId = transactionInfo.templateId;
                    objPrevInfo.moduleId = transactionInfo.moduleId;
                    objPrevInfo.ActivityTypeId = transactionInfo.ActivityTypeId;
                    objPrevInfo.company = transactionInfo.company;
                    objPrevInfo.serviceOrder = transactionInfo.serviceOrder;
                    objPrevInfo.serviceSegment = transactionInfo.serviceSegment;
                    objPrevInfo.unitNo = transactionInfo.unitNo;
                    // IsMigratedData is parsed from its string form, such as "True" or "False".
                    // Any other text throws.
                    objPrevInfo.IsMigratedData = Convert.ToBoolean(dsDetails.Tables[0].Rows[i]["IsMigratedData"].ToString());
                    // Migrated rows get no template and no additional info. A null templateInfo
                    // later skips the lookup enrichment and the question numbering.
                    objPrevInfo.templateInfo = objPrevInfo.IsMigratedData ? null : CommonManager.DeserializeObjectUsingNewtonsoft<TemplateInfo>(dsDetails.Tables[0].Rows[i]["TemplateJson"].ToString());
                    objPrevInfo.transactionId = Convert.ToInt32(dsDetails.Tables[0].Rows[i]["TransactionId"]);
                    objPrevInfo.transactionChecksum = dsDetails.Tables[0].Rows[i]["TransactionChecksum"].ToString();
                    objPrevInfo.isSubmitted = dsDetails.Tables[0].Rows[i]["IsSubmitted"].ToString();
                    // Unlike the template, this uses JsonConvert directly to read AdditionalInfo
                    // into a string dictionary.
                    objPrevInfo.additionalInfo = objPrevInfo.IsMigratedData ? null : JsonConvert.DeserializeObject<Dictionary<string, string>>(dsDetails.Tables[0].Rows[i]["AdditionalInfo"].ToString());
                    objPrevInfo.serviceCenter = dsDetails.Tables[0].Rows[i]["ServiceCenterCode"].ToString();
                    // IsFinalSubmitted is converted from the raw column value, not from its string
                    // form.
                    objPrevInfo.isFinalSubmitted = Convert.ToBoolean(dsDetails.Tables[0].Rows[i]["IsFinalSubmitted"]);
                }

                //Get Default Info
                if (objPrevInfo.templateInfo != null && objPrevInfo.templateId > 0)
                {
                    // paramData is the key-value context passed to both lookup calls. Keys are
                    // case-sensitive and must keep the names the lookups read.
                    Dictionary<string, string> paramData = new Dictionary<string, string>();
                    paramData.Add("templateId", Convert.ToString(objPrevInfo.templateId));
                    paramData.Add("unitNo", Convert.ToString(objPrevInfo.unitNo));
                    paramData.Add("company", Convert.ToString(objPrevInfo.company));
                    paramData.Add("IsUserMeterAuthorized", Convert.ToString(transactionInfo.IsUserMeterAuthorized));
                    paramData.Add("EquipmentType", Convert.ToString(objPrevInfo.additionalInfo?.ContainsKey("EquipmentType") == true ? objPrevInfo.additionalInfo["EquipmentType"] : ""));
                    // Each of these keys falls back to "" when it is missing or when there is no
                    // additional info.
                    paramData.Add("rentalContractNo", Convert.ToString(objPrevInfo.additionalInfo?.ContainsKey("rentalContractNo") == true ? objPrevInfo.additionalInfo["rentalContractNo"] : ""));
                    // rentalPositionNo is read from the additional-info key "PositionNo".
                    paramData.Add("rentalPositionNo", Convert.ToString(objPrevInfo.additionalInfo?.ContainsKey("PositionNo") == true ? objPrevInfo.additionalInfo["PositionNo"] : ""));
                    // customerCode is read from the additional-info key "Customer".
                    paramData.Add("customerCode", Convert.ToString(objPrevInfo.additionalInfo?.ContainsKey("Customer") == true ? objPrevInfo.additionalInfo["Customer"] : ""));
                    paramData.Add("serviceOrder", Convert.ToString(objPrevInfo.serviceOrder));
                    paramData.Add("ActivityID", Convert.ToString(objPrevInfo.ActivityTypeId));
                    paramData.Add("serviceSegment", Convert.ToString(objPrevInfo.serviceSegment));
                    paramData.Add("moduleId", Convert.ToString(objPrevInfo.moduleId));
                    // A null current user is sent as an empty string. tenantCode, by contrast, is
                    // passed as it is.
                    paramData.Add("currentUser", transactionInfo.currentUser == null ? "" : transactionInfo.currentUser);
                    paramData.Add("tenantCode", transactionInfo.tenantCode);
                    paramData.Add("ServiceCenter", objPrevInfo.serviceCenter);

                    // Static field data replaces the template's own list only when the lookup
                    // returns at least one entry. A null or empty result keeps what the stored
                    // JSON held.
                    Dictionary<string, List<StaticDataForForm>> staticList = GetStaticTemplateData(paramData, tenantCode);
                    if (staticList != null && staticList.Count > 0)
                    {
                        objPrevInfo.templateInfo.staticFieldData = staticList;
                    }

                    // Dynamic field data follows the same rule: it replaces the template's list
                    // only when the lookup returns entries.
                    Dictionary<string, List<DynamicDataForForm>> dynamicList = GetDynamicTemplateData(paramData, tenantCode, false);
                    if (dynamicList != null && dynamicList.Count > 0)
                    {
                        objPrevInfo.templateInfo.dynamicFieldData = dynamicList;
                    }
                }

                //Set continuous question numbers
                int iCount = 0;
                if (objPrevInfo.templateInfo != null)
                {
                    // The loop walks every category and question in order, so numbering runs
                    // across category boundaries.
                    for (int i = 0; i < objPrevInfo.templateInfo.questionCategoryInfo.Count(); i++)
                    {
                        for (int j = 0; j < objPrevInfo.templateInfo.questionCategoryInfo[i].questionInfo.Count(); j++)
                        {
                            // When a category contains an answer type "25" question, every
                            // question in that category has its selection cleared. For questions
                            // with more than one option, the first dependant question of each
                            // option is cleared too. Running this again for another type "25"
                            // question in the same category gives the same result.
                            if (objPrevInfo.templateInfo.questionCategoryInfo[i].questionInfo[j].answerTypeId.Trim() == "25")
                            {
                                foreach (var questionInfo in objPrevInfo.templateInfo.questionCategoryInfo[i].questionInfo)
                                {
                                    questionInfo.selectedOption = null;
                                    if (questionInfo.options.Count > 1)
                                    {
                                        foreach (var option in questionInfo.options)
                                        {
                                            if (option.dependantQuestion != null && option.dependantQuestion.Count > 0)
                                            {
                                                option.dependantQuestion[0].selectedOption = null;
                                            }
                                        }
                                    }
                                }
                            }
                            // Answer type "16" clears only the selection of that one question.
                            if (objPrevInfo.templateInfo.questionCategoryInfo[i].questionInfo[j].answerTypeId.Trim() == "16")
                            {
                                objPrevInfo.templateInfo.questionCategoryInfo[i].questionInfo[j].selectedOption = null;
                            }

                            // Only questions with text and a positive sequence are renumbered. All
                            // other questions keep their stored questionNumber.
                            if (!string.IsNullOrEmpty(objPrevInfo.templateInfo.questionCategoryInfo[i].questionInfo[j].questionText) && objPrevInfo.templateInfo.questionCategoryInfo[i].questionInfo[j].questionSequence > 0)
                            {
                                // Top-level questions, where parentQuestion and parentAnswer both
                                // convert to 0, get the next running number. Child questions get
                                // "0". For example, the categories [top, child] and [top] are
                                // numbered "1", "0", "2".
                                if (Convert.ToInt32(objPrevInfo.templateInfo.questionCategoryInfo[i].questionInfo[j].parentQuestion) == 0 && Convert.ToInt32(objPrevInfo.templateInfo.questionCategoryInfo[i].questionInfo[j].parentAnswer) == 0)
                                {
                                    iCount = iCount + 1;
                                    objPrevInfo.templateInfo.questionCategoryInfo[i].questionInfo[j].questionNumber = Convert.ToString(iCount);
                                }
                                else
                                {
                                    objPrevInfo.templateInfo.questionCategoryInfo[i].questionInfo[j].questionNumber = "0";
                                }
                            }
                        }
                    }
                }

                //Logging
                if (bNLogEnabled)
                {
                    // End logging runs only on the success path and only when start logging was
                    // enabled.
                    NLogger.AddLogDetails(transactionInfo?.moduleId ?? 0, transactionInfo.tenantCode, transactionInfo.currentUser != null ? transactionInfo.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "");
                }
            }
            catch (Exception ex)
            {
                //Exception logging
                if (NLogger.CheckExceptionNLog(transactionInfo.tenantCode, "api"))
                {
                    // This fills the shared methodInput member only when it is still empty, before
                    // logging the serialized exception.
                    if (methodInput == string.Empty)
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { transactionInfo });
                    string exp = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(transactionInfo?.moduleId ?? 0, transactionInfo.tenantCode, transactionInfo.currentUser != null ? transactionInfo.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exp);
                }

                // Rethrows the exception with its original stack trace, so the caller gets no
                // partially built object.
                throw;
            }
            // Returns the object even when it is still empty, in which case all fields keep their
            // default values.
            return objPrevInfo;
        }
    }
}
