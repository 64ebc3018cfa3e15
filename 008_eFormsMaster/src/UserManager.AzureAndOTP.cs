/*
 * Adds Azure AD and one-time-password operations to UserManager, each building a LocalRepository
 * or Azure configuration lookup from a tenant code passed in by the caller. Group search and token
 * validation call Microsoft Graph and the Microsoft identity platform, blocking synchronously on
 * their async calls. OTP generation and notification resend read the tenant's application
 * settings, load Azure credentials when modern-auth SMTP is switched on, and hand the result to
 * EmailManager or NotificationManager. ValidateAzureJwtToken and SyncEmpName write start, end and
 * exception entries through NLogger and share the methodInput field between their try and catch
 * blocks. Every method except ValidateAzureJwtToken rethrows its failures, while that one turns
 * any failure into a null result.
 */
using eForms.Data.Common;
using eForms.Data.Local;
using eForms.Data.Local.Models;
using eForms.Logging;
using eForms.Model.Master;
using eForms.Notification;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.IdentityModel.Protocols;
using Microsoft.IdentityModel.Protocols.OpenIdConnect;
using Microsoft.IdentityModel.Tokens;
using eForms.Common;
using System.Web;
using Azure.Identity;
using Microsoft.Graph;
using System.Reflection;
using Microsoft.AspNetCore.Mvc;

