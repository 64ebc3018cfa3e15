/*
 * Handles tenant-scoped user work for the master API: licence validation against a remote
 * licensing service, client-credential authentication that issues a JWT, user lookups, session log
 * inserts and Azure AD user search through Microsoft Graph. Each database-backed method builds a
 * LocalRepository on the context that cs.SetContext returns for the request's TenantCode. Most
 * methods share one logging pattern. They write a start entry and an end entry when the tenant's
 * API logging and user tracing are both on. They write an exception entry whenever exception
 * logging is on, then rethrow. The instance fields methodInput and source carry the serialized
 * parameters and the log source between those entries.
 */
using eForms.Common;
using eForms.Data.Common;
using eForms.Data.Local;
using eForms.Data.Local.Models;
using eForms.Model.Common;
using eForms.Model.Master;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Reflection;
using System.Security.Claims;
using System.Text;
using eForms.Logging;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using System.Net.Mail;
using System.Web;
using Azure.Identity;
using Microsoft.Graph;
using User = eForms.Model.Master.User;

namespace eForms.Master
{
    /// <summary>
    /// Class user manager.
    /// </summary>      
    public partial class UserManager
    {
        /// <summary>
        /// Validates the license.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        /// <returns>System.String.</returns>
        public string ValidateLic(Dictionary<string, string> dictionary)
        {
            // Builds a licence check request from this tenant's app config and current user count,
            // posts it to the URL stored under the LMSApi key, and returns the
            // ValidateLicenseResult value nested under ErrorCode in the JSON reply.
            try
            {
                // Create Log Parameter
                var logContent = false;
                // Tracing needs both the tenant's API logging switch and the per-user trace check.
                // currentUser is optional and falls back to an empty string, but TenantCode must
                // be present or the indexer throws KeyNotFoundException.
                logContent = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);

                if (logContent)
                {
                    // The whole input dictionary is serialized into methodInput, so the start
                    // entry and any later exception entry carry the same parameter text.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                Dictionary<string, string> parameters = new Dictionary<string, string>();
                LocalRepository localrep = new LocalRepository(cs.SetContext(dictionary["TenantCode"].ToString()));

                var element = localrep.GetAllAppConfigDetails(dictionary["TenantCode"].ToString());
                // Keys are trimmed before comparing, so a row stored as "LMSCustomerCode " still
                // matches. SingleOrDefault throws InvalidOperationException when two rows trim to
                // the same key, so duplicate config rows fail the call instead of one being
                // picked.
                parameters.Add("customerCode", element.SingleOrDefault(x => x.Key.Trim() == "LMSCustomerCode").Value);
                parameters.Add("environmentCode", element.SingleOrDefault(x => x.Key.Trim() == "EnvironmentCode").Value);
                parameters.Add("productCode", element.SingleOrDefault(x => x.Key.Trim() == "ProductCode").Value);
                // The count is stored as text because parameters is a string dictionary. With 42
                // users the body carries "currentUserCount":"42" next to the three config values.
                parameters.Add("currentUserCount", Convert.ToString(localrep.GetUserCount(dictionary["TenantCode"].ToString())));

                string jsonString = JsonConvert.SerializeObject(parameters);
                var data = new StringContent(jsonString, Encoding.UTF8, "application/json");

                // The same JSON text is sent to the LMSApi URL. The reply is parsed into a dynamic
                // JSON object, so a reply without the expected members only fails when the return
                // below reads them, and the catch then handles it.
                dynamic result = JsonConvert.DeserializeObject(RestClient.MakeRequest(jsonString, element.SingleOrDefault(x => x.Key.Trim() == "LMSApi").Value, ""));
                if (logContent)
                {
                    NLogger.AddLogDetails(0, dictionary["TenantCode"], (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }

                return result.ErrorCode.ValidateLicenseResult;
            }
            catch (Exception ex)
            {
                // Exception logging is checked on its own switch, so failures are recorded even
                // when start and end tracing is off.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api"))
                {
                    // methodInput is filled above only when tracing is on. Otherwise it is built
                    // here so the exception entry still carries the inputs.
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }
                    var exceptionMsg = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, dictionary["TenantCode"], (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exceptionMsg);
                }

                // A bare throw hands the caller the original exception with its stack trace
                // intact.
                throw;
            }
        }

        /// <summary>
        /// Gets the user names.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        /// <returns>List&lt;User&gt;.</returns>
        public List<User> GetUserNames(Dictionary<string, string> dictionary)
        {
            // Returns id and name pairs for the users that GetUserNameByPrefix matches on the
            // Prefix entry. A null or empty repository result gives an empty list, not null. This
            // method writes no log entries.
            try
            {
                List<User> objUserList = new List<User>();
                UserDetails entityUser = new UserDetails();
                LocalRepository localrep = new LocalRepository(cs.SetContext(dictionary["TenantCode"]));

                IEnumerable<MstUser> listOfUser = localrep.GetUserNameByPrefix(dictionary["Prefix"]);

                if (listOfUser != null && listOfUser.Count() > 0)
                {
                    foreach (MstUser lstUser in listOfUser)
                    {
                        // Only UserId and UserName are copied. Every other User member keeps its
                        // default value.
                        User user = new User();
                        user.UserId = lstUser.UserId;
                        user.UserName = lstUser.UserName;
                        objUserList.Add(user);
                    }
                }
                return objUserList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Authenticates the client.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="defaultSetting">The default setting.</param>
        /// <returns>User.</returns>
        public User Authenticate(Dictionary<string, string> dictionary, IOptions<DefaultSetting> defaultSetting)
        {
            // Looks up users matching ClientId and ClientSecretKey in the tenant. When one
            // matches, the method re-reads that user's non-deleted record by user name and builds
            // a User with role name and default company and service center. It then issues a JWT
            // and stamps LastActivityDate. It returns null when nothing matches, so callers treat
            // null as a failed login.
            try
            {
                // Create Log Parameter
                var logContent = false;
                logContent = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);

                if (logContent)
                {
                    // Only defaultSetting and ClientId are serialized into methodInput, so the
                    // ClientSecretKey entry is not written to the start log.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), defaultSetting, dictionary["ClientId"]);
                    // moduleId is optional and defaults to 0. When present it goes through
                    // Convert.ToInt16, so a non-numeric value, or one outside -32768 to 32767,
                    // throws and lands in the catch.
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                Login log = new Login();

                LocalRepository localrep = new LocalRepository(cs.SetContext(dictionary["TenantCode"].ToString()));

                IEnumerable<MstUser> userlist = localrep.GetAuthrizedUser(dictionary["ClientId"], dictionary["ClientSecretKey"], dictionary["TenantCode"].ToString());                     // check login is valid or not

                User userDetail = null;
                // Only the first credential match is used. Its user name drives the second lookup,
                // and its stored password is decrypted into log.Password through
                // GeneratePassword.Decrypt.
                if (userlist != null && userlist.Count() > 0)
                {
                    GeneratePassword pass = new GeneratePassword();
                    log.UserName = userlist.FirstOrDefault().UserName;
                    log.Password = pass.Decrypt(userlist.FirstOrDefault().Password);

                    log.TenantCode = dictionary["TenantCode"].ToString();

                    Expression<Func<MstUser, bool>> predicate = c => true;
                    // The filter keeps rows with IsDelete false and the same user name as the
                    // credential match. A soft-deleted account therefore yields no User, and the
                    // method returns null.
                    predicate = PredicateBuilder.And(PredicateBuilder.True<MstUser>(), d => d.IsDelete == false && d.UserName == log.UserName);

                    LocalRepository localRepository = new LocalRepository(cs.SetContext(log.TenantCode));

                    IEnumerable<MstUser> objentity;
                    objentity = _repoUser.GetWithFilter(log.TenantCode, predicate);

                    if (objentity != null)
                    {
                        // If several rows share the user name, each one is processed and updated,
                        // and userDetail ends as the one built from the last row.
                        foreach (MstUser objValue in objentity)
                        {
                            MstRole roleEntity = localRepository.GetRoleOnlyById(objValue.RoleId, log.TenantCode);

                            // GetbyParameters supplies the user's default company and service
                            // center. When it returns null, both defaults become empty strings
                            // rather than null.
                            var objCompanyServiceList = localRepository.GetbyParameters(objValue.UserId, log.TenantCode);

                            if (objValue.UserName != null)
                            {
                                userDetail = new User
                                {
                                    UserId = objValue.UserId,
                                    UserName = objValue.UserName,
                                    EmployeeCode = objValue.EmployeeCode,
                                    RoleId = objValue.RoleId,
                                    Culture = objValue.Culture,
                                    TimeZone = objValue.TimeZone,
                                    TenantCode = log.TenantCode,
                                    Email = objValue.Email,
                                    LastActivityDate = objValue.LastActivityDate,
                                    IsActive = objValue.IsActive,
                                    RoleName = roleEntity.RoleName,
                                };
                                if (objCompanyServiceList == null)
                                {
                                    userDetail.DefaultCompany = "";
                                    userDetail.DefaultServCenter = "";
                                }
                                else
                                {
                                    userDetail.DefaultCompany = objCompanyServiceList.DefaultCompany;
                                    userDetail.DefaultServCenter = objCompanyServiceList.DefaultServiceCenter;
                                }
                                // The token is generated only after every User member above is
                                // assigned, so GenerateJwtToken receives the fully populated
                                // object together with defaultSetting.
                                userDetail.JwtToken = GenerateJwtToken(userDetail, defaultSetting);

                                // The tracked MstUser row is stamped with the current UTC time and
                                // written back through _repoUser.Update. Each successful
                                // authentication therefore records the user's last activity.
                                objValue.LastActivityDate = DateTime.UtcNow;
                                _repoUser.Update(objValue, objValue.UserId, log.TenantCode);
                            }
                        }
                    }
                }
            

                if (logContent)
                {
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"], (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }

                // A null result means either no credential match or no non-deleted record with
                // that user name.
                return userDetail;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        // On the exception path only ClientId is serialized, which keeps the
                        // secret key out of the exception entry as well.
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary["ClientId"]);
                    }
                    var exceptionMsg = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"], (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exceptionMsg);
                }

                throw;
            }
        }

        /// <summary>
        /// Create a session Data
        /// </summary>
        /// <param name="SessionData"></param>
        /// <returns></returns>
        public int InsertSessionData(UserSessionDetails SessionData)
        {
            // Maps one UserSessionDetails into a new TrnSessionLog, choosing which fields to fill
            // by Reason, and hands it to the repository. It returns 1 whenever the insert
            // completes. Failures are logged and rethrown, never returned as another code.
            try
            {
                // Create Log Parameter
                var logContent = false;
                // A null UserName is replaced by an empty string for the trace check and for every
                // log entry.
                logContent = NLogger.CheckEnableNLog(SessionData.TenantCode, "api") && NLogger.CheckUserTraceNLog(SessionData.TenantCode, (SessionData.UserName != null) ? SessionData.UserName : string.Empty, LoggingConstants.CALL_FROM_COMMON);

                if (logContent)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), SessionData);
                    NLogger.AddLogDetails(0, SessionData.TenantCode, (SessionData.UserName != null) ? SessionData.UserName : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                string TenantCode = SessionData.TenantCode;
                var rep = new LocalRepository(cs.SetContext(TenantCode));

                TrnSessionLog SessionLog = new TrnSessionLog();

                // An empty Reason records a login: IP, host, cookie hash, browser and start time.
                // "sessionkilled" passes this test and the next one, so it records login and
                // logout fields with start and end both set to now. "logout" fills only logout IP,
                // host and end time. "sessionclosed" fills only the end time.
                if (SessionData.Reason == "" || SessionData.Reason == "sessionkilled")
                {
                    SessionLog.LoginIpaddress = SessionData.LoginIPAddr;
                    SessionLog.LoginStartTime = DateTime.UtcNow;
                    SessionLog.LoginHostName = SessionData.LoginHostName;
                    SessionLog.CookieHash = SessionData.CookieHash;
                    SessionLog.UserName = SessionData.UserName;
                    SessionLog.Reason = SessionData.Reason;
                    SessionLog.BrowserDetails = SessionData.BrowserDetails;
                    SessionLog.Reason = SessionData.Reason;
                }
                // The comparisons are exact and case-sensitive. A Reason of "Logout" or null
                // matches no block, and SessionLog.Reason stays unset.
                if (SessionData.Reason == "logout" || SessionData.Reason == "sessionkilled")
                {
                    SessionLog.Reason = SessionData.Reason;
                    SessionLog.LogoutIpaddress = SessionData.LogoutIPAddr;
                    SessionLog.LogoutHostName = SessionData.LogoutHostName;
                    SessionLog.LoginEndTime = DateTime.UtcNow;
                }
                if (SessionData.Reason == "sessionclosed")
                {
                    SessionLog.Reason = SessionData.Reason;
                    SessionLog.LoginEndTime = DateTime.UtcNow;
                }

                // UserName is assigned whatever the Reason is, so an unrecognised Reason still
                // produces a row tied to the user.
                SessionLog.UserName = SessionData.UserName;
                rep.InsertSessionData(SessionLog, TenantCode);

                if (logContent)
                {
                    NLogger.AddLogDetails(0, SessionData.TenantCode, (SessionData.UserName != null) ? SessionData.UserName : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }

                return 1;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(SessionData.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), SessionData);
                    }
                    var exceptionMsg = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, SessionData.TenantCode, (SessionData.UserName != null) ? SessionData.UserName : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exceptionMsg);
                }

