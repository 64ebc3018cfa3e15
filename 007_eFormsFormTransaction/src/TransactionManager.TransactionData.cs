/*
 * Reads form data for a tenant from its databases and maps it into model objects: unit
 * configuration rows, a paged transaction history, one transaction's template with renumbered
 * questions, and a filtered list of templates. Each method builds a DBHelper from the tenant data
 * that TenantHelper returns for a tenant code, runs a stored procedure, and reads the result
 * columns by name. The methods share the instance fields tenantHelper and methodInput. Each writes
 * start and end entries through NLogger when tenant logging and user tracing are on. On any
 * exception, each logs it when exception logging is on and then rethrows.
 */
using eForms.Common;
using eForms.Data.Common;
using eForms.Data.ERP;
using eForms.Data.Local;
using eForms.Logging;
using eForms.Master;
using eForms.Model.FormEngine;
using System.Data.Common;
using System.Reflection;


namespace eForms.FormTransaction
{
    public partial class TransactionManager
    {
        /// <summary>
        /// Returns one entry per row of the unit configuration procedure. The entry's key is the
        /// row's UnitNo and its value is a list of column-name/value pairs. The request needs the
        /// keys tenantCode, company and unitNo; currentUser and moduleId are optional.
        /// </summary>
        public List<DynamicDataForForm> GetUnitConfigurationData(Dictionary<string, string> unitConfig)
        {
            try
            {
                #region NLOG call

                // Logging runs only when both checks pass: the tenant-level api switch and the
                // trace check for the user. Here currentUser is optional, so an empty user name is
                // passed when the key is absent.
                bool isEnableNLog = NLogger.CheckEnableNLog(unitConfig["tenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(unitConfig["tenantCode"].ToString(), unitConfig.ContainsKey("currentUser") ? unitConfig["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isEnableNLog)
                {
                    // methodInput is an instance field set here so the catch block can reuse it.
                    // When logging is off it is not set here, and the catch block builds it only
                    // if it is still empty.
                    this.methodInput = Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), unitConfig);
                    // moduleId falls back to 0 when the key is missing or its value is null.
                    // Convert.ToInt16 throws for non-numeric text or values outside -32768 to
                    // 32767, and that exception goes to the catch block.
                    Logging.NLogger.AddLogDetails(unitConfig.ContainsKey("moduleId") && unitConfig["moduleId"] != null ? Convert.ToInt16(unitConfig["moduleId"]) : 0, unitConfig["tenantCode"].ToString(), unitConfig["tenantCode"].ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                #endregion

                List<DynamicDataForForm> metaData = new List<DynamicDataForForm>();

                // tenantHelper is a shared field that every method here replaces with a new
                // instance. It turns the tenant code into the connection data for the tenant's
                // database.
                tenantHelper = new TenantHelper();
                // Unit configuration comes from the PostgreSQL database. The other methods here
                // use SQL Server.
                DBHelper dbHelper = new(tenantHelper.GetTenantData(unitConfig["tenantCode"].ToString()), DBHelper.DatabaseType.PostgreSQL);

                List<string> columnNames = new();
                // This fixed list decides which reader columns are copied and in what order they
                // appear in each row's list. Reading a name the procedure does not return makes
                // the reader indexer throw.
                string cName = "unitno,serialno,description,physicalstatus,status,rfidnumber";
                DynamicDataForForm metaDataFromDB = null;
                columnNames = cName.Split(',').ToList();
                var unitConfigList = new List<DynamicDataForForm>();

                // Only company and unitNo go to the procedure. Either key missing from the
                // dictionary throws before the query runs.
                List<DbParameter> parameters = new List<DbParameter>
                    {
                        dbHelper.GetParameter(DBParameter.Company, unitConfig["company"].ToString()),
                        dbHelper.GetParameter(DBParameter.UnitNo, unitConfig["unitNo"].ToString())
                    };

                // The using block disposes the reader, and its connection resources, once all rows
                // are read or an exception leaves the block.
                using (DbDataReader dataReader = dbHelper.GetDataReader(DBProperty.GetUnitConfigurationAllColumns, parameters, System.Data.CommandType.StoredProcedure))
                {
                    // A null reader or one with no rows leaves unitConfigList empty, so the caller
                    // gets an empty list, not null.
                    if (dataReader != null && dataReader.HasRows)
                    {
                        while (dataReader.Read())
                        {
                            // Each row gets its own list of six pairs, in the order of
                            // columnNames.
                            List<DynamicDataForForm> fieldData = new List<DynamicDataForForm>();
                            for (int item = 0; item < columnNames.Count(); item++)
                            {
                                DynamicDataForForm unitConfigData = new DynamicDataForForm();
                                unitConfigData.key = columnNames[item];
                                // Values are stored as strings, and Convert.ToString turns a
                                // DBNull column into an empty string. For example, a row with
                                // unitno "U1" and status "Active" gives the pairs unitno="U1",
                                // ..., status="Active".
                                unitConfigData.value = (object)Convert.ToString(dataReader[columnNames[item]]);
                                fieldData.Add(unitConfigData);
                            }

                            metaDataFromDB = new DynamicDataForForm();
                            // The outer entry is keyed by the row's UnitNo and wraps the pair
                            // list. Two rows with the same unit number give two entries with the
                            // same key; nothing merges them.
                            metaDataFromDB.key = Convert.ToString(dataReader["UnitNo"]);
                            metaDataFromDB.value = fieldData;
                            unitConfigList.Add(metaDataFromDB);

                        }
                    }
                }
                List<DynamicDataForForm> result = unitConfigList;

                #region NLOG call

                if (isEnableNLog)
                {
                    // The end entry passes currentUser, or an empty string, as the user.
                    Logging.NLogger.AddLogDetails(unitConfig.ContainsKey("moduleId") && unitConfig["moduleId"] != null ? Convert.ToInt16(unitConfig["moduleId"]) : 0, unitConfig["tenantCode"].ToString(), unitConfig.ContainsKey("currentUser") ? unitConfig["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
                #endregion
                
                return result;
            }
            catch (Exception exp)
            {
                #region NLOG Catch Block Data

                // Exception logging has its own switch, separate from isEnableNLog. An exception
                // can therefore be logged even when start and end tracing were off.
                if (NLogger.CheckExceptionNLog(unitConfig["tenantCode"].ToString(), "api"))
                {
                    if (this.methodInput == string.Empty)
                    {
                        this.methodInput = Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), unitConfig);
                    }
                    // The exception is serialized so its full detail is stored alongside the
                    // message and stack trace.
                    string serializeData = NLogger.GetSerializedData(exp);

                    Logging.NLogger.AddLogDetails(unitConfig.ContainsKey("moduleId") && unitConfig["moduleId"] != null ? Convert.ToInt16(unitConfig["moduleId"]) : 0, unitConfig["tenantCode"].ToString(), unitConfig.ContainsKey("currentUser") ? unitConfig["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(exp.Message), Convert.ToString(exp.StackTrace), serializeData);
                }
                #endregion

                // A bare throw rethrows the same exception with its original stack trace, so
                // callers still see the failure.
                throw;
            }
        }

        /// <summary>
        /// Returns one page of transaction history for a service order, segment and unit. The
        /// tenantCode parameter selects the database, and the tenantCode key in the request is used
        /// only for logging. The request must contain tenantCode, currentUser, moduleId, company,
        /// serviceOrder, serviceSegment, unitNo, pageSize and pageIndex.
        /// </summary>
        public TransactionHistoryList GetTemplateTransactionHistory(Dictionary<string, string> transactionHistoryRequest, string tenantCode)
        {
            // The response and its list are created before the query. An empty result set
            // therefore returns an empty list with totalTransaction at its default.
            TransactionHistoryList transactionHistoryResponse = new TransactionHistoryList();
            transactionHistoryResponse.transactionHistory = new List<TransactionHistory>();
            try
            {
                #region NLOG call
                // Unlike GetUnitConfigurationData, currentUser is read without a ContainsKey
                // check, so a request without it throws at this point.
                bool isEnableNLog = NLogger.CheckEnableNLog(transactionHistoryRequest["tenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(transactionHistoryRequest["tenantCode"].ToString(), transactionHistoryRequest["currentUser"].ToString(), LoggingConstants.CALL_FROM_COMMON);
                if (isEnableNLog)
                {
                    this.methodInput = Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), transactionHistoryRequest);
                    Logging.NLogger.AddLogDetails(transactionHistoryRequest.ContainsKey("moduleId") && transactionHistoryRequest["moduleId"] != null ? Convert.ToInt16(transactionHistoryRequest["moduleId"]) : 0, transactionHistoryRequest["tenantCode"].ToString(), transactionHistoryRequest["tenantCode"].ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                #endregion

                tenantHelper = new TenantHelper();
                DBHelper dbHelper = new(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.SQLServer);

                // pageSize and pageIndex go through Convert.ToInt32. Non-numeric text throws
                // FormatException and is logged and rethrown by the catch block.
                var parameters = new List<DbParameter>
                {
                    dbHelper.GetParameter(DBParameterLocal.ModuleId, transactionHistoryRequest["moduleId"].ToString()),
                    dbHelper.GetParameter(DBParameterLocal.Company, transactionHistoryRequest["company"].ToString()),
                    dbHelper.GetParameter(DBParameterLocal.ServiceOrder, transactionHistoryRequest["serviceOrder"].ToString()),
                    dbHelper.GetParameter(DBParameterLocal.ServiceSegment, transactionHistoryRequest["serviceSegment"].ToString()),
                    dbHelper.GetParameter(DBParameterLocal.UnitNo, transactionHistoryRequest["unitNo"].ToString()),
                    dbHelper.GetParameter(DBParameterLocal.PageSize, Convert.ToInt32(transactionHistoryRequest["pageSize"].ToString())),
                    dbHelper.GetParameter(DBParameterLocal.PageIndex, Convert.ToInt32(transactionHistoryRequest["pageIndex"].ToString()))
                };

                // Only the first table of the returned set is read.
                var ds = dbHelper.GetDataSet(DBPropertyLocal.GetTemplateTransactionHistory, parameters, System.Data.CommandType.StoredProcedure);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i <= ds.Tables[0].Rows.Count - 1; i++)
                    {
                        TransactionHistory transactionInfo = new TransactionHistory();
                        transactionInfo.transactionId = ds.Tables[0].Rows[i]["TransactionId"].ToString();
                        // ModifiedOn is parsed from its string form, so the result depends on the
                        // current culture. A DBNull value becomes an empty string, which
                        // Convert.ToDateTime rejects with FormatException.
                        transactionInfo.lastModifiedDate = Convert.ToDateTime(ds.Tables[0].Rows[i]["ModifiedOn"].ToString());
                        transactionInfo.isSubmitted = Convert.ToInt32(ds.Tables[0].Rows[i]["IsSubmitted"].ToString());
                        transactionInfo.userId = ds.Tables[0].Rows[i]["UserId"].ToString();
                        transactionInfo.userName = ds.Tables[0].Rows[i]["UserName"].ToString();
                        // ReportName holds several names joined by "#$!", which are split into an
                        // array. With StringSplitOptions.None empty parts are kept: "A#$!#$!B"
                        // gives ["A", "", "B"], and an empty column gives [""].
                        transactionInfo.reportName = ds.Tables[0].Rows[i]["ReportName"].ToString().Split("#$!", StringSplitOptions.None);
                        transactionInfo.templateName = ds.Tables[0].Rows[i]["TemplateName"].ToString();
                        transactionHistoryResponse.transactionHistory.Add(transactionInfo);
                    }
                    // The total count comes from the TotalRecords column of the first row only. It
                    // is not the number of rows on this page.
                    transactionHistoryResponse.totalTransaction = Convert.ToInt32(ds.Tables[0].Rows[0]["TotalRecords"]);
                }

                #region NLOG call
                if (isEnableNLog)
                {
                    Logging.NLogger.AddLogDetails(transactionHistoryRequest.ContainsKey("moduleId") && transactionHistoryRequest["moduleId"] != null ? Convert.ToInt16(transactionHistoryRequest["moduleId"]) : 0, transactionHistoryRequest["tenantCode"].ToString(), transactionHistoryRequest["currentUser"].ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
                #endregion
            }
            catch (Exception exp)
            {
                #region NLOG Catch Block Data

                if (NLogger.CheckExceptionNLog(transactionHistoryRequest["tenantCode"].ToString(), "api"))
                {
                    if (this.methodInput == string.Empty)
                    {
                        this.methodInput = Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), transactionHistoryRequest);
                    }
                    string serializeData = NLogger.GetSerializedData(exp);

                    Logging.NLogger.AddLogDetails(transactionHistoryRequest.ContainsKey("moduleId") && transactionHistoryRequest["moduleId"] != null ? Convert.ToInt16(transactionHistoryRequest["moduleId"]) : 0, transactionHistoryRequest["tenantCode"].ToString(), transactionHistoryRequest["currentUser"].ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(exp.Message), Convert.ToString(exp.StackTrace), serializeData);
                }

                #endregion
                throw;
            }
            return transactionHistoryResponse;
        }

        /// <summary>
        /// Loads a saved transaction's template JSON and numbers its top-level questions. When the
        /// template id is positive, it also attaches the signature info and static field data. The
        /// tenantCode parameter picks the database, and the request must contain tenantCode,
        /// currentUser and transactionId.
        /// </summary>
        public TemplateInfo GetTransactionData(Dictionary<string, string> transactionDataRequest, string tenantCode)
        {
            TemplateInfo templateInfo;
            try
            {
                #region NLOG call
                bool isEnableNLog = NLogger.CheckEnableNLog(transactionDataRequest["tenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(transactionDataRequest["tenantCode"].ToString(), transactionDataRequest["currentUser"].ToString(), LoggingConstants.CALL_FROM_COMMON);
                if (isEnableNLog)
                {
                    this.methodInput = Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), transactionDataRequest);
                    Logging.NLogger.AddLogDetails(transactionDataRequest.ContainsKey("moduleId") && transactionDataRequest["moduleId"] != null ? Convert.ToInt16(transactionDataRequest["moduleId"]) : 0, transactionDataRequest["tenantCode"].ToString(), transactionDataRequest["currentUser"].ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                #endregion
                tenantHelper = new TenantHelper();
                DBHelper dbHelper = new(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.SQLServer);

                List<DbParameter> parameters = new List<DbParameter>();
                parameters.Add(dbHelper.GetParameter(DBParameterLocal.TransactionId, transactionDataRequest["transactionId"].ToString()));
                // GetTransactionInfo runs the lookup by transaction id. transactionId must parse
                // as an Int32, or FormatException or OverflowException reaches the catch block.
                var dataset = GetTransactionInfo(Convert.ToInt32(transactionDataRequest["transactionId"].ToString()), tenantCode);

                // The template is deserialized from the TemplateJson column of the first row. If
                // the data set has no rows, the Rows[0] access throws.
                templateInfo = CommonManager.DeserializeObjectUsingNewtonsoft<TemplateInfo>(dataset.Tables[0].Rows[0]["TemplateJson"].ToString());
                // activityTypeId comes from the transaction row, not from the JSON.
                templateInfo.activityTypeId = Convert.ToInt32(dataset.Tables[0].Rows[0]["ActivityTypeId"].ToString());

                if (templateInfo != null)
                {
                    // sequence is not reset per category, so numbers run on across all categories
                    // in order. For example, category A with a top-level q1 and a child q2, then
                    // category B with a top-level q3, gives "1", "0" and "2".
                    var sequence = 0;
                    for (int i = 0; i < templateInfo.questionCategoryInfo.Count(); i++)
                    {
                        for (int j = 0; j < templateInfo.questionCategoryInfo[i].questionInfo.Count(); j++)
                        {
                            // Only questions with text and a positive questionSequence are
                            // numbered. All others keep whatever questionNumber the JSON held.
                            if (!string.IsNullOrEmpty(templateInfo.questionCategoryInfo[i].questionInfo[j].questionText)
                                && templateInfo.questionCategoryInfo[i].questionInfo[j].questionSequence > 0)
                            {
                                // A question counts as top-level when both parentQuestion and
                                // parentAnswer convert to 0, which includes null values. Dependent
                                // questions get "0" and do not advance the counter.
                                if (Convert.ToInt32(templateInfo.questionCategoryInfo[i].questionInfo[j].parentQuestion) == 0
                                    && Convert.ToInt32(templateInfo.questionCategoryInfo[i].questionInfo[j].parentAnswer) == 0)
                                {
                                    sequence = sequence + 1;
                                    templateInfo.questionCategoryInfo[i].questionInfo[j].questionText = templateInfo.questionCategoryInfo[i].questionInfo[j].questionText;
                                    templateInfo.questionCategoryInfo[i].questionInfo[j].questionNumber = Convert.ToString(sequence);
                                }
                                else
                                {
                                    templateInfo.questionCategoryInfo[i].questionInfo[j].questionNumber = "0";
                                }

                            }
                        }
                    }
                }

                // Signature info and static field data are fetched only for a positive templateId.
                // With templateId 0, or below, they keep their deserialized values.
                if (templateInfo.templateId > 0)
                {
                    templateInfo.signatureInfo = GetTemplateSignatureInfo(Convert.ToInt32(templateInfo.templateId.ToString()), tenantCode);
                    // GetStaticTemplateData receives a new dictionary with only four keys, not the
                    // caller's request.
                    var staticDataRequest = new Dictionary<string, string>();
                    staticDataRequest.Add("templateId", templateInfo.templateId.ToString());
                    staticDataRequest.Add("tenantCode", transactionDataRequest["tenantCode"]);
                    // A missing or null moduleId is passed on as the string "0".
                    staticDataRequest.Add("moduleId", transactionDataRequest.ContainsKey("moduleId") && transactionDataRequest["moduleId"] != null ? transactionDataRequest["moduleId"] : 0.ToString());
                    staticDataRequest.Add("currentUser", transactionDataRequest["currentUser"].ToString());
                    // GetStaticTemplateData runs against the same tenant database chosen by
                    // tenantCode.
                    templateInfo.staticFieldData = GetStaticTemplateData(staticDataRequest, tenantCode);
                }

                #region NLOG call
                if (isEnableNLog)
                {
                    Logging.NLogger.AddLogDetails(transactionDataRequest.ContainsKey("moduleId") && transactionDataRequest["moduleId"] != null ? Convert.ToInt16(transactionDataRequest["moduleId"]) : 0, transactionDataRequest["tenantCode"].ToString(), transactionDataRequest["currentUser"].ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
                #endregion
            }
            catch (Exception exp)
            {
                #region NLOG Catch Block Data

                if (NLogger.CheckExceptionNLog(transactionDataRequest["tenantCode"].ToString(), "api"))
                {
                    if (this.methodInput == string.Empty)
                    {
                        this.methodInput = Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), transactionDataRequest);
                    }
                    string serializeData = NLogger.GetSerializedData(exp);

                    Logging.NLogger.AddLogDetails(transactionDataRequest.ContainsKey("moduleId") && transactionDataRequest["moduleId"] != null ? Convert.ToInt16(transactionDataRequest["moduleId"]) : 0, transactionDataRequest["tenantCode"].ToString(), transactionDataRequest["currentUser"].ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(exp.Message), Convert.ToString(exp.StackTrace), serializeData);
                }

                #endregion
                throw;
            }
            // Reached only when nothing threw. The catch block always rethrows, so no partial
            // template is returned.
            return templateInfo;
        }
        
        /// <summary>
        /// Returns the templates mapped to a search for the given module, one page at a time. The
        /// page size comes from app configuration, not from the caller. configManager supplies that
        /// setting, and tenantCode picks the database.
        /// </summary>
        public List<Template> GetTemplateList(SearchTemplate searchTemplate, string tenantCode, AppConfigManager configManager)
        {
            List<Template> templateList = new List<Template>();
            try
            {
                #region NLOG call

                // searchTemplate is dereferenced here without a null check, so a null argument
                // throws before the try body does any work.
                bool isEnableNLog = NLogger.CheckEnableNLog(searchTemplate.tenantCode, "api") && NLogger.CheckUserTraceNLog(searchTemplate.tenantCode, searchTemplate.currentUser != null ? searchTemplate.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isEnableNLog)
                {
                    this.methodInput = Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), searchTemplate);
                    Logging.NLogger.AddLogDetails(searchTemplate?.moduleId != null ? Convert.ToInt16(searchTemplate.moduleId) : 0, searchTemplate.tenantCode, searchTemplate.currentUser != null ? searchTemplate.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                #endregion
                tenantHelper = new TenantHelper();
                DBHelper dbHelper = new(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.SQLServer);

                // filtername stays empty and is sent as is. All filtering is passed through
                // filtervalue.
                string filtername = string.Empty, filtervalue = string.Empty;

                // For module "1" the filter is seven '*'-separated fields in a fixed order, with
                // "All" for each empty field. For example, jobCode "J1" and unitNo "U9", with the
                // rest empty, give "All*J1*All*All*All*U9*All".
                if (searchTemplate.moduleId == "1")
                {
                    filtervalue = string.IsNullOrEmpty(searchTemplate.checkListId) ? "All*" : searchTemplate.checkListId + "*";
                    filtervalue = filtervalue + (string.IsNullOrEmpty(searchTemplate.jobCode) ? "All*" : searchTemplate.jobCode + "*");
                    filtervalue = filtervalue + (string.IsNullOrEmpty(searchTemplate.serviceType) ? "All*" : searchTemplate.serviceType + "*");
                    filtervalue = filtervalue + (string.IsNullOrEmpty(searchTemplate.segmentType) ? "All*" : searchTemplate.segmentType + "*");
                    filtervalue = filtervalue + (string.IsNullOrEmpty(searchTemplate.businessPartnerId) ? "All*" : searchTemplate.businessPartnerId + "*");
                    filtervalue = filtervalue + (string.IsNullOrEmpty(searchTemplate.unitNo) ? "All*" : searchTemplate.unitNo + "*");
                    filtervalue = filtervalue + (string.IsNullOrEmpty(searchTemplate.modelCode) ? "All" : searchTemplate.modelCode);
                }

                // Module "2" uses six fields: category, manufacturer, model, unit, product line
                // and line of business. The module blocks compare against different literals, so
                // at most one of them runs and filtervalue starts empty.
                if (searchTemplate.moduleId == "2")
                {
                    filtervalue = filtervalue + (string.IsNullOrEmpty(searchTemplate.productCategory) ? "All*" : searchTemplate.productCategory + "*");
                    filtervalue = filtervalue + (string.IsNullOrEmpty(searchTemplate.manufacturer) ? "All*" : searchTemplate.manufacturer + "*");
                    filtervalue = filtervalue + (string.IsNullOrEmpty(searchTemplate.modelCode) ? "All*" : searchTemplate.modelCode + "*");
                    filtervalue = filtervalue + (string.IsNullOrEmpty(searchTemplate.unitNo) ? "All*" : searchTemplate.unitNo + "*");
                    filtervalue = filtervalue + (string.IsNullOrEmpty(searchTemplate.productLine) ? "All*" : searchTemplate.productLine + "*");
                    filtervalue = filtervalue + (string.IsNullOrEmpty(searchTemplate.lineOfBusiness) ? "All" : searchTemplate.lineOfBusiness);
                }

                // Module "4" uses only category, manufacturer and model, for example "All*M1*All".
                if(searchTemplate.moduleId == "4")
                {
                    filtervalue = filtervalue + (string.IsNullOrEmpty(searchTemplate.productCategory) ? "All*" : searchTemplate.productCategory + "*");
                    filtervalue = filtervalue + (string.IsNullOrEmpty(searchTemplate.manufacturer) ? "All*" : searchTemplate.manufacturer + "*");
                    filtervalue = filtervalue + (string.IsNullOrEmpty(searchTemplate.modelCode) ? "All" : searchTemplate.modelCode);
                }

                // Module "5" uses the module "1" fields without the model code: six fields ending
                // with unit number.
                if (searchTemplate.moduleId == "5")
                {
                    // Any moduleId other than 1, 2, 4 or 5 leaves filtervalue empty.
                    filtervalue = filtervalue + (string.IsNullOrEmpty(searchTemplate.checkListId) ? "All*" : searchTemplate.checkListId + "*");
                    filtervalue = filtervalue + (string.IsNullOrEmpty(searchTemplate.jobCode) ? "All*" : searchTemplate.jobCode + "*");
                    filtervalue = filtervalue + (string.IsNullOrEmpty(searchTemplate.serviceType) ? "All*" : searchTemplate.serviceType + "*");
                    filtervalue = filtervalue + (string.IsNullOrEmpty(searchTemplate.segmentType) ? "All*" : searchTemplate.segmentType + "*");
                    filtervalue = filtervalue + (string.IsNullOrEmpty(searchTemplate.businessPartnerId) ? "All*" : searchTemplate.businessPartnerId + "*");
                    filtervalue = filtervalue + (string.IsNullOrEmpty(searchTemplate.unitNo) ? "All" : searchTemplate.unitNo);
                }

                // The OfflinePageSize setting is looked up for this tenant, user and module. Its
                // Value is later passed through Convert.ToInt32, so it must hold numeric text.
                var pageSize = configManager.GetAppConfigByKey("OfflinePageSize", tenantCode, searchTemplate.currentUser != null ? searchTemplate.currentUser : string.Empty, searchTemplate?.moduleId != null ? Convert.ToInt16(searchTemplate.moduleId) : 0).Value;

                List<DbParameter> parameters = new List<DbParameter>()
                {
                    dbHelper.GetParameter(DBParameterLocal.FilterName, filtername),
                    dbHelper.GetParameter(DBParameterLocal.FilterValue, filtervalue),
                    dbHelper.GetParameter(DBParameterLocal.ModuleId, searchTemplate.moduleId),
                    dbHelper.GetParameter(DBParameterLocal.ActivityTypeId, searchTemplate.activityId),
                    dbHelper.GetParameter(DBParameterLocal.Company, searchTemplate.company),
                    dbHelper.GetParameter(DBParameterLocal.ServiceCenter, searchTemplate.serviceCenter),
                    dbHelper.GetParameter(DBParameterLocal.Language, searchTemplate.languauge.ToString()),
                    dbHelper.GetParameter(DBParameterLocal.PageIndex, searchTemplate.pageIndex),
                    dbHelper.GetParameter(DBParameterLocal.PageSize, Convert.ToInt32(pageSize)),
                };
                // GetDataSets is used because the procedure can return more than one table. The
                // fallback branch below reads the second and third tables.
                var ds = dbHelper.GetDataSets(DBPropertyLocal.GetTemplateListOnMapping, parameters, System.Data.CommandType.StoredProcedure);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i <= ds.Tables[0].Rows.Count - 1; i++)
                    {
                        Template template = new Template();
                        template.TemplateId = Convert.ToInt32(ds.Tables[0].Rows[i]["TemplateId"].ToString());
                        template.TemplateName = ds.Tables[0].Rows[i]["TemplateName"].ToString();
                        template.TemplateDescription = ds.Tables[0].Rows[i]["TemplateDesc"].ToString();
                        template.ActivityId = ds.Tables[0].Rows[i]["ActivityId"].ToString();
                        template.ActivityName = ds.Tables[0].Rows[i]["ActivityName"].ToString();
                        template.ActivityNo = ds.Tables[0].Rows[i]["ActivityNo"].ToString();
                        // When pageIndex is 0, TotalRecords is set to 0 on every template.
                        // Otherwise each row's TotalRecords column is copied.
                        template.TotalRecords = searchTemplate.pageIndex == 0 ? 0 : Convert.ToInt32(ds.Tables[0].Rows[i]["TotalRecords"].ToString());
                        templateList.Add(template);
                    }
                }
                else if(ds.Tables.Count > 1 && ds.Tables[1].Rows.Count > 0 && Convert.ToInt32(ds.Tables[1].Rows[0]["TotalFormsWithDefaultLang"].ToString()) > 0)
                {
                    // When there is an ErrorMsg row, the list returned holds a single Template
                    // that carries only ResponseMessage, and its other fields keep their defaults.
                    // With no such row, the list stays empty.
                    if(ds.Tables[2].Rows.Count > 0)
                    {
                        Template template = new Template();
                        template.ResponseMessage = ds.Tables[2].Rows[0]["ErrorMsg"].ToString();
                        templateList.Add(template);
                    }                    
                }                

                #region NLOG call

                if (isEnableNLog)
                {
                    Logging.NLogger.AddLogDetails(searchTemplate?.moduleId != null ? Convert.ToInt16(searchTemplate.moduleId) : 0, searchTemplate.tenantCode, searchTemplate.currentUser != null ? searchTemplate.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
                #endregion
            }
            catch (Exception exp)
            {
                #region NLOG Catch Block Data
                // Exception logging here reads searchTemplate.tenantCode, not the tenantCode
                // parameter used to pick the database.
                if (NLogger.CheckExceptionNLog(searchTemplate.tenantCode, "api"))
                {
                    if (this.methodInput == string.Empty)
                    {
                        this.methodInput = Logging.NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), searchTemplate);
                    }
                    string serializeData = Logging.NLogger.GetSerializedData(exp);

                    Logging.NLogger.AddLogDetails(searchTemplate?.moduleId != null ? Convert.ToInt16(searchTemplate.moduleId) : 0, searchTemplate.tenantCode, searchTemplate.currentUser != null ? searchTemplate.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(exp.Message), Convert.ToString(exp.StackTrace), serializeData);
                }
                #endregion

                // The exception is rethrown after logging, so callers never get a partial
                // templateList.
                throw;
            }
            return templateList;
        }      
    }
}
