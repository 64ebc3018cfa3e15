/*
 * Creates a user for a tenant from a dictionary of JSON payloads and string flags, links the user
 * to company and service-centre pairs, and sends a registration notification. The user details and
 * the pair list are deserialized first, and the login name and email are chosen from either the
 * payload or directory fields. The saved MstUser then feeds the pair rows, the copy back into
 * UserDetails, and the callback link. It shares the instance fields methodInput, source, cs and
 * _repoUser, which are declared outside this method. Start, end and exception entries are logged
 * when enabled, and every exception is rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using eForms.Common;
using eForms.Data.Local;
using eForms.Data.Local.Models;
using eForms.Logging;
using eForms.Model.Master;
using eForms.Notification;
using Newtonsoft.Json;
using User = eForms.Data.Local.Models.MstUser;

namespace eForms.Master
{
    public partial class UserManager
    {
        #region "Public Method"

        /// <summary>
        /// For Adding User.
        /// </summary>
        /// <param name="dictionary">User data and request options</param>
        /// <returns>Returns UserDetails object.</returns>
        public UserDetails Add(Dictionary<string, dynamic> dictionary)
        {
            // These lookups run before the try block, so a missing key or bad JSON here throws
            // without an exception log entry.
            UserDetails userDetails = JsonConvert.DeserializeObject<UserDetails>(dictionary["UserData"].ToString());
            dynamic callBackUrl = dictionary["CallBackUrl"].ToString();
            // The flags below are compared with case-sensitive string equality, so a value such as
            // "True" counts as neither "true" nor "false".
            dynamic isAD = dictionary["IsAD"].ToString();
            dynamic isAzureAD = dictionary["IsAzureAD"].ToString();
            dynamic shift = Convert.ToString(dictionary["Shift"]);
            dynamic userName;
            dynamic email;
            // The payload's name and email are used only for the exact value "false". Any other
            // value, including a missing-case match, reads SAMAccountName and UPNUserName from the
            // dictionary.
            if (isAD == "false")
            {
                userName = Convert.ToString(userDetails.UserName.Trim());
                email = Convert.ToString(userDetails.Email.Trim());
            }
            else
            {
                userName = Convert.ToString(dictionary["SAMAccountName"]);
                email = Convert.ToString(dictionary["UPNUserName"]);
            }

            // An empty list produces no company or service-centre rows for the user.
            var lstCompServiceCenters = JsonConvert.DeserializeObject<List<CompanyServiceCentre>>(dictionary["LstObject"].ToString());
            // The repository context is built from userDetails.TenantCode, while logging and
            // configuration lookups below read dictionary["TenantCode"].
            LocalRepository destination = new LocalRepository(cs.SetContext(userDetails.TenantCode));
            try
            {
                // Tracing needs both API logging and user tracing enabled for the tenant.
                // currentUser is optional and falls back to an empty string.
                bool isLogEnabled = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isLogEnabled)
                {
                    // The serialized input is kept in the methodInput field so the catch block can
                    // reuse it instead of rebuilding it.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                destination.GetAppSettingByKey("ValidationType", dictionary["TenantCode"].ToString());

                // Email is always the trimmed payload email, but PrincipalName takes the chosen
                // email, which is the UPN for directory users. Null Ixberia ids become empty
                // strings, and a null IsSuperAdmin becomes false.
                User objUser = new User
                {
                    UserName = userName,
                    Password = string.Empty,
                    EmployeeCode = userDetails.EmployeeCode.Trim(),
                    EmployeeName = userDetails.EmployeeName.Trim(),
                    RoleId = userDetails.RoleId,
                    Culture = userDetails.Culture,
                    TimeZone = userDetails.TimeZone,
                    IxberiaUserId = userDetails.IxberiaUserId ?? string.Empty,
                    IxberiaDistributerId = userDetails.IxberiaDistributerId ?? string.Empty,
                    TechnicianType = userDetails.TechnicianType,
                    Email = userDetails.Email.Trim(),
                    IsActive = userDetails.IsActive,
                    MobileView = userDetails.MobileView,
                    MobileDeviceToken = userDetails.MobileDeviceToken,
                    MobileDeviceType = userDetails.MobileDeviceType,
                    LastActivityDate = userDetails.LastActivityDate,
                    IsDelete = false,
                    CreatedOn = DateTime.UtcNow,
                    CreatedBy = userDetails.CreatedBy,
                    IsADUser = isAD == "true" ? true : false,
                    IsAzureADUser = isAzureAD == "true" ? true : false,
                    Shift = shift,
                    EmpCompany = userDetails.EmpCompany,
                    IsSuperAdmin = userDetails.IsSuperAdmin ?? false,
                    DefaultMenu = userDetails.DefaultMenu,
                    PrincipalName = email
                };
                // The inactive date is stamped only when the user is created already inactive.
                if (!userDetails.IsActive)
                {
                    objUser.InActiveDate = DateTime.UtcNow;
                }
                // The returned entity replaces objUser so the generated UserId is available for
                // the pair rows and the callback link.
                objUser = _repoUser.Insert(objUser, userDetails.TenantCode);

                // One instance is reused for every pair, and each pass overwrites its fields
                // before the update call. The default company and service centre come from
                // userDetails on every row.
                MstCompanyAndServiceCenterDetail compServiceCenterDetail = new MstCompanyAndServiceCenterDetail();
                foreach (CompanyServiceCentre item in lstCompServiceCenters)
                {
                    compServiceCenterDetail.UserId = objUser.UserId;
                    compServiceCenterDetail.Company = item.Company;
                    compServiceCenterDetail.ServiceCenter = item.ServiceCenter;
                    compServiceCenterDetail.DefaultCompany = userDetails.DefaultCompany;
                    compServiceCenterDetail.DefaultServiceCenter = userDetails.DefaultServCenter;
                    compServiceCenterDetail.CreatedBy = userDetails.CreatedBy;
                    compServiceCenterDetail.CreatedOn = DateTime.UtcNow;
                    destination.UpdateCompServiceCenterDetails(compServiceCenterDetail, userDetails.TenantCode);
                }

                // Stored values are copied back so the caller and the notification see the trimmed
                // and defaulted data, such as an empty string in place of a null IxberiaUserId.
                userDetails.UserId = objUser.UserId;
                userDetails.UserName = objUser.UserName;
                userDetails.EmployeeCode = objUser.EmployeeCode;
                userDetails.EmployeeName = objUser.EmployeeName;
                userDetails.RoleId = objUser.RoleId;
                userDetails.Culture = objUser.Culture;
                userDetails.TimeZone = objUser.TimeZone;
                userDetails.TechnicianType = objUser.TechnicianType;
                userDetails.Email = objUser.Email;
                userDetails.IsActive = objUser.IsActive;
                userDetails.IxberiaDistributerId = objUser.IxberiaDistributerId;
                userDetails.IxberiaUserId = objUser.IxberiaUserId;
                userDetails.MobileView = objUser.MobileView;
                userDetails.MobileDeviceToken = objUser.MobileDeviceToken;
                userDetails.MobileDeviceType = objUser.MobileDeviceType;
                userDetails.LastActivityDate = objUser.LastActivityDate;
                userDetails.CreatedOn = objUser.CreatedOn;
                userDetails.CreatedBy = objUser.CreatedBy;
                userDetails.ModifiedOn = objUser.ModifiedOn;
                userDetails.ModifiedBy = objUser.ModifiedBy;
                userDetails.Shift = objUser.Shift;

                GeneratePassword generatePassword = new GeneratePassword();
                NotificationManager notificationManager = new NotificationManager();
                // The Azure check runs after the AD check and overrides it. For example, IsAD
                // "true" with IsAzureAD "true" gives AzureADUserRegistration, and IsAD "true" with
                // IsAzureAD "false" keeps ADUserRegistration. Only when neither flag is "true" is
                // UserRegistration used.
                int notificationType = 0;
                if (isAD == "true")
                {
                    notificationType = (int)AppEnums.FunctionalPoints.ADUserRegistration;
                }
                if (isAzureAD == "true")
                {
                    notificationType = (int)AppEnums.FunctionalPoints.AzureADUserRegistration;
                }
                else if (isAD != "true")
                {
                    notificationType = (int)AppEnums.FunctionalPoints.UserRegistration;
                }

                // When IsAD is "true", no link is sent. Otherwise, the user id and tenant code are
                // each encrypted and URL-encoded so they survive as query values. For example,
                // user 42 gives callBackUrl?userId=<encrypted 42>&customerCode=<encrypted tenant>.
                string callBackUrlWithParams = isAD == "true"
                    ? ""
                    : callBackUrl.Trim().ToString() + "?userId=" + HttpUtility.UrlEncode(generatePassword.Encrypt(Convert.ToString(objUser.UserId).Trim().ToString())) + "&customerCode=" + HttpUtility.UrlEncode(generatePassword.Encrypt(userDetails.TenantCode.Trim().ToString()));

                List<MstApplicationConfiguration> lstAppConfig = destination.GetAllAppConfigDetails(dictionary["TenantCode"].ToString());
                AzureConfiguration azureConfiguration = new AzureConfiguration();
                // The comparison ignores case. A missing key or null value yields null, which
                // leaves the empty default AzureConfiguration, so null client credentials are
                // passed on.
                if (lstAppConfig.Where(x => x.Key == "IsSMTPModernAuth").FirstOrDefault()?.Value?.ToLower() == "true")
                {
                    AzureADConfigurationManager azureADConfigurationManager = new AzureADConfigurationManager();
                    azureConfiguration = azureADConfigurationManager.GetAzureConfguration(dictionary["TenantCode"].ToString(), AppEnums.DefaultSMTPService);
                }

                // The notification manager returns the UserDetails instance that this method hands
                // back to the caller.
                userDetails = notificationManager.SendUserNotification(notificationType, 0, userDetails.DefaultCompany, userDetails.DefaultServCenter, userDetails.TenantCode, azureConfiguration.ClientID, azureConfiguration.TenantID, azureConfiguration.ClientSecretValue, userDetails, callBackUrlWithParams, "", "");

                if (isLogEnabled)
                {
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
                return userDetails;
            }
            catch (Exception ex)
            {
                // Exception logging has its own switch, separate from isLogEnabled, so failures
                // can be recorded even when start and end tracing is off.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    // The input is serialized here only if it was not captured at method start.
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                // Rethrowing with a bare throw keeps the original stack trace. A failure after the
                // insert leaves the user row already stored.
                throw;
            }
        }

        #endregion
    }
}
