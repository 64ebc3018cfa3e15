/*
 * Finds the employees mapped to a company, or to one of its service centers, and fills in each
 * mapping's service center description from the ERP service center list. It also soft-deletes a
 * company's or service center's rows across the mapping, employee image, notification setup,
 * advanced notification and template tables. Both public methods read TenantCode, Company,
 * ServiceCenter and an optional currentUser from a string-keyed dictionary, and pass the tenant
 * code to every repository call. Start and end entries go to NLogger only when tenant API logging
 * and user tracing are both on. Exceptions are logged when exception logging is on, and then
 * rethrown.
 */
using eForms.Common;
using eForms.Data.Common;
using eForms.Data.Local;
using eForms.Data.Local.Models;
using eForms.Model.Common;
using eForms.Logging;
using eForms.Model.Master;
using eForms.Notification;
using Microsoft.Extensions.Caching.Distributed;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace eForms.Master
{
    /// <summary>
    /// Holds six injected generic repositories; LocalRepository and CommonManager are created anew
    /// inside each call rather than injected.
    /// </summary>
    public class DeactivateServiceCenterManager
    {
        #region Private Variables

        /// <summary>
        /// Every read and update on these repositories in this class passes the tenant code taken
        /// from the caller's dictionary.
        /// </summary>
        private GenericRepository<MstUser> _repoUser;
        private GenericRepository<MstCompanyAndServiceCenterDetail> _repoCompanyAndServiceCenterDetail;
        private GenericRepository<MstEmployeeImage> _repoEmployeeImage;
        private GenericRepository<TrnNotifSetup> _repoNotificationSetup;
        private GenericRepository<TrnNotifSetupAdvanced> _repoNotificationSetupAdv;
        private GenericRepository<TrnNotifTemplateSetup> _repoTemplateSetup;
        /// <summary>
        /// Used only to construct an NLogger in the constructor; all later logging goes through
        /// static NLogger members.
        /// </summary>
        private readonly IDistributedCache _distributedCache;
        /// <summary>
        /// Builds the tenant-specific context handed to LocalRepository in GetMappedEmployeeList.
        /// </summary>
        private ConnectionSetting cs = new ConnectionSetting();

        /// <summary>
        /// Serialized method parameters, set at start logging and reused by exception logging; it
        /// lives on the instance, so it is not cleared between calls.
        /// </summary>
        private string methodInput = string.Empty;
        /// <summary>
        /// Tag passed as the source of every log entry written by this class.
        /// </summary>
        private readonly string source = "BAL";

        #endregion

        #region Constructors

        public DeactivateServiceCenterManager(GenericRepository<MstUser> repoUser, GenericRepository<MstCompanyAndServiceCenterDetail> repoCompanyAndServiceCenterDetail,
              GenericRepository<MstEmployeeImage> repoEmployeeImage,
              GenericRepository<TrnNotifSetup> repoNotificationSetup, GenericRepository<TrnNotifSetupAdvanced> repoNotificationSetupAdv, GenericRepository<TrnNotifTemplateSetup> repoTemplateSetup, IDistributedCache distributedCache)
        {
            // Assigns the dependencies; the catch rethrows with the original stack, so a failure
            // while creating the NLogger reaches the caller unchanged.
            try
            {
                _repoUser = repoUser;
                _repoCompanyAndServiceCenterDetail = repoCompanyAndServiceCenterDetail;
                _repoEmployeeImage = repoEmployeeImage;
                _repoNotificationSetup = repoNotificationSetup;
                _repoNotificationSetupAdv = repoNotificationSetupAdv;
                _repoTemplateSetup = repoTemplateSetup;
                _distributedCache = distributedCache;
                var nLogger = new NLogger(_distributedCache);
            }
            catch (Exception)
            {
                throw;
            }

        }
        #endregion Constructor

        #region Get Mapped Employee List

        /// <summary>
        ///  Employees mapped to the company and service center, with service center descriptions
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns>list of mapped employees</returns>
        public List<EmployeeSCDetails> GetMappedEmployeeList(Dictionary<string, object> dictionary)
        {
            try
            {
                // Tracing needs both checks to pass; a missing or null currentUser is passed as an
                // empty string.
                bool nLog = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") &&
                        NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (nLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(0,
                            Convert.ToString(dictionary["TenantCode"]),
                            dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty,
                            (MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name),
                            LoggingConstants.MSG_METHOD_START,
                            source,
                            methodInput);
                }
                // A ServiceCenter value containing "selectallsc" in any letter case becomes null
                // and widens the scope to the whole company: "SelectAllSC" gives null, "SC01"
                // stays "SC01". A missing dictionary key throws here and goes to the catch block.
                string ServiceCenter = dictionary["ServiceCenter"].ToString().ToLower().Contains("selectallsc") ? null : dictionary["ServiceCenter"].ToString();

                // The employee list comes from LocalRepository on the tenant context, with the
                // possibly-null service center passed through unchanged.
                List<EmployeeSCDetails> employeeList = new LocalRepository(cs.SetContext(dictionary["TenantCode"].ToString()))
                                                            .GetAllUsersForCompSC(dictionary["Company"].ToString(), ServiceCenter, dictionary["TenantCode"].ToString());

                // Collects every service center code in the mapping table for the company,
                // ignoring IsDelete and the requested service center, joined with commas.
                string serviceCenterCodes = string.Join(",", _repoCompanyAndServiceCenterDetail.GetAll(dictionary["TenantCode"].ToString())
                                                                .Where(a => a.Company == dictionary["Company"].ToString())
                                                                .Select(a => a.ServiceCenter).ToList());

                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("TenantCode", dictionary["TenantCode"].ToString());
                parameters.Add("Company", dictionary["Company"].ToString());
                // Quotes each code for the ERP lookup: codes A and B give "A,B", then "'A','B'";
                // with no codes the value is "''".
                parameters.Add("ServiceCenterList", "'" + serviceCenterCodes.Replace(",", "','") + "'");

                CommonManager commonManager = new CommonManager();
                // The ERP service center list is the only source of descriptions applied below.
                List<ServiceCenter> erpSC = commonManager.GetServiceCenterList(parameters, 0);

                // For each employee's mapped details, the description is taken from the first ERP
                // entry with the same code, or set to null when none matches; the ERP list is
                // scanned once per detail.
                employeeList.ForEach(a =>
                {
                    a.MappedDetails.ForEach(m =>
                    {
                        m.ServCntrDesc = erpSC.Where(x => x.ServCntr == m.ServCntr).Select(x => x.ServCntrDesc).FirstOrDefault();
                    });
                });

                // The end entry is written only if tracing was enabled at the start of this call.
                if (nLog)
                {
                    NLogger.AddLogDetails(0,
                            Convert.ToString(dictionary["TenantCode"]),
                            dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty,
                            (MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name),
                            LoggingConstants.MSG_METHOD_END,
                            source);
                }
                return employeeList;
            }
            catch (Exception ex)
            {
                // Exception logging is checked on its own, so failures can be logged even when
                // tracing was off.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    // Serializes parameters only if start logging did not already do so.
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(0,
                            Convert.ToString(dictionary["TenantCode"]),
                            dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty,
                            (MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name),
                            LoggingConstants.MSG_METHOD_EXCEPTION,
                            source,
                            methodInput,
                            string.Empty,
                            Convert.ToString(ex.Message, System.Globalization.CultureInfo.CurrentCulture),
                            Convert.ToString(ex.StackTrace, System.Globalization.CultureInfo.CurrentCulture),
                            serializedData);
                }
                // Rethrows with the original stack trace after logging.
                throw;
            }
        }

        #endregion
               
        #region Deactivate Service Center

        /// <summary>
        ///  Data gets inactivated from related tables
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns>status code</returns>
        public int DeactivateServiceCenter(Dictionary<string, object> dictionary)
        {
            try
            {
                // Same gate as in GetMappedEmployeeList: both tenant API logging and user tracing
                // must be enabled.
                bool nLog = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") &&
                        NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (nLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(0, 
                            Convert.ToString(dictionary["TenantCode"]),
                            dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty,
                            (MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name),
                            LoggingConstants.MSG_METHOD_START,
                            source,
                            methodInput);
                }
                #region variable Declarations
                string Company = dictionary["Company"].ToString();
                // Same "selectallsc" rule: null means every service center of the company is
                // deactivated.
                string ServiceCenter = dictionary["ServiceCenter"].ToString().ToLower().Contains("selectallsc") ? null : dictionary["ServiceCenter"].ToString();

                // Counts table groups that had matching rows, not rows changed: at most 4
                // (mapping, images, notification setup, templates). If only mapping rows and
                // images match, the result is 2.
                var RowUpdated = 0;
                #endregion
                //if emlpoyee exist with the company and service center then retrieve mapped SC details for that employee from MstCompanyAndServiceCenterDetail
                // and set IsDelete= true and update list of records
                if (!string.IsNullOrEmpty(Company))
                {
                    // Selects undeleted mapping rows for the company, and for the one service
                    // center when ServiceCenter is not null.
                    List<MstCompanyAndServiceCenterDetail> employeeMSC = _repoCompanyAndServiceCenterDetail.GetWithFilter(dictionary["TenantCode"].ToString(), (d => d.IsDelete == false && d.Company == Company
                                                                          && (ServiceCenter != null ? d.ServiceCenter == ServiceCenter : true))).ToList();

                    // ToList never returns null, so only the count decides whether an update runs.
                    if (employeeMSC != null && employeeMSC.Count() > 0)
                    {
                        //call the update
                        employeeMSC.ForEach(a => { a.IsDelete = true; });
                        // Marks all selected rows deleted in one UpdateRange call.
                        _repoCompanyAndServiceCenterDetail.UpdateRange(employeeMSC, dictionary["TenantCode"].ToString());
                        RowUpdated += 1;
                    }

                    //Get List of employee images for records to be deactivated and deactivate
                    Expression<Func<MstEmployeeImage, bool>> where = c => true;
                    // Only active images of the company are selected, so images already inactive
                    // are left untouched.
                    Expression<Func<MstEmployeeImage, bool>> empImageFilter = PredicateBuilder.True<MstEmployeeImage>();
                    empImageFilter = PredicateBuilder.And(empImageFilter, d => d.IsActive == true);
                    empImageFilter = PredicateBuilder.And(empImageFilter, d => d.Company == Company);

                    // An empty string skips the service center condition here, while the mapping
                    // filter above skips it only on null.
                    if (!string.IsNullOrEmpty(ServiceCenter))
                    {
                        empImageFilter = PredicateBuilder.And(empImageFilter, d => d.ServiceCenter == ServiceCenter);
                    }
                    where = empImageFilter;
                    List<MstEmployeeImage> employeeImageList = _repoEmployeeImage.GetWithFilter(dictionary["TenantCode"].ToString(), where).ToList();

                    if (employeeImageList != null && employeeImageList.Count() > 0)
                    {
                        //call the update
                        employeeImageList.ForEach(a => { a.IsActive = false; });
                        // Images are deactivated through IsActive rather than IsDelete.
                        _repoEmployeeImage.UpdateRange(employeeImageList, dictionary["TenantCode"].ToString());
                        RowUpdated += 1;
                    }

                    Expression<Func<TrnNotifSetup, bool>> wheretempnotificationSetup = c => true;
                    // Selects undeleted notification setups for the company and, when given, the
                    // service center.
                    Expression<Func<TrnNotifSetup, bool>> empNotifSetupFilter = PredicateBuilder.True<TrnNotifSetup>();
                    empNotifSetupFilter = PredicateBuilder.And(empNotifSetupFilter, d => d.IsDelete == false);
                    empNotifSetupFilter = PredicateBuilder.And(empNotifSetupFilter, d => d.Company == Company);

                    if (!string.IsNullOrEmpty(ServiceCenter))
                    {
                        empNotifSetupFilter = PredicateBuilder.And(empNotifSetupFilter, d => d.ServiceCenter == ServiceCenter);
                    }
                    wheretempnotificationSetup = empNotifSetupFilter;
                    List<TrnNotifSetup> tempnotificationSetup = _repoNotificationSetup.GetWithFilter(dictionary["TenantCode"].ToString(), wheretempnotificationSetup).ToList();

                    if (tempnotificationSetup != null && tempnotificationSetup.Count() > 0)
                    {
                        tempnotificationSetup.ForEach(a => { a.IsDelete = true; });
                        // The entities returned by UpdateRange supply the setup ids used to find
                        // dependent advanced setups.
                        var tempNotificationSetupData = _repoNotificationSetup.UpdateRange(tempnotificationSetup, dictionary["TenantCode"].ToString());
                        // Duplicate ids are removed before the membership test below.
                        var idList = tempNotificationSetupData.Select(b => b.NotifSetupId).ToList().Distinct();
                        // Loads all advanced setups for the tenant into memory, then keeps
                        // undeleted ones whose NotifSetupId is in the updated set.
                        var tempAdvancedSetupData = _repoNotificationSetupAdv.GetAll(dictionary["TenantCode"].ToString()).ToList()
                                                                             .Where(d => idList.Contains(d.NotifSetupId) && d.IsDelete == false).ToList();

                        if (tempAdvancedSetupData != null && tempAdvancedSetupData.Count() > 0)
                        {
                            // Advanced setups are soft-deleted only after their parent setups have
                            // been updated.
                            tempAdvancedSetupData.ForEach(a => { a.IsDelete = true; });
                            _repoNotificationSetupAdv.UpdateRange(tempAdvancedSetupData, dictionary["TenantCode"].ToString());
                        }
                        // Counted once for notification setups, whether or not any advanced setups
                        // were also updated.
                        RowUpdated += 1;
                    }

                    Expression<Func<TrnNotifTemplateSetup, bool>> wheretemplateSetup = c => true;
                    // Builds the same company and optional service center filter for undeleted
                    // template setups.
                    Expression<Func<TrnNotifTemplateSetup, bool>> empTemplateSetupFilter = PredicateBuilder.True<TrnNotifTemplateSetup>();
                    empTemplateSetupFilter = PredicateBuilder.And(empTemplateSetupFilter, d => d.IsDelete == false);
                    empTemplateSetupFilter = PredicateBuilder.And(empTemplateSetupFilter, d => d.Company == Company);

                    if (!string.IsNullOrEmpty(ServiceCenter))
                    {
                        empTemplateSetupFilter = PredicateBuilder.And(empTemplateSetupFilter, d => d.ServiceCenter == ServiceCenter);
                    }
                    wheretemplateSetup = empTemplateSetupFilter;
                    List<TrnNotifTemplateSetup> templateSetup = _repoTemplateSetup.GetWithFilter(dictionary["TenantCode"].ToString(), wheretemplateSetup).ToList();

                    if (templateSetup != null && templateSetup.Count() > 0)
                    {
                        templateSetup.ForEach(a => { a.IsDelete = true; });
                        // The final table group; its count is added only when template rows
                        // matched.
                        _repoTemplateSetup.UpdateRange(templateSetup, dictionary["TenantCode"].ToString());
                        RowUpdated += 1;
                    }
                }
                // The end entry is written only when tracing was enabled at the start of this
                // call.
                if (nLog)
                {
                    NLogger.AddLogDetails(0, 
                            Convert.ToString(dictionary["TenantCode"]),
                            dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty,
                            (MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name),
                            LoggingConstants.MSG_METHOD_END,
                            source);
                }
                // A result of 0 means no table had matching rows, or the company was empty.
                return RowUpdated;
            }
            catch (Exception ex)
            {
                // Writes the exception entry with the message, stack trace and serialized
                // exception data when tenant exception logging is on.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(0, 
                            Convert.ToString(dictionary["TenantCode"]),
                            dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty,
                            (MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name), 
                            LoggingConstants.MSG_METHOD_EXCEPTION, 
                            source, 
                            methodInput, 
                            string.Empty, 
                            Convert.ToString(ex.Message, System.Globalization.CultureInfo.CurrentCulture), 
                            Convert.ToString(ex.StackTrace, System.Globalization.CultureInfo.CurrentCulture), 
                            serializedData);
                }
                // Rethrows so callers see the failure; updates already made by earlier UpdateRange
                // calls are not reverted here.
                throw;
            }
        }

        #endregion
    }
}
