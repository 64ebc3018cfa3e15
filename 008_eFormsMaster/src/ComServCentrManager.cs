/*
 * Reads a user's company and service-center assignments for a tenant, merges them with wider
 * lists, and returns view models. Most methods create a tenant-specific LocalRepository from
 * ConnectionSetting.SetContext, and service-center descriptions come through CommonManager. The
 * dictionary-based methods take their inputs as string keys, so each read of a required key throws
 * KeyNotFoundException when that key is absent. Every public method except GetAll1 wraps its work
 * in the same NLogger pattern: a start entry, an end entry, and an exception entry before the
 * exception is rethrown. The methodInput field is shared by all of these calls on one instance.
 */
using eForms.Logging;
using Microsoft.Extensions.Caching.Distributed;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using eForms.Data.Local;

namespace eForms.Master
{
    public class ComServCentrManager
    {
        /// <summary>
        /// Repository injected for the company and service-center detail table; of the methods
        /// here, only GetAll1 reads from it.
        /// </summary>
        GenericRepository<Data.Local.Models.MstCompanyAndServiceCenterDetail> objCompServCentr;
        /// <summary>
        /// Repository for enum rows, used to attach the active enum values to each application
        /// configuration entry.
        /// </summary>
        GenericRepository<Data.Local.Models.MstEnumData> _repoEnumData;
        private readonly IDistributedCache _distributedCache;
        /// <summary>
        /// Set by GetComSerCentr on each call; the other methods use a local of the same name
        /// instead.
        /// </summary>
        bool addNLog = false;
        /// <summary>
        /// methodInput holds the serialized parameters for log entries, and its value stays on the
        /// instance between calls. source tags every log entry from this class as "BAL".
        /// </summary>
        private string methodInput = string.Empty, source = "BAL";