namespace eForms.Master
{
    /// <summary>
    /// Class UserManager.
    /// </summary>
    public partial class UserManager
    {
        /// <summary>
        /// Gets the ad group list from Azure AD.
        /// This methodwill be called only on a valid login credentials.
        /// </summary>
        /// <param name="reqDictionary"></param>
        /// <returns></returns>        
        public List<AzureADGroups> GetAzureAdGroups(Dictionary<string, string> reqDictionary)
        {
            // The catch only rethrows, so any failure reaches the caller unchanged, including a
            // missing dictionary key, a credential error or a Graph error.
            try
            {
                List<AzureADGroups> AzureAdGroupList = new List<AzureADGroups>();

                AzureADConfigurationManager azureADConfigurationManager = new AzureADConfigurationManager();
                // TenantCode and SearchGroup must both be present in reqDictionary or
                // KeyNotFoundException is thrown; this lookup passes null as the second argument,
                // whereas the SMTP lookups below pass AppEnums.DefaultSMTPService.
                var objAzure = azureADConfigurationManager.GetAzureConfguration(reqDictionary["TenantCode"], null);
                // Single quotes are doubled so the search text stays inside the OData string
                // literal, e.g. SearchGroup Sales'EU becomes startswith(displayName, 'Sales''EU');
                // the match is by prefix only.
                var filter = "startswith(displayName, '" + reqDictionary["SearchGroup"].ToString().Replace("'", "''") + "')";

                // The .default scope asks for the application permissions granted to the app
                // registration, which is the form the client-credential flow requires.
                string[] scopes = new string[] { "https://graph.microsoft.com/.default" };
                // Values from app registration
                var tenantId = objAzure.TenantID;
                var clientId = objAzure.ClientID;
                var clientSecret = objAzure.ClientSecretValue;

                // Tokens are requested from the Azure public cloud authority host.
                TokenCredentialOptions options = new TokenCredentialOptions()
                {
                    AuthorityHost = AzureAuthorityHosts.AzurePublicCloud
                };

                // https://learn.microsoft.com/dotnet/api/azure.identity.clientsecretcredential
                ClientSecretCredential clientSecretCredential = new ClientSecretCredential(tenantId, clientId, clientSecret, options);

                // ConfigureAwait(false) keeps the continuation off any captured synchronization
                // context, so blocking on GetResult here does not deadlock when the caller runs
                // under one.
                var graphClient = new GraphServiceClient(clientSecretCredential, scopes);
                var groups = graphClient.Groups.Request().Filter(filter).GetAsync().ConfigureAwait(false).GetAwaiter().GetResult();

                foreach (var group in groups.ToList())
                {
                    // The runtime type is compared exactly, so only objects whose type is Group
                    // itself are kept and any subclass instance is skipped.
                    if (group.GetType() == typeof(Microsoft.Graph.Group))
                    {
                        var group_ = (Microsoft.Graph.Group)group;

                        // Only the display name and object ID of each group are carried over to
                        // the result.
                        AzureAdGroupList.Add(new AzureADGroups
                        {
                            groupName = group_.DisplayName,
                            groupId = group_.Id

                        });
                    }
                }
                // An empty list comes back when no group name starts with the search text.
                return AzureAdGroupList;

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Generates the otp.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        /// <returns>System.Boolean.</returns>
        public bool GenerateOTP([FromBody] Dictionary<string, string> dictionary)
        {
            bool rslt = false;
            try
            {
                // RandomNumberGenerator.GetInt32 excludes its upper bound, so the code is a
                // cryptographically random value from 100000 to 999998 and always has six digits;
                // the plain value goes into the email while only its encrypted form is stored.
                String r = RandomNumberGenerator.GetInt32(100000, 999999).ToString();
                GeneratePassword encrypt = new GeneratePassword();
                LocalRepository localRepository = new LocalRepository(cs.SetContext(dictionary["TenantCode"].ToString()));
                // The user is looked up by the encrypted email address, so a match relies on
                // Encrypt producing the same output for the same address each time.
                var users = localRepository.GetOTPUserByEmail(encrypt.Encrypt(dictionary["Email"].ToString()), dictionary["TenantCode"].ToString());

                // Only the first matching user's OTPUserDetailId is used; when nothing matches, no
                // history is written, no mail is sent and false is returned.
                if (users.Count > 0)
                {
                    // The history row, holding the plain email and the encrypted code, is written
                    // before the email is sent, so a send failure after this point still leaves
                    // the row in place.
                    localRepository.InsertTrnOTPHistory(dictionary["Email"].ToString(), users[0].OTPUserDetailId, dictionary["TenantCode"].ToString(), encrypt.Encrypt(r));

                    // All tenant settings are loaded once here and then searched in memory by Key
                    // for the admin address and the SMTP values.
                    List<MstApplicationConfiguration> lstAppConfig = localRepository.GetAllAppConfigDetails(dictionary["TenantCode"].ToString());

                    // FirstOrDefault().Value throws NullReferenceException if the key is missing.
                    // This method expects AdminEmailId, SMTPServer, IsSSL, SMTPPort, SMTPAuthUser
                    // and SMTPAuthPwd to exist for the tenant; a missing IsSMTPModernAuth is "false".
                    var adminEmailId_ = lstAppConfig.Where(x => x.Key == "AdminEmailId").FirstOrDefault().Value;

                    List<string> lstToRecipient = new List<string>();
                    List<string> lstCCRecipient = new List<string>();
                    lstToRecipient.Add(dictionary["Email"].ToString());

                    MstApplicationConfiguration expireMins = localRepository.GetAppConfigDetails("OTPExpireMins", dictionary["TenantCode"].ToString());

                    var emailBody = localRepository.GetAppConfigDetails("OTPEmailTemplate", dictionary["TenantCode"].ToString()).Value;
                    // The template must contain the ###OTPExpireMins### and ###OTP###
                    // placeholders, e.g. "Code ###OTP### is valid for ###OTPExpireMins### minutes"
                    // with expiry 10 and code 482913 becomes "Code 482913 is valid for 10
                    // minutes".
                    emailBody = emailBody.Replace("###OTPExpireMins###", expireMins.Value);
                    emailBody = emailBody.Replace("###OTP###", r);

                    LanguageManager language = new LanguageManager();
                    // BrowserCulture must be present in the dictionary; it picks the language of
                    // the OTPEmailSubject text.
                    string languageToSent = dictionary["BrowserCulture"].ToString();

                    string subject = language.GetLocalizationForKey("OTPEmailSubject", languageToSent, dictionary["TenantCode"].ToString());


                    AzureConfiguration objAzureConfig_ = new AzureConfiguration();
                    // The check is case-insensitive and null-safe, so a missing setting or value
                    // leaves objAzureConfig_ as a new, unfilled instance, and the client ID,
                    // tenant ID and secret passed to SendEmail then come from that instance.
                    if (lstAppConfig.Where(x => x.Key == "IsSMTPModernAuth").FirstOrDefault()?.Value?.ToLower() == "true")
                    {
                        AzureADConfigurationManager azureADConfigurationManager = new AzureADConfigurationManager();
                        objAzureConfig_ = azureADConfigurationManager.GetAzureConfguration(dictionary["TenantCode"].ToString(), AppEnums.DefaultSMTPService);
                    }

                    EmailManager email = new EmailManager();
                    // SMTPAuthPwd is stored encrypted and decrypted only for this call; the CC
                    // list is empty, and the IsSMTPModernAuth argument falls back to "false" when
                    // the setting is missing, matching the check above.
                    email.SendEmail(lstAppConfig.Where(x => x.Key == "SMTPServer").FirstOrDefault().Value, lstAppConfig.Where(x => x.Key == "IsSSL").FirstOrDefault().Value,
                                    lstAppConfig.Where(x => x.Key == "SMTPPort").FirstOrDefault().Value, lstAppConfig.Where(x => x.Key == "SMTPAuthUser").FirstOrDefault().Value,
                                    encrypt.Decrypt(lstAppConfig.Where(x => x.Key == "SMTPAuthPwd").FirstOrDefault().Value), lstToRecipient, lstCCRecipient, subject,
                                    emailBody, adminEmailId_,
                                    null, lstAppConfig.Where(x => x.Key == "IsSMTPModernAuth").FirstOrDefault()?.Value ?? "false", objAzureConfig_.ClientID,
                                    objAzureConfig_.TenantID, objAzureConfig_.ClientSecretValue);

                    return true;
                }
                else
                {
                    return rslt = false;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Validate the Azure AD Token.
        /// </summary>
        /// <param name="login">The login holding the Azure token.</param>
        /// <returns>Validate Azure AD Token.</returns>
        public SecurityToken ValidateAzureJwtToken(Login login)
        {
            try
            {
                // Tracing runs only when logging is enabled for the tenant's api channel and user
                // tracing is on for this user; the && skips the user check when logging is off.
                bool NLogStatus = NLogger.CheckEnableNLog(login.TenantCode, "api") && NLogger.CheckUserTraceNLog(login.TenantCode, login.UserName, LoggingConstants.CALL_FROM_COMMON);
                if (NLogStatus)
                {
                    // methodInput is held in a field rather than a local so the catch block can
                    // reuse it, rebuilding it only while it is still empty.
                    methodInput = NLogger.GetMethodParameters((MethodBase.GetCurrentMethod()), login);
                    NLogger.AddLogDetails(0, login.TenantCode, login.UserName, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                                         LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                LocalRepository localRepository = new LocalRepository(cs.SetContext(login.TenantCode));
                // The tenant ID and client ID come from the tenant's stored Azure AD setup and are
                // lowercased before being used as issuer and audience.
                AzureConfiguration azure = localRepository.GetAzureADSetup(login.TenantCode);

                string tenantID = azure.TenantID.ToLower();
                string audience = azure.ClientID.ToLower();
                string issuer = string.Format(CultureInfo.InvariantCulture, "https://login.microsoftonline.com/{0}/v2.0", tenantID);

                string stsDiscoveryEndpoint = string.Format(CultureInfo.InvariantCulture,
                    "https://login.microsoftonline.com/{0}/.well-known/openid-configuration", tenantID);

                // A new ConfigurationManager is built on each call, so the discovery document and
                // its signing keys are fetched again for every validation, blocking synchronously.
                ConfigurationManager<OpenIdConnectConfiguration> configManager = new ConfigurationManager<OpenIdConnectConfiguration>(stsDiscoveryEndpoint, new OpenIdConnectConfigurationRetriever());
                OpenIdConnectConfiguration config = configManager.GetConfigurationAsync().ConfigureAwait(false).GetAwaiter().GetResult();
                
                JwtSecurityTokenHandler tokenHandler = new System.IdentityModel.Tokens.Jwt.JwtSecurityTokenHandler();

                // Signing keys come from the discovery document; audience, issuer and expiry are
                // checked, and ValidateLifetime rejects expired or not-yet-valid tokens within the
                // handler's default clock skew.
                TokenValidationParameters validationParameters = new TokenValidationParameters
                {
                    ValidAudience = audience,
                    ValidIssuer = issuer,
                    IssuerSigningKeys = config.SigningKeys,
                    ValidateLifetime = true,

                };

                // ValidateToken throws on any mismatch; the ClaimsPrincipal it returns is
                // discarded and only the validated token is handed back.
                tokenHandler.ValidateToken(login.azureAdToken, validationParameters, out SecurityToken validatedToken);
                if (NLogStatus)
                {
                    NLogger.AddLogDetails(0, login.TenantCode, login.UserName, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                                        LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
                return validatedToken;
            }
            catch (Exception ex)
            {

                // Any failure, an invalid token and a network error alike, is logged when
                // exception logging is on and then reported as null, so callers must treat null as
                // a rejected token.
                if (NLogger.CheckExceptionNLog(login.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters((MethodBase.GetCurrentMethod()), login);
                    }
                    string serializedData = NLogger.GetSerializedData(ex, login.UserName, "", "", "");
                    NLogger.AddLogDetails(0, login.TenantCode, login.UserName, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                                     LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                return null;
            }
        }

        /// <summary>
        /// Validate super user status using username in case of azure authentication.
        /// If user name present in database then user has access to the application.
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public bool ValidateSuperUser(string userName, string tenantCode)
        {
            try
            {
                // Only the first user returned for the name is checked.
                var userList = new LocalRepository(cs.SetContext(tenantCode)).GetUserByUserName(userName, tenantCode);
                if (userList.Count() > 0)
                {
                    MstUser userObj = userList.FirstOrDefault();
                    // Both conditions must hold: an inactive super admin, an active user who is
                    // not a super admin and an unknown user name all lead to false.
                    if (userObj.IsActive && userObj.IsSuperAdmin == true)
                    {
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return false;
        }

        /// <summary>
        /// Updates the employee name from the active directory details.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        /// <returns>System.Boolean.</returns>
        public bool SyncEmpName(Dictionary<string, string> dictionary)
        {
            try
            {
                bool result = false;
                // TenantCode must be present or KeyNotFoundException is thrown before any logging;
                // CurrentUser is optional, and an empty name is used for tracing when it is absent
                // or null, logged under the AD call source.
                bool NLogStatus = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("CurrentUser") && dictionary["CurrentUser"] != null) ? dictionary["CurrentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_AD);
                if (NLogStatus)
                {
                    methodInput = NLogger.GetMethodParameters((MethodBase.GetCurrentMethod()), dictionary);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("CurrentUser") && dictionary["CurrentUser"] != null) ? dictionary["CurrentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                                         LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                LocalRepository localRepository = new LocalRepository(cs.SetContext(dictionary["TenantCode"].ToString()));
                // The eToolsUtilEmpNameArg setting is read for the tenant between the start and
                // end trace entries.
                MstApplicationConfiguration AD_ARG = localRepository.GetAppConfigDetails("eToolsUtilEmpNameArg", dictionary["TenantCode"].ToString());

                if (NLogStatus)
                {
                    NLogger.AddLogDetails(0, dictionary["TenantCode"], (dictionary.ContainsKey("CurrentUser") && dictionary["CurrentUser"] != null) ? dictionary["CurrentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                                        LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
                return result;
            }
            catch (Exception ex)
            {
                // The serialized exception data carries an empty user while the log entry carries
                // CurrentUser, and the exception is then rethrown, unlike in
                // ValidateAzureJwtToken.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters((MethodBase.GetCurrentMethod()), dictionary);
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, dictionary["TenantCode"], (dictionary.ContainsKey("CurrentUser") && dictionary["CurrentUser"] != null) ? dictionary["CurrentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                                     LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
        }
        /// <summary>
        /// Resend the user notification
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        public UserDetails ResendNotification(Dictionary<string, string> dictionary)
        {
            try
            {
                LocalRepository localRepository = new LocalRepository(cs.SetContext(dictionary["TenantCode"].ToString()));
                var showEmailId = "false";

                MstApplicationConfiguration validationType_ = localRepository.GetAppSettingByKey("ValidationType", dictionary["TenantCode"]);
                MstApplicationConfiguration enableADAuthentication_ = localRepository.GetAppSettingByKey("EnableADAuthentication", dictionary["TenantCode"]);

                // Email IDs are shown only when ValidationType equals "userprincipalname" exactly,
                // case included, and EnableADAuthentication is "true" in any case; the flag is
                // passed on to GetUserById as the string "true" or "false".
                if ((validationType_.Value.ToString() == "userprincipalname") && (enableADAuthentication_.Value.ToLower() == "true"))
                {
                    showEmailId = "true";
                }

                UserDetails objDetails = new UserDetails();
                eForms.Data.Local.Models.GeneratePassword encrypt = new eForms.Data.Local.Models.GeneratePassword();
                // UserId must fit in Int16, −32768 to 32767, or Convert.ToInt16 throws
                // OverflowException; CurrentUser must also be present in the dictionary.
                objDetails = this.GetUserById(Convert.ToInt16(dictionary["UserId"]), dictionary["TenantCode"], dictionary["CurrentUser"], showEmailId);
                //Notification type request = 1 for User created, 2 for password reset
                int notifyType = objDetails.IsADUser == true ? 1 : 2;
                NotificationManager notificationManager = new NotificationManager();

                List<MstApplicationConfiguration> lstAppConfig = localRepository.GetAllAppConfigDetails(dictionary["TenantCode"].ToString());

                // The link is the ForgetPasswordUrl setting followed by ?userId=…&customerCode=…,
                // where both values are encrypted and then URL-encoded so that any query-string
                // characters in the encrypted text are escaped.
                var changePasswordURL_ = lstAppConfig.Where(x => x.Key == "ForgetPasswordUrl").FirstOrDefault().Value
                                + "?userId=" + HttpUtility.UrlEncode(encrypt.Encrypt(objDetails.UserId.ToString())) + "&" + "customerCode=" + HttpUtility.UrlEncode(encrypt.Encrypt(dictionary["TenantCode"].ToString()));



                AzureConfiguration objAzureConfig_ = new AzureConfiguration();
                // This is the same modern-auth credential lookup as in GenerateOTP, with a new,
                // unfilled configuration when the setting is off or missing.
                if (lstAppConfig.Where(x => x.Key == "IsSMTPModernAuth").FirstOrDefault()?.Value?.ToLower() == "true")
                {
                    AzureADConfigurationManager azureADConfigurationManager = new AzureADConfigurationManager();
                    objAzureConfig_ = azureADConfigurationManager.GetAzureConfguration(dictionary["TenantCode"].ToString(), AppEnums.DefaultSMTPService);
                }


                // listComServCentr must have at least one entry, whose default company and service
                // centre are used; ModuleId must fit in Int16, and ForgotLinkExpHrs must exist or
                // .Value throws. The UserDetails that SendUserNotification returns replaces
                // objDetails and is what the caller receives.
                objDetails = notificationManager.SendUserNotification(notifyType, Convert.ToInt16(dictionary["ModuleId"]), objDetails.listComServCentr[0].DefaultCompany, objDetails.listComServCentr[0].DefaultServiceCenter,
                                                                     dictionary["TenantCode"], objAzureConfig_.ClientID, objAzureConfig_.TenantID, objAzureConfig_.ClientSecretValue,
                                                                     objDetails, changePasswordURL_, "",
                                                                     lstAppConfig.Where(x => x.Key == "ForgotLinkExpHrs").FirstOrDefault().Value);

                return objDetails;
            }
            catch (Exception)
            {
                throw;
            }
        }

    }
}
