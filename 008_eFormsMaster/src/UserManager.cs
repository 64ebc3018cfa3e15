/*
 * Reads user records for one tenant and maps them onto UserDetails objects for callers.
 * GetAllUsers builds a filter expression and a sort expression from the request, pages through the
 * user repository, and adds each row's role name and a display name chosen from tenant
 * configuration. GetUserById adds the user's company and service-center pairs and a culture list,
 * while GetCultureForUser returns a small record plus a reset-link check. Each method decides
 * whether call tracing is on, logs a start entry, queries the injected repository and a
 * LocalRepository opened for the tenant, logs an end entry, and on failure logs the exception when
 * enabled and rethrows. All three share the methodInput field of the instance.
 */
using eForms.Data.Common;
using eForms.Data.Local;
using eForms.Data.Local.Models;
using eForms.Logging;
using eForms.Model.Master;
using Microsoft.Extensions.Caching.Distributed;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace eForms.Master
{
    public partial class UserManager
    {
        private GenericRepository<MstUser> _repoUser;
        private GenericRepository<MstRoleAuthorization> _repoRoleAuth;
        private GenericRepository<MstRoleMenu> _repoRoleMenu;
        /// <summary>
        /// Each instance owns one ConnectionSetting; every method calls SetContext with the tenant
        /// code to open a LocalRepository for that tenant's data.
        /// </summary>
        private ConnectionSetting cs = new ConnectionSetting();
        private GenericRepository<MstEmployeeImage> _repoEmpImage;
        private readonly IDistributedCache _distributedCache;
        bool addNLog;
        /// <summary>
        /// Holds the serialized parameters of the last traced call on this instance; the exception
        /// handlers recompute it only while it is still empty, so a value written by an earlier
        /// call on the same instance is kept.
        /// </summary>
        private string methodInput = string.Empty;
        /// <summary>
        /// Passed as the source argument of every log entry written by this class.
        /// </summary>
        private string source = "BAL";

        /// <summary>
        /// All three query methods read users through the injected user repository, so instances
        /// that serve them need this constructor.
        /// </summary>
        public UserManager(GenericRepository<MstUser> repoUser, GenericRepository<MstRoleAuthorization> repoRoleAuth, GenericRepository<MstRoleMenu> repoRoleMenu, GenericRepository<MstEmployeeImage> repoEmpImage, IDistributedCache distributedCache)
        {
            try
            {
                _repoUser = repoUser;
                _repoRoleAuth = repoRoleAuth;
                _repoRoleMenu = repoRoleMenu;
                _repoEmpImage = repoEmpImage;
                _distributedCache = distributedCache;
                NLogger nlogger = new NLogger(_distributedCache);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Leaves every repository and the cache unset; GetAllUsers, GetUserById and
        /// GetCultureForUser all dereference _repoUser, so they can't run on an instance built this
        /// way.
        /// </summary>
        public UserManager()
        { }

        /// <summary>
        /// This method shall be used to get all users.
        /// </summary>
        /// <param name="tenantCode"></param>
        /// <returns></returns>
        public List<UserDetails> GetAllUsers(string tenantCode, int pageNumber, int pageSize, string filter, string sortBy, string sortOrder, bool isSuperUser, string currentUser)
        {
            try
            {
                // Tracing happens only when the tenant has API logging enabled and the current
                // user is marked for tracing; a null currentUser is checked as an empty string.
                // This local is the flag read at the end of the method.
                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser != null ? currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    // The parameters are captured before the start entry so the same text can be
                    // reused if an exception is logged later.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), tenantCode, currentUser);
                    NLogger.AddLogDetails(0, tenantCode, (currentUser != null ? currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                List<UserDetails> ListUserDetails = new List<UserDetails>();
                List<MstUser> lstUsers = new List<MstUser>();
                List<RoleAuthorization> lstRoleAuth = new List<RoleAuthorization>();

                System.Linq.Expressions.Expression<Func<MstUser, bool>> p;

                string domainType = string.Empty;
                // Opened per call with the tenant's context; it serves the configuration lookup
                // below and the per-user role lookups in the loop.
                LocalRepository lRepo = new LocalRepository(cs.SetContext(tenantCode));
                List<MstApplicationConfiguration> listAppConfigDetails = lRepo.GetAllAppConfigDetails(tenantCode);
                // The display-name rule depends on two configuration keys. Only an
                // EnableADAuthentication value equal to "true" in any letter case reads
                // ValidationType; otherwise domainType stays empty and every row shows UserName.
                string EnableADAuthentication = listAppConfigDetails.Where(x => x.Key == "EnableADAuthentication").FirstOrDefault().Value;
                if (listAppConfigDetails != null && EnableADAuthentication.ToLower() == "true")
                {
                    // Lowercased here so the comparison in the loop is case-insensitive. For
                    // example EnableADAuthentication "True" and ValidationType "UserPrincipalName"
                    // give "userprincipalname", which makes rows show PrincipalName when it is
                    // filled in.
                    domainType = listAppConfigDetails.Where(x => x.Key == "ValidationType").FirstOrDefault().Value.ToLower();
                }

                if (filter == null || filter == string.Empty)
                {
                    // With no filter, rows whose IsDelete is false or null are returned. When
                    // isSuperUser is true the last clause is always true; otherwise users flagged
                    // IsSuperAdmin are hidden from the caller.
                    p = u => (u.IsDelete == false || u.IsDelete == null) && ((isSuperUser == true) ? true : u.IsSuperAdmin != true);
                }
                else
                {
                    // Free-text search: a row matches when any of the six text columns contains
                    // the filter, with the same deletion and super-admin rules as the unfiltered
                    // case.
                    p = u => (u.UserName.Contains(filter) || u.EmployeeCode.Contains(filter) || u.PrincipalName.Contains(filter) || u.EmployeeName.Contains(filter) || u.Email.Contains(filter) || u.TimeZone.Contains(filter)) && (u.IsDelete == false || u.IsDelete == null) && ((isSuperUser == true) ? true : u.IsSuperAdmin != true);

                    // The keywords active, inactive, web and mobile are matched in any letter case
                    // and replace the text search entirely. At most one of them can match, so the
                    // order of these checks does not matter.
                    if (filter.ToLower() == "active")
                    {
                        // Inside this branch the inner comparison is already true, so this keeps
                        // users with IsActive true. Like the other keyword predicates, it requires
                        // IsDelete to be exactly false, so rows with a null IsDelete are left out.
                        p = u => u.IsActive == (filter.ToLower() == "active" ? true : false) && u.IsDelete == false && ((isSuperUser == true) ? true : u.IsSuperAdmin != true);
                    }
                    if (filter.ToLower() == "inactive")
                    {
                        p = u => u.IsActive == false && u.IsDelete == false && ((isSuperUser == true) ? true : u.IsSuperAdmin != true);
                    }
                    if (filter.ToLower() == "web")
                    {
                        // Keyword web selects users whose MobileView is false; keyword mobile
                        // below selects those whose MobileView is true.
                        p = u => u.MobileView == false && u.IsDelete == false && ((isSuperUser == true) ? true : u.IsSuperAdmin != true);
                    }
                    if (filter.ToLower() == "mobile")
                    {
                        p = u => u.MobileView == true && u.IsDelete == false && ((isSuperUser == true) ? true : u.IsSuperAdmin != true);
                    }

                }

                // The default order is EmployeeCode ascending. It is kept when sortBy is null or
                // names none of the columns handled below.
                SortExpression<MstUser> sort = new SortExpression<MstUser>(p => p.EmployeeCode, System.ComponentModel.ListSortDirection.Ascending);
                if (sortBy == null)
                {
                    sort = new SortExpression<MstUser>(p => p.EmployeeCode, System.ComponentModel.ListSortDirection.Ascending);
                }

                else if (sortBy.Trim().ToLower() == "username")
                {
                    if (sortOrder.Trim().ToLower() == "asc")
                    {
                        sort = new SortExpression<MstUser>(p => p.UserName, System.ComponentModel.ListSortDirection.Ascending);
                    }
                    else
                    {
                        sort = new SortExpression<MstUser>(p => p.UserName, System.ComponentModel.ListSortDirection.Descending);
                    }
                }
                else if (sortBy.Trim().ToLower() == "empname")
                {
                    if (sortOrder.Trim().ToLower() == "asc")
                    {
                        sort = new SortExpression<MstUser>(p => p.EmployeeName, System.ComponentModel.ListSortDirection.Ascending);
                    }
                    else
                    {
                        sort = new SortExpression<MstUser>(p => p.EmployeeName, System.ComponentModel.ListSortDirection.Descending);
                    }
                }
                else if (sortBy.Trim().ToLower() == "status")
                {
                    if (sortOrder.Trim().ToLower() == "asc")
                    {
                        sort = new SortExpression<MstUser>(p => p.IsActive, System.ComponentModel.ListSortDirection.Ascending);
                    }
                    else
                    {
                        sort = new SortExpression<MstUser>(p => p.IsActive, System.ComponentModel.ListSortDirection.Descending);
                    }
                }
                else if (sortBy.Trim().ToLower() == "email")
                {
                    if (sortOrder.Trim().ToLower() == "asc")
                    {
                        sort = new SortExpression<MstUser>(p => p.Email, System.ComponentModel.ListSortDirection.Ascending);
                    }
                    else
                    {
                        sort = new SortExpression<MstUser>(p => p.Email, System.ComponentModel.ListSortDirection.Descending);
                    }
                }
                else if (sortBy.Trim().ToLower() == "tzone")
                {
                    if (sortOrder.Trim().ToLower() == "asc")
                    {
                        sort = new SortExpression<MstUser>(p => p.TimeZone, System.ComponentModel.ListSortDirection.Ascending);
                    }
                    else
                    {
                        sort = new SortExpression<MstUser>(p => p.TimeZone, System.ComponentModel.ListSortDirection.Descending);
                    }
                }
                else if (sortBy.Trim().ToLower() == "trmode")
                {
                    if (sortOrder.Trim().ToLower() == "asc")
                    {
                        sort = new SortExpression<MstUser>(p => p.MobileView, System.ComponentModel.ListSortDirection.Ascending);
                    }
                    else
                    {
                        sort = new SortExpression<MstUser>(p => p.MobileView, System.ComponentModel.ListSortDirection.Descending);
                    }
                }
                else if (sortBy.Trim().ToLower() == "ad")
                {
                    if (sortOrder.Trim().ToLower() == "asc")
                    {
                        sort = new SortExpression<MstUser>(p => p.IsADUser, System.ComponentModel.ListSortDirection.Ascending);
                    }
                    else
                    {
                        sort = new SortExpression<MstUser>(p => p.IsADUser, System.ComponentModel.ListSortDirection.Descending);
                    }
                }
                else if (sortBy.Trim().ToLower() == "shift")
                {
                    if (sortOrder.Trim().ToLower() == "asc")
                    {
                        sort = new SortExpression<MstUser>(p => p.Shift, System.ComponentModel.ListSortDirection.Ascending);
                    }
                    else
                    {
                        sort = new SortExpression<MstUser>(p => p.Shift, System.ComponentModel.ListSortDirection.Descending);
                    }
                }
                else if (sortBy.Trim().ToLower() == "createon")
                {
                    if (sortOrder.Trim().ToLower() == "asc")
                    {
                        sort = new SortExpression<MstUser>(p => p.CreatedOn, System.ComponentModel.ListSortDirection.Ascending);
                    }
                    else
                    {
                        sort = new SortExpression<MstUser>(p => p.CreatedOn, System.ComponentModel.ListSortDirection.Descending);
                    }
                }
                else if (sortBy.Trim().ToLower() == "modifyon")
                {
                    if (sortOrder.Trim().ToLower() == "asc")
                    {
                        sort = new SortExpression<MstUser>(p => p.ModifiedOn, System.ComponentModel.ListSortDirection.Ascending);
                    }
                    else
                    {
                        sort = new SortExpression<MstUser>(p => p.ModifiedOn, System.ComponentModel.ListSortDirection.Descending);
                    }
                }

                int filteredCount;
                // One repository call applies the filter, the sort and the page window, and
                // returns through filteredCount the count it reports for the filter alongside the
                // page rows.
                var searchResult = _repoUser.Get(tenantCode, sort, out filteredCount, p, pageNumber, pageSize);

                EmployeeManager eManager = new EmployeeManager();
                foreach (var _user in searchResult)
                {
                    // The role is fetched once per returned user, so the number of role lookups
                    // equals the page size actually returned.
                    var _roleDet = lRepo.GetRoleOnlyById(_user.RoleId, tenantCode);
                    string roleName = _roleDet.RoleName;
                    // The nested conditional picks the display name: when domainType is
                    // "userprincipalname" and PrincipalName is non-empty it shows PrincipalName,
                    // otherwise UserName. A user with an empty PrincipalName therefore still shows
                    // UserName under principal-name validation.
                    UserDetails _userDetails = new UserDetails()
                    {
                        UserId = _user.UserId,
                        UserName = domainType.Trim().ToLower() == "userprincipalname" ? (_user.PrincipalName != null && _user.PrincipalName != string.Empty) ? _user.PrincipalName : _user.UserName : _user.UserName,
                        EmployeeCode = _user.EmployeeCode,
                        RoleId = _user.RoleId,
                        Culture = _user.Culture,
                        TimeZone = _user.TimeZone,
                        TechnicianType = _user.TechnicianType,
                        Email = _user.Email,
                        IsActive = _user.IsActive,
                        IxberiaDistributerId = _user.IxberiaDistributerId,
                        IxberiaUserId = _user.IxberiaUserId,
                        MobileView = _user.MobileView,
                        MobileDeviceToken = _user.MobileDeviceToken,
                        MobileDeviceType = _user.MobileDeviceType,
                        LastActivityDate = _user.LastActivityDate,
                        CreatedOn = _user.CreatedOn,
                        CreatedBy = _user.CreatedBy,
                        ModifiedOn = _user.ModifiedOn,
                        ModifiedBy = _user.ModifiedBy,
                        IsADUser = _user.IsADUser,
                        IsAzureADUser = _user.IsAzureADUser,
                        Shift = _user.Shift,
                        EmployeeName = _user.EmployeeName,
                        RoleName = roleName
                    };
                    // The same count is copied onto every row, so a caller can read the total from
                    // any item; an empty page carries no count at all.
                    _userDetails.TotalCount = filteredCount;
                    ListUserDetails.Add(_userDetails);
                }

                // The end entry is written only when the start entry was, using the flag computed
                // at the top.
                if (addNLog)
                    NLogger.AddLogDetails(0, tenantCode, (currentUser != null ? currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                return ListUserDetails;

            }
            catch (Exception ex)
            {
                // Exception logging is gated by its own tenant setting, independent of whether the
                // user is traced, so failures can be logged even when start and end entries were
                // not.
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        // Captures the parameters here when tracing was off and nothing was stored
                        // before the failure.
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), tenantCode, currentUser);
                    }
                    var _errorDetails = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(0, tenantCode, (currentUser != null ? currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), _errorDetails);
                }
                // Rethrows with the original stack trace after logging, so callers still see the
                // failure.
                throw;
            }
        }

        /// <summary>
        /// This method shall be used to get user details by UserId.
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="tenantCode"></param>
        /// <returns></returns>
        public UserDetails GetUserById(int userId, string tenantCode, string currentUser, string checkUserPrincipleFlag)
        {
            try
            {
                // Same tracing rule as GetAllUsers: tenant API logging enabled and the current
                // user traced.
                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser != null ? currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), tenantCode, currentUser);
                    NLogger.AddLogDetails(0, tenantCode, (currentUser != null ? currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                MstUser _user = new MstUser();
                // An unknown id gives null here; the method then returns a new UserDetails with
                // only default values and no company or culture lists.
                _user = _repoUser.GetbyId(userId, tenantCode);
                User user = new User();
                UserDetails _userModel = new UserDetails();
                if (_user != null)
                {
                    _userModel.UserId = _user.UserId;
                    // Unlike GetAllUsers, the display-name choice comes from the caller's flag,
                    // which must equal "true" exactly, lowercase included. With "true" and a
                    // non-empty PrincipalName the UserName field carries PrincipalName, while
                    // PrincipalName is also copied on its own below.
                    _userModel.UserName = checkUserPrincipleFlag == "true" ? (_user.PrincipalName != null && _user.PrincipalName != string.Empty) ? _user.PrincipalName : _user.UserName : _user.UserName;
                    _userModel.PrincipalName = _user.PrincipalName;
                    _userModel.EmployeeCode = _user.EmployeeCode;
                    _userModel.RoleId = _user.RoleId;
                    _userModel.Culture = _user.Culture;
                    _userModel.TimeZone = _user.TimeZone;
                    _userModel.EmpCompany = _user.EmpCompany;
                    _userModel.EmployeeName = _user.EmployeeName;
                    _userModel.TechnicianType = _user.TechnicianType;
                    _userModel.Email = _user.Email;
                    _userModel.IsActive = _user.IsActive;
                    _userModel.IxberiaDistributerId = _user.IxberiaDistributerId;
                    _userModel.IxberiaUserId = _user.IxberiaUserId;
                    _userModel.MobileView = _user.MobileView;
                    _userModel.MobileDeviceToken = _user.MobileDeviceToken;
                    _userModel.MobileDeviceType = _user.MobileDeviceType;
                    _userModel.LastActivityDate = _user.LastActivityDate;
                    _userModel.CreatedOn = _user.CreatedOn;
                    _userModel.CreatedBy = _user.CreatedBy;
                    _userModel.ModifiedOn = _user.ModifiedOn;
                    _userModel.ModifiedBy = _user.ModifiedBy;
                    _userModel.Shift = _user.Shift;
                    _userModel.DefaultMenu = _user.DefaultMenu;
                    _userModel.IsSuperAdmin = _user.IsSuperAdmin;
                    _userModel.IsADUser = _user.IsADUser;

                    List<ComServCentr> comSvCenter = new List<ComServCentr>();
                    // A tenant-scoped repository is opened only for an existing user, to read that
                    // user's company and service-center rows and the culture list.
                    LocalRepository lRepo = new LocalRepository(cs.SetContext(tenantCode));
                    var listComSvCenter = lRepo.GetComServByUser(_user.UserId, tenantCode);
                    // When the user has no company rows the model still gets an empty list rather
                    // than null.
                    if (listComSvCenter != null && listComSvCenter.Count() > 0)
                    {
                        foreach (var csc in listComSvCenter)
                        {
                            // Each row keeps its company, service center and both default markers,
                            // so callers can tell which pair is the user's default.
                            ComServCentr _csCenter = new ComServCentr()
                            {
                                Company = csc.Company,
                                ServiceCenter = csc.ServiceCenter,
                                DefaultCompany = csc.DefaultCompany,
                                DefaultServiceCenter = csc.DefaultServiceCenter,
                            };
                            comSvCenter.Add(_csCenter);
                        }
                    }
                    _userModel.listComServCentr = comSvCenter;

                    List<Culture> cultureList = new List<Culture>();
                    // GetCulture takes neither the user nor the tenant code, so the same list is
                    // attached whatever the user; the user's own choice is in the Culture field
                    // set above.
                    var listCulture = lRepo.GetCulture();
                    if (listCulture != null && listCulture.Count() > 0)
                    {
                        foreach (var culture in listCulture)
                        {
                            Culture _culture = new Culture()
                            {
                                CultureCode = culture.CultureCode,
                                CultureDesc = culture.CultureDesc
                            };
                            cultureList.Add(_culture);
                        }
                    }
                    // As with the company list, an empty culture result still leaves an empty list
                    // on the model.
                    _userModel.ListCulture = cultureList;
                }

                if (addNLog)
                    NLogger.AddLogDetails(0, tenantCode, (currentUser != null ? currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                return _userModel;

            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), tenantCode, currentUser);
                    }
                    var _errorDetails = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(0, tenantCode, (currentUser != null ? currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), _errorDetails);
                }
                throw;
            }
        }

        public UserDetails GetCultureForUser(int userId, string tenantCode, string currentUser)
        {
            try
            {
                // Same tracing rule as the other methods in this class.
                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser != null ? currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), tenantCode, currentUser);
                    NLogger.AddLogDetails(0, tenantCode, (currentUser != null ? currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                // Opened before the user lookup because both the configuration and the reset-link
                // check below go through it.
                LocalRepository lRepo = new LocalRepository(cs.SetContext(tenantCode));
                MstUser _user = new MstUser();
                _user = _repoUser.GetbyId(userId, tenantCode);
                // Configuration is loaded even when the user does not exist; only the
                // ForgotLinkExpHrs key is read from it.
                List<MstApplicationConfiguration> listAppConfigDetails = lRepo.GetAllAppConfigDetails(tenantCode);
                User user = new User();
                UserDetails _userModel = new UserDetails();
                if (_user != null)
                {
                    // The reset-link check takes the trimmed user name and the ForgotLinkExpHrs
                    // configuration value; its boolean result is copied into ValidateLnk.
                    if (lRepo.ValidateResetPasswordLink(_user.UserName.Trim(), listAppConfigDetails.Where(x => x.Key == "ForgotLinkExpHrs").FirstOrDefault().Value, tenantCode) == false)
                    {
                        _userModel.ValidateLnk = false;
                    }
                    else
                    {
                        _userModel.ValidateLnk = true;
                    }
                    // Only the id, name, email and culture are filled in, together with
                    // ValidateLnk; all other UserDetails fields keep their defaults.
                    _userModel.UserId = _user.UserId;
                    _userModel.UserName = _user.UserName;
                    _userModel.Email = _user.Email;
                    _userModel.Culture = _user.Culture;
                }
                if (addNLog)
                    NLogger.AddLogDetails(0, tenantCode, (currentUser != null ? currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                // For an unknown id the returned model has no user fields and ValidateLnk left at
                // its default.
                return _userModel;

            }
            catch (Exception ex)
            {
                // Failures are logged only when the tenant's exception logging is on, then
                // rethrown unchanged.
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), tenantCode, currentUser);
                    }
                    var _errorDetails = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(0, tenantCode, (currentUser != null ? currentUser : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), _errorDetails);
                }
                throw;
            }
        }
    }
}
