/*
 * Manages form templates and the data behind the form settings screens. It lists, creates, copies,
 * versions, updates, deletes, exports and imports templates, and reads lookup lists such as
 * companies, service centres, products and customers. Most methods build a DBHelper from the
 * tenant's connection data, run one stored procedure and map the rows by column name into model
 * objects, or send a DataTable as a table-valued parameter. Most database methods share one
 * logging frame: start and end entries when tracing is on for the tenant and user, and an
 * exception entry before rethrowing. The copy and import methods also write report HTML files
 * under the configured report location and pass banners and file paths to ReportLayoutManager.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using ClosedXML.Excel;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Caching.Distributed;
using eForms.Common;
using eForms.Data.Common;
using eForms.Data.ERP;
using eForms.Data.Local;
using eForms.Data.Local.Models;
using eForms.Logging;
using eForms.Master;
using eForms.Model.Common;
using eForms.Model.FormEngine;
using eForms.Model.Master;
using Module = eForms.Model.FormEngine.Module;

namespace eForms.FormCreation
{
    /// <summary>
    /// Each method opens and closes its own connections, so nothing but the fields below carries
    /// over between calls. methodInput and tenantHelper are instance fields that the methods
    /// overwrite as they run, so calls made on one instance can see each other's values there.
    /// </summary>
    public class HomeManager
    {
        /// <summary>
        /// Replaced by a new TenantHelper near the start of most database methods. It is used only
        /// to fetch the tenant's connection data for the DBHelper of that call.
        /// </summary>
        private eForms.Data.Common.TenantHelper tenantHelper;
        /// <summary>
        /// Handed to every ReportLayoutManager this class creates, so the report layout work in the
        /// copy and import methods uses the same cache as the host.
        /// </summary>
        private readonly IDistributedCache _distributedCache;
        /// <summary>
        /// Only GetFormsSettings uses this field, to build the tenant's repository context through
        /// SetContext. AddNewTemplate and AddNewVerSameTemplate create a fresh ConnectionSetting
        /// instead.
        /// </summary>
        private ConnectionSetting cs = new ConnectionSetting();
        private bool addNLog = false;
        /// <summary>
        /// Holds the serialised input of the most recent traced call. Start-of-method logging
        /// overwrites it. Catch blocks build it only when it is still empty, so an exception entry
        /// logs whatever text is already stored on this instance.
        /// </summary>
        private string methodInput = string.Empty;
        /// <summary>
        /// Passed as the source argument of every NLogger.AddLogDetails call in this class, so all
        /// start, end and exception entries written from here carry the same layer tag.
        /// </summary>
        private string source = "BAL";

        /// <summary>
        /// Keeps the injected distributed cache for the ReportLayoutManager instances created
        /// later. The hosting environment argument is not kept.
        /// </summary>
        public HomeManager(IHostingEnvironment IHostingEnvironment, IDistributedCache distributedCache)
        {
            _distributedCache = distributedCache;
            NLogger _nLogger = new NLogger(_distributedCache);
        }

        /// <summary>
        /// Returns one page of templates for the user's module filter, company and search text,
        /// plus the module list for the filter drop-down. The procedure's first result set gives
        /// the template rows and the second gives the overall match count. All dates shown to the
        /// user are converted to the user's time zone.
        /// </summary>
        public TemplateInfoList GetTemplateList(User user)
        {

            try
            {

                // Tracing needs both the tenant's api logging switch and the per-user trace
                // switch. If either is off, no start or end entries are written. Exception entries
                // depend only on CheckExceptionNLog in the catch block.
                bool addNLog = NLogger.CheckEnableNLog(user.TenantCode, "api") && NLogger.CheckUserTraceNLog(user.TenantCode, user.currentUser != null ? user.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog == true)
                {
                    // The parameters are serialised only when tracing is on. The text is kept in
                    // methodInput so the catch block can reuse it instead of serialising a second
                    // time.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { user });
                    // The method name is built by reflection as declaring type plus method name.
                    // The leading 0 is the module id argument, which this method does not supply
                    // to the log.
                    NLogger.AddLogDetails(0, user.TenantCode, user.currentUser != null ? user.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                TemplateInfoList templateInfoList = new TemplateInfoList();
                List<TemplateInfo> ListTemplateInfo = new List<TemplateInfo>();
                tenantHelper = new TenantHelper();
                // The default DBHelper targets the tenant's forms database, used with the
                // DBPropertyLocal procedure names. The ERP-style lookups further down pass
                // DatabaseType.MSSQLDB instead.
                var _dbHelper = new DBHelper(tenantHelper.GetTenantData(user.TenantCode));
                TemplateInfo templateInfo;
                // PageIndex and PageSize come straight from the user object, so paging is done
                // inside the procedure. An empty ModuleId string is sent as null, which means no
                // module filter. Company falls back to DefaultCompany only when UserCompany is
                // null; an empty UserCompany is sent unchanged.
                var lstparam = new List<System.Data.Common.DbParameter>()
                {
                _dbHelper.GetParameter(DBParameterLocal.PageIndex, user.CurrentPageIndex),
                _dbHelper.GetParameter(DBParameterLocal.PageSize, user.PageSize),
                 _dbHelper.GetParameter(DBParameterLocal.SearchByFilter, user.SearchFilter),
                _dbHelper.GetParameter(DBParameterLocal.ModuleId, user.ModuleId == "" ? null : user.ModuleId),
                _dbHelper.GetParameter(DBParameterLocal.Company,user.UserCompany==null? user.DefaultCompany : user.UserCompany) //passing default company parameter to read formdata based on default compnay
                };
                // A null reader or an empty first result set leaves the template list empty, with
                // no total count set. The using block disposes the reader before GetModule opens
                // its own connection below.
                using (var reader = _dbHelper.GetDataReader(DBPropertyLocal.GetTemplateList, lstparam, CommandType.StoredProcedure))
                {
                    if (reader != null && reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // A new TemplateInfo is created for each row, so no values carry over
                            // from the previous row.
                            templateInfo = new TemplateInfo();
                            templateInfo.templateId = Convert.ToInt32(reader["TemplateId"]);
                            templateInfo.templateName = Convert.ToString(reader["TemplateName"]);
                            templateInfo.templateCode = Convert.ToString(reader["TemplateCode"]);
                            templateInfo.TempDesc = Convert.ToString(reader["TemplateDesc"]);
                            // CreatedOn is read as stored and shifted into the user's local time
                            // with UserTimeZone, using the user's TimeZone setting.
                            templateInfo.CreatedOn = UserTimeZone.GetLocalTime(Convert.ToDateTime(reader["CreatedOn"]), user.TimeZone);
                            templateInfo.createdBy = Convert.ToString(reader["CreatedBy"]);
                            // Convert.ToString turns DBNull into an empty string, so both columns
                            // must hold values for the modified fields to be filled. If either is
                            // missing, modifiedBy keeps its default and modifiedOn becomes null.
                            if ((Convert.ToString(reader["ModifiedBy"]) != string.Empty) && (Convert.ToString(reader["ModifiedOn"]) != string.Empty))
                            {
                                templateInfo.modifiedBy = Convert.ToString(reader["ModifiedBy"]);
                                templateInfo.modifiedOn = UserTimeZone.GetLocalTime(Convert.ToDateTime(reader["ModifiedOn"]), user.TimeZone);
                            }
                            else
                            {
                                templateInfo.modifiedOn = null;
                            }

                            templateInfo.templateCode = Convert.ToString(reader["TemplateCode"]);
                            // Convert.ToInt32 and Convert.ToBoolean throw InvalidCastException on
                            // DBNull. The procedure must therefore return values for Version,
                            // IsActive, IsPublish, Total and ReportCount on every row.
                            templateInfo.version = Convert.ToInt32(reader["Version"]);
                            templateInfo.isActive = Convert.ToBoolean(reader["IsActive"]);
                            templateInfo.isPublish = Convert.ToBoolean(reader["IsPublish"]);
                            templateInfo.total = Convert.ToInt32(reader["Total"]);
                            templateInfo.reportCount = Convert.ToInt32(reader["ReportCount"]);
                            // A null or empty PublishDate yields this earliest possible DateTime,
                            // 1 January of year 1, instead of a null. publishDate in the result is
                            // therefore never null, and an unpublished template carries this
                            // marker date.
                            DateTime unpublishedDate = Convert.ToDateTime("01/01/0001");
                            if (string.IsNullOrEmpty(Convert.ToString(reader["PublishDate"])))
                            {
                                templateInfo.publishDate = unpublishedDate;
                            }
                            else
                            {
                                // Stored publish dates go through the same time-zone conversion as
                                // CreatedOn and ModifiedOn.
                                templateInfo.publishDate = UserTimeZone.GetLocalTime(Convert.ToDateTime(reader["PublishDate"]), user.TimeZone);
                            }

                            // These columns are read without null checks. Convert.ToInt32 throws
                            // on DBNull, and calling ToString on ActivityTypeName throws on a null
                            // reference but returns an empty string for DBNull.
                            templateInfo.ActiveTransactionCount = Convert.ToInt32(reader["ActiveTransactionCount"]);
                            templateInfo.activityTypeId = Convert.ToInt32(reader["ActivityId"]);
                            templateInfo.activityTypeName = reader["ActivityTypeName"].ToString();
                            ListTemplateInfo.Add(templateInfo);
                        }

                        // The second result set carries the total count of matching templates for
                        // paging. The value is written only to the first list item; if several
                        // rows came back, the last one read is kept.
                        if (reader.NextResult())
                        {
                            while (reader.Read())
                            {
                                // The first result set was non-empty to reach this branch, so
                                // index 0 exists here.
                                ListTemplateInfo[0].TotalCount = Convert.ToInt32(reader["TotalCount"]);

                            }
                        }
                    }

                }
                templateInfoList.ListTemplateInfo = ListTemplateInfo;
                // Calls GetModule for the same tenant, which runs its own query. Each module
                // becomes a drop-down item whose value is the id as text and whose text is the
                // module name.
                templateInfoList.listModules = GetModule(user.TenantCode).Select(x => new SelectListItem()
                {
                    Value = x.ModuleId.ToString(),
                    Text = x.ModuleName
                }).ToList();
                // Reached only on success; any exception above skips this end entry and goes to
                // the catch block.
                if (addNLog == true)
                {
                    NLogger.AddLogDetails(0, user.TenantCode, user.currentUser != null ? user.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }

                return templateInfoList;
            }
            catch (Exception ex)
            {

                // Exception logging has its own tenant switch, checked again here. Failures can
                // therefore be recorded even when tracing was off and methodInput was never
                // filled.
                if (NLogger.CheckExceptionNLog(user.TenantCode, "api"))
                {
                    // methodInput is empty only when no earlier traced call on this instance has
                    // set it. Otherwise the stored text is logged as this call's input.
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { user });
                    }

                    // The exception is serialised for the log together with its message and stack
                    // trace, which are passed as separate arguments on the next line.
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, user.TenantCode, user.currentUser != null ? user.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);

                }

                // A bare throw rethrows the original exception with its stack trace, so the caller
                // still sees the database or conversion error after it has been logged.
                throw;
            }
        }

        /// <summary>
        /// Creates a template row from its name, creator and creation time, and returns the id that
        /// the InsertNewTemplate procedure gives back as a scalar. Convert.ToInt32 turns a null
        /// scalar, when the procedure returns no row, into 0.
        /// </summary>
        public int InsertNewTemplate(TemplateInfo tempInfo)
        {
            try
            {
                // Same two-switch trace check as GetTemplateList, keyed on the template's own
                // TenantCode and currentUser.
                bool addNLog = NLogger.CheckEnableNLog(tempInfo.TenantCode, "api") && NLogger.CheckUserTraceNLog(tempInfo.TenantCode, tempInfo.currentUser != null ? tempInfo.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog == true)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { tempInfo });
                    NLogger.AddLogDetails(0, tempInfo.TenantCode, tempInfo.currentUser != null ? tempInfo.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                tenantHelper = new TenantHelper();
                var _dbHelper = new DBHelper(tenantHelper.GetTenantData(tempInfo.TenantCode));
                // Both the TemplateName and TemplateDesc parameters are given templateName; the
                // TempDesc property is not sent. CreatedOn is passed as the caller set it, with no
                // time-zone conversion.
                var lstparam = new List<System.Data.Common.DbParameter>()
                {
                _dbHelper.GetParameter(DBParameterLocal.TemplateName, tempInfo.templateName),
                _dbHelper.GetParameter(DBParameterLocal.TemplateDesc, tempInfo.templateName),
                _dbHelper.GetParameter(DBParameterLocal.CreatedBy, tempInfo.createdBy),
                _dbHelper.GetParameter(DBParameterLocal.CreatedOn, tempInfo.CreatedOn)

                };

                // No command type is passed here, so DBHelper's default for ExecuteScalar decides
                // how the procedure name is run.
                var templateId = Convert.ToInt32(_dbHelper.ExecuteScalar(DBPropertyLocal.InsertNewTemplate, lstparam));


                if (addNLog == true)
                {
                    NLogger.AddLogDetails(0, tempInfo.TenantCode, tempInfo.currentUser != null ? tempInfo.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }

                // The id is returned even when it is 0; callers must check for that themselves.
                return templateId;
            }
            catch (Exception ex)
            {

                if (NLogger.CheckExceptionNLog(tempInfo.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { tempInfo });
                    }

                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, tempInfo.TenantCode, tempInfo.currentUser != null ? tempInfo.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);

                }

                throw;
            }

        }

        /// <summary>
        /// Looks up a question category id for the template through GetFirstQueCatId. If several
        /// rows come back, the last one read wins; with none, the returned object keeps its default
        /// id. This method does no logging.
        /// </summary>
        public QuestionCategory GetFirstSectionId(int templateId, string tenantCode)
        {

            try
            {
                QuestionCategory questionCategory = new QuestionCategory();
                tenantHelper = new TenantHelper();
                var _dbHelper = new DBHelper(tenantHelper.GetTenantData(tenantCode));
                var lstparam = new List<System.Data.Common.DbParameter>()
                {
                _dbHelper.GetParameter(DBParameterLocal.TemplateId, templateId)

                };
                // The template id is the only parameter, so the procedure alone decides which
                // category counts as first.
                using (var reader = _dbHelper.GetDataReader(DBPropertyLocal.GetFirstQueCatId, lstparam, CommandType.StoredProcedure))
                {
                    if (reader != null && reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            questionCategory.QuestionCategoryId = Convert.ToInt32(reader["QuestionCategoryId"]);
                        }
                    }
                }
                return questionCategory;

            }

            catch (Exception ex)
            {
                // Rethrows unchanged. Unlike the traced methods, nothing is written to the log
                // first.
                throw;
            }
        }

        /// <summary>
        /// Deletes a template through the DeleteTemplate procedure. It returns true only when the
        /// reported affected-row count is above zero: one deleted row gives true, and zero rows, as
        /// for an unknown id, give false.
        /// </summary>
        public bool DeleteTemplate(int TemplateId, string TenantCode, string currentUser)
        {
            bool status = false;
            try
            {
                // A null currentUser is replaced by an empty string only for the trace check. The
                // log calls below receive it unchanged.
                bool addNLog = NLogger.CheckEnableNLog(TenantCode, "api") && NLogger.CheckUserTraceNLog(TenantCode, currentUser != null ? currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog == true)
                {
                    // Only the template id is serialised as input. Tenant and user go into the log
                    // entry as separate arguments.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { TemplateId });
                    NLogger.AddLogDetails(0, TenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                tenantHelper = new TenantHelper();
                var _dbHelper = new DBHelper(tenantHelper.GetTenantData(TenantCode));
                var lstparam = new List<System.Data.Common.DbParameter>()
                {
                 _dbHelper.GetParameter(DBParameterLocal.TemplateId, TemplateId)

                 };
                // ExecuteNonQuery returns the row count the provider reports. Any value of zero or
                // below leads to false.
                if (_dbHelper.ExecuteNonQuery(DBPropertyLocal.DeleteTemplate, lstparam, CommandType.StoredProcedure) > 0)
                {
                    status = true;
                }
                else
                {
                    status = false;
                }

                if (addNLog == true)
                {
                    NLogger.AddLogDetails(0, TenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }

                return status;
            }
            catch (Exception ex)
            {

                if (NLogger.CheckExceptionNLog(TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        // Serialises the same single-id input as the start entry, so an exception
                        // entry matches the traced input.
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { TemplateId });
                    }

                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, TenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);

                }

                throw;
            }

        }

        /// <summary>
        /// Reads every module of the tenant with no parameters and maps id and name. It returns an
        /// empty list when none exist. GetTemplateList calls it to fill its module filter.
        /// </summary>
        public List<Module> GetModule(string tenantCode)
        {
            try
            {
                List<Module> moduleList = new List<Module>();
                tenantHelper = new TenantHelper();
                var _dbHelper = new DBHelper(tenantHelper.GetTenantData(tenantCode));
                Module module;
                // A null parameter list is passed because the procedure takes no arguments.
                using (var reader = _dbHelper.GetDataReader(DBPropertyLocal.GetModule, null, CommandType.StoredProcedure))
                {
                    if (reader != null && reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            module = new Module();
                            module.ModuleId = Convert.ToInt32(reader["ModuleId"]);
                            module.ModuleName = Convert.ToString(reader["ModuleName"]);
                            moduleList.Add(module);
                        }
                    }
                }
                return moduleList;
            }
            catch (Exception ex)
            {

                // Rethrows without logging, as GetFirstSectionId does.
                throw;
            }
        }

        /// <summary>
        /// Returns the activity types of one module from GetActivityTypesByModule, mapping only id
        /// and name. An unknown module simply gives an empty list.
        /// </summary>
        public List<ActivityType> GetActivityTypes(int moduleId, string tenantCode, string currentUser)
        {
            try
            {

                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser != null ? currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog == true)
                {
                    // Only moduleId is serialised as input; the tenant and user are logged
                    // separately.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { moduleId });
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                List<ActivityType> activityTypesList = new List<ActivityType>();
                tenantHelper = new TenantHelper();
                var _dbHelper = new DBHelper(tenantHelper.GetTenantData(tenantCode));
                ActivityType activityType;
                // The module id is sent as given; no value, including 0, gets special handling
                // here.
                var parameters = new List<System.Data.Common.DbParameter>()
                {
                  _dbHelper.GetParameter(DBParameterLocal.ModuleId, moduleId),
                 
                 };
                using (var reader = _dbHelper.GetDataReader(DBPropertyLocal.GetActivityTypesByModule, parameters, CommandType.StoredProcedure))
                {
                    if (reader != null && reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            activityType = new ActivityType();
                            activityType.ActivityTypeId = Convert.ToInt32(reader["ActivityTypeId"]);
                            activityType.ActivityTypeName = Convert.ToString(reader["ActivityTypeName"]);
                            activityTypesList.Add(activityType);
                        }
                    }
                }

                if (addNLog == true)
                {
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }

                return activityTypesList;
            }
            catch (Exception ex)
            {

                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { moduleId });
                    }

                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);

                }

                throw;
            }
        }

        /// <summary>
        /// Reads the company names available on the tenant's MSSQLDB connection. Only CompanyName
        /// is filled; every other Company property keeps its default.
        /// </summary>
        public List<Model.Common.Company> GetCompanyList(string tenantCode, string currentUser)
        {
            try
            {

                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser != null ? currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog == true)
                {
                    // There is no business input, so an empty array is serialised to keep the log
                    // format the same as the other methods.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { });
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                List<Model.Common.Company> companyList = new List<Model.Common.Company>();
                tenantHelper = new TenantHelper();
                // DatabaseType.MSSQLDB selects the second tenant connection used by all lookups
                // named through DBProperty and DBParameter. The template methods use the default
                // connection and the DBPropertyLocal names.
                var _dbHelper = new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.MSSQLDB);
                Model.Common.Company company;

                // The procedure takes no parameters, so every company on that connection is
                // returned.
                using (var reader = _dbHelper.GetDataReader(DBProperty.GetCompanyList, null, CommandType.StoredProcedure))
                {
                    if (reader != null && reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            company = new Model.Common.Company();
                            company.CompanyName = Convert.ToString(reader["Company"]);
                            companyList.Add(company);
                        }
                    }
                }

                if (addNLog == true)
                {
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }

                return companyList;
            }
            catch (Exception ex)
            {

                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { });
                    }

                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);

                }

                throw;
            }
        }

        /// <summary>
        /// Returns the service centres of one company, passing companyId as the Company parameter.
        /// GetUserServiceCenterList runs the same procedure but maps into a different type and does
        /// no logging.
        /// </summary>
        public List<ServiceCenter> GetServiceCenterList(string companyId, string tenantCode, string currentUser)
        {
            try
            {

                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser != null ? currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog == true)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { companyId });
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                List<ServiceCenter> serviceCenterList = new List<ServiceCenter>();
                tenantHelper = new TenantHelper();
                var _dbHelper = new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.MSSQLDB);
                ServiceCenter serviceCenter;

                var lstparams = new List<System.Data.Common.DbParameter>()
                {
                _dbHelper.GetParameter(DBParameter.Company, companyId)
                };

                using (var reader = _dbHelper.GetDataReader(DBProperty.GetServiceCenter, lstparams, CommandType.StoredProcedure))
                {
                    if (reader != null && reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            serviceCenter = new ServiceCenter();
                            // The id is kept as a string, so service centre codes with letters or
                            // leading zeros keep their form.
                            serviceCenter.ServiceCenterId = Convert.ToString(reader["ServiceCenterId"]);
                            serviceCenter.ServiceCenterName = Convert.ToString(reader["ServiceCenterName"]);
                            serviceCenterList.Add(serviceCenter);
                        }
                    }
                }

                if (addNLog == true)
                {
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }

                return serviceCenterList;
            }
            catch (Exception ex)
            {

                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { companyId });
                    }

                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);

                }

                throw;
            }
        }

        /// <summary>
        /// Returns the product categories matching the company and search text. This and the
        /// lookups after it share the same pattern: CompanyName and SearchCriteria go to the
        /// procedure, while the same Company object carries tenant, user and module for logging.
        /// </summary>
        public List<ProductCategory> GetProductCategory(Company company)
        {
            try
            {

                bool addNLog = NLogger.CheckEnableNLog(company.TenantCode, "api") && NLogger.CheckUserTraceNLog(company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog == true)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { company });
                    // Unlike the earlier methods, entries here pass the caller's module id, with
                    // the null-conditional falling back to 0.
                    NLogger.AddLogDetails(company?.ModuleId ?? 0, company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                List<ProductCategory> productCategoryList = new List<ProductCategory>();
                tenantHelper = new TenantHelper();
                var _dbHelper = new DBHelper(tenantHelper.GetTenantData(company.TenantCode), DBHelper.DatabaseType.MSSQLDB);
                ProductCategory productCategory;

                var lstparam = new List<System.Data.Common.DbParameter>()
                {
                 _dbHelper.GetParameter(DBParameter.Company, company.CompanyName),
                  _dbHelper.GetParameter(DBParameter.SearchCriteria, company.SearchCriteria)
                };

                using (var reader = _dbHelper.GetDataReader(DBProperty.GetProductCategory, lstparam, CommandType.StoredProcedure))
                {
                    if (reader != null && reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            productCategory = new ProductCategory();
                            productCategory.ProductCategoryId = Convert.ToString(reader["ProductCategoryId"]);
                            // The display name is read from the ProductCategoryDesc column.
                            productCategory.ProductCategoryName = Convert.ToString(reader["ProductCategoryDesc"]);
                            productCategoryList.Add(productCategory);
                        }
                    }
                }

                if (addNLog == true)
                {
                    NLogger.AddLogDetails(company?.ModuleId ?? 0, company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }

                return productCategoryList;
            }
            catch (Exception ex)
            {

                if (NLogger.CheckExceptionNLog(company.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { company });
                    }

                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(company?.ModuleId ?? 0, company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);

                }

                throw;
            }
        }

        /// <summary>
        /// Returns product lines for the company and search text from GetProductLines, using the
        /// same parameter pair as GetProductCategory.
        /// </summary>
        public List<ProductLine> GetProductLine(Company company)
        {
            try
            {

                bool addNLog = NLogger.CheckEnableNLog(company.TenantCode, "api") && NLogger.CheckUserTraceNLog(company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog == true)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { company });
                    NLogger.AddLogDetails(company?.ModuleId ?? 0, company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                List<ProductLine> productLineList = new List<ProductLine>();
                tenantHelper = new TenantHelper();
                var _dbHelper = new DBHelper(tenantHelper.GetTenantData(company.TenantCode), DBHelper.DatabaseType.MSSQLDB);
                ProductLine productLine;

                var lstparam = new List<System.Data.Common.DbParameter>()
                {
                 _dbHelper.GetParameter(DBParameter.Company, company.CompanyName),
                  _dbHelper.GetParameter(DBParameter.SearchCriteria, company.SearchCriteria)
                };

                using (var reader = _dbHelper.GetDataReader(DBProperty.GetProductLines, lstparam, CommandType.StoredProcedure))
                {
                    if (reader != null && reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            productLine = new ProductLine();
                            // The ProductLine column becomes the id and Description the display
                            // name.
                            productLine.ProductLineId = Convert.ToString(reader["ProductLine"]);
                            productLine.ProductLineName = Convert.ToString(reader["Description"]);
                            productLineList.Add(productLine);
                        }
                    }
                }

                if (addNLog == true)
                {
                    NLogger.AddLogDetails(company?.ModuleId ?? 0, company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }

                return productLineList;
            }
            catch (Exception ex)
            {

                if (NLogger.CheckExceptionNLog(company.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { company });
                    }

                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(company?.ModuleId ?? 0, company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);

                }

                throw;
            }
        }

        /// <summary>
        /// Builds the settings model for the template form. It holds the template's stored criteria
        /// mappings when a templateId is given, the companies open to the user, the modules, all
        /// activities and the tenant's cultures. The first mapping decides which module, activity
        /// and culture are marked Selected; with no mappings, nothing is selected. moduleId is used
        /// only for logging.
        /// </summary>
        public FormSettings GetFormsSettings(int moduleId, string templateId, int userId, string tenantCode, string currentUser)
        {

            try
            {

                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser != null ? currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog == true)
                {
                    // Only templateId is serialised as input; userId is not part of the logged
                    // input.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { templateId });
                    NLogger.AddLogDetails(moduleId, tenantCode, currentUser != null ? currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                FormSettings formSettings = new FormSettings();
                // Cultures come from UserManager, not from the repository below.
                var cultureList = new UserManager().GetCulture(tenantCode);
                // This method reads through LocalRepository, built on the context that the cs
                // field sets up for the tenant, rather than through DBHelper and stored
                // procedures.
                LocalRepository repo = new LocalRepository(cs.SetContext(tenantCode));
                // A null or empty templateId means a new template, so no mappings are loaded. A
                // non-numeric value makes Convert.ToInt32 throw FormatException, which the catch
                // logs and rethrows.
                if (!string.IsNullOrEmpty(templateId))
                {
                    foreach (var item in repo.getFormActivities(Convert.ToInt32(templateId)))
                    {
                        // Copies each stored mapping field by field into a new view-model object.
                        // TemplateId is not set on these copies.
                        var template = new TemplateActivityMapping();
                        template.Company = item.Company.ToString();
                        template.ServiceCenter = item.ServiceCenter;
                        template.ModuleId = item.ModuleID;
                        template.ActivityId = item.ActivityId;
                        template.LanguageCode = item.LanguageCode;
                        template.MappingId = item.MappingId;
                        template.MappingValue = item.MappingValue;
                        template.TemplateFilterName = item.TemplateFilterName;
                        template.CreatedBy = item.CreatedBy;
                        template.CreatedOn = item.CreatedOn;
                        formSettings.CriteriaMappings.Add(template);
                    }
                }

                // Companies are limited to those the repository links to userId for this tenant.
                formSettings.ListCompany = repo.GetCompanyByUser(userId, tenantCode);
                // Module id 0 is left out of the list. Selected is true only for the first
                // mapping's module: if that mapping has ModuleId 3, module 3 is marked and no
                // other.
                formSettings.Modules = repo.GetModules().Where(x => x.ModuleId != 0).Select(x => new SelectListItem()
                {
                    Value = x.ModuleId.ToString(),
                    Text = x.ModuleName,
                    Selected = formSettings.CriteriaMappings.Count > 0 && x.ModuleId == formSettings.CriteriaMappings[0].ModuleId ? true : false
                }).ToList();

                // Activities are returned as ActivityType objects rather than list items.
                // ActivityNo and ModuleId are turned into strings, and Selected marks the first
                // mapping's ActivityId.
                formSettings.ListActivities = repo.GetAllActivities().Select(x => new ActivityType()
                {
                    ActivityTypeId = x.ActivityTypeId,
                    ActivityTypeName = x.ActivityTypeName,
                    ActivityNo = x.ActivityNo.ToString(),
                    ModuleId = x.ModuleId.ToString(),
                    Selected = formSettings.CriteriaMappings.Count > 0 && x.ActivityTypeId == formSettings.CriteriaMappings[0].ActivityId ? true : false
                }).ToList();

                // Culture codes are compared with the first mapping's LanguageCode by ordinary
                // string equality, so case and spelling must match exactly.
                formSettings.Cultures = cultureList.Select(x => new SelectListItem()
                {
                    Value = x.CultureCode.ToString(),
                    Text = x.CultureDesc,
                    Selected = formSettings.CriteriaMappings.Count > 0 && x.CultureCode == formSettings.CriteriaMappings[0].LanguageCode ? true : false
                }).ToList();

                if (addNLog == true)
                {
                    NLogger.AddLogDetails(moduleId, tenantCode, currentUser != null ? currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }

                return formSettings;
            }
            catch (Exception ex)
            {

                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { templateId });
                    }

                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(moduleId, tenantCode, currentUser != null ? currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);

                }

                throw;
            }
        }

        /// <summary>
        /// Returns manufacturers for the company and search text from GetManufacturer on the
        /// MSSQLDB connection, mapping id and name.
        /// </summary>
        public List<Manufacturer> GetManufacturer(Company company)
        {
            try
            {

                bool addNLog = NLogger.CheckEnableNLog(company.TenantCode, "api") && NLogger.CheckUserTraceNLog(company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog == true)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { company });
                    NLogger.AddLogDetails(company?.ModuleId ?? 0, company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                List<Manufacturer> manufactureList = new List<Manufacturer>();
                tenantHelper = new TenantHelper();
                var _dbHelper = new DBHelper(tenantHelper.GetTenantData(company.TenantCode), DBHelper.DatabaseType.MSSQLDB);
                Manufacturer manufacture;

                var lstparam = new List<System.Data.Common.DbParameter>()
                {
                 _dbHelper.GetParameter(DBParameter.Company, company.CompanyName),
                  _dbHelper.GetParameter(DBParameter.SearchCriteria, company.SearchCriteria)
                };

                using (var reader = _dbHelper.GetDataReader(DBProperty.GetManufacturer, lstparam, CommandType.StoredProcedure))
                {
                    if (reader != null && reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            manufacture = new Manufacturer();
                            // Both id and name are kept as strings, as with the other lookup
                            // types.
                            manufacture.ManufacturerId = Convert.ToString(reader["ManufacturerId"]);
                            manufacture.ManufacturerName = Convert.ToString(reader["ManufacturerName"]);
                            manufactureList.Add(manufacture);


                        }
                    }
                }

                if (addNLog == true)
                {
                    NLogger.AddLogDetails(company?.ModuleId ?? 0, company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }

                return manufactureList;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(company.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { company });
                    }

                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(company?.ModuleId ?? 0, company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);

                }

                throw;
            }
        }

        /// <summary>
        /// Returns units for the company and search text. Only the UNITNO column is read; units
        /// have no separate name here.
        /// </summary>
        public List<Unit> GetUnit(Company company)
        {
            try
            {

                bool addNLog = NLogger.CheckEnableNLog(company.TenantCode, "api") && NLogger.CheckUserTraceNLog(company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog == true)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { company });
                    NLogger.AddLogDetails(company?.ModuleId ?? 0, company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                List<Unit> unitList = new List<Unit>();
                tenantHelper = new TenantHelper();
                var _dbHelper = new DBHelper(tenantHelper.GetTenantData(company.TenantCode), DBHelper.DatabaseType.MSSQLDB);
                Unit unit;

                var lstparam = new List<System.Data.Common.DbParameter>()
                {
                 _dbHelper.GetParameter(DBParameter.Company, company.CompanyName),
                  _dbHelper.GetParameter(DBParameter.SearchCriteria, company.SearchCriteria)
                };


                using (var reader = _dbHelper.GetDataReader(DBProperty.GetUnit, lstparam, CommandType.StoredProcedure))
                {
                    if (reader != null && reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            unit = new Unit();
                            // UNITNO is copied as text, and a DBNull becomes an empty string
                            // through Convert.ToString.
                            unit.UNITNO = Convert.ToString(reader["UNITNO"]);
                            unitList.Add(unit);
                        }
                    }
                }

                if (addNLog == true)
                {
                    NLogger.AddLogDetails(company?.ModuleId ?? 0, company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }

                return unitList;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(company.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { company });
                    }

                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(company?.ModuleId ?? 0, company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);

                }

                throw;
            }
        }

        /// <summary>
        /// Returns job codes for the company and search text from GetJobCodes, mapping id and name.
        /// </summary>
        public List<JobCode> GetJobCode(Company company)
        {
            try
            {

                bool addNLog = NLogger.CheckEnableNLog(company.TenantCode, "api") && NLogger.CheckUserTraceNLog(company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog == true)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { company });
                    NLogger.AddLogDetails(company?.ModuleId ?? 0, company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                List<JobCode> jobCodeList = new List<JobCode>();
                tenantHelper = new TenantHelper();
                var _dbHelper = new DBHelper(tenantHelper.GetTenantData(company.TenantCode), DBHelper.DatabaseType.MSSQLDB);
                JobCode jobCode;

                var lstparam = new List<System.Data.Common.DbParameter>()
                {
                 _dbHelper.GetParameter(DBParameter.Company, company.CompanyName),
                  _dbHelper.GetParameter(DBParameter.SearchCriteria, company.SearchCriteria)
                };


                using (var reader = _dbHelper.GetDataReader(DBProperty.GetJobCodes, lstparam, CommandType.StoredProcedure))
                {
                    if (reader != null && reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            jobCode = new JobCode();
                            jobCode.JobCodeId = Convert.ToString(reader["JobCodeId"]);
                            jobCode.JobCodeName = Convert.ToString(reader["JobCodeName"]);
                            jobCodeList.Add(jobCode);
                        }
                    }
                }

                if (addNLog == true)
                {
                    NLogger.AddLogDetails(company?.ModuleId ?? 0, company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }

                return jobCodeList;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(company.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { company });
                    }

                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(company?.ModuleId ?? 0, company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);

                }

                throw;
            }
        }

        /// <summary>
        /// Returns checklists for the company and search text from GetCheckList, mapping id and
        /// name.
        /// </summary>
        public List<CheckList> GetCheckList(Company company)
        {
            try
            {

                bool addNLog = NLogger.CheckEnableNLog(company.TenantCode, "api") && NLogger.CheckUserTraceNLog(company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog == true)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { company });
                    NLogger.AddLogDetails(company?.ModuleId ?? 0, company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                List<CheckList> checkList = new List<CheckList>();
                tenantHelper = new TenantHelper();
                var _dbHelper = new DBHelper(tenantHelper.GetTenantData(company.TenantCode), DBHelper.DatabaseType.MSSQLDB);
                CheckList check;

                var lstparam = new List<System.Data.Common.DbParameter>()
                {
                 _dbHelper.GetParameter(DBParameter.Company, company.CompanyName),
                  _dbHelper.GetParameter(DBParameter.SearchCriteria, company.SearchCriteria)
                };


                using (var reader = _dbHelper.GetDataReader(DBProperty.GetCheckList, lstparam, CommandType.StoredProcedure))
                {
                    if (reader != null && reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            check = new CheckList();
                            check.CheckListId = Convert.ToString(reader["CheckListId"]);
                            check.CheckListName = Convert.ToString(reader["CheckListName"]);
                            checkList.Add(check);
                        }
                    }
                }

                if (addNLog == true)
                {
                    NLogger.AddLogDetails(company?.ModuleId ?? 0, company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
                return checkList;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(company.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { company });
                    }

                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(company?.ModuleId ?? 0, company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);

                }

                throw;
            }
        }

        /// <summary>
        /// Returns service types for the company and search text from GetServiceType, mapping id
        /// and name. These come from the database, unlike the fixed segment types of
        /// GetSegmentType.
        /// </summary>
        public List<ServiceType> GetServiceType(Company company)
        {
            try
            {

                bool addNLog = NLogger.CheckEnableNLog(company.TenantCode, "api") && NLogger.CheckUserTraceNLog(company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog == true)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { company });
                    NLogger.AddLogDetails(company?.ModuleId ?? 0, company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                List<ServiceType> serviceTypeList = new List<ServiceType>();
                tenantHelper = new TenantHelper();
                var _dbHelper = new DBHelper(tenantHelper.GetTenantData(company.TenantCode), DBHelper.DatabaseType.MSSQLDB);
                ServiceType serviceType;

                var lstparam = new List<System.Data.Common.DbParameter>()
                {
                 _dbHelper.GetParameter(DBParameter.Company, company.CompanyName),
                  _dbHelper.GetParameter(DBParameter.SearchCriteria, company.SearchCriteria)
                };


                using (var reader = _dbHelper.GetDataReader(DBProperty.GetServiceType, lstparam, CommandType.StoredProcedure))
                {
                    if (reader != null && reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            serviceType = new ServiceType();
                            serviceType.ServiceTypeId = Convert.ToString(reader["ServiceTypeId"]);
                            serviceType.ServiceTypeName = Convert.ToString(reader["ServiceTypeName"]);
                            serviceTypeList.Add(serviceType);
                        }
                    }
                }

                if (addNLog == true)
                {
                    NLogger.AddLogDetails(company?.ModuleId ?? 0, company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }

                return serviceTypeList;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(company.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { company });
                    }

                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(company?.ModuleId ?? 0, company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);

                }

                throw;
            }
        }

        /// <summary>
        /// Builds the segment type list in memory from ServiceTypeEnum, without touching a
        /// database. Enum.GetValues returns members in ascending value order, so the list is
        /// PolicyWarranty[1], Chargeable[2], NonChargeable[3].
        /// </summary>
        public List<SegmentType> GetSegmentType()
        {
            try
            {
                List<SegmentType> segmentTypeList = new List<SegmentType>();
                foreach (ServiceTypeEnum serviceType in Enum.GetValues(typeof(ServiceTypeEnum)))
                {
                    SegmentType segmentType = new SegmentType();
                    segmentType.SegmentTypeId = (int)serviceType;
                    // The name is the enum member followed by its value in brackets. For example,
                    // Chargeable with value 2 becomes "Chargeable[2]" with SegmentTypeId 2.
                    segmentType.SegmentTypeName = serviceType.ToString() + "[" + ((int)serviceType).ToString() + "]";
                    segmentTypeList.Add(segmentType);
                }

                return segmentTypeList;
            }
            catch (Exception ex)
            {
                // Rethrows without logging; there is no tenant here to check switches against.
                throw;
            }
        }

        /// <summary>
        /// Saves a set of activity mappings for a template in one call. It sends them as a
        /// DataTable table-valued parameter along with the template name and creator, and returns
        /// the integer the procedure gives back as a scalar, 0 when that scalar is null.
        /// </summary>
        public int InsertTemplateActivies(TemplateActivityMappingList tempActMapList)
        {

            try
            {
                // This method traces by CreatedBy rather than a currentUser property, so the trace
                // switch is checked for the creating user.
                bool addNLog = NLogger.CheckEnableNLog(tempActMapList.TenantCode, "api") && NLogger.CheckUserTraceNLog(tempActMapList.TenantCode, tempActMapList.CreatedBy != null ? tempActMapList.CreatedBy : string.Empty.ToString(), LoggingConstants.CALL_FROM_COMMON);
                if (addNLog == true)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { tempActMapList });
                    NLogger.AddLogDetails(tempActMapList?.ModuleId ?? 0, tempActMapList.TenantCode, tempActMapList.CreatedBy != null ? tempActMapList.CreatedBy : string.Empty.ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                // Column names and their order must match the table type the procedure expects.
                // Columns are added without a type, so DataTable stores each value as a string.
                DataTable templateActivityMappingTable = new DataTable();
                templateActivityMappingTable.Columns.Add("ModuleId");
                templateActivityMappingTable.Columns.Add("Company");
                templateActivityMappingTable.Columns.Add("TemplateId");
                templateActivityMappingTable.Columns.Add("ServiceCenter");
                templateActivityMappingTable.Columns.Add("ActivityId");
                templateActivityMappingTable.Columns.Add("TemplateFilterName");
                templateActivityMappingTable.Columns.Add("MappingValue");
                templateActivityMappingTable.Columns.Add("LanguageCode");
                templateActivityMappingTable.Columns.Add("CreatedBy");
                templateActivityMappingTable.Columns.Add("ModifiedBy");
                // A null lstTempActList throws here and goes through the catch. An empty one sends
                // an empty table with the template name and creator.
                foreach (var item in tempActMapList.lstTempActList)
                {
                    var newRow = templateActivityMappingTable.NewRow();
                    newRow["ModuleId"] = item.ModuleId;
                    newRow["Company"] = item.Company;
                    newRow["TemplateId"] = item.TemplateId;
                    newRow["ServiceCenter"] = item.ServiceCenter;
                    newRow["ActivityId"] = item.ActivityId;
                    newRow["TemplateFilterName"] = item.TemplateFilterName;
                    newRow["MappingValue"] = item.MappingValue;
                    newRow["LanguageCode"] = item.LanguageCode;
                    // CreatedBy and ModifiedBy come from the list, not from each item, so every
                    // row carries the same users.
                    newRow["CreatedBy"] = tempActMapList.CreatedBy;
                    newRow["ModifiedBy"] = tempActMapList.ModifiedBy;
                    templateActivityMappingTable.Rows.Add(newRow);
                }

                tenantHelper = new TenantHelper();
                var _dbHelper = new DBHelper(tenantHelper.GetTenantData(tempActMapList.TenantCode));

                // The template is identified by name here, not by id, although each row also has
                // its own TemplateId.
                var lstparam = new List<System.Data.Common.DbParameter>()
                {
                _dbHelper.GetParameter(DBParameterLocal.TblTemplateActivityMappings, templateActivityMappingTable),
                _dbHelper.GetParameter(DBParameterLocal.TemplateName, tempActMapList.TemplateName),
                _dbHelper.GetParameter(DBParameterLocal.CreatedBy, tempActMapList.CreatedBy)

                };

                var templateId = Convert.ToInt32(_dbHelper.ExecuteScalar(DBPropertyLocal.InsertTemplateActivies, lstparam));


                if (addNLog == true)
                {
                    NLogger.AddLogDetails(tempActMapList?.ModuleId ?? 0, tempActMapList.TenantCode, tempActMapList.CreatedBy != null ? tempActMapList.CreatedBy : string.Empty.ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }

                return templateId;
            }
            catch (Exception ex)
            {

                if (NLogger.CheckExceptionNLog(tempActMapList.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { tempActMapList });
                    }

                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(tempActMapList?.ModuleId ?? 0, tempActMapList.TenantCode, tempActMapList.CreatedBy != null ? tempActMapList.CreatedBy : string.Empty.ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);

                }

                throw;
            }

        }

        /// <summary>
        /// Reads every stored mapping of one template. Unlike GetTemplateList, CreatedOn and
        /// ModifiedOn are returned as stored, with no time-zone conversion. A missing ModifiedOn
        /// becomes null, while an empty ModifiedBy stays an empty string.
        /// </summary>
        public List<TemplateActivityMapping> GetTemplateActivityDetails(string tenantCode, int templateId, int moduleId, string currentUser)
        {
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog == true)
                {
                    // No input is serialised for this method, so the start entry carries an empty
                    // argument list even though templateId is given.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { });
                    NLogger.AddLogDetails(moduleId, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                List<TemplateActivityMapping> templateMappingList = new List<TemplateActivityMapping>();
                tenantHelper = new TenantHelper();
                var _dbHelper = new DBHelper(tenantHelper.GetTenantData(tenantCode));
                TemplateActivityMapping templateMapping;
                var lstparams = new List<System.Data.Common.DbParameter>()
                {
                _dbHelper.GetParameter(DBParameterLocal.TemplateId, templateId)
                };
                using (var reader = _dbHelper.GetDataReader(DBPropertyLocal.GetTemplateActivityDetails, lstparams, CommandType.StoredProcedure))
                {
                    if (reader != null && reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            templateMapping = new TemplateActivityMapping();
                            // Id columns go through Convert.ToInt32, so the procedure must not
                            // return DBNull for MappingId, ModuleId, TemplateId or ActivityId.
                            templateMapping.MappingId = Convert.ToInt32(reader["MappingId"]);
                            templateMapping.ModuleId = Convert.ToInt32(reader["ModuleId"]);
                            templateMapping.Company = Convert.ToString(reader["Company"]);
                            templateMapping.TemplateId = Convert.ToInt32(reader["TemplateId"]);
                            templateMapping.ServiceCenter = Convert.ToString(reader["ServiceCenter"]);
                            templateMapping.ActivityId = Convert.ToInt32(reader["ActivityId"]);
                            templateMapping.TemplateFilterName = Convert.ToString(reader["TemplateFilterName"]);
                            templateMapping.MappingValue = Convert.ToString(reader["MappingValue"]);
                            templateMapping.LanguageCode = Convert.ToString(reader["LanguageCode"]);
                            templateMapping.CreatedOn = Convert.ToDateTime(reader["CreatedOn"]);
                            templateMapping.CreatedBy = Convert.ToString(reader["CreatedBy"]);
                            // The empty-string test catches DBNull, because Convert.ToString turns
                            // it into an empty string. Only real values reach Convert.ToDateTime.
                            templateMapping.ModifiedOn = (string.IsNullOrEmpty(Convert.ToString(reader["ModifiedOn"]))) ? null : (DateTime?)Convert.ToDateTime(reader["ModifiedOn"]);
                            templateMapping.ModifiedBy = Convert.ToString(reader["ModifiedBy"]);
                            templateMappingList.Add(templateMapping);
                        }
                    }
                }

                if (addNLog == true)
                {
                    NLogger.AddLogDetails(moduleId, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }

                return templateMappingList;
            }
            catch (Exception ex)
            {

                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { });
                    }

                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(moduleId, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);

                }

                throw;
            }
        }

        /// <summary>
        /// Updates the code, publish flag, publish date and modifier of one template and returns
        /// the procedure's scalar as an int. The connection is opened for the tenantCode argument,
        /// while every log entry uses tempInfo.TenantCode.
        /// </summary>
        public int UpdateMstTemplate(TemplateInfo tempInfo, string tenantCode)
        {
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(tempInfo.TenantCode, "api") && NLogger.CheckUserTraceNLog(tempInfo.TenantCode, tempInfo.currentUser != null ? tempInfo.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog == true)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { tempInfo });
                    NLogger.AddLogDetails(tempInfo?.ModuleId ?? 0, tempInfo.TenantCode, tempInfo.currentUser != null ? tempInfo.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                tenantHelper = new TenantHelper();
                var _dbHelper = new DBHelper(tenantHelper.GetTenantData(tenantCode));
                // publishDate is sent as the caller set it. No time-zone conversion is undone
                // here, unlike the conversion GetTemplateList applies when reading.
                var lstparam = new List<System.Data.Common.DbParameter>()
                {
                _dbHelper.GetParameter(DBParameterLocal.TemplateId, tempInfo.templateId),
                _dbHelper.GetParameter(DBParameterLocal.TemplateCode, tempInfo.templateCode),
                _dbHelper.GetParameter(DBParameterLocal.IsPublish, tempInfo.isPublish),
                _dbHelper.GetParameter(DBParameterLocal.PublishDate, tempInfo.publishDate),
                _dbHelper.GetParameter(DBParameterLocal.ModifiedBy, tempInfo.modifiedBy),

                 };
                // As in the other scalar calls, a null result becomes 0 through Convert.ToInt32.
                var templateId = Convert.ToInt32(_dbHelper.ExecuteScalar(DBPropertyLocal.UpdateMstTemplate, lstparam));

                if (addNLog == true)
                {
                    NLogger.AddLogDetails(tempInfo?.ModuleId ?? 0, tempInfo.TenantCode, tempInfo.currentUser != null ? tempInfo.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }

                return templateId;
            }
            catch (Exception ex)
            {

                if (NLogger.CheckExceptionNLog(tempInfo.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { tempInfo });
                    }

                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(tempInfo?.ModuleId ?? 0, tempInfo.TenantCode, tempInfo.currentUser != null ? tempInfo.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);

                }

                throw;
            }

        }

        /// <summary>
        /// Copies an existing template into a new one. The AddNewTemplate procedure creates the
        /// copy and returns its id. Then each report of the source template gets a new report id,
        /// and its HTML is either copied from the old file or generated again, with its banner
        /// uploaded. Required keys are tenantCode, tempId, tempName, userName and Culture, plus
        /// currentUser when HTML must be generated.
        /// </summary>
        public int AddNewTemplate(Dictionary<string, string> templateList, string rootPath, AppConfigManager configManager)
        {

            try
            {
                // tenantCode is read with the indexer, so a missing key throws
                // KeyNotFoundException before any logging. currentUser is optional for the trace
                // check and falls back to an empty string.
                bool addNLog = NLogger.CheckEnableNLog(templateList["tenantCode"], "api") && NLogger.CheckUserTraceNLog(templateList["tenantCode"], templateList.ContainsKey("currentUser") ? templateList["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog == true)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { templateList });
                    // moduleId goes through Convert.ToInt16, so text outside the range -32768 to
                    // 32767 throws OverflowException and non-numeric text throws FormatException.
                    // An absent or null key gives module 0.
                    NLogger.AddLogDetails(templateList.ContainsKey("moduleId") && templateList["moduleId"] != null ? Convert.ToInt16(templateList["moduleId"]) : 0, templateList["tenantCode"], templateList.ContainsKey("currentUser") ? templateList["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                tenantHelper = new TenantHelper();
                var _dbHelper = new DBHelper(tenantHelper.GetTenantData(templateList["tenantCode"]));
                // tempId is converted to an int here, while AddNewVerSameTemplate sends it as a
                // string. tempName becomes the new template's name and userName its creator.
                var lstparam = new List<System.Data.Common.DbParameter>()
                {
                _dbHelper.GetParameter(DBParameterLocal.TemplateId, Convert.ToInt32(templateList["tempId"])),
                _dbHelper.GetParameter(DBParameterLocal.TemplateName, templateList["tempName"]),
                _dbHelper.GetParameter(DBParameterLocal.CreatedBy, templateList["userName"])

                };

                int templateId = 0;
                // A zero result skips all report copying and is returned unchanged to the caller.
                templateId = Convert.ToInt32(_dbHelper.ExecuteScalar(DBPropertyLocal.AddNewTemplate, lstparam));

                if (templateId != 0)
                {
                    // Reports are listed for the source template id, not for the new one. The
                    // repository uses its own ConnectionSetting context, separate from the
                    // DBHelper above.
                    var repo = new LocalRepository(new ConnectionSetting().SetContext(templateList["tenantCode"].ToString()));
                    IList<MstTemplateReport> mstTemplateReportList = repo.GetTemplateReport(Convert.ToInt32(templateList["tempId"]));
                    if (mstTemplateReportList != null && mstTemplateReportList.Count > 0)
                    {
                        foreach (var templateReport in mstTemplateReportList)
                        {
                            // GetNewReportID turns the source report id into the id of its copy in
                            // the new template. If ReportPath is null, GetDirectoryName and
                            // GetFileName both return null, so oldReportPath is just the separator
                            // character; File.Exists is then false and the HTML is generated
                            // again.
                            int reportId = repo.GetNewReportID(templateReport.TemplateReportId);
                            // Splitting and rejoining the path with the platform's separator turns
                            // the last separator into it (a backslash on Windows), so a stored
                            // path with forward slashes can still be found by File.Exists.
                            string oldReportPath = string.Format(Path.GetDirectoryName(templateReport.ReportPath) + Path.DirectorySeparatorChar + Path.GetFileName(templateReport.ReportPath));
                            //Add New Report HTML
                            ReportLayoutManager reportLayoutManager = new ReportLayoutManager(_distributedCache);
                            //create report layout file here
                            if (!string.IsNullOrEmpty(oldReportPath) && File.Exists(oldReportPath))
                            {
                                // The configured location for report HTML is read per tenant, user
                                // and module, and the tenant code is appended. For example,
                                // location "/data/reports" and tenant "T1" give
                                // "/data/reports/T1".
                                string reportLocationPath = configManager.GetAppConfigByKey("TemplateReportHtmlLocation", templateList["tenantCode"], templateList["userName"], templateList.ContainsKey("moduleId") && templateList["moduleId"] != null ? Convert.ToInt16(templateList["moduleId"]) : 0)
                                        .Value
                                        .ToString() + "/" + templateList["tenantCode"].ToString();
                                // Continuing the example, new template 42 and report 7 give
                                // "/data/reports/T1/42/7.html".
                                string newReportPath = reportLocationPath + "/" + templateId.ToString() + "/" + reportId.ToString() + ".html";
                                // Appending a separator before GetDirectoryName returns the full
                                // location path itself, so this is the folder
                                // "/data/reports/T1/42" for the example.
                                string reportPath = string.Format(Path.GetDirectoryName(reportLocationPath + Path.DirectorySeparatorChar) + "/" + templateId.ToString());

                                // Directory.CreateDirectory would also succeed for an existing
                                // folder; the check only avoids the call.
                                if (!Directory.Exists(reportPath))
                                {
                                    Directory.CreateDirectory(reportPath);
                                }

                                // Rebuilds the target path the same way as oldReportPath, so the
                                // last separator takes the platform's form before copying.
                                newReportPath = string.Format(Path.GetDirectoryName(newReportPath) + Path.DirectorySeparatorChar + Path.GetFileName(newReportPath));

                                // File.Copy without the overwrite flag throws IOException if a
                                // file with that new report id already exists. The exception
                                // reaches the catch, is logged and is rethrown, leaving the new
                                // template row in place.
                                File.Copy(oldReportPath, newReportPath);

                                // Records the copied file's path against the new report id so
                                // later reads of the layout find the copy.
                                reportLayoutManager.SaveTemplateReportHtmlPath(reportId.ToString(), newReportPath, templateList["userName"], templateList["tenantCode"]);
                            }
                            else
                            {
                                // When the source HTML file is missing, the layout is generated
                                // again for the new template and report id. currentUser and
                                // Culture are read with the indexer here, so both must be present
                                // on this path.
                                var dicReport = new Dictionary<string, string>();
                                dicReport.Add("templateId", Convert.ToString(templateId));
                                dicReport.Add("templateReportId", reportId.ToString());
                                dicReport.Add("userId", templateList["userName"]);
                                dicReport.Add("currentUser", templateList["currentUser"]);
                                // The source report's ReportNumbering is passed through so the
                                // regenerated layout keeps its numbering setting.
                                reportLayoutManager.GenerateReportHtml(dicReport, rootPath, templateList["tenantCode"].ToString(), configManager, 'Y', templateList["Culture"], templateReport.ReportNumbering);
                            }

                            // A banner is copied only when the source report has a non-empty byte
                            // array. It is uploaded under the new report and template ids.
                            if (templateReport.Banner != null && templateReport.Banner.Length > 0)
                            {
                                TemplateReport templateReportInfo = new TemplateReport();
                                templateReportInfo.Banner = templateReport.Banner;
                                templateReportInfo.TemplateReportId = reportId;
                                templateReportInfo.TemplateId = templateId;
                                templateReportInfo.TenantCode = templateList["tenantCode"].ToString();
                                templateReportInfo.CreatedBy = templateList["userName"].ToString();
                                reportLayoutManager.UploadBanner(templateReportInfo, configManager);
                            }

                        }
                    }
                }


                if (addNLog == true)
                {
                    NLogger.AddLogDetails(templateList.ContainsKey("moduleId") && templateList["moduleId"] != null ? Convert.ToInt16(templateList["moduleId"]) : 0, templateList["tenantCode"], templateList.ContainsKey("currentUser") ? templateList["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                }

                // Returns the new template id, or 0 when the procedure created nothing.
                return templateId;
            }
            catch (Exception ex)
            {

                // The catch reads tenantCode the same way as the start, so that key must exist for
                // the exception entry to be written.
                if (NLogger.CheckExceptionNLog(templateList["tenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { templateList });
                    }

                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(templateList.ContainsKey("moduleId") && templateList["moduleId"] != null ? Convert.ToInt16(templateList["moduleId"]) : 0, templateList["tenantCode"].ToString(), templateList.ContainsKey("currentUser") ? templateList["currentUser"].ToString() : string.Empty.ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);

                }

                throw;
            }

        }

        /// <summary>
        /// Creates a new version of an existing template and gives it its own copies of the report
        /// layouts, following the same steps as AddNewTemplate. The procedure also receives
        /// tempCode. On the regenerate path it passes moduleId "0" and uses userName as
        /// currentUser, so currentUser is not a required key here.
        /// </summary>
        public int AddNewVerSameTemplate(Dictionary<string, string> templateExistList, string rootPath, AppConfigManager configManager)
        {

            try
            {
                // The trace check has the same key rules as AddNewTemplate: tenantCode is required
                // and currentUser is optional.
                bool addNLog = NLogger.CheckEnableNLog(templateExistList["tenantCode"], "api") && NLogger.CheckUserTraceNLog(templateExistList["tenantCode"], templateExistList.ContainsKey("currentUser") ? templateExistList["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog == true)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { templateExistList });
                    NLogger.AddLogDetails(templateExistList.ContainsKey("moduleId") && templateExistList["moduleId"] != null ? Convert.ToInt16(templateExistList["moduleId"]) : 0, templateExistList["tenantCode"], templateExistList.ContainsKey("currentUser") ? templateExistList["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                tenantHelper = new TenantHelper();
                var _dbHelper = new DBHelper(tenantHelper.GetTenantData(templateExistList["tenantCode"]));
                // tempId is passed as the raw string from the dictionary, and the conversion is
                // left to the database parameter.
                var lstparam = new List<System.Data.Common.DbParameter>()
                {
                _dbHelper.GetParameter(DBParameterLocal.TemplateId, templateExistList["tempId"]),
                _dbHelper.GetParameter(DBParameterLocal.TemplateName, templateExistList["tempName"]),
                _dbHelper.GetParameter(DBParameterLocal.TemplateCode, templateExistList["tempCode"]),
                _dbHelper.GetParameter(DBParameterLocal.CreatedBy, templateExistList["userName"])

                };

                int templateId = 0;
                // The new version's id comes back as a scalar. 0 means no version was created and
                // no reports are copied.
                templateId = Convert.ToInt32(_dbHelper.ExecuteScalar(DBPropertyLocal.AddNewVerSameTemplate, lstparam));

                //To add new TemplateReport

                if (templateId != 0)
                {
                    // Reports are listed for the source template. Convert.ToInt32 on tempId throws
                    // FormatException if it is not numeric.
                    var repo = new LocalRepository(new ConnectionSetting().SetContext(templateExistList["tenantCode"].ToString()));
                    IList<MstTemplateReport> mstTemplateReportList = repo.GetTemplateReport(Convert.ToInt32(templateExistList["tempId"]));

                    if (mstTemplateReportList != null && mstTemplateReportList.Count > 0)
                    {
                        foreach (var templateReport in mstTemplateReportList)
                        {
                            // Each source report gets a new id for the new version before its file
                            // is copied or generated.
                            int reportId = repo.GetNewReportID(templateReport.TemplateReportId);
                            // The same separator rebuild as in AddNewTemplate. A null ReportPath
                            // ends up on the regenerate branch.
                            string oldReportPath = string.Format(Path.GetDirectoryName(templateReport.ReportPath) + Path.DirectorySeparatorChar + Path.GetFileName(templateReport.ReportPath));
                            //Add New Report HTML
                            ReportLayoutManager reportLayoutManager = new ReportLayoutManager(_distributedCache);
                            //create report layout file here
                            if (!string.IsNullOrEmpty(oldReportPath) && File.Exists(oldReportPath))
                            {
                                // The target folder is the configured location, then the tenant
                                // code, then the new version's template id, as in AddNewTemplate.
                                string reportLocationPath = configManager.GetAppConfigByKey("TemplateReportHtmlLocation", templateExistList["tenantCode"].ToString(), templateExistList["userName"], templateExistList.ContainsKey("moduleId") && templateExistList["moduleId"] != null ? Convert.ToInt16(templateExistList["moduleId"]) : 0)
                                        .Value
                                        .ToString() + "/" + templateExistList["tenantCode"].ToString();
                                string newReportPath = reportLocationPath + "/" + templateId.ToString() + "/" + reportId.ToString() + ".html";
                                // GetDirectoryName of the location plus a trailing separator
                                // returns the whole location, so the template id folder is created
                                // directly under it.
                                string reportPath = string.Format(Path.GetDirectoryName(reportLocationPath + Path.DirectorySeparatorChar) + "/" + templateId.ToString());
                                if (!Directory.Exists(reportPath))
                                {
                                    Directory.CreateDirectory(reportPath);
                                }

                                newReportPath = string.Format(Path.GetDirectoryName(newReportPath) + Path.DirectorySeparatorChar + Path.GetFileName(newReportPath));

                                // As in AddNewTemplate, an existing file with the new report id
                                // makes File.Copy throw rather than overwrite.
                                File.Copy(oldReportPath, newReportPath);

                                reportLayoutManager.SaveTemplateReportHtmlPath(reportId.ToString(), newReportPath, templateExistList["userName"], templateExistList["tenantCode"]);
                            }
                            else
                            {
                                var dicReport = new Dictionary<string, string>();
                                dicReport.Add("templateId", Convert.ToString(templateId));
                                dicReport.Add("templateReportId", reportId.ToString());
                                dicReport.Add("userId", templateExistList["userName"]);
                                // moduleId is fixed at "0" and currentUser is set to userName for
                                // the generator, unlike AddNewTemplate, which forwards the
                                // caller's currentUser.
                                dicReport.Add("moduleId", "0");
                                dicReport.Add("currentUser", templateExistList["userName"]);
                                reportLayoutManager.GenerateReportHtml(dicReport, rootPath, templateExistList["tenantCode"].ToString(), configManager, 'Y', templateExistList["Culture"], templateReport.ReportNumbering);
                            }

                            // The banner bytes of the source report are uploaded for the new
                            // report id only when present and non-empty.
                            if (templateReport.Banner != null && templateReport.Banner.Length > 0)
                            {
                                TemplateReport templateReportInfo = new TemplateReport();
                                templateReportInfo.Banner = templateReport.Banner;
                                templateReportInfo.TemplateReportId = reportId;
                                templateReportInfo.TemplateId = templateId;
                                templateReportInfo.TenantCode = templateExistList["tenantCode"].ToString();
                                templateReportInfo.CreatedBy = templateExistList["userName"].ToString();
                                reportLayoutManager.UploadBanner(templateReportInfo, configManager);
                            }
                        }
                    }
                }

                if (addNLog == true)
                {
                    NLogger.AddLogDetails(templateExistList.ContainsKey("moduleId") && templateExistList["moduleId"] != null ? Convert.ToInt16(templateExistList["moduleId"]) : 0, templateExistList["tenantCode"], templateExistList.ContainsKey("currentUser") ? templateExistList["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                }

                return templateId;
            }
            catch (Exception ex)
            {

                if (NLogger.CheckExceptionNLog(templateExistList["tenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { templateExistList });
                    }

                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(templateExistList.ContainsKey("moduleId") && templateExistList["moduleId"] != null ? Convert.ToInt16(templateExistList["moduleId"]) : 0, templateExistList["tenantCode"].ToString(), templateExistList.ContainsKey("currentUser") ? templateExistList["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);

                }

                throw;
            }

        }

        /// <summary>
        /// Creates the template and its activity mappings in one procedure call and returns the new
        /// template id from the scalar. InsertTemplateActivies, by contrast, attaches mappings to a
        /// template named by TemplateName.
        /// </summary>
        public int InsertTemplateAndTemplateActivities(TemplateActivityMappingList tempActMapList)
        {

            try
            {
                // Unlike InsertTemplateActivies, this traces by currentUser, not CreatedBy.
                bool addNLog = NLogger.CheckEnableNLog(tempActMapList.TenantCode, "api") && NLogger.CheckUserTraceNLog(tempActMapList.TenantCode, tempActMapList.currentUser != null ? tempActMapList.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog == true)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { tempActMapList });
                    NLogger.AddLogDetails(tempActMapList?.ModuleId ?? 0, tempActMapList.TenantCode, tempActMapList.currentUser != null ? tempActMapList.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                // This DataTable has the same column layout as the one in InsertTemplateActivies,
                // so both procedures receive rows of the same shape.
                DataTable templateActivityMappingTable = new DataTable();
                templateActivityMappingTable.Columns.Add("ModuleId");
                templateActivityMappingTable.Columns.Add("Company");
                templateActivityMappingTable.Columns.Add("TemplateId");
                templateActivityMappingTable.Columns.Add("ServiceCenter");
                templateActivityMappingTable.Columns.Add("ActivityId");
                templateActivityMappingTable.Columns.Add("TemplateFilterName");
                templateActivityMappingTable.Columns.Add("MappingValue");
                templateActivityMappingTable.Columns.Add("LanguageCode");
                templateActivityMappingTable.Columns.Add("CreatedBy");
                templateActivityMappingTable.Columns.Add("ModifiedBy");
                // Every row takes CreatedBy and ModifiedBy from the list object. Per-item
                // TemplateId values are sent as given, although the template itself is created in
                // this same call.
                foreach (var item in tempActMapList.lstTempActList)
                {
                    var newRow = templateActivityMappingTable.NewRow();
                    newRow["ModuleId"] = item.ModuleId;
                    newRow["Company"] = item.Company;
                    newRow["TemplateId"] = item.TemplateId;
                    newRow["ServiceCenter"] = item.ServiceCenter;
                    newRow["ActivityId"] = item.ActivityId;
                    newRow["TemplateFilterName"] = item.TemplateFilterName;
                    newRow["MappingValue"] = item.MappingValue;
                    newRow["LanguageCode"] = item.LanguageCode;
                    newRow["CreatedBy"] = tempActMapList.CreatedBy;
                    newRow["ModifiedBy"] = tempActMapList.ModifiedBy;
                    templateActivityMappingTable.Rows.Add(newRow);
                }

                tenantHelper = new TenantHelper();
                var _dbHelper = new DBHelper(tenantHelper.GetTenantData(tempActMapList.TenantCode));

                // The template name fills both the name and description parameters. CreatedOn is
                // sent as the caller set it.
                var lstparam = new List<System.Data.Common.DbParameter>()
                {
                _dbHelper.GetParameter(DBParameterLocal.TemplateName, tempActMapList.TemplateName),
                _dbHelper.GetParameter(DBParameterLocal.TemplateDesc, tempActMapList.TemplateName),
                _dbHelper.GetParameter(DBParameterLocal.CreatedBy, tempActMapList.CreatedBy),
                _dbHelper.GetParameter(DBParameterLocal.CreatedOn, tempActMapList.CreatedOn),
                _dbHelper.GetParameter(DBParameterLocal.TblTemplateActivityMappings, templateActivityMappingTable),

                };

                // One procedure call creates both the template and its mappings; whether this is
                // atomic depends on the procedure, not on this code.
                var templateId = Convert.ToInt32(_dbHelper.ExecuteScalar(DBPropertyLocal.InsertTemplateNameAndTemplateActivies, lstparam));


                if (addNLog == true)
                {
                    NLogger.AddLogDetails(tempActMapList?.ModuleId ?? 0, tempActMapList.TenantCode, tempActMapList.currentUser != null ? tempActMapList.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }

                return templateId;
            }
            catch (Exception ex)
            {

                if (NLogger.CheckExceptionNLog(tempActMapList.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { tempActMapList });
                    }

                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(tempActMapList?.ModuleId ?? 0, tempActMapList.TenantCode, tempActMapList.currentUser != null ? tempActMapList.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);

                }

                throw;
            }

        }

        /// <summary>
        /// Returns the same service centre rows as GetServiceCenterList, mapped into
        /// UserServiceCenter with ServCntr and ServCntrDesc fields. This method does no logging and
        /// simply rethrows on failure.
        /// </summary>
        public List<UserServiceCenter> GetUserServiceCenterList(string companyId, string tenantCode)
        {
            try
            {
                List<UserServiceCenter> serviceCenterList = new List<UserServiceCenter>();
                tenantHelper = new TenantHelper();
                var _dbHelper = new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.MSSQLDB);
                UserServiceCenter serviceCenter;

                var lstparams = new List<System.Data.Common.DbParameter>()
                {
                _dbHelper.GetParameter(DBParameter.Company, companyId)
                };

                using (var reader = _dbHelper.GetDataReader(DBProperty.GetServiceCenter, lstparams, CommandType.StoredProcedure))
                {
                    if (reader != null && reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            serviceCenter = new UserServiceCenter();
                            serviceCenter.ServCntr = Convert.ToString(reader["ServiceCenterId"]);
                            serviceCenter.ServCntrDesc = Convert.ToString(reader["ServiceCenterName"]);
                            serviceCenterList.Add(serviceCenter);
                        }
                    }
                }

                return serviceCenterList;
            }
            catch (Exception ex)
            {

                throw;
            }
        }


        /// <summary>
        /// Returns models for the company and search text from GetModelsList, mapping ModelCode and
        /// ModelName.
        /// </summary>
        public List<Models> GetModelList(Company company)
        {
            try
            {

                bool addNLog = NLogger.CheckEnableNLog(company.TenantCode, "api") && NLogger.CheckUserTraceNLog(company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog == true)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { company });
                    NLogger.AddLogDetails(company?.ModuleId ?? 0, company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                List<Models> modelList = new List<Models>();
                tenantHelper = new TenantHelper();
                var _dbHelper = new DBHelper(tenantHelper.GetTenantData(company.TenantCode), DBHelper.DatabaseType.MSSQLDB);
                Models manufacture;

                var lstparam = new List<System.Data.Common.DbParameter>()
                {
                 _dbHelper.GetParameter(DBParameter.Company, company.CompanyName),
                  _dbHelper.GetParameter(DBParameter.SearchCriteria, company.SearchCriteria)
                };

                using (var reader = _dbHelper.GetDataReader(DBProperty.GetModelsList, lstparam, CommandType.StoredProcedure))
                {
                    if (reader != null && reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // Each row becomes a Models object holding the model code and name as
                            // strings.
                            manufacture = new Models();
                            manufacture.ModelCode = Convert.ToString(reader["ModelCode"]);
                            manufacture.ModelName = Convert.ToString(reader["ModelName"]);
                            modelList.Add(manufacture);


                        }
                    }
                }

                if (addNLog == true)
                {
                    NLogger.AddLogDetails(company?.ModuleId ?? 0, company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }

                return modelList;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(company.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { company });
                    }

                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(company?.ModuleId ?? 0, company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);

                }

                throw;
            }
        }

        /// <summary>
        /// Returns customers for the company and search text from GetCustomersList, mapping
        /// BusinessPartnerId and BusinessPartner.
        /// </summary>
        public List<Customers> GetCustomersList(Company company)
        {
            try
            {

                bool addNLog = NLogger.CheckEnableNLog(company.TenantCode, "api") && NLogger.CheckUserTraceNLog(company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog == true)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { company });
                    NLogger.AddLogDetails(company?.ModuleId ?? 0, company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                List<Customers> customersList = new List<Customers>();
                tenantHelper = new TenantHelper();
                var _dbHelper = new DBHelper(tenantHelper.GetTenantData(company.TenantCode), DBHelper.DatabaseType.MSSQLDB);
                Customers customers;

                var lstparam = new List<System.Data.Common.DbParameter>()
                {
                 _dbHelper.GetParameter(DBParameter.Company, company.CompanyName),
                  _dbHelper.GetParameter(DBParameter.SearchCriteria, company.SearchCriteria)
                };

                using (var reader = _dbHelper.GetDataReader(DBProperty.GetCustomersList, lstparam, CommandType.StoredProcedure))
                {
                    if (reader != null && reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            customers = new Customers();
                            customers.BusinessPartnerID = Convert.ToString(reader["BusinessPartnerId"]);
                            customers.BusinessPartner = Convert.ToString(reader["BusinessPartner"]);
                            customersList.Add(customers);


                        }
                    }
                }

                if (addNLog == true)
                {
                    NLogger.AddLogDetails(company?.ModuleId ?? 0, company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }

                return customersList;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(company.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { company });
                    }

                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(company?.ModuleId ?? 0, company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);

                }

                throw;
            }
        }

        /// <summary>
        /// Returns everything needed to export one template as a DataSet, with one table for each
        /// result set of GetTemplateDataToExport. The dictionary keys here are TenantCode and
        /// TemplateId with capital letters, unlike the lower-case keys of the copy methods.
        /// </summary>
        public DataSet GetTemplateDataToExport(Dictionary<string, string> dictionary)
        {
            try
            {
                // currentUser may be absent or null; both cases fall back to an empty string for
                // the trace check.
                bool addNLog = NLogger.CheckEnableNLog(dictionary["TenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog == true)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                // A TenantHelper is created locally here instead of through the tenantHelper
                // field.
                var _dbHelper = new DBHelper(new TenantHelper().GetTenantData(dictionary["TenantCode"]));
                var lstparam = new List<System.Data.Common.DbParameter>()
                {
                _dbHelper.GetParameter(DBParameterLocal.TemplateId, dictionary["TemplateId"]),
                };
                // The DataSet is returned as the helper built it; table names and order are
                // whatever the procedure's result sets give.
                DataSet set = _dbHelper.GetDataSets(DBPropertyLocal.GetTemplateDataToExport, lstparam, CommandType.StoredProcedure);
                if (addNLog == true)
                {
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty.ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                }

                return set;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    }

                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty.ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);

                }

                throw;
            }
        }

        /// <summary>
        /// Imports a template from a serialised DataSet. All template tables go to AddImportedForm
        /// in one call, which returns the new template id and then the new report ids. Each new
        /// report id is matched by position to an imported report row, to upload its banner and
        /// write its HTML file. Returns 0 when the procedure returns no rows.
        /// </summary>
        public int ImportExcel(Dictionary<string, object> dictionary, IHostingEnvironment _hostingEnvironment, AppConfigManager configManager)
        {
            // Declared outside the try so the method can return it after the logging frame; it
            // stays 0 if nothing is read.
            int templateId = 0;
            DataSet dataSets = new DataSet();
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty.ToString(), LoggingConstants.CALL_FROM_COMMON);
                if (addNLog == true)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty.ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                // The report location is read before the import so that HTML files can be written
                // under location, tenant and template id once the new ids are known.
                string reportLocationPath = configManager.GetAppConfigByKey("TemplateReportHtmlLocation", dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty.ToString(), dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0)
                                        .Value
                                        .ToString();

                // The DataSet entry must hold a DataSet as JSON text. Tables are picked by name
                // below, and a missing table yields null from the Tables indexer, so that
                // parameter is sent as null.
                dataSets = Newtonsoft.Json.JsonConvert.DeserializeObject<DataSet>(dictionary["DataSet"].ToString());
                var _dbHelper = new DBHelper(new TenantHelper().GetTenantData(dictionary["TenantCode"].ToString()));
                // Each named table is sent as its own table-valued parameter. The creator comes
                // from the UserId key, not from currentUser.
                var lstparam = new List<System.Data.Common.DbParameter>()
                {
                _dbHelper.GetParameter(DBParameter.TemplateMasterTable, dataSets.Tables["mstTemplateMaster"]),
                _dbHelper.GetParameter(DBParameter.TemplateActivityMappingTable, dataSets.Tables["mstTemplateActivityMappings"]),
                _dbHelper.GetParameter(DBParameter.QuestionCategoryTable, dataSets.Tables["mstQuestionCategory"]),
                _dbHelper.GetParameter(DBParameter.QuestionTable, dataSets.Tables["mstQuestion"]),
                _dbHelper.GetParameter(DBParameter.QuestionAnswerMappingTable, dataSets.Tables["mstQuestionAnswerMapping"]),
                _dbHelper.GetParameter(DBParameter.TemplateReportTable, dataSets.Tables["mstTemplateReport"]),
                _dbHelper.GetParameter(DBParameter.ReportLayoutConfigurationTable, dataSets.Tables["mstReportLayoutConfiguration"]),
                _dbHelper.GetParameter(DBParameter.CreatedBy,dictionary["UserId"].ToString())
                 };
                // The first result set holds the new template id. If several rows came back, the
                // last TemplateId read is kept.
                using (var reader = _dbHelper.GetDataReader(DBPropertyLocal.AddImportedForm, lstparam, CommandType.StoredProcedure))
                {
                    if (reader != null && reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            templateId = Convert.ToInt32(reader["TemplateId"]);
                        }

                        // The second result set holds one row per new report. With no second
                        // result set, no banners or HTML files are written, but the template id is
                        // still returned.
                        if (reader.NextResult())
                        {
                            // Position counter that pairs each new report row with the imported
                            // mstTemplateReport row at the same index.
                            int index = 0;
                            ReportLayoutManager reportLayoutManager = new ReportLayoutManager(_distributedCache);
                           

                            if (reader != null && reader.HasRows)
                            {
                                // The procedure must return report ids in the same order as the
                                // imported mstTemplateReport rows, and no more of them, or
                                // Rows[index] throws IndexOutOfRangeException.
                                while (reader.Read())
                                {
                                    //Add Banner first table
                                    string bannerStr = dataSets.Tables["mstTemplateReport"].Rows[index]["banner"].ToString();
                                    // This is the report id from the imported data. It is used
                                    // only to find the matching HTML row, never as the new id.
                                    string templateReportId = dataSets.Tables["mstTemplateReport"].Rows[index]["templateReportId"].ToString();
                                    // The banner arrives as base64 text. Convert.FromBase64String
                                    // throws FormatException on malformed text, which aborts the
                                    // rest of the loop through the catch.
                                    if (!string.IsNullOrEmpty(bannerStr))
                                    {
                                        // The new report id from the procedure, not the imported
                                        // one, keys the banner upload.
                                        int reportId = Convert.ToInt32(reader["TemplateReportId"]);
                                        TemplateReport templateReport = new TemplateReport();
                                        templateReport.Banner = Convert.FromBase64String(bannerStr);
                                        templateReport.TemplateReportId = reportId;
                                        templateReport.TemplateId = templateId;
                                        templateReport.TenantCode = dictionary["TenantCode"].ToString();
                                        templateReport.CreatedBy = dictionary["UserId"].ToString();
                                        reportLayoutManager.UploadBanner(templateReport, configManager);
                                    }

                                    //Add mstTemplateReport Details
                                    System.Data.DataRow dr = dataSets.Tables["ReportHtmlTable"].Columns.Contains("TemplateReportId")
                                        ? dataSets.Tables["ReportHtmlTable"].Select("TemplateReportId = '" + templateReportId.Replace("'", "''") + "'").FirstOrDefault()
                                        : null;
                                    // HTML is written only when a matching row exists and its
                                    // ReportHtml is non-empty. A ReportHtmlTable without a
                                    // TemplateReportId column gives no matches, so no files are
                                    // written.
                                    if (dr != null && !string.IsNullOrEmpty(dr["ReportHtml"].ToString()))
                                    {
                                        //Add New Report HTML
                                        //Save as report layout into folder and db
                                        string newReportPath = reportLocationPath + "/" + dictionary["TenantCode"].ToString();
                                        // Appending a separator before GetDirectoryName makes it
                                        // return the whole location path, so this is the folder
                                        // "<location>/<tenant>/<templateId>".
                                        string reportPath = string.Format(Path.GetDirectoryName(newReportPath + Path.DirectorySeparatorChar) + "/" + templateId.ToString());

                                        // For example, location "/data/reports", tenant "T1",
                                        // template 42 and new report 7 give ".../T1/42/7.html".
                                        string fileName = newReportPath + "/" + templateId.ToString() + "/" + reader["TemplateReportId"].ToString() + ".html";
                                        // The template folder is created once and reused by the
                                        // following reports of the same template.
                                        if (!Directory.Exists(reportPath))
                                        {
                                            Directory.CreateDirectory(reportPath);
                                        }

                                        // All forward slashes become the platform's separator
                                        // (backslashes on Windows), so the exists check, the move
                                        // and the path saved in the database share one form.
                                        fileName = string.Format(Path.GetDirectoryName(fileName) + Path.DirectorySeparatorChar + Path.GetFileName(fileName)).Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);

                                        // An existing file is moved aside with the current UTC
                                        // date and time in its name, so the new write never
                                        // destroys earlier content.
                                        if (System.IO.File.Exists(fileName))
                                        {
                                            //Take a backup of the file
                                            System.IO.File.Move(fileName, fileName.Replace(".html", "_Backup_" + DateTime.UtcNow.ToLongDateString() + "_" + DateTime.UtcNow.ToLongTimeString().Replace(":", "_").Replace(" ", "_") + ".html"));
                                        }

                                        // WriteAllText creates the file, or replaces it if one is
                                        // still present, with the imported HTML text.
                                        System.IO.File.WriteAllText(fileName, dr["ReportHtml"].ToString());
                                        // The stored path is the normalised form built
                                        // above, keyed by the new report id from the reader.
                                        reportLayoutManager.SaveTemplateReportHtmlPath(reader["TemplateReportId"].ToString(), fileName, dictionary["UserId"].ToString(), dictionary["TenantCode"].ToString());
                                    }

                                    // Advances for every row, whether or not it had a banner or
                                    // HTML, so the pairing with mstTemplateReport stays aligned.
                                    index++;
                                }
                            }
                        }
                    }
                }

                if (addNLog == true)
                {
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty.ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                }
            }
            catch (Exception ex)
            {

                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    }

                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty.ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);

                }

                throw;
            }

            // Returns the template id from the first result set, or 0 when nothing was read.
            return templateId;
        }

        /// <summary>
        /// Writes the workbook into a new MemoryStream with ClosedXML's formula evaluation,
        /// calculation chain generation and package validation turned off, so saving only
        /// serialises the cells as they are. The caller owns the returned stream and must dispose
        /// it; this method neither closes it nor resets its position.
        /// </summary>
        public static MemoryStream SaveWorkbookToMemoryStream(XLWorkbook workbook)
        {
            var memoryStream = new MemoryStream();
            workbook.SaveAs(memoryStream, new SaveOptions()
            {
                EvaluateFormulasBeforeSaving = false,
                GenerateCalculationChain = false,
                ValidatePackage = false,
            });

            return memoryStream;
        }

        /// <summary>
        /// Returns lines of business for the company and search text from GetLobList on the MSSQLDB
        /// connection.
        /// </summary>
        public List<LineOfBusiness> GetLineOfBusiness(Company company)
        {
            try
            {

                bool addNLog = NLogger.CheckEnableNLog(company.TenantCode, "api") && NLogger.CheckUserTraceNLog(company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog == true)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { company });
                    NLogger.AddLogDetails(company?.ModuleId ?? 0, company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                List<LineOfBusiness> lobList = new List<LineOfBusiness>();
                tenantHelper = new TenantHelper();
                var _dbHelper = new DBHelper(tenantHelper.GetTenantData(company.TenantCode), DBHelper.DatabaseType.MSSQLDB);
                LineOfBusiness lob;

                var lstparam = new List<System.Data.Common.DbParameter>()
                {
                 _dbHelper.GetParameter(DBParameter.Company, company.CompanyName),
                  _dbHelper.GetParameter(DBParameter.SearchCriteria, company.SearchCriteria)
                };

                using (var reader = _dbHelper.GetDataReader(DBProperty.GetLobList, lstparam, CommandType.StoredProcedure))
                {
                    if (reader != null && reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            lob = new LineOfBusiness();
                            // The LineOfBusiness column becomes the code and Description the
                            // display name.
                            lob.LobCode = Convert.ToString(reader["LineOfBusiness"]);
                            lob.LobName = Convert.ToString(reader["Description"]);
                            lobList.Add(lob);
                        }
                    }
                }

                if (addNLog == true)
                {
                    NLogger.AddLogDetails(company?.ModuleId ?? 0, company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }

                return lobList;
            }
            catch (Exception ex)
            {

                if (NLogger.CheckExceptionNLog(company.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { company });
                    }

                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(company?.ModuleId ?? 0, company.TenantCode, company.currentUser != null ? company.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);

                }

                throw;

            }
        }

        /// <summary>
        /// Fixed service types with explicit values 1 to 3. GetSegmentType lists them in that order
        /// and shows each value in brackets after its name.
        /// </summary>
        public enum ServiceTypeEnum : int
        {
            PolicyWarranty = 1,
            Chargeable = 2,
            NonChargeable = 3,
        }
    }
}