        /// <summary>
        /// Stores the injected dependencies for later calls; the catch block rethrows the original
        /// exception unchanged.
        /// </summary>
        public ComServCentrManager(GenericRepository<Data.Local.Models.MstCompanyAndServiceCenterDetail> repoCompServCentr
            , GenericRepository<Data.Local.Models.MstEnumData> repoEnumData, IDistributedCache distributedCache)
        {
            try
            {
                this.objCompServCentr = repoCompServCentr;
                this._repoEnumData = repoEnumData;
                _distributedCache = distributedCache;
                NLogger nLogger = new NLogger(_distributedCache);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Maps every detail row for the tenant into a ComServCentr, producing exactly one output
        /// item per input row.
        /// </summary>
        public List<Model.Master.ComServCentr> GetAll1(string tenantCode)
        {
            List<Data.Local.Models.MstCompanyAndServiceCenterDetail> Cmp = new List<Data.Local.Models.MstCompanyAndServiceCenterDetail>();
            var lstServCenter = new List<Model.Master.ComServCentr>();
            Cmp = objCompServCentr.GetAll(tenantCode).ToList();
            foreach (var v in Cmp)
            {
                var resVal = new Model.Master.ComServCentr();

                // A row with a null Company still adds an item, but that item is a
                // default-constructed ComServCentr with none of the row's values copied.
                if (v.Company != null)
                {
                    resVal.ComServCentrDtlId = v.CompanyAndServiceCenterDetailId;
                    resVal.UserId = v.UserId;
                    resVal.Company = v.Company;
                    resVal.DefaultCompany = v.DefaultCompany;
                    resVal.ServiceCenter = v.ServiceCenter;
                    resVal.DefaultServiceCenter = v.DefaultServiceCenter;
                    resVal.CreatedBy = v.CreatedBy;
                    resVal.CreatedOn = v.CreatedOn;
                    resVal.ModifiedBy = v.ModifiedBy;
                    resVal.ModifiedOn = v.ModifiedOn;
                }

                lstServCenter.Add(resVal);
            }
            return lstServCenter;
        }

        /// <summary>
        /// Returns the detail rows for one user through a context built for tenantCode, not through
        /// the injected repositories. The mapping is the same as GetAll1, so a null Company again
        /// produces a blank entry.
        /// </summary>
        public List<Model.Master.ComServCentr> GetComSerCentr(int userId, string tenantCode, string currentUser)
        {
            List<Model.Master.ComServCentr> Comservcentr = new List<Model.Master.ComServCentr>();
            try
            {
                // Logging happens only when API logging is enabled for the tenant and tracing is
                // on for this user; both checks run before any data work.
                addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser, Logging.LoggingConstants.CALL_FROM_AD);
                if (addNLog)
                {
                    // Captures the parameters so the start entry, and any later exception entry,
                    // can record what the call received.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod());
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                Data.Common.ConnectionSetting cSetting = new Data.Common.ConnectionSetting();
                GenericRepository<Data.Local.Models.MstCompanyAndServiceCenterDetail> objCompServCentr = new GenericRepository<Data.Local.Models.MstCompanyAndServiceCenterDetail>(cSetting.SetContext(tenantCode));
                List<Data.Local.Models.MstCompanyAndServiceCenterDetail> ComserList = new List<Data.Local.Models.MstCompanyAndServiceCenterDetail>();

                // GetComByParameters filters by userId and tenantCode, so the list holds only that
                // user's assignments.
                ComserList = new Data.Local.LocalRepository(cSetting.SetContext(tenantCode)).GetComByParameters(userId, tenantCode).ToList();
                foreach (var ComSer in ComserList)
                {
                    var serCenter = new Model.Master.ComServCentr();
                    if(ComSer.Company != null)
                    {
                        serCenter.ComServCentrDtlId = ComSer.CompanyAndServiceCenterDetailId;
                        serCenter.UserId = ComSer.UserId;
                        serCenter.Company = ComSer.Company;
                        serCenter.DefaultCompany = ComSer.DefaultCompany;
                        serCenter.ServiceCenter = ComSer.ServiceCenter;
                        serCenter.DefaultServiceCenter = ComSer.DefaultServiceCenter;
                        serCenter.CreatedBy = ComSer.CreatedBy;
                        serCenter.CreatedOn = ComSer.CreatedOn;
                        serCenter.ModifiedBy = ComSer.ModifiedBy;
                        serCenter.ModifiedOn = ComSer.ModifiedOn;
                    }
                    Comservcentr.Add(serCenter);
                }
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, tenantCode, currentUser ?? string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
                return Comservcentr;
            }
            catch (Exception ex)
            {
                // On failure, the exception entry is written only if exception logging is enabled
                // for the tenant. If methodInput is still empty, the parameters are serialized
                // here so the entry records the inputs.
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), userId, tenantCode, currentUser);
                    }
                    string serializeData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(0, tenantCode, currentUser ?? string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializeData);
                }
                // A bare throw rethrows and keeps the original stack trace for the caller.
                throw;
            }

        }

        /// <summary>
        /// Returns the companies mapped to dictionary["UserId"]. When "CallFrom" is present, a
        /// second list is appended, without duplicates, for user-editing screens. "TenantCode" and
        /// "UserId" are required keys.
        /// </summary>
        public List<Model.Common.Company> GetCompanyByUser(Dictionary<string, string> dictionary)
        {
            string addlDetails = string.Empty;
            try
            {
                // The trace check and every log entry use the "UserId" value, or an empty string
                // when that key is missing or null.
                bool addNLog = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("UserId") && dictionary["UserId"] != null) ? dictionary["UserId"].ToString() : string.Empty, Logging.LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("UserId") && dictionary["UserId"] != null) ? dictionary["UserId"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                var cSetting = new Data.Common.ConnectionSetting();
                var localRepo = new Data.Local.LocalRepository(cSetting.SetContext(dictionary["TenantCode"]));
                // Convert.ToInt32 of a null string gives 0, so a null UserId asks the repository
                // for user 0, which is also the id used below to fetch every company.
                List<Model.Common.Company> lstComp = localRepo.GetCompanyByUser(Convert.ToInt32(dictionary["UserId"]), dictionary["TenantCode"]); //ERP

                if (dictionary.ContainsKey("CallFrom"))
                {
                    string userRole = string.Empty;
                    if (dictionary.ContainsKey("RoleId"))
                    {
                        // The role name is fetched only when "RoleId" is supplied; a null result
                        // becomes an empty string so the ToLower comparison below cannot hit a
                        // null.
                        userRole = localRepo.GetRoleName(Convert.ToInt32(dictionary["RoleId"]), dictionary["TenantCode"]) ?? string.Empty;
                    }
                    var compList = new List<Model.Common.Company>();
                    // The full list (user 0) is used only for "editUser" when the caller is a
                    // super admin or has a role named administrator in any letter case.
                    // "IsSuperAdmin" is read only when CallFrom is "editUser", because &&
                    // short-circuits, and it must then be present.
                    if (Convert.ToString(dictionary["CallFrom"]) == "editUser" && (Convert.ToString(dictionary["IsSuperAdmin"]) == "true" || userRole.ToLower() == "administrator"))
                    {
                        compList = localRepo.GetCompanyByUser(0, dictionary["TenantCode"]); //ERP
                    }
                    else
                    {
                        // A non-admin "editUser" call, and any "editdpuser" call, use the
                        // logged-in user's companies, so "LoggedInUserId" must be present. Any
                        // other CallFrom value leaves compList empty, so nothing is appended.
                        if (Convert.ToString(dictionary["CallFrom"]) == "editUser" || Convert.ToString(dictionary["CallFrom"]) == "editdpuser")
                        {
                            if (Convert.ToString(dictionary["LoggedInUserId"]) != null)
                            {
                                compList = localRepo.GetCompanyByUser(Convert.ToInt32(dictionary["LoggedInUserId"]), dictionary["TenantCode"]); //ERP
                            }
                        }
                    }

                    // Each company already held by the edited user becomes a key, so the merge
                    // below keeps lstComp first and adds only new companies.
                    var keys = lstComp.Select(x => new { x.CompanyId});

                    if (keys != null)
                    {
                        // Example: lstComp holds companies 10 and 20, and compList holds 20 and
                        // 30. Company 20 is removed from compList and 30 is appended, giving 10,
                        // 20, 30.
                        compList.RemoveAll(x => keys.Any(k => k.CompanyId == x.CompanyId));
                        lstComp.AddRange(compList);
                    }

                }

                if (addNLog)
                {
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("UserId") && dictionary["UserId"] != null) ? dictionary["UserId"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "");
                }
                return lstComp;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string serializeData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("UserId") && dictionary["UserId"] != null) ? dictionary["UserId"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, addlDetails, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializeData);
                }
                throw;
            }

        }

        /// <summary>
        /// For each company the user is mapped to, asks CommonManager for the matching
        /// service-center details and marks the user's default center. It returns all of them
        /// sorted by description. This mutates the caller's dictionary by rewriting its
        /// "ServiceCenterList" and "Company" keys.
        /// </summary>
        public List<Model.Common.ServiceCenter> GetServiceCenterList(Dictionary<string, string> dictionary)
        {
            string addlDetails = string.Empty;
            try
            {
                // This method traces and logs under the "currentUser" key, while the service
                // centers are looked up by "UserId".
                bool addNLog = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, Logging.LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                Data.Common.ConnectionSetting cSetting = new Data.Common.ConnectionSetting();
                
                List<Data.Local.Models.MstCompanyAndServiceCenterDetail> userCompServCenters = new List<Data.Local.Models.MstCompanyAndServiceCenterDetail>();
                List<Model.Common.ServiceCenter> lstCmpSer = new List<Model.Common.ServiceCenter>();
                userCompServCenters = new Data.Local.LocalRepository(cSetting.SetContext(dictionary["TenantCode"])).GetServiceCenterList(Convert.ToInt32(dictionary["UserId"]));
                // Distinct company names decide how many CommonManager calls are made, one per
                // company.
                List<string> comp = userCompServCenters.Select(m => m.Company).Distinct().ToList();
                Common.CommonManager commonManager = new Common.CommonManager();
                string serVal = string.Empty;
                // If the user has no mapped rows, no lookups happen and an empty list is returned.
                if (userCompServCenters != null && userCompServCenters.Count() > 0)
                {
                    for (int i = 0; i < comp.Count; i++)
                    {
                        // tmp holds only the current company's rows; its service centers form the
                        // filter list for this company.
                        List<Data.Local.Models.MstCompanyAndServiceCenterDetail> tmp = userCompServCenters.Where(m => m.Company == comp[i]).ToList();
                        for (int j = 0; j < tmp.Count; j++)
                        {
                            // Each center is wrapped in single quotes, with embedded quotes
                            // doubled. For centers A1 and B'2 this builds 'A1','B''2', before the
                            // trailing comma is trimmed.
                            serVal = serVal + "'" + tmp[j].ServiceCenter.Replace("'", "''") + "',";
                        }
                        // The old keys are removed first because Dictionary.Add throws on a
                        // duplicate key, and every iteration after the first would hit one.
                        dictionary.Remove("ServiceCenterList");
                        dictionary.Remove("Company");
                        dictionary.Add("ServiceCenterList", serVal.TrimEnd(','));
                        dictionary.Add("Company", comp[i]);

                        // Module id 0 is passed, and the dictionary now carries this company and
                        // its quoted center list.
                        List<Model.Common.ServiceCenter> lstServiceCenters = commonManager.GetServiceCenterList(dictionary, 0); //ERP

                        if (lstServiceCenters != null && lstServiceCenters.Count > 0)
                        {
                            foreach (Model.Common.ServiceCenter serviceCenter in lstServiceCenters)
                            {
                                // Every returned center gets the default company and default
                                // center from the first of this company's rows, or null if there
                                // are none.
                                serviceCenter.DefaultCompany = tmp.Select(x => x.DefaultCompany).FirstOrDefault();
                                serviceCenter.DefaultServiceCenter = tmp.Select(x => x.DefaultServiceCenter).FirstOrDefault();
                                // Only ServCntr is trimmed here, so a DefaultServiceCenter that
                                // carries padding never matches and Selected stays false.
                                if (serviceCenter.ServCntr.Trim() == serviceCenter.DefaultServiceCenter)
                                {
                                    serviceCenter.Selected = true;
                                }
                            }
                        }
                        lstCmpSer.AddRange(lstServiceCenters);
                        // serVal is cleared so the next company's list starts empty instead of
                        // extending this one.
                        serVal = string.Empty;
                    }
                }
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "");
                }
                // Results from all companies are merged and ordered by description, so company
                // grouping is not preserved.
                return lstCmpSer.OrderBy(x => x.ServCntrDesc).ToList();

            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string serializeData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, addlDetails, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializeData);
                }
                throw;
            }
        }

        /// <summary>
        /// Returns the service centers a user holds in dictionary["Company"], with descriptions and
        /// a Selected flag. Only centers that CommonManager also returns are kept. Without a
        /// "CallFrom" key the user list stays empty and the result is empty.
        /// </summary>
        public List<Model.Common.ServiceCenter> GetServiceCentersByUser(Dictionary<string, string> dictionary)
        {
            string addlDetails = string.Empty;
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("UserId") && dictionary["UserId"] != null) ? dictionary["UserId"].ToString() : string.Empty, Logging.LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("UserId") && dictionary["UserId"] != null) ? dictionary["UserId"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                var cSetting = new Data.Common.ConnectionSetting();
                List<Model.Common.ServiceCenter> lstSerCntrDtls = new List<Model.Common.ServiceCenter>();
                List<Model.Common.ServiceCenter> lstSerCntrs = new List<Model.Common.ServiceCenter>();
                var localRepo = new Data.Local.LocalRepository(cSetting.SetContext(dictionary["TenantCode"]));
                if (dictionary.ContainsKey("CallFrom"))
                {
                    // "SCBannerSetting" asks for the variant that includes banner details; any
                    // other CallFrom value uses the plain lookup.
                    if (Convert.ToString(dictionary["CallFrom"]) == "SCBannerSetting")
                    {
                        lstSerCntrDtls = localRepo.GetServiceCentersByUserWithBannerDtls(Convert.ToInt32(dictionary["UserId"]), dictionary["Company"], dictionary["TenantCode"]);  //ERP
                    }
                    else
                    {
                        lstSerCntrDtls = localRepo.GetServiceCentersByUser(Convert.ToInt32(dictionary["UserId"]), dictionary["Company"], dictionary["TenantCode"]);  //ERP
                    }
                }

                if (dictionary.ContainsKey("CallFrom"))
                {
                    string userRole = string.Empty;
                    if (dictionary.ContainsKey("RoleId"))
                    {
                        userRole = localRepo.GetRoleName(Convert.ToInt32(dictionary["RoleId"]), dictionary["TenantCode"]) ?? string.Empty;
                    }
                    // Only "editUser" widens the list. Super admins and administrators get every
                    // center of the company (user 0), and others get the logged-in user's centers.
                    if (Convert.ToString(dictionary["CallFrom"]) == "editUser")
                    {
                        if (Convert.ToString(dictionary["IsSuperAdmin"]) == "true" || userRole.ToLower() == "administrator")
                        {
                            List<Model.Common.ServiceCenter> userMapSerCenter = localRepo.GetServiceCentersByUser(0, dictionary["Company"], dictionary["TenantCode"]); //ERP

                            // Keyed on ServCntr, so centers the edited user already holds are
                            // dropped from the added list. The user's own entries come first and
                            // each center appears once.
                            var keys = lstSerCntrDtls.Select(x => new { x.ServCntr });
                            userMapSerCenter.RemoveAll(x => keys.Any(k => k.ServCntr == x.ServCntr));

                            lstSerCntrDtls.AddRange(userMapSerCenter);
                        }
                        else
                        {
                            if (Convert.ToString(dictionary["CallFrom"]) == "editUser" && Convert.ToString(dictionary["LoggedInUserId"]) != null)
                            {
                                List<Model.Common.ServiceCenter> userMapSerCenter = localRepo.GetServiceCentersByUser(Convert.ToInt32(dictionary["LoggedInUserId"]), dictionary["Company"], dictionary["TenantCode"]); //ERP

                                var keys = lstSerCntrDtls.Select(x => new { x.ServCntr });
                                userMapSerCenter.RemoveAll(x => keys.Any(k => k.ServCntr == x.ServCntr));

                                lstSerCntrDtls.AddRange(userMapSerCenter);
                            }
                        }
                    }
                }
                string serVal = string.Empty;

                if (lstSerCntrDtls != null && lstSerCntrDtls.Count() > 0)
                {
                    // Builds a quoted, comma-separated list with embedded quotes doubled. For
                    // centers S1 and S2 this gives 'S1','S2'.
                    serVal = "'" + String.Join("','", lstSerCntrDtls.Select(m => m.ServCntr.Replace("'", "''")).ToList()) + "'";
                    // Dictionary.Add throws if the caller's dictionary already holds
                    // "ServiceCenterList", so callers must not set that key before calling.
                    dictionary.Add("ServiceCenterList", serVal);
                    Common.CommonManager commonManager = new Common.CommonManager();
                    // "ModuleId" is optional; when it is missing, module 0 is passed.
                    List<Model.Common.ServiceCenter> lstServiceCenters = commonManager.GetServiceCenterList(dictionary, dictionary.ContainsKey("ModuleId") ? Convert.ToInt32(dictionary["ModuleId"]) : 0); //ERP

                    if (lstServiceCenters != null && lstServiceCenters.Count() > 0)
                    {
                        foreach (var item in lstSerCntrDtls)
                        {
                            // Centers are matched after trimming both sides, and a user center
                            // with no match in CommonManager's result is left out of the returned
                            // list.
                            if (lstServiceCenters.Where(x => x.ServCntr.Trim() == item.ServCntr.Trim()).Count() > 0)
                            {
                                List<Model.Common.ServiceCenter> tmpService = lstServiceCenters.Where(x => x.ServCntr.Trim() == item.ServCntr.Trim()).ToList();
                                item.ServCntrDesc = tmpService.Count() > 0 ? tmpService[0].ServCntrDesc : string.Empty; 
                                // Selected is true only when the center's company equals its
                                // default company and the trimmed default center equals the
                                // trimmed center. Example: company 5 with default 5, center " C1 "
                                // with default "C1", gives true.
                                item.Selected = ((item.Company.Equals(item.DefaultCompany) && item.DefaultServiceCenter.Trim().Equals(item.ServCntr.Trim())) ? true : false);
                                lstSerCntrs.Add(item);
                            }
                        }
                    }
                }
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("UserId") && dictionary["UserId"] != null) ? dictionary["UserId"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "");
                }
                // Items in the result are the same objects taken from the repository list, now
                // carrying ServCntrDesc and Selected.
                return lstSerCntrs;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string serializeData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("UserId") && dictionary["UserId"] != null) ? dictionary["UserId"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, addlDetails, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializeData);
                }
                throw;
            }
        }
        /// <summary>
        /// Builds one view model holding three lists. The first has the default company and
        /// service-center rows plus every ERP company not yet listed. The second has those default
        /// rows alone, and the third has selected application settings with their enum values.
        /// </summary>
        public Model.Master.CompSCAppConViewModel GetDefaultCompSerCenterUser(Dictionary<string, string> dictionary)
        {
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, Logging.LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                var cSetting = new Data.Common.ConnectionSetting();
                var msc = new Model.Master.CompSCAppConViewModel();
                var localRepo = new Data.Local.LocalRepository(cSetting.SetContext(dictionary["TenantCode"]));
                // User id 0 is passed, so these rows are fetched at tenant level rather than for a
                // specific user.
                List<Model.Master.ComServCentr> listcServCntr = localRepo.GetDefaultCompSerCenterUser(0, dictionary["TenantCode"]);
                List<Model.Master.ComServCentr> listDefaultCompany = new List<Model.Master.ComServCentr>();
                 // The rows are copied into a second list before the ERP merge below, so
                 // listDefaultCmpanies keeps only the repository rows.
                 listDefaultCompany.AddRange(listcServCntr);
                List<Model.Master.ComServCentr> listComp = new List<Model.Master.ComServCentr>();

                // Calls the ERP company-list stored procedure with no parameters; the using block
                // disposes the DataSet after its rows are read.
                using (var dsComplist = new Data.Common.DBHelper(new Data.Common.TenantHelper().GetTenantData(dictionary["TenantCode"]), Data.Common.DBHelper.DatabaseType.ERP).GetDataSet(Data.ERP.DBProperty.GetCompanyList, null, System.Data.CommandType.StoredProcedure))
                {
                    if (dsComplist != null && dsComplist.Tables.Count > 0 && dsComplist.Tables[0].Rows.Count > 0)
                    {
                        // The Company column is read as an int and converted to a string, so ERP
                        // companies compare to repository companies as text. An empty result
                        // leaves listComp empty.
                        listComp = dsComplist.Tables[0].AsEnumerable().Select(dataRow => new Model.Master.ComServCentr { Company = Convert.ToString(dataRow.Field<int>("Company")) }).ToList();
                    }
                }
                // Example: the repository holds companies "1" and "2", and ERP returns 1, 2 and 3.
                // Only "3" survives the removal and is appended.
                var keys = listcServCntr.Select(x => new { x.Company });
                listComp.RemoveAll(x => keys.Any(k => k.Company == x.Company));

                listcServCntr.AddRange(listComp);

                List<Model.Master.ApplicationConfiguration> configurations = new List<Model.Master.ApplicationConfiguration>();
                // Only the eight named keys are kept; any other configuration entries for the
                // tenant are ignored.
                var AppConfigDetails = localRepo.GetAllAppConfigDetails(dictionary["TenantCode"]).Where(x => x.Key == "IxberiaDist" || x.Key == "IsAutoWorkProgress" || x.Key == "ShortDateFormat" || x.Key == "LongDateFormat" || x.Key == "TimeFormat" || x.Key == "NotifyBy" || x.Key == "PageSize" || x.Key == "IsPurposeFromERP").ToList();
                if (AppConfigDetails != null && AppConfigDetails.Count > 0)
                {
                    foreach (var items in AppConfigDetails)
                    {
                        Model.Master.ApplicationConfiguration response = new Model.Master.ApplicationConfiguration();
                        response.ApplicationConfigurationId = items.ApplicationConfigurationId;
                        response.Key = items.Key;
                        response.Value = items.Value;
                        response.Description = items.Description;
                        response.GroupType = items.GroupType;
                        response.GroupType = items.GroupType;
                        response.CreatedBy = items.CreatedBy;
                        response.CreatedOn = items.CreatedOn;
                        response.ModifiedBy = items.ModifiedBy;
                        response.ModifiedOn = items.ModifiedOn;
                        // EnumData is a JSON string of the active enum rows whose Key matches this
                        // setting, ordered by DisplayOrder. A setting with no such rows gets an
                        // empty JSON array.
                        response.EnumData = Newtonsoft.Json.JsonConvert.SerializeObject(_repoEnumData.GetWithFilter(dictionary["TenantCode"], filter: (d => d.Key == items.Key && d.IsActive)).OrderBy(a => a.DisplayOrder).ToList());
                        configurations.Add(response);
                    }
                }
                // listCompServiceCenters holds the merged list, and listDefaultCmpanies holds the
                // copy taken before the merge.
                msc.listCompServiceCenters = listcServCntr;
                msc.listAppConfig = configurations;
                msc.listDefaultCmpanies = listDefaultCompany;
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "");
                }
                return msc;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string serializeData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializeData);
                }
                throw;
            }
        }
    }
}
