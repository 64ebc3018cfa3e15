/*
 * Provides user search and user-validation operations for the tenant's user store, along with
 * directory lookups, mail template filling and notification posting. SearchUser picks a filter
 * expression from the filter text, queries the user repository and replaces each employee code
 * with "name (code)" through EmployeeManager. GetADUserList takes directory connection settings
 * either from the request dictionary or from stored application configuration, builds an LDAP name
 * filter and passes both to LDAPManager. The duplicate checks build predicates over the user
 * repository. Most methods log a start, do the work and log an end; on failure they log the
 * exception and rethrow, reusing the instance fields methodInput and source.
 */
using eForms.Common;
using eForms.Data.Common;
using eForms.Data.Local;
using eForms.Data.Local.Models;
using eForms.Logging;
using eForms.Model.Master;
using eForms.Model.Transaction;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;

namespace eForms.Master
{
    public partial class UserManager
    {
        /// <summary>
        /// Method SearchUser
        /// define search funcationlity
        /// </summary>
        /// <param name="tenantCode"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public List<UserDetails> SearchUser(string tenantCode, string filter, string company)
        {
            try
            {
                List<UserDetails> resultData = new List<UserDetails>();
                List<MstUser> userList = new List<MstUser>();
                int count = 0;

                // Each branch below assigns this predicate, and the repository query then uses it,
                // so the filter decides which users are returned.
                Expression<Func<MstUser, bool>> filterData;

                // Both null and the empty string list every non-deleted user. A filter of only
                // spaces is not empty here, so it goes to substring search.
                if ((filter == null) || (filter == string.Empty))
                {
                    // Return all user
                    filterData = u => (u.IsDelete == false || u.IsDelete == null);
                }
                else
                {
                    #region Expression - Regular Search
                    // Any non-empty filter is matched as a substring against user name, employee
                    // code, e-mail and time zone. As in the unfiltered listing, deleted users are
                    // excluded from text search results.
                    filterData = u => (u.IsDelete == false || u.IsDelete == null) && (u.UserName.Contains(filter) ||
                                        u.EmployeeCode.Contains(filter) ||
                                        u.Email.Contains(filter) ||
                                        u.TimeZone.Contains(filter));
                    #endregion

                    #region Expression - Other
                    // The keywords are compared in lower case, so "Active" or "ACTIVE" also match.
                    // A matching keyword replaces the substring search entirely, so "active" is
                    // never searched as text. The four keywords differ, so at most one of these
                    // branches applies.
                    if (filter.ToLower() == "active")
                    {
                        filterData = u => (u.IsDelete == false || u.IsDelete == null) && u.IsActive == true;
                    }

                    if (filter.ToLower() == "inactive")
                    {
                        filterData = u => (u.IsDelete == false || u.IsDelete == null) && u.IsActive == false;
                    }

                    if (filter.ToLower() == "web")
                    {
                        filterData = u => (u.IsDelete == false || u.IsDelete == null) && u.MobileView == false;
                    }

                    if (filter.ToLower() == "mobile")
                    {
                        filterData = u => (u.IsDelete == false || u.IsDelete == null) && u.MobileView == true;
                    }

                    #endregion
                }

                // Results are sorted by UserId ascending. The repository writes its total into
                // count through the out parameter.
                var data = _repoUser.Get(tenantCode, new SortExpression<MstUser>(p => p.UserId, ListSortDirection.Ascending), out count, filterData, null, 10);
                // A single EmployeeManager serves every row, but the employee lookup below runs
                // once per returned user.
                EmployeeManager employeeManager = new EmployeeManager();

                foreach (var item in data)
                {
                    // Takes the first matching employee's name, or null if there is none. The code
                    // then becomes, for example, "Store Admin (E100)", or " (E100)" when no
                    // employee matches.
                    string empName = employeeManager.GetEmployeeDetails(tenantCode, item.EmployeeCode, company).Select(x => x.EmployeeName).FirstOrDefault();
                    item.EmployeeCode = empName + " (" + item.EmployeeCode + ")";

                    // Every row carries the same TotalCount, so a caller can read the total from
                    // any row. An empty result yields an empty list and no count at all.
                    UserDetails detail = new UserDetails
                    {
                        UserId = item.UserId,
                        UserName = item.UserName,
                        EmployeeCode = item.EmployeeCode,
                        RoleId = item.RoleId,
                        Culture = item.Culture,
                        TimeZone = item.TimeZone,
                        TechnicianType = item.TechnicianType,
                        Email = item.Email,
                        IsActive = item.IsActive,
                        IxberiaDistributerId = item.IxberiaDistributerId,
                        IxberiaUserId = item.IxberiaUserId,
                        MobileView = item.MobileView,
                        MobileDeviceToken = item.MobileDeviceToken,
                        MobileDeviceType = item.MobileDeviceType,
                        LastActivityDate = item.LastActivityDate,
                        CreatedOn = item.CreatedOn,
                        CreatedBy = item.CreatedBy,
                        ModifiedOn = item.ModifiedOn,
                        ModifiedBy = item.ModifiedBy,
                        TotalCount = count
                    };
                    resultData.Add(detail);
                }
                return resultData;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Gets the ad user list.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        /// <returns></returns>
        public List<ADUsers> GetADUserList(Dictionary<string, string> dictionary, string tenantCode, string currentUser)
        {
            try
            {

                // Tracing runs only when API logging is on and user tracing is on for this caller.
                // A null currentUser is traced as an empty string. The flag is reused for the
                // end-of-method log.
                bool nLogBool = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser != null ? currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (nLogBool)
                {
                    // The parameters are captured with the directory password masked. They are
                    // stored in the shared field methodInput so the exception handlers can reuse
                    // them.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), MaskSecrets(dictionary));
                    NLogger.AddLogDetails(0, tenantCode, currentUser != null ? currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, this.source, methodInput, LoggingConstants.BLANK, LoggingConstants.BLANK, LoggingConstants.BLANK, LoggingConstants.BLANK);
                }

                GeneratePassword generatePassword = new GeneratePassword();
                // The repository is bound to a context set for this tenant.
                LocalRepository localRepo = new LocalRepository(cs.SetContext(tenantCode));

                List<ADUsers> users = new List<ADUsers>();
                List<MstApplicationConfiguration> list = localRepo.GetAllAppConfigDetails(tenantCode);

                // The limit stays a string and is passed unchanged to getAllAdUsers. Each
                // configuration key read with SingleOrDefault must exist exactly once; otherwise
                // the lookup throws and the outer handler logs and rethrows.
                var Limit = list.SingleOrDefault(x => x.Key.Trim() == "ADUserlimit").Value;

                string userName;
                string password;
                string path;
                string adRoot;
                string adFilter;
                string validationType;

                // The mere presence of VerifyADSetUp selects test mode, and its value is ignored.
                // In this mode all six connection settings come from the caller's dictionary, so
                // those keys must be present.
                if (dictionary.ContainsKey("VerifyADSetUp"))
                {
                    userName = dictionary["ADUserName"];
                    password = dictionary["ADPassword"];
                    path = dictionary["ADLDAPPath"];
                    adRoot = dictionary["ADRoot"];
                    adFilter = dictionary["ADFilter"];
                    validationType = dictionary["ValidationType"];


                    // FilterByRoot is added only when a root is given. Dictionary.Add throws if
                    // the key already exists, so in this mode the caller must not send SearchUser,
                    // nor FilterByRoot together with a non-empty ADRoot. These additions change
                    // the caller's dictionary.
                    if (!string.IsNullOrEmpty(adRoot))
                    {
                        dictionary.Add("FilterByRoot", "true");
                    }
                    // An empty SearchUser makes filterBy empty below, so verification lists users
                    // without any name restriction.
                    dictionary.Add("SearchUser", "");
                }
                else
                {
                    // Stored settings are used here, and the password is kept encrypted and
                    // decrypted on read. In this mode the caller must supply SearchUser and
                    // FilterByRoot, because both are read by indexer later.
                    userName = list.SingleOrDefault(x => x.Key.Trim() == "ADUserName").Value;
                    password = generatePassword.Decrypt(list.SingleOrDefault(x => x.Key.Trim() == "ADPassword").Value);
                    path = list.SingleOrDefault(x => x.Key.Trim() == "ADLDAPPath").Value;

                    adRoot = list.SingleOrDefault(x => x.Key.Trim() == "ADRoot").Value;
                    validationType = list.SingleOrDefault(x => x.Key.Trim() == "ValidationType").Value;
                    adFilter = string.Empty;
                }

                try
                {
                    string filterBy;
                    // The search text is escaped before it is concatenated into the filter. For
                    // example "a*b" becomes "a\2ab", so the star matches literally instead of
                    // acting as a wildcard. Escaping keeps an empty value empty, so the emptiness
                    // checks below agree with the escaped value.
                    string searchValue = EscapeLdapFilterValue(dictionary["SearchUser"].ToString());
                    // Only the exact, case-sensitive value "UserPrincipalName" searches
                    // userPrincipalName. Any other value searches sAMAccountName. For example,
                    // search "smith" gives "(|(name=*smith*)(sAMAccountName=*smith*))".
                    if (dictionary["SearchUser"].ToString() != string.Empty && validationType == "UserPrincipalName")
                    {
                        filterBy = "(|(name=*" + searchValue + "*)(userPrincipalName=*" + searchValue + "*))";
                    }
                    else if (dictionary["SearchUser"].ToString() != string.Empty)
                    {
                        filterBy = "(|(name=*" + searchValue + "*)(sAMAccountName=*" + searchValue + "*))";
                    }
                    else
                    {
                        // The empty filter is passed to getAllAdUsers as it is.
                        filterBy = "";
                    }

                    // Only the user name is passed through RemoveInvalidChar; the password is
                    // passed as entered or decrypted.
                    LDAPManager lDAPManager = new LDAPManager
                    {
                        ldapPath = path,
                        userName = CommonManager.RemoveInvalidChar(userName),
                        password = password,
                        adFilter = adFilter,
                        adRoot = adRoot
                    };

                    // The verify flag is recomputed from the dictionary, so LDAPManager knows
                    // whether it is running a setup test.
                    users = lDAPManager.getAllAdUsers(dictionary["FilterByRoot"].ToString(), Limit, filterBy, dictionary.ContainsKey("VerifyADSetUp"), validationType);


                    // The end log is written only on the success path.
                    if (nLogBool)
                    {
                        NLogger.AddLogDetails(0, tenantCode, currentUser != null ? currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, this.source, "", LoggingConstants.BLANK, LoggingConstants.BLANK, LoggingConstants.BLANK, LoggingConstants.BLANK);
                    }

                }
                catch (Exception ex)
                {
                    #region Exception Logger
                    // Exception logging has its own switch, separate from the trace flag above, so
                    // exceptions can be logged even when tracing is off.
                    bool IsEnabled = NLogger.CheckExceptionNLog(tenantCode, "api");
                    if (IsEnabled)
                    {
                        // Reuses the input captured at start when present; otherwise builds it
                        // now, again with the password masked.
                        if (this.methodInput == string.Empty)
                        {
                            this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), MaskSecrets(dictionary));
                        }
                        string exceptionData = NLogger.GetSerializedData(ex, LoggingConstants.BLANK, LoggingConstants.BLANK, LoggingConstants.BLANK, LoggingConstants.BLANK);
                        NLogger.AddLogDetails(0, tenantCode, currentUser != null ? currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, this.source, this.methodInput, LoggingConstants.BLANK, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exceptionData);
                    }
                    #endregion
                    // Rethrowing with "throw;" keeps the original stack trace. The outer handler
                    // then receives the same exception.
                    throw;
                }
                return users;
            }
            catch (Exception ex)
            {
                #region Exception Logger
                // This handler also covers failures before the inner block, such as a missing
                // configuration key or a missing request key in test mode.
                bool IsEnabled = NLogger.CheckExceptionNLog(tenantCode, "api");
                if (IsEnabled)
                {
                    if (this.methodInput == string.Empty)
                    {
                        this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), MaskSecrets(dictionary));
                    }
                    string exceptionData = NLogger.GetSerializedData(ex, LoggingConstants.BLANK, LoggingConstants.BLANK, LoggingConstants.BLANK, LoggingConstants.BLANK);
                    NLogger.AddLogDetails(0, tenantCode, currentUser != null ? currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, this.source, this.methodInput, LoggingConstants.BLANK, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exceptionData);
                }
                #endregion
                throw;
            }
        }

        /// <summary>
        /// Returns a copy of the dictionary with the directory password hidden, for logging.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        /// <returns></returns>
        private static Dictionary<string, string> MaskSecrets(Dictionary<string, string> dictionary)
        {
            // A null dictionary is returned as null, so logging callers need no separate check.
            if (dictionary == null)
            {
                return null;
            }
            // Masks a copy, so the caller's dictionary, which is still used to reach the
            // directory, keeps the real password.
            Dictionary<string, string> masked = new Dictionary<string, string>(dictionary);
            if (masked.ContainsKey("ADPassword"))
            {
                masked["ADPassword"] = "****";
            }
            return masked;
        }

        /// <summary>
        /// Escapes a value for use inside an LDAP search filter.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        private static string EscapeLdapFilterValue(string value)
        {
            // Null or empty input comes back unchanged.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            StringBuilder escaped = new StringBuilder();
            foreach (char c in value)
            {
                // Each special character becomes a backslash and two hex digits, and all other
                // characters pass through. For example "(admin)" becomes "\28admin\29".
                switch (c)
                {
                    case '\\': escaped.Append("\\5c"); break;
                    case '*': escaped.Append("\\2a"); break;
                    case '(': escaped.Append("\\28"); break;
                    case ')': escaped.Append("\\29"); break;
                    case '\0': escaped.Append("\\00"); break;
                    default: escaped.Append(c); break;
                }
            }
            return escaped.ToString();
        }

        /// <summary>
        /// Check duplicate User
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        /// <returns></returns>
        public bool CheckDuplicateUser(Dictionary<string, string> dictionary)
        {
            try
            {
                // TenantCode must be present, or the indexer throws. UserName is optional for
                // tracing. The whole dictionary is logged unmasked.
                bool nLogBool = NLogger.CheckEnableNLog((dictionary["TenantCode"].ToString()), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("UserName") && dictionary["UserName"] != null) ? dictionary["UserName"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (nLogBool)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(0, (dictionary["TenantCode"].ToString()), (dictionary.ContainsKey("UserName") && dictionary["UserName"] != null) ? dictionary["UserName"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, this.source, methodInput, LoggingConstants.BLANK, LoggingConstants.BLANK, LoggingConstants.BLANK, LoggingConstants.BLANK);
                }

                // Starts from an always-true predicate so that each And call appends one more
                // condition.
                Expression<Func<MstUser, bool>> predicate = c => true;
                // UserName must be present and must match exactly. Rows with a null IsDelete do
                // not satisfy IsDelete == false. No UserId is excluded, so an existing user's own
                // name also counts as a duplicate.
                predicate = predicate.And(d => d.IsDelete == false).And(d => d.UserName == dictionary["UserName"].ToString());

                var data = _repoUser.GetWithFilter(dictionary["TenantCode"].ToString(), predicate);

                if (nLogBool)
                {
                    NLogger.AddLogDetails(0, dictionary["TenantCode"], (dictionary.ContainsKey("UserName") && dictionary["UserName"] != null) ? dictionary["UserName"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, this.source, LoggingConstants.BLANK, LoggingConstants.BLANK, LoggingConstants.BLANK, LoggingConstants.BLANK, LoggingConstants.BLANK);
                }

                // True means at least one non-deleted user already has this name.
                if (data != null && data.Count() > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                #region Exception Logger
                bool IsEnabled = NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api");
                if (IsEnabled)
                {
                    if (this.methodInput == string.Empty)
                    {
                        this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string exceptionData = NLogger.GetSerializedData(ex, LoggingConstants.BLANK, LoggingConstants.BLANK, LoggingConstants.BLANK, LoggingConstants.BLANK);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"], (dictionary.ContainsKey("UserName") && dictionary["UserName"] != null) ? dictionary["UserName"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, this.source, this.methodInput, LoggingConstants.BLANK, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exceptionData);
                }
                #endregion
                throw;
            }
        }

        /// <summary>
        /// Check duplicate employee
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        /// <returns></returns>
        public bool CheckDuplicateEmp(Dictionary<string, string> dictionary)
        {
            try
            {
               
                Expression<Func<MstUser, bool>> predicate = c => true;
                // EmpCode, Company, UserId and TenantCode must all be present. A match needs both
                // the same employee code and the same company.
                predicate = predicate.And(d => d.IsDelete == false).And(d => d.EmployeeCode == dictionary["EmpCode"].ToString()).And(d => d.EmpCompany == dictionary["Company"].ToString());

                // An empty UserId means a new user. Otherwise that user is excluded, so saving an
                // existing user does not count as a clash with itself. A non-numeric UserId throws
                // FormatException, which is rethrown.
                if (dictionary["UserId"] != "")
                {
                    predicate = predicate.And(d => d.UserId != Convert.ToInt32(dictionary["UserId"]));
                }

                var data = _repoUser.GetWithFilter(dictionary["TenantCode"].ToString(), predicate);

                if (data != null && data.Count() > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Method CheckDuplicateEmail
        /// define check duplicate email data
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        public bool CheckDuplicateEmail(Dictionary<string, string> dictionary)
        {
            try
            {
                bool nLogBool = NLogger.CheckEnableNLog((dictionary["TenantCode"].ToString()), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (nLogBool)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(0, (dictionary["TenantCode"].ToString()), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, this.source, methodInput, LoggingConstants.BLANK, LoggingConstants.BLANK, LoggingConstants.BLANK, LoggingConstants.BLANK);
                }

                Expression<Func<MstUser, bool>> predicate = c => true;
                predicate = predicate.And(d => d.IsDelete == false);

                // The UserId key must exist. Null, "" and "0" all mean a new user, so no user is
                // excluded from the match.
                if (dictionary["UserId"] != null && dictionary["UserId"].ToString() != string.Empty
                                                    && dictionary["UserId"].ToString() != "0")
                {
                    // Excludes the user being edited, so keeping an unchanged email is not
                    // reported as a duplicate.
                    predicate = predicate.And(d => d.Email == dictionary["Email"].ToString()
                                                && d.UserId != Convert.ToInt32(dictionary["UserId"]));
                }
                else
                {
                    // For a new user, any non-deleted user with the same email counts as a
                    // duplicate.
                    predicate = predicate.And(d => d.Email == dictionary["Email"].ToString());
                }

                var data = _repoUser.GetWithFilter(dictionary["TenantCode"].ToString(), predicate);

                
                if (nLogBool)
                {
                    NLogger.AddLogDetails(0, dictionary["TenantCode"], (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, this.source, LoggingConstants.BLANK, LoggingConstants.BLANK, LoggingConstants.BLANK, LoggingConstants.BLANK, LoggingConstants.BLANK);
                }
                if (data != null && data.Count() > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                #region Exception Logger
                bool IsEnabled = NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api");
                if (IsEnabled)
                {
                    if (this.methodInput == string.Empty)
                    {
                        this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string exceptionData = NLogger.GetSerializedData(ex, LoggingConstants.BLANK, LoggingConstants.BLANK, LoggingConstants.BLANK, LoggingConstants.BLANK);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"], (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, this.source, this.methodInput, LoggingConstants.BLANK, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exceptionData);
                }
                #endregion
                throw;
            }
        }

        /// <summary>
        /// Method GetUserDeviceDetails
        /// define user device data
        /// </summary>
        /// <param name="tenantCode"></param>
        /// <param name="empCode"></param>
        /// <returns></returns>
        public UserDetails GetUserDeviceDetails(string tenantCode, string empCode)
        {
            try
            {
                UserDetails user = new UserDetails();
                LocalRepository localRepo = new LocalRepository(cs.SetContext(tenantCode));
                // Looks up the user by employee code in the tenant's local store.
                MstUser userDetails = localRepo.GetUserDeviceDetails(empCode, tenantCode);

                // When no user matches, an empty UserDetails is returned rather than null. Only
                // three fields are ever filled.
                if (userDetails != null)
                {
                    user.EmployeeCode = userDetails.EmployeeCode;
                    user.MobileDeviceType = userDetails.MobileDeviceType;
                    user.MobileDeviceToken = userDetails.MobileDeviceToken;
                }

                return user;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// FillMailContent
        /// fetch mail content
        /// </summary>
        /// <param name="mailStructure"></param>
        /// <param name="link"></param>
        /// <param name="time"></param>
        /// <param name="userName"></param>
        /// <returns></returns>
        public string FillMailContent(string mailStructure, string link, string time, string userName = "")
        {
            try
            {
                // For each placeholder, the raw form is replaced if present; otherwise the
                // HTML-encoded form is replaced. If both forms appear, only the raw form is
                // replaced, and Replace changes every occurrence of it. For example "Go: <%Link%>"
                // with link " x " becomes "Go: x".
                if (mailStructure.Contains("<%Link%>"))
                {
                    mailStructure = mailStructure.Replace("<%Link%>", link.Trim());
                }
                else if (mailStructure.Contains("&lt;%Link%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%Link%&gt;", link.Trim());
                }

                // The time text is inserted as given, without trimming.
                if (mailStructure.Contains("<%Time%>"))
                {
                    mailStructure = mailStructure.Replace("<%Time%>", time);
                }
                else if (mailStructure.Contains("&lt;%Time%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%Time%&gt;", time);
                }

                // The default empty userName simply removes the placeholder.
                if (mailStructure.Contains("<%UserName%>"))
                {
                    mailStructure = mailStructure.Replace("<%UserName%>", userName);
                }
                else if (mailStructure.Contains("&lt;%UserName%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%UserName%&gt;", userName);
                }

                return mailStructure;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Sends the notification.
        /// </summary>
        /// <param name="notificationInfo">The notification information.</param>
        /// <param name="tenantCode">The tenant code.</param>
        public void SendNotificationToETools(List<NotificationInfo> notificationInfo, string tenantCode)
        {
            try
            {
                // The whole notification list is sent as one UTF-8 JSON body.
                StringContent stringContent = new StringContent(JsonConvert.SerializeObject(notificationInfo), Encoding.UTF8, "application/json");
                LocalRepository localRepo = new LocalRepository(cs.SetContext(tenantCode));
                // The configuration value holds the full endpoint URL.
                MstApplicationConfiguration appConfig = localRepo.GetAppConfigDetails("eToolsNotificationWebAPI", tenantCode);
                using (HttpClientHandler clientHandler = new HttpClientHandler())
                {
                    string url = appConfig.Value;
                    // The URL is split at the first "notification". A value
                    // "<base>notification/send" gives base address "<base>" and request path
                    // "notification/send". If the word is absent, IndexOf returns -1 and Substring
                    // throws.
                    string baseaddress = url.Substring(0, url.IndexOf("notification"));
                    string requestUri = url.Substring(baseaddress.Length);
                    using (HttpClient client = new HttpClient(clientHandler))
                    {
                        client.BaseAddress = new Uri(baseaddress);
                        // Clears the default headers, so only the content headers set on
                        // stringContent go out with the request.
                        client.DefaultRequestHeaders.Clear();
                        var responseTask = client.PostAsync(
                        requestUri, stringContent);
                        // Blocks until the POST completes.
                        var result = responseTask.Result;
                        // A non-success status does not raise an exception here. Only a successful
                        // response body is parsed.
                        if (result.IsSuccessStatusCode)
                        {
                            List<NotificationInfo> mailres = JsonConvert.DeserializeObject<List<NotificationInfo>>(result.Content.ReadAsStringAsync().Result);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                throw;
            }
        }
    }
}