                throw;
            }
        }

        /// <summary>
        /// Check Login Details
        /// </summary>
        /// <param name="dictionary"></param>
        public int CheckLoginExist(Dictionary<string, string> dictionary)
        {
            // Returns the value that LocalRepository.CheckLoginExist reports for UserName within
            // the tenant. This method adds no logic of its own beyond logging.
            try
            {
                // Create Log Parameter
                var logContent = false;
                logContent = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("UserName") && dictionary["UserName"] != null) ? dictionary["UserName"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);

                if (logContent)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("UserName") && dictionary["UserName"] != null) ? dictionary["UserName"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                string TenantCode = dictionary["TenantCode"].ToString();
                // UserName is required here even though the logging lines above tolerate its
                // absence. A missing key throws KeyNotFoundException into the catch.
                string UserName = dictionary["UserName"].ToString();
                var rep = new LocalRepository(cs.SetContext(TenantCode));

                // The end entry is written before the repository call on the return line. An
                // exception from that call therefore produces an end entry followed by an
                // exception entry.
                if (logContent)
                {
                    NLogger.AddLogDetails(0, dictionary["TenantCode"], (dictionary.ContainsKey("UserName") && dictionary["UserName"] != null) ? dictionary["UserName"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
                return rep.CheckLoginExist(UserName, TenantCode);
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }
                    var exceptionMsg = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, dictionary["TenantCode"], (dictionary.ContainsKey("UserName") && dictionary["UserName"] != null) ? dictionary["UserName"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exceptionMsg);
                }

                throw;
            }
        }

        /// <summary>
        /// Gets the User by UserName
        /// </summary>
        /// <param name="dictionary">Dictionary containing user and tenant code</param>
        /// <returns></returns>
        public UserDetails GetUserByUserName(Dictionary<string, string> dictionary)
        {
            // Copies the first user returned for UserName in the tenant into a UserDetails. When
            // no user matches, the method still returns a fresh UserDetails with default values,
            // so callers cannot detect a missing user with a null check.
            try
            {
                // Create Log Parameter
                var logContent = false;
                logContent = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("UserName") && dictionary["UserName"] != null) ? dictionary["UserName"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);

                if (logContent)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("UserName") && dictionary["UserName"] != null) ? dictionary["UserName"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                List<MstUser> objUserList = new List<MstUser>();
                var localrep = new LocalRepository(cs.SetContext(dictionary["TenantCode"].ToString()));
                IEnumerable<MstUser> objuser = localrep.GetUserByUserName(dictionary["UserName"].ToString(), dictionary["TenantCode"].ToString());
                MstUser objusr = new MstUser();
                // FirstOrDefault takes the first row in the order the repository returns them. Any
                // further rows with the same name are ignored.
                objusr = objuser.FirstOrDefault();
                User objUserDetails = new User();
                UserDetails userDetails = new UserDetails();
                if (objusr != null)
                {
                    // The mapping is written field by field, so a new MstUser column reaches
                    // callers only if a matching assignment is added here.
                    userDetails.UserId = objusr.UserId;
                    userDetails.UserName = objusr.UserName;
                    userDetails.EmployeeCode = objusr.EmployeeCode;
                    userDetails.EmployeeCode = objusr.EmployeeCode;
                    userDetails.RoleId = objusr.RoleId;
                    userDetails.Culture = objusr.Culture;
                    userDetails.TimeZone = objusr.TimeZone;
                    userDetails.EmpCompany = objusr.EmpCompany;
                    userDetails.EmployeeName = objusr.EmployeeName;
                    userDetails.TechnicianType = objusr.TechnicianType;
                    userDetails.Email = objusr.Email;
                    userDetails.IsActive = objusr.IsActive;
                    userDetails.IxberiaDistributerId = objusr.IxberiaDistributerId;
                    userDetails.IxberiaUserId = objusr.IxberiaUserId;
                    userDetails.MobileView = objusr.MobileView;
                    userDetails.MobileDeviceToken = objusr.MobileDeviceToken;
                    userDetails.MobileDeviceType = objusr.MobileDeviceType;
                    userDetails.LastActivityDate = objusr.LastActivityDate;
                    userDetails.CreatedOn = objusr.CreatedOn;
                    userDetails.CreatedBy = objusr.CreatedBy;
                    userDetails.ModifiedOn = objusr.ModifiedOn;
                    userDetails.ModifiedBy = objusr.ModifiedBy;
                    userDetails.Shift = objusr.Shift;
                    userDetails.DefaultMenu = objusr.DefaultMenu;
                }
                if (logContent)
                {
                    NLogger.AddLogDetails(0, dictionary["TenantCode"], (dictionary.ContainsKey("UserName") && dictionary["UserName"] != null) ? dictionary["UserName"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
                return userDetails;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }
                    var exceptionMsg = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, dictionary["TenantCode"], (dictionary.ContainsKey("UserName") && dictionary["UserName"] != null) ? dictionary["UserName"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exceptionMsg);
                }

                throw;
            }
        }

        /// <summary>
        /// GET AD user list from Azure based on filters
        /// </summary>
        /// <param name="reqDictionary"></param>
        /// <returns></returns>
        public List<AzureADUsers> GetAzureADUserList(Dictionary<string, string> reqDictionary)
        {
            // Searches the tenant's Azure AD through Microsoft Graph, using the app registration
            // held in the tenant's Azure configuration. The search runs either by name prefix or
            // by group membership. Each directory user becomes an AzureADUsers entry. For any
            // FilterByType other than "user" or "group", the method returns an empty list after
            // the credential is built. No log entries are written.
            try
            {
                List<AzureADUsers> lstAzureADUsers = new List<AzureADUsers>();
                AzureADConfigurationManager azureADConfigurationManager = new AzureADConfigurationManager();
                Model.Master.AzureConfiguration azureConfiguration = azureADConfigurationManager.GetAzureConfguration(reqDictionary["TenantCode"], null);
                string filters = String.Empty;

                // FilterByType is compared in lower case, so "User" or "USER" also selects the
                // prefix search.
                if (reqDictionary["FilterByType"].ToString().ToLower() == "user")
                {
                    // Single quotes are doubled because that is how an OData string literal
                    // escapes a quote. A search for O'Brien becomes 'O''Brien' rather than ending
                    // the literal early.
                    string searchUser = reqDictionary["SearchUser"].ToString().Replace("'", "''");
                    // The three startswith clauses are joined with OR. A user matches when the
                    // display name, given name or user principal name begins with the search text.
                    filters = $"startswith(displayName, '{searchUser}') OR startswith(givenName, '{searchUser}') OR startswith(UserPrincipalName, '{searchUser}')";
                }

                // The .default scope with a client secret credential requests the application
                // permissions already granted to the app registration, not delegated user
                // permissions.
                string[] scopes = new string[] { "https://graph.microsoft.com/.default" };

                string tenantId = azureConfiguration.TenantID;
                string clientId = azureConfiguration.ClientID;
                string clientSecret = azureConfiguration.ClientSecretValue;

                // The authority host is fixed to the public Azure cloud.
                var options = new TokenCredentialOptions
                {
                    AuthorityHost = AzureAuthorityHosts.AzurePublicCloud
                };

                var clientSecretCredential = new ClientSecretCredential(tenantId, clientId, clientSecret, options);

                var graphClient = new GraphServiceClient(clientSecretCredential, scopes);

                if (reqDictionary["FilterByType"].ToString().ToLower() == "group")
                {
                    // TransitiveMembers returns members of nested groups as well as direct
                    // members. The Graph call is blocked on synchronously, and
                    // ConfigureAwait(false) keeps its continuation off any captured
                    // synchronization context, so the blocking wait does not deadlock on such a
                    // context.
                    var members = graphClient.Groups[reqDictionary["FilterByGroup"].ToString()].TransitiveMembers.Request().GetAsync().ConfigureAwait(false).GetAwaiter().GetResult();
                    if (members != null)
                    {
                        foreach (var member in members.ToList())
                        {
                            // The exact runtime type check keeps only user objects. Nested groups,
                            // devices and other directory objects in the membership are skipped.
                            if (member.GetType() == typeof(Microsoft.Graph.User))
                            {
                                graphClient.Users[member.Id].Request().GetAsync().ConfigureAwait(false).GetAwaiter().GetResult();
                                var user = (Microsoft.Graph.User)member;
                                lstAzureADUsers.Add(new AzureADUsers { ObjectId = user.Id, userName = user.UserPrincipalName, fullName = user.DisplayName, emailId = user.Mail });
                            }
                        }
                    }
                }
                else if (reqDictionary["FilterByType"].ToString().ToLower() == "user")
                {
                    // Only the collection returned by this one request is enumerated. No follow-up
                    // page request is made here.
                    var azureADUsers = graphClient.Users.Request().Filter(filters).GetAsync().ConfigureAwait(false).GetAwaiter().GetResult();
                    if (azureADUsers != null)
                    {
                        foreach (var member in azureADUsers.ToList())
                        {
                            if (member.GetType() == typeof(Microsoft.Graph.User))
                            {
                                graphClient.Users[member.Id].Request().GetAsync().ConfigureAwait(false).GetAwaiter().GetResult();
                                var user = member;
                                // emailId comes from Mail, which Graph leaves null for accounts
                                // without a mail address, while userName comes from
                                // UserPrincipalName.
                                lstAzureADUsers.Add(new AzureADUsers { ObjectId = user.Id, userName = user.UserPrincipalName, fullName = user.DisplayName, emailId = user.Mail });
                            }
                        }
                    }
                }

                return lstAzureADUsers;

            }
            catch (Exception)
            {
                // Rethrowing unchanged gives callers the original configuration, Azure.Identity or
                // Graph exception.
                throw;
            }
        }
    }
}
