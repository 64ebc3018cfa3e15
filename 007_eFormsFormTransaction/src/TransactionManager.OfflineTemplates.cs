/*
 * Takes template search requests and, for each one, fetches the matching template list, loads each
 * template's full field data through GetTemplate, and groups the loaded templates by activity. For
 * the batch path, it also reads report layouts and service-center banner paths from tenant stored
 * procedures and turns them into GetPublicLink URLs. GetOfflineTemplateData handles a list of
 * requests and returns a keyed dictionary. GetTemplateDataListForOffline runs the same
 * search-load-group path for one request and returns only the activity groups. Both log start, end
 * and exceptions through NLogger, write the shared instance field methodInput and rethrow
 * failures. GetEncoder is a separate helper that finds an installed image encoder by format.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Net.Http;
using System.Reflection;
using eForms.Data.Common;
using eForms.Data.Local;
using eForms.Logging;
using eForms.DocumentManagement;
using eForms.Model.Common;
using eForms.Model.FormEngine;
using eForms.Model.Transaction;
using System.Transactions;
using eForms.Model.Request;
using Newtonsoft.Json;
using System.Linq;
using System.Net.Http.Headers;
using System.Web;
using eForms.Master;
using System.ServiceModel;
using System.Net.Security;
using System.Xml.Serialization;
using Microsoft.Extensions.Options;
using eForms.BDE;
using Microsoft.AspNetCore.Http;

namespace eForms.FormTransaction
{
    public partial class TransactionManager
    {
        /// <summary>
        /// Processes the requests in listSearchTemplate in order and returns a dictionary with
        /// these keys: "CheckListBasicData" (one entry per request), "TemplatesInfo" (each template
        /// id at most once across the batch, sorted by name), "ServiceCenterBanner",
        /// "totalDatasize" and "totalRecords". The list must have at least one entry, because its
        /// first element supplies the tenant, user and module for logging and the currentUser sent
        /// with every template load.
        /// </summary>
        public Dictionary<string, object> GetOfflineTemplateData(List<SearchTemplateOffline> listSearchTemplate, string tenantCode, IOptions<DefaultSetting> defaultSetting, AppConfigManager configManager)
        {
            try
            {
                #region NLog Method Start
                // Tracing is on only when NLog is enabled for the tenant's api calls and user
                // tracing is enabled for this user. The flag is kept so the end-of-method entry is
                // written only when the start entry was. A null currentUser is passed as an empty
                // string.
                bool enableTrace = NLogger.CheckEnableNLog(listSearchTemplate[0].tenantCode, "api") && NLogger.CheckUserTraceNLog(listSearchTemplate[0].tenantCode, listSearchTemplate[0].currentUser != null ? listSearchTemplate[0].currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if(enableTrace)
                {
                    // methodInput is an instance field, so the arguments serialized here are
                    // reused by the exception handler instead of being serialized a second time.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { listSearchTemplate });
                    // A null moduleId is logged as 0; any other value goes through
                    // Convert.ToInt16, so a module id outside the Int16 range throws and ends up
                    // in the catch block.
                    NLogger.AddLogDetails(listSearchTemplate[0].moduleId == null ? 0 : Convert.ToInt16(listSearchTemplate[0].moduleId), listSearchTemplate[0].tenantCode, listSearchTemplate[0].currentUser != null ? listSearchTemplate[0].currentUser : string.Empty,
                        MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source,
                        methodInput, "",
                        "",
                        "", "");
                }
                #endregion NLog Method Start
                // Overwritten for every request, so it always holds the language of the request
                // being processed when activity names are localized.
                string language = string.Empty;
                Dictionary<string, object> result = new Dictionary<string, object>();

                Dictionary<int, TemplateListActivity> dictActivity = new Dictionary<int, TemplateListActivity>();
                List<TemplateListActivity> lstTemplateListActivities = new List<TemplateListActivity>();

                // Reassigned by GetTemplateList for each request. After the loop it still holds
                // the last request's list, and that is where "totalRecords" is read from.
                List<Template> lstTemplate = new List<Template>();
                // Receives one ChecklistBasicData per request, so it lines up index for index with
                // listSearchTemplate whenever the method runs to the end.
                List<ChecklistBasicData> lstchecklistBasicData = new List<ChecklistBasicData>();
                // Accumulates TemplateInfo objects across all requests. A template id that is
                // already present is neither given report layouts again nor added again, so
                // "TemplatesInfo" has no duplicates when two requests return the same template.
                List<TemplateInfo> templates = new List<TemplateInfo>();

                // A single value shared by all requests. It ends up holding the banner of the last
                // request whose service center returned a non-null BannerPath, and stays empty if
                // none did.
                string serviceCenterBannerPath = "";
                for (int counter = 0; counter < listSearchTemplate.Count; counter++)
                {
                    // Echoes the request's own order, segment, module, unit and language back to
                    // the caller, so each result block can be matched to the request that produced
                    // it.
                    ChecklistBasicData checklistBasicData = new ChecklistBasicData();
                    checklistBasicData.serviceOrder = listSearchTemplate[counter].serviceOrder;
                    checklistBasicData.serviceSegment = listSearchTemplate[counter].serviceSegment;
                    checklistBasicData.moduleId = listSearchTemplate[counter].moduleId;
                    checklistBasicData.unitNo = listSearchTemplate[counter].unitNo;
                    checklistBasicData.languauge = listSearchTemplate[counter].languauge;


                    // A request without a language falls back to en-US for localizing activity
                    // names.
                    language = listSearchTemplate[counter].languauge == null ? "en-US" : listSearchTemplate[counter].languauge;


                    // Copies the request's filter fields into the SearchTemplate that
                    // GetTemplateList takes. Rental, equipment and user values are not part of the
                    // search; they go to GetTemplate further down.
                    SearchTemplate searchTemplate = new SearchTemplate();
                    searchTemplate.company = listSearchTemplate[counter].company;
                    searchTemplate.serviceCenter = listSearchTemplate[counter].serviceCenter;
                    searchTemplate.moduleId = listSearchTemplate[counter].moduleId;
                    // A null or empty activity id is sent to the search as null rather than as an
                    // empty string.
                    searchTemplate.activityId = Convert.ToString(listSearchTemplate[counter].activityId) == "" ? null : Convert.ToString(listSearchTemplate[counter].activityId);
                    searchTemplate.checkListId = listSearchTemplate[counter].checkListId;
                    searchTemplate.jobCode = listSearchTemplate[counter].jobCode;
                    searchTemplate.serviceType = listSearchTemplate[counter].serviceType;
                    searchTemplate.segmentType = listSearchTemplate[counter].segmentType;
                    searchTemplate.businessPartnerId = listSearchTemplate[counter].businessPartnerId;
                    searchTemplate.productCategory = listSearchTemplate[counter].productCategory;
                    searchTemplate.manufacturer = listSearchTemplate[counter].manufacturer;
                    searchTemplate.modelCode = listSearchTemplate[counter].modelCode;
                    searchTemplate.languauge = listSearchTemplate[counter].languauge;
                    searchTemplate.tenantCode = listSearchTemplate[counter].tenantCode;
                    // A null product line is sent as an empty string.
                    searchTemplate.productLine = (listSearchTemplate[counter].productLine == null) ? "" : listSearchTemplate[counter].productLine;
                    searchTemplate.pageIndex = listSearchTemplate[counter].pageIndex;
                    lstTemplate = GetTemplateList(searchTemplate, tenantCode, configManager);
                    // ServiceUrl is the base that is put in front of every stored file path to
                    // form a GetPublicLink URL.
                    string host = defaultSetting.Value.ServiceUrl;

                    #region Check Template Is Present Or Not
                    // A non-empty ResponseMessage on the first template ends the whole batch.
                    // Results gathered for earlier requests are dropped, the end-of-method log
                    // entry is skipped, and the caller receives only that message.
                    if (lstTemplate != null && lstTemplate.Count() > 0 && !string.IsNullOrEmpty(lstTemplate[0].ResponseMessage))
                    {
                        result.Add("responseMessage", lstTemplate[0].ResponseMessage);
                        return result;
                    }
                    #endregion Check Template Is Present Or Not

                    // Groups this request's templates by activity: one CheckListInfo per distinct
                    // activity id, in the order the activities first appear in lstTemplate.
                    List<CheckListInfo> lstCheckListInfo = new List<CheckListInfo>();

                    // For each template, this loop loads its full data, puts it under its activity
                    // group and, if the template id has not been seen earlier in the batch,
                    // attaches its report layouts.
                    foreach (Template item in lstTemplate)
                    {
                        List<StaticDynamicData> lstStaticDynamicData = new List<StaticDynamicData>();

                        // A new object for every template. It joins lstCheckListInfo only when
                        // this template starts a new activity group; otherwise it is dropped when
                        // the loop body ends.
                        CheckListInfo checkList = new CheckListInfo();

                        #region Template Info
                        // Checked before this template can be added to templates, so the first
                        // time a template id appears in the batch the value is false.
                        bool templateFound = false;
                        if (templates != null && templates.Find(p => p.templateId == item.TemplateId) != null)
                        {
                            templateFound = true;
                        }
                        PreviousTransactionInfo previousTransactionInfo = new PreviousTransactionInfo();
                        previousTransactionInfo.templateId = Convert.ToInt32(item.TemplateId);
                        previousTransactionInfo.moduleId = Convert.ToInt32(listSearchTemplate[counter].moduleId);
                        previousTransactionInfo.ActivityTypeId = Convert.ToInt32(item.ActivityId);

                        previousTransactionInfo.serviceOrder = null;
                        previousTransactionInfo.serviceSegment = null;
                        previousTransactionInfo.company = 0;
                        previousTransactionInfo.unitNo = string.Empty;
                        TemplateInfo templateInfo = new TemplateInfo();

                        // The dictionary uses the default case-sensitive comparer, so "activityId"
                        // and "ActivityID" are separate keys and both are sent. Adding any key
                        // twice with the same casing would throw ArgumentException.
                        Dictionary<string, string> parameters = new Dictionary<string, string>();
                        parameters.Add("templateId", Convert.ToString(item.TemplateId));
                        parameters.Add("activityId", Convert.ToString(item.ActivityId));
                        parameters.Add("unitNo", Convert.ToString(listSearchTemplate[counter].unitNo));
                        parameters.Add("serviceOrder", Convert.ToString(listSearchTemplate[counter].serviceOrder));
                        parameters.Add("serviceSegment", Convert.ToString(listSearchTemplate[counter].serviceSegment));
                        parameters.Add("company", Convert.ToString(listSearchTemplate[counter].company));
                        parameters.Add("moduleId", Convert.ToString(listSearchTemplate[counter].moduleId));
                        parameters.Add("rentalContractNo", Convert.ToString(listSearchTemplate[counter].rentalContractNo));
                        parameters.Add("rentalPositionNo", Convert.ToString(listSearchTemplate[counter].rentalPositionNo));
                        parameters.Add("ActivityID", Convert.ToString(item.ActivityId));
                        parameters.Add("IsUserMeterAuthorized", "True");
                        parameters.Add("EquipmentType", listSearchTemplate[counter].EquipmentType);
                        // The user always comes from the first request, while every other value
                        // comes from the request being processed.
                        parameters.Add("currentUser", listSearchTemplate[0].currentUser);
                        parameters.Add("tenantCode", tenantCode);
                        parameters.Add("ServiceCenter", listSearchTemplate[counter].serviceCenter);
                        templateInfo = GetTemplate(parameters, tenantCode, true);

                        // Only a non-null result with a positive templateId is grouped. Other
                        // results skip grouping, but they still reach the report-layout step
                        // below.
                        if (templateInfo != null && templateInfo.templateId > 0)
                        {
                            #region Mapping Static and Dynamic Data

                            // An earlier template of this request already created at least one
                            // group, so the code looks for a group with the same activity id.
                            if (lstCheckListInfo.Count > 0)
                            {
                                bool flag = false;
                                // Scans every group rather than stopping at the first match; flag
                                // records whether any group had this activity.
                                for (int i = 0; i < lstCheckListInfo.Count; i++)
                                {
                                    if (lstCheckListInfo[i].activityTypeId == Convert.ToInt32(item.ActivityId))
                                    {
                                        // Static and dynamic field data are added only when
                                        // GetTemplate returned the template id that was asked for.
                                        if (item.TemplateId == templateInfo.templateId)
                                        {
                                            StaticDynamicData staticDynamicData = new StaticDynamicData();

                                            staticDynamicData.dynamicFieldData = templateInfo.dynamicFieldData;
                                            staticDynamicData.staticFieldData = templateInfo.staticFieldData;
                                            staticDynamicData.templateId = templateInfo.templateId;
                                            staticDynamicData.templateName = templateInfo.templateName;
                                            staticDynamicData.templateCode = templateInfo.templateCode;
                                            staticDynamicData.templateDesc = templateInfo.TempDesc;
                                            // Appends to the list that was attached to the group
                                            // at the end of the loop pass that created it, so
                                            // later templates of the same activity are added after
                                            // the entries already there.
                                            lstCheckListInfo[i].lstStaticDynamicData.Add(staticDynamicData);
                                        }
                                        flag = true;
                                    }
                                }
                                // No group has this activity yet, so a new one is built from the
                                // activity name (localized into the request language), the
                                // activity id and the activity number, and seeded with this
                                // template's data.
                                if (!flag)
                                {
                                    checkList.activityTypeName = GetLocalizationDataByKey(language, Convert.ToString(item.ActivityName), tenantCode);
                                    checkList.activityTypeId = Convert.ToInt32(item.ActivityId);
                                    checkList.activityNo = Convert.ToString(item.ActivityNo);
                                    if (item.TemplateId == templateInfo.templateId)
                                    {
                                        StaticDynamicData staticDynamicData = new StaticDynamicData();
                                        staticDynamicData.templateId = templateInfo.templateId;
                                        staticDynamicData.templateName = templateInfo.templateName;
                                        staticDynamicData.templateCode = templateInfo.templateCode;
                                        staticDynamicData.templateDesc = templateInfo.TempDesc;
                                        staticDynamicData.dynamicFieldData = templateInfo.dynamicFieldData;
                                        staticDynamicData.staticFieldData = templateInfo.staticFieldData;
                                        // Goes into the local list, which is attached to checkList
                                        // only at the end of the loop body, after it has been
                                        // sorted.
                                        lstStaticDynamicData.Add(staticDynamicData);
                                    }
                                    lstCheckListInfo.Add(checkList);
                                    flag = false;
                                }
                            }
                            else
                            {
                                // First valid template of this request: it starts the first
                                // activity group in the same way as the no-match branch above.
                                checkList.activityTypeId = Convert.ToInt32(item.ActivityId);
                                checkList.activityTypeName = GetLocalizationDataByKey(language, Convert.ToString(item.ActivityName), tenantCode);
                                checkList.activityNo = Convert.ToString(item.ActivityNo);
                                if (item.TemplateId == templateInfo.templateId)
                                {
                                    StaticDynamicData staticDynamicData = new StaticDynamicData();
                                    staticDynamicData.templateId = templateInfo.templateId;
                                    staticDynamicData.templateName = templateInfo.templateName;
                                    staticDynamicData.templateCode = templateInfo.templateCode;
                                    staticDynamicData.templateDesc = templateInfo.TempDesc;
                                    staticDynamicData.dynamicFieldData = templateInfo.dynamicFieldData;
                                    staticDynamicData.staticFieldData = templateInfo.staticFieldData;
                                    lstStaticDynamicData.Add(staticDynamicData);
                                }
                                lstCheckListInfo.Add(checkList);
                            }
                            #endregion Mapping Static and Dynamic Data
                        }
                        #endregion Template Info

                        #region Mapping Report Layout and other infomration
                        // Report layouts are loaded once per template id in the batch, using the
                        // company and service center of the request in which the template first
                        // appears.
                        if (!templateFound)
                        {


                            // Replaces the shared tenantHelper field and builds a SQL Server
                            // helper from the tenant's data, once for each new template.
                            tenantHelper = new TenantHelper();
                            DBHelper dbHelper = new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.SqlServer);

                            List<DbParameter> procedureParameter = new List<DbParameter>
                            {
                                dbHelper.GetParameter(DBParameterLocal.TemplateId, Convert.ToInt32(item.TemplateId)),
                                dbHelper.GetParameter(DBParameterLocal.Company, Convert.ToInt32(listSearchTemplate[counter].company)),
                                dbHelper.GetParameter(DBParameterLocal.ServiceCenter, listSearchTemplate[counter].serviceCenter)
                            };
                            // The procedure is called with template id, company and service
                            // center; its first table is read as one row per report layout.
                            DataSet ds = dbHelper.GetDataSet(DBPropertyLocal.GetReportHtmlPathByTemplateId, procedureParameter, CommandType.StoredProcedure);

                            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                            {
                                List<TemplateReport> list = new List<TemplateReport>();

                                // Rows are read in the order the procedure returns them.
                                // TemplateReportId and ReportLayoutId must hold integers, because
                                // a DBNull becomes an empty string through ToString, and
                                // Convert.ToInt32 rejects that with a FormatException.
                                for (int i = 0; i <= ds.Tables[0].Rows.Count - 1; i++)
                                {
                                    TemplateReport templateReport = new TemplateReport();

                                    templateReport.TemplateReportId = Convert.ToInt32(ds.Tables[0].Rows[i]["TemplateReportId"].ToString());
                                    templateReport.ReportLayoutId = Convert.ToInt32(ds.Tables[0].Rows[i]["ReportLayoutId"].ToString());
                                    templateReport.TemplateReportName = ds.Tables[0].Rows[i]["TemplateReportName"].ToString();
                                    templateReport.ReportPath = ds.Tables[0].Rows[i]["ReportPath"].ToString();
                                    templateReport.Orientation = ds.Tables[0].Rows[i]["Orientation"].ToString();
                                    // The link is ServiceUrl +
                                    // "/api/FormTransaction/GetPublicLink?filePath=" + ReportPath.
                                    // For a ServiceUrl S and a path P, that gives
                                    // S/api/FormTransaction/GetPublicLink?filePath=P.
                                    templateReport.ReportUrl = host + "/api/FormTransaction/GetPublicLink?filePath=" + ds.Tables[0].Rows[i]["ReportPath"].ToString();
                                    // A DataRow returns DBNull.Value for a null column, so the
                                    // DBNull test is the one that decides. A missing banner leaves
                                    // BannerUrl null, and consumers must handle reports without a
                                    // banner.
                                    if (ds.Tables[0].Rows[i]["BannerPath"] != null && ds.Tables[0].Rows[i]["BannerPath"] != DBNull.Value)
                                    {
                                        templateReport.BannerUrl = host + "/api/FormTransaction/GetPublicLink?filePath=" + ds.Tables[0].Rows[i]["BannerPath"].ToString();
                                    }
                                    else
                                    {
                                        templateReport.BannerUrl = null;
                                    }
                                    // Rows are kept only when GetTemplate returned the requested
                                    // template id; otherwise the list stays empty but is still
                                    // assigned.
                                    if (templateInfo.templateId == item.TemplateId)
                                    {
                                        list.Add(templateReport);
                                    }
                                }
                                // Assigned only when the procedure returned rows; otherwise
                                // lstReportLayoutData keeps whatever GetTemplate put there.
                                templateInfo.lstReportLayoutData = list;
                            }

                            // Added even when no layout rows were found, which marks this template
                            // id as seen for the rest of the batch.
                            templates.Add(templateInfo);
                        }
                        #endregion Mapping Report Layout and other infomration
                        // Reassigned after every template with the same list reference. A request
                        // whose template list is empty never reaches this line, so its
                        // lstChecklistInfo keeps its initial value.
                        checklistBasicData.lstChecklistInfo = lstCheckListInfo;

                        // Only the new-group branches add to this list, so it holds at most one
                        // entry at this point. Attaching it matters only when checkList started a
                        // group; for a template that joined an existing group, checkList is
                        // dropped.
                        lstStaticDynamicData = lstStaticDynamicData.OrderBy(x => x.templateName).ToList();
                        checkList.lstStaticDynamicData = lstStaticDynamicData;
                    }
                    // Added for every request that gets past the ResponseMessage check, even if
                    // none of its templates produced a group.
                    lstchecklistBasicData.Add(checklistBasicData);

                    #region ServiceCenter Banner Path Url
                    // The banner lookup runs once per request, after all of its templates, keyed
                    // by that request's company and service center.
                    tenantHelper = new TenantHelper();
                    DBHelper dbHelperBanner = new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.SqlServer);

                    List<DbParameter> procedurePara = new List<DbParameter>
                                                {
                                                    dbHelperBanner.GetParameter(DBParameterLocal.Company, listSearchTemplate[counter].company),
                                                    dbHelperBanner.GetParameter(DBParameterLocal.ServiceCenter, listSearchTemplate[counter].serviceCenter)
                                                };

                    // The using block disposes the reader even if reading throws. When several
                    // rows come back, each non-null BannerPath overwrites the previous one, so the
                    // last row read wins.
                    using (DbDataReader sdr = dbHelperBanner.GetDataReader(DBPropertyLocal.GetBannerUrlBySC, procedurePara, CommandType.StoredProcedure))
                    {
                        if (sdr != null && sdr.HasRows)
                        {
                            while (sdr.Read())
                            {
                                if (sdr["BannerPath"] != null && sdr["BannerPath"] != DBNull.Value)
                                {
                                    serviceCenterBannerPath = host + "/api/FormTransaction/GetPublicLink?filePath=" + Convert.ToString(sdr["BannerPath"]);
                                }
                            }
                        }
                    }
                    #endregion ServiceCenter Banner Path Url
                }

                // Sorted once after all requests, so the order of "TemplatesInfo" does not follow
                // request order. OrderBy is stable, so templates with equal names keep the order
                // in which they were added.
                templates = templates.OrderBy(x => x.templateName).ToList();
                result.Add("CheckListBasicData", lstchecklistBasicData);
                result.Add("TemplatesInfo", templates);
                result.Add("ServiceCenterBanner", serviceCenterBannerPath);
                // getDataSize runs before "totalDatasize" and "totalRecords" are added, so the
                // reported size covers only the check list, template and banner entries.
                string totalDatasize = getDataSize(result).ToString();

                result.Add("totalDatasize", totalDatasize);
                // Taken from the first template of the last request's list, and 0 when that list
                // is empty.
                result.Add("totalRecords", lstTemplate.Count > 0 ? lstTemplate[0].TotalRecords : 0);

                #region Method End
                if (enableTrace)
                {
                    NLogger.AddLogDetails(listSearchTemplate[0].moduleId == null ? 0 : Convert.ToInt16(listSearchTemplate[0].moduleId), listSearchTemplate[0].tenantCode, listSearchTemplate[0].currentUser != null ? listSearchTemplate[0].currentUser : string.Empty,
                        MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source,
                        "", "",
                        "",
                        "", "");
                }
                #endregion
                return result;
            }
            catch (Exception ex)
            {
                #region Exception
                // Exception logging is checked on its own, apart from the trace flag, so a failure
                // can be logged even when tracing was off. Both checks use the first request's
                // tenant.
                if (NLogger.CheckExceptionNLog(listSearchTemplate[0].tenantCode, "api")) 
                { 

                  // If the trace start already serialized the arguments, they are reused;
                  // otherwise they are serialized now so the log entry carries the input.
                  if (methodInput == string.Empty)
                  {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { listSearchTemplate });
                  }
                  string sSerializedData = NLogger.GetSerializedData(ex, "",
                    "",
                    "",
                    "");

                  NLogger.AddLogDetails(listSearchTemplate[0].moduleId == null ? 0 : Convert.ToInt16(listSearchTemplate[0].moduleId), listSearchTemplate[0].tenantCode, listSearchTemplate[0].currentUser != null ? listSearchTemplate[0].currentUser : string.Empty,
                    MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source,
                    methodInput, "",
                    Convert.ToString(ex.Message),
                    Convert.ToString(ex.StackTrace), sSerializedData);
                }
                // Rethrows the original exception with its stack trace after logging, so no
                // partial dictionary is returned on failure.
                throw;
                #endregion Exception
            }

        }

        /// <summary>
        /// Single-request counterpart of GetOfflineTemplateData. It runs one template search and
        /// returns the loaded templates grouped by activity as TemplateListActivity objects, each
        /// holding the full TemplateInfo objects for its activity. It reads no report layouts or
        /// banners and does not remove duplicate templates. It has no ResponseMessage early return,
        /// and it copies neither productLine nor pageIndex into the search.
        /// </summary>
        public List<TemplateListActivity> GetTemplateDataListForOffline(SearchTemplateOffline searchTemplate, string tenantCode, AppConfigManager configManager)
        {
            try
            {
                #region NLog Method Start
                bool enableTrace = NLogger.CheckEnableNLog(searchTemplate.tenantCode, "api") && NLogger.CheckUserTraceNLog(searchTemplate.tenantCode, searchTemplate.currentUser != null ? searchTemplate.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if(enableTrace)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { searchTemplate });
                    NLogger.AddLogDetails(searchTemplate.moduleId == null ? 0 : Convert.ToInt16(searchTemplate.moduleId), searchTemplate.tenantCode, searchTemplate.currentUser != null ? searchTemplate.currentUser : string.Empty,
                        MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source,
                        methodInput, "",
                        "",
                        "", "");
                }
                #endregion NLog Method Start
                string language = string.Empty;
                // A request without a language falls back to en-US for localizing activity names.
                language = searchTemplate.languauge == null ? "en-US" : searchTemplate.languauge;

                Dictionary<int, TemplateListActivity> dictActivity = new Dictionary<int, TemplateListActivity>();
                List<TemplateListActivity> lstTemplateListActivities = new List<TemplateListActivity>();
                List<Template> lstTemplate = new List<Template>();

                // Unlike the batch method, activityId is copied as it is, with no conversion of an
                // empty value to null.
                SearchTemplate searchTemplateBody = new SearchTemplate();
                searchTemplateBody.company = searchTemplate.company;
                searchTemplateBody.serviceCenter = searchTemplate.serviceCenter;
                searchTemplateBody.moduleId = searchTemplate.moduleId;
                searchTemplateBody.activityId = searchTemplate.activityId;
                searchTemplateBody.checkListId = searchTemplate.checkListId;
                searchTemplateBody.jobCode = searchTemplate.jobCode;
                searchTemplateBody.serviceType = searchTemplate.serviceType;
                searchTemplateBody.segmentType = searchTemplate.segmentType;
                searchTemplateBody.businessPartnerId = searchTemplate.businessPartnerId;
                searchTemplateBody.productCategory = searchTemplate.productCategory;
                searchTemplateBody.manufacturer = searchTemplate.manufacturer;
                searchTemplateBody.modelCode = searchTemplate.modelCode;
                searchTemplateBody.languauge = searchTemplate.languauge;
                searchTemplateBody.tenantCode = searchTemplate.tenantCode;
                // Call to GetTemplateList method to get the list of templates
                lstTemplate = GetTemplateList(searchTemplateBody, tenantCode, configManager);
                List<TemplateInfo> templateInfo = new List<TemplateInfo>();
                // An empty template list from the search yields an empty group list.
                foreach (Template item in lstTemplate)
                {
                    TemplateListActivity templateListActivity = new TemplateListActivity();

                    #region Template Info
                    PreviousTransactionInfo previousTransactionInfo = new PreviousTransactionInfo();
                    previousTransactionInfo.templateId = Convert.ToInt32(item.TemplateId);
                    previousTransactionInfo.moduleId = Convert.ToInt32(searchTemplate.moduleId);
                    previousTransactionInfo.ActivityTypeId = Convert.ToInt32(item.ActivityId);

                    previousTransactionInfo.serviceOrder = null;
                    previousTransactionInfo.serviceSegment = null;
                    previousTransactionInfo.company = 0;
                    previousTransactionInfo.unitNo = string.Empty;

                    TemplateInfo templateInfoNew = new TemplateInfo();

                    // No currentUser entry is added here, unlike the multi-request version.
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("templateId", Convert.ToString(item.TemplateId));
                    parameters.Add("activityId", Convert.ToString(item.ActivityId));
                    parameters.Add("unitNo", Convert.ToString(searchTemplate.unitNo));
                    parameters.Add("serviceOrder", Convert.ToString(searchTemplate.serviceOrder));
                    parameters.Add("serviceSegment", Convert.ToString(searchTemplate.serviceSegment));
                    parameters.Add("company", Convert.ToString(searchTemplate.company));
                    parameters.Add("moduleId", Convert.ToString(searchTemplate.moduleId));
                    parameters.Add("rentalContractNo", Convert.ToString(searchTemplate.rentalContractNo));
                    parameters.Add("rentalPositionNo", Convert.ToString(searchTemplate.rentalPositionNo));
                    parameters.Add("ActivityID", Convert.ToString(item.ActivityId));
                    parameters.Add("IsUserMeterAuthorized", "True");
                    parameters.Add("EquipmentType", searchTemplate.EquipmentType);
                    parameters.Add("ServiceCenter", searchTemplate.serviceCenter);
                    parameters.Add("tenantCode", tenantCode);
                    // Called with the same third argument as in the batch method; the result
                    // replaces the empty TemplateInfo created above.
                    templateInfoNew = GetTemplate(parameters, tenantCode, true);

                    // Templates whose load returned null or a non-positive id are left out of
                    // every group.
                    if (templateInfoNew != null && templateInfoNew.templateId > 0)
                    {

                        #region Mapping ChecklistTemplates

                        if (lstTemplateListActivities.Count > 0)
                        {
                            bool flag = false;
                            // Groups are created only when no existing group has the activity id,
                            // so at most one group can match here.
                            for (int i = 0; i < lstTemplateListActivities.Count; i++)
                            {
                                if (lstTemplateListActivities[i].activityTypeId == Convert.ToInt32(item.ActivityId))
                                {
                                    lstTemplateListActivities[i].checklistTemplates.Add(templateInfoNew);

                                    flag = true;
                                }
                            }
                            // No group for this activity yet: a new one is started from the
                            // localized activity name and id, holding this template.
                            if (!flag)
                            {
                                templateListActivity.activityTypeName = GetLocalizationDataByKey(language, Convert.ToString(item.ActivityName), tenantCode);
                                templateListActivity.activityTypeId = Convert.ToInt32(item.ActivityId);
                                // Handles TemplateListActivity starting with either a null or an
                                // empty checklistTemplates list, so the Add below always has a
                                // list to write to.
                                if (templateListActivity.checklistTemplates == null || templateListActivity.checklistTemplates.Count == 0)
                                {
                                    templateListActivity.checklistTemplates = new List<TemplateInfo>();
                                }
                                // Nothing is sorted here: groups and the templates inside them
                                // keep the order in which GetTemplateList returned them.
                                templateListActivity.checklistTemplates.Add(templateInfoNew);
                                lstTemplateListActivities.Add(templateListActivity);
                                flag = false;
                            }
                        }
                        else
                        {
                            // First valid template: it starts the first group in the same way as
                            // the no-match branch above.
                            templateListActivity.activityTypeName = GetLocalizationDataByKey(language, Convert.ToString(item.ActivityName), tenantCode);
                            templateListActivity.activityTypeId = Convert.ToInt32(item.ActivityId);
                            if (templateListActivity.checklistTemplates == null || templateListActivity.checklistTemplates.Count == 0)
                            {
                                templateListActivity.checklistTemplates = new List<TemplateInfo>();
                            }
                            templateListActivity.checklistTemplates.Add(templateInfoNew);
                            lstTemplateListActivities.Add(templateListActivity);
                        }
                        #endregion Mapping ChecklistTemplates
                    }
                    #endregion Template Info
                }

                #region Method End
                if (enableTrace)
                {
                    NLogger.AddLogDetails(searchTemplate.moduleId == null ? 0 : Convert.ToInt16(searchTemplate.moduleId), searchTemplate.tenantCode, searchTemplate.currentUser != null ? searchTemplate.currentUser : string.Empty,
                        MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source,
                        "", "",
                        "",
                        "", "");
                }
                #endregion
                // Returned only on success; failures are logged below and rethrown.
                return lstTemplateListActivities;
            }
            catch (Exception ex)
            {
                #region Exception
                if (NLogger.CheckExceptionNLog(searchTemplate.tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { searchTemplate });
                    }
                    string sSerializedData = NLogger.GetSerializedData(ex, "",
                    "",
                    "",
                    "");

                    NLogger.AddLogDetails(searchTemplate.moduleId == null ? 0 : Convert.ToInt16(searchTemplate.moduleId), searchTemplate.tenantCode, searchTemplate.currentUser != null ? searchTemplate.currentUser : string.Empty,
                    MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source,
                    methodInput, "",
                    Convert.ToString(ex.Message),
                    Convert.ToString(ex.StackTrace), sSerializedData);
                }
                throw;
                #endregion Exception
            }
        }

        /// <summary>
        /// Returns the installed GDI+ encoder whose FormatID equals format.Guid, or null when none
        /// matches. For example, ImageFormat.Jpeg yields the JPEG encoder. A caller must handle
        /// null before passing the result to an image save call.
        /// </summary>
        private ImageCodecInfo GetEncoder(ImageFormat format)
        {
            try
            {
                ImageCodecInfo[] codecs = ImageCodecInfo.GetImageEncoders();
                // Linear scan over the encoder list; the first encoder with a matching format GUID
                // is returned.
                foreach (ImageCodecInfo codec in codecs)
                {
                    if (codec.FormatID == format.Guid)
                    {
                        return codec;
                    }
                }
                return null;
            }

            catch (Exception)
            {
                // Rethrows unchanged, preserving the original stack trace.
                throw;
            }
        }
    }
}
