/*
 * Signs a user in to a tenant, issues the tenant-scoped JWT that sign-in returns, and handles the
 * forgot-password link and password change. ValidateUser reads the tenant's configuration to
 * choose Azure AD, LDAP, OTP or stored-password checking. It narrows the matching user rows by
 * that method and, for each row that passes, builds a User, attaches a token from GenerateJwtToken
 * and records the activity time. ValidateOTP supplies the OTP check, and
 * GenerateLinkForgotPassword and ChangePassword take string dictionaries keyed by names such as
 * "TenantCode". Every repository is created per call for the tenant's context.
 */
#pragma warning disable CA1303

namespace eForms.Master
{
    using System;
    using Azure.Identity;

    // Azure.Identity Document Link - https://docs.microsoft.com/en-us/dotnet/api/overview/azure/identity-readme?view=azure-dotnet
    using eForms.Common;
    using eForms.Data.Common;
    using eForms.Data.Local;
    using eForms.Data.Local.Models;
    using eForms.Logging;
    using eForms.Model.Common;
    using eForms.Model.Master;
    using eForms.Notification;
    using Graph = Microsoft.Graph;

    // Microsoft Graph Document Link - https://github.com/microsoftgraph/msgraph-training-dotnet-core
    using Microsoft.Extensions.Options;
    using Microsoft.IdentityModel.Tokens;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System.Collections.Generic;
    using System.DirectoryServices;
    using System.IdentityModel.Tokens.Jwt;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Net.Http.Headers;
    using System.Net.Mail;
    using System.Reflection;
    using System.Security.Claims;
    using System.Security.Cryptography;
    using System.Text;
    using System.Web;

    /// <summary>
    /// User Manager.
    /// </summary>
    public partial class UserManager
    {
        /// <summary>
        /// Validate User.
        /// </summary>
        /// <param name="login">Login.</param>
        /// <param name="defaultSetting">Default Setting.</param>
        /// <returns>Validate User Details.</returns>
        public User ValidateUser(Login login, IOptions<DefaultSetting> defaultSetting)
        {
            try
            {
                // Method-level tracing runs only when API logging is on for the tenant and user
                // tracing is on for this user name; the same flag gates the end-of-method log.
                bool enableNLog = NLogger.CheckEnableNLog(login.TenantCode, "api") && NLogger.CheckUserTraceNLog(login.TenantCode, login.UserName ?? string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (enableNLog)
                {
                    // The captured parameters go into the instance field methodInput, which the
                    // catch block reuses so the input is logged only once.
                    this.methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), defaultSetting, login.UserName, login.Email, login.OTP?.ToString(), login.TenantCode);
                    NLogger.AddLogDetails(login?.ModuleId ?? 0, login.TenantCode, login.UserName ?? string.Empty, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, this.source, this.methodInput);
                }

                User user = null;
                // All reads and writes below go through a repository bound to the tenant's own
                // database context.
                LocalRepository localRepository = new LocalRepository(this.cs.SetContext(login.TenantCode));
                List<MstApplicationConfiguration> configDetails = localRepository.GetAllAppConfigDetails(login.TenantCode);
                // If a key is listed twice, SingleOrDefault throws; if a key is missing, reading
                // .Value throws a null reference. Either way the outer catch logs the error and
                // rethrows. Note the three lookups differ: this one is case-sensitive and trimmed,
                // the next is lower-cased, and the Azure one is exact with FirstOrDefault.
                string enableADAuthentication = configDetails.SingleOrDefault(x => x.Key.Trim() == "EnableADAuthentication").Value;
                string validationtype = Convert.ToString(configDetails.SingleOrDefault(x => x.Key.ToLower().Trim() == "validationtype").Value.ToLower());
                string IsEnableazureAD = Convert.ToString(configDetails.Where(x => x.Key == "EnableAzureADAuthentication").FirstOrDefault().Value);
                Expression<Func<MstUser, bool>> filter = c => true;
                // The filter starts as an always-true predicate, and each branch And-s its
                // conditions onto it, so later steps can extend the same expression.
                Expression<Func<MstUser, bool>> filterByUserName = PredicateBuilder.True<MstUser>();
                // The Azure AD filter needs both the tenant flag set to exactly "true" and a token
                // sent by the client. It limits the match to non-deleted rows flagged as Azure AD
                // users.
                if (IsEnableazureAD == "true" && login.azureAdToken != null)
                {
                    filterByUserName = filterByUserName.And(d => d.IsDelete == false && d.IsAzureADUser != null && d.IsAzureADUser == true && d.UserName == login.UserName);
                }
                else
                {
                    // AD authentication counts as on for the values "true" or "1".
                    if (enableADAuthentication == "true" || enableADAuthentication == "1")
                    {
                        // In "userprincipalname" mode the login name is matched against
                        // PrincipalName, and only rows flagged as AD users qualify.
                        if (configDetails.SingleOrDefault(x => x.Key.ToLower().Trim() == "validationtype").Value.ToLower() == "userprincipalname")
                        {
                            filterByUserName = filterByUserName.And(d => d.IsDelete == false && d.IsADUser == true && d.PrincipalName == login.UserName);
                        }
                        else
                        {
                            filterByUserName = filterByUserName.And(d => d.IsDelete == false && d.UserName == login.UserName);
                        }
                    }
                    else
                    {
                        filterByUserName = filterByUserName.And(d => d.IsDelete == false && d.UserName == login.UserName);
                    }
                }

                filter = filterByUserName;
                IEnumerable<MstUser> cDetails = null;
                cDetails = this._repoUser.GetWithFilter(login.TenantCode, filter);
                MstUser userDetails = null;
                string isSuperAdmin = "false";
                if (cDetails != null)
                {
                    userDetails = cDetails.FirstOrDefault();
                    if (userDetails != null)
                    {
                        if (userDetails.IsSuperAdmin == true)
                        {
                            isSuperAdmin = "true";
                        }
                        else
                        {
                            isSuperAdmin = "false";
                        }
                    }
                }

                // With no matching row, the rest is skipped and the method returns null.
                if (cDetails != null && cDetails.Count() > 0)
                {
                    int userId;
                    // The id is picked with the same name field the filter used. FirstOrDefault
                    // yields 0 when no row matches; for example, the Azure filter matched on
                    // UserName while UPN mode compares PrincipalName. That 0 then stops the LDAP
                    // branch below.
                    if (enableADAuthentication == "true" || enableADAuthentication == "1")
                    {
                        if (validationtype == "userprincipalname")
                        {
                            userId = cDetails.Where(d => d.PrincipalName == login.UserName).Select(x => x.UserId).FirstOrDefault();
                        }
                        else
                        {
                            userId = cDetails.Where(d => d.UserName == login.UserName).Select(x => x.UserId).FirstOrDefault();
                        }
                    }
                    else
                    {
                        userId = cDetails.Where(d => d.UserName == login.UserName).Select(x => x.UserId).FirstOrDefault();
                    }

                    // Without an OTP, exactly one of LDAP, Azure token or stored-password checking
                    // runs. LDAP is tested first, so it wins when AD and Azure AD are both
                    // enabled.
                    if (login.OTP == null)
                    {
                        if ((enableADAuthentication == "true" || enableADAuthentication == "1") && userId != 0)
                        {
                            try
                            {
                                LDAPManager lDAPManager = new LDAPManager();
                                MstApplicationConfiguration adLDAPPath = localRepository.GetAppConfigDetails("ADLDAPPath", login.TenantCode);
                                lDAPManager.ldapPath = adLDAPPath.Value;

                                /*AD User Auth*/
                                lDAPManager.userName = CommonManager.RemoveInvalidChar(login.UserName);
                                // The password goes to the directory check as typed; only the user
                                // name is passed through RemoveInvalidChar.
                                lDAPManager.password = login.Password;

                                // getLDAPUser returns the rows that remain after the directory
                                // check. Any exception in this block is caught and turns into a
                                // rejected sign-in, not an error.
                                cDetails = lDAPManager.getLDAPUser(cDetails, validationtype);
                            }
                            catch (Exception ex)
                            {
                                cDetails = null;
                            }
                        }
                        else if (IsEnableazureAD.ToLower() == "true" && Convert.ToString(isSuperAdmin ?? "false").ToLower() != "true")
                        {
                            // This path is used only for non-super-admins; a super admin on an
                            // Azure-enabled tenant falls through to the stored-password check.
                            var tokenUserName = string.Empty;
                            SecurityToken validatedToken = this.ValidateAzureJwtToken(login);
                            if (validatedToken != null)
                            {
                                // If the validated token has no preferred_username claim, the
                                // payload indexer throws and the outer catch logs the error and
                                // rethrows.
                                tokenUserName = ((JwtSecurityToken)validatedToken).Payload["preferred_username"].ToString();

                                // The token's user must equal both the stored user name and the
                                // submitted name, ignoring case; any other case clears the result
                                // set.
                                if (string.Equals(tokenUserName, userDetails.UserName, StringComparison.OrdinalIgnoreCase) && string.Equals(tokenUserName, login.UserName, StringComparison.OrdinalIgnoreCase))
                                {
                                    /* do nothing*/
                                }
                                else
                                {
                                    cDetails = null;
                                }
                            }
                            else
                            {
                                cDetails = null;
                            }
                        }
                        else
                        {
                            GeneratePassword generatePassword = new GeneratePassword();
                            // This overwrites the caller's login.Password with its encrypted form,
                            // so the Login object no longer holds the plain password after the
                            // call.
                            login.Password = generatePassword.Encrypt(login.Password);

                            // The password condition is added to the filter already built, and the
                            // database is queried again; an empty result leaves user null.
                            filter = filter.And(d => d.Password == login.Password);
                            cDetails = this._repoUser.GetWithFilter(login.TenantCode, filter);
                        }
                    }
                    else
                    {
                        // An OTP login skips the password and directory checks entirely; the OTP
                        // must be valid and unexpired for the given email.
                        if (!this.ValidateOTP(login))
                        {
                            cDetails = null;
                        }
                        else
                        {
                            // The account must be one that the OTP users screen maps to this email.
                            var otpUserNames = localRepository.GetOTPUserByEmail(new GeneratePassword().Encrypt(login.Email), login.TenantCode).Select(o => o.UserName).ToList();
                            // Only rows whose user name (ignoring case) is linked to this email in
                            // the OTP user records are kept. For example, a valid OTP for an email
                            // linked to "jsmith" will not sign in "admin".
                            cDetails = cDetails.Where(d => otpUserNames.Any(n => string.Equals(n, d.UserName, StringComparison.OrdinalIgnoreCase))).ToList();
                        }
                    }

                    // A null set here means a failed check, so no User is built.
                    if (cDetails != null)
                    {
                        // Each row with a user name gets a token and an activity update. Only the
                        // last such row is returned.
                        foreach (var uDetail in cDetails)
                        {
                            var roleDetails = localRepository.GetRoleOnlyById(uDetail.RoleId, login.TenantCode);
                            var comServDetails = localRepository.GetbyParameters(uDetail.UserId, login.TenantCode);

                            // Only the first image record for the employee code is used; with
                            // none, the path and data stay empty or null.
                            List<User> empImgPath = localRepository.GetEmpImg(login.TenantCode, uDetail.EmployeeCode);
                            string userImgPath = string.Empty;
                            byte[] userImgData = null;
                            if (empImgPath != null && empImgPath.Count > 0)
                            {
                                userImgPath = empImgPath.FirstOrDefault()?.UserImgPath;
                                userImgData = empImgPath.FirstOrDefault()?.UserImgData;
                            }

                            if (uDetail.UserName != null)
                            {
                                user = new User
                                {
                                    UserId = uDetail.UserId,
                                    UserName = uDetail.UserName,
                                    PrincipalName = uDetail.PrincipalName,
                                    EmployeeCode = uDetail.EmployeeCode,
                                    EmployeeName = uDetail.EmployeeName,
                                    RoleId = uDetail.RoleId,
                                    Culture = uDetail.Culture,
                                    TimeZone = uDetail.TimeZone,
                                    TenantCode = login.TenantCode,
                                    Email = uDetail.Email,
                                    LastActivityDate = uDetail.LastActivityDate,
                                    IsActive = uDetail.IsActive,
                                    RoleName = roleDetails.RoleName,
                                    UserImgPath = userImgPath,
                                    UserImgData = userImgData,
                                    IsSuperAdmin = uDetail.IsSuperAdmin,
                                    DefaultMenu = uDetail.DefaultMenu
                                };
                                // A user with no company/service-centre record gets empty defaults
                                // rather than nulls.
                                if (comServDetails == null)
                                {
                                    user.DefaultCompany = string.Empty;
                                    user.DefaultServCenter = string.Empty;
                                }
                                else
                                {
                                    user.DefaultCompany = comServDetails.DefaultCompany;
                                    user.DefaultServCenter = comServDetails.DefaultServiceCenter;
                                }

                                // A token is generated and stored for the user. Then
                                // LastActivityDate is set to UTC now and the row is saved, so the
                                // update happens only after the token is created.
                                user.JwtToken = this.GenerateJwtToken(user, defaultSetting);
                                uDetail.LastActivityDate = DateTime.UtcNow;
                                user.DefaultMenu = uDetail.DefaultMenu;
                                this._repoUser.Update(uDetail, uDetail.UserId, login.TenantCode);
                            }
                        }
                    }
                }

                if (enableNLog)
                {
                    NLogger.AddLogDetails(login?.ModuleId ?? 0, login.TenantCode, login.UserName ?? string.Empty, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, this.source);
                }

                // Null tells the caller that sign-in failed: no row, a failed check, or rows
                // without user names.
                return user;
            }
            catch (Exception ex)
            {
                // Exceptions are logged only when exception logging is on for the tenant, and they
                // are always rethrown.
                if (NLogger.CheckExceptionNLog(login.TenantCode, "api"))
                {
                    // If tracing was off, methodInput was never filled, so the parameters are
                    // captured now for the exception log.
                    if (this.methodInput == string.Empty)
                    {
                        this.methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), defaultSetting, login.UserName, login.Email, login.OTP?.ToString(), login.TenantCode);
                    }

                    string serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(login?.ModuleId ?? 0, login.TenantCode, login.UserName ?? string.Empty, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, this.source, this.methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }

                throw;
            }
        }

        /// <summary>
        /// Validate 'One Time Password'.
        /// </summary>
        /// <param name="login">login information.</param>
        /// <returns>bool.</returns>
        public bool ValidateOTP(Login login)
        {
            bool isValidUser = false;
            try
            {
                LocalRepository localRepo = new(this.cs.SetContext(login.TenantCode));

                GeneratePassword generatePassword = new GeneratePassword();

                // Email and OTP are both encrypted before the lookup, so the match is made on
                // encrypted values. The OTP is trimmed first, so surrounding spaces don't matter.
                TrnOTPHistory otpHistory = localRepo.GetOTPUserByEmailAndOTP(generatePassword.Encrypt(login.Email), generatePassword.Encrypt(login.OTP.Trim()), login.TenantCode);

                if (otpHistory != null)
                {
                    // Without an "OTPExpireMins" setting, no OTP is accepted.
                    MstApplicationConfiguration otpExpiryConfiguration = localRepo.GetAppConfigDetails("OTPExpireMins", login.TenantCode);

                    if (otpExpiryConfiguration != null)
                    {
                        // The age is measured from UtcNow, so CreatedOn is treated as a UTC time.
                        var otpExpireSeconds = (DateTime.UtcNow - Convert.ToDateTime(otpHistory.CreatedOn)).TotalSeconds;

                        // For example, with OTPExpireMins "10" the limit is 600 seconds, so an OTP
                        // created 540 seconds ago passes and one created 600 seconds ago fails.
                        if (otpExpireSeconds < (Convert.ToDouble(otpExpiryConfiguration.Value) * 60))
                        {
                            isValidUser = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            return isValidUser;
        }

        /// <summary>
        /// Generate Json Web Token.
        /// </summary>
        /// <param name="user">User.</param>
        /// <param name="defaultSetting">defaultSetting.</param>
        /// <returns>Json Web Token.</returns>
        public string GenerateJwtToken(User user, IOptions<DefaultSetting> defaultSetting)
        {
            try
            {
                var claims = new List<Claim>();
                // A fresh GUID in the jti claim makes each token distinct, even for the same user
                // within the same second.
                claims.Add(new Claim("jti", Guid.NewGuid().ToString()));
                // The user name is carried in the standard name-identifier claim type.
                claims.Add(new Claim("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/nameidentifier", user.UserName));

                // The signing key is the tenant code followed by the configured JwtKey, as UTF-8
                // bytes, so each tenant signs with a different HMAC-SHA256 key.
                var key = new SymmetricSecurityKey(System.Text.Encoding.UTF8.GetBytes(user.TenantCode + defaultSetting.Value.JwtKey));
                var creds = new SigningCredentials(key, SecurityAlgorithms.HmacSha256);
                // The expiry is based on local time; for example, JwtExpireHours "8" gives a token
                // that expires eight hours after now.
                var expiry = DateTime.Now.AddHours(Convert.ToDouble(defaultSetting.Value.JwtExpireHours));
                // The configured JwtIssuer is used as both issuer and audience.
                var token = new JwtSecurityToken(
                   issuer: defaultSetting.Value.JwtIssuer,
                   audience: defaultSetting.Value.JwtIssuer,
                   claims,
                   expires: expiry,
                   signingCredentials: creds);
                // The kid header holds the tenant code, the same prefix that is part of the
                // signing key.
                token.Header.Add("kid", user.TenantCode);
                var tokenString = new JwtSecurityTokenHandler().WriteToken(token);
                // Each issued token string is saved with the user id and the local creation time
                // before it is returned.
                TrnUserToken trnUserToken = new ()
                {
                    JwtToken = tokenString.ToString(),
                    UserId = user.UserId,
                    CreatedDate = DateTime.Now
                };

                LocalRepository localRepository = new (this.cs.SetContext(user.TenantCode));
                trnUserToken = localRepository.InsertJwtToken(trnUserToken, user.TenantCode);

                return tokenString;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Distributor details.
        /// </summary>
        /// <param name="tenantCode">Tenant Code.</param>
        /// <returns>List of Distributor.</returns>
        public List<CSSIxberiaDistributor> GetIxberiaDistributors(string tenantCode)
        {
            try
            {
                var LstMstCSSIxberiaDistributor = new List<CSSIxberiaDistributor>();
                var ixberiaDistributor = new LocalRepository(this.cs.SetContext(tenantCode)).GetIxberiaDistributors();
                // A null or empty distributor source gives an empty list, never null.
                if (ixberiaDistributor != null && ixberiaDistributor.Count() > 0)
                {
                    foreach (var item in ixberiaDistributor)
                    {
                        CSSIxberiaDistributor mstCSSIxberiaDistributor = new ()
                        {
                            IxberiaDistributorId = item.IxberiaDistributorId,
                            Distributor = item.Distributor
                        };

                        LstMstCSSIxberiaDistributor.Add(mstCSSIxberiaDistributor);
                    }
                }

                return LstMstCSSIxberiaDistributor;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Generate Forgot Password Link.
        /// </summary>
        /// <param name="dictionary">Link Details.</param>
        /// <returns>User Details.</returns>
        public UserDetails GenerateLinkForgotPassword(Dictionary<string, string> dictionary)
        {
            try
            {
                // The dictionary must hold "TenantCode" and "UserName"; a missing key throws
                // KeyNotFoundException, which is rethrown.
                LocalRepository localRepository = new LocalRepository(this.cs.SetContext(dictionary["TenantCode"].ToString()));
                // Only a local-account user (neither AD nor Azure AD) can receive a reset link;
                // directory users fall to the "UserNotExist" branch.
                var existingUser = localRepository.GetUserByUserName(dictionary["UserName"].ToString(), dictionary["TenantCode"].ToString()).FirstOrDefault(x => x.IsADUser == false && x.IsAzureADUser == false);
                GeneratePassword generatePassword = new GeneratePassword();
                UserDetails userDetails = new ()
                {
                    UserExists = true
                };
                if (existingUser != null)
                {
                    userDetails.UserName = existingUser.UserName;
                    userDetails.EmployeeCode = existingUser.EmployeeCode;
                    userDetails.EmployeeName = existingUser.EmployeeName;
                    var userCompServCenters = localRepository.GetComServByUser(existingUser.UserId, dictionary["TenantCode"].ToString()).ToList();
                    // The defaults come from the user's first company/service-centre row, or are
                    // empty strings when there are none.
                    var defaultCompany = userCompServCenters.Count < 1 ? string.Empty : userCompServCenters[0].DefaultCompany;
                    var defaultServiceCenter = userCompServCenters.Count < 1 ? string.Empty : userCompServCenters[0].DefaultServiceCenter;
                    userDetails.DefaultCompany = defaultCompany;
                    userDetails.DefaultServCenter = defaultServiceCenter;
                    userDetails.Email = existingUser.Email;
                    userDetails.TimeZone = existingUser.TimeZone;
                    List<MstApplicationConfiguration> applicationConfigurations = localRepository.GetAllAppConfigDetails(dictionary["TenantCode"].ToString());
                    // The link is ForgetPasswordUrl with userId and customerCode appended. Each
                    // value is encrypted and then URL-encoded so it survives in a query string. A
                    // missing ForgetPasswordUrl key throws on .Value.
                    string baseUrl = applicationConfigurations.Where(x => x.Key == "ForgetPasswordUrl").FirstOrDefault().Value + "?userId=" + HttpUtility.UrlEncode(generatePassword.Encrypt(existingUser.UserId.ToString())) + "&customerCode=" + HttpUtility.UrlEncode(generatePassword.Encrypt(dictionary["TenantCode"].ToString()));

                    AzureConfiguration azureDet = new ();
                    // Azure credentials for mail are loaded only when IsSMTPModernAuth is "true"
                    // in any case. Otherwise an empty AzureConfiguration is passed to the
                    // notification.
                    if (applicationConfigurations.Where(x => x.Key == "IsSMTPModernAuth").FirstOrDefault()?.Value?.ToLower() == "true")
                    {
                        AzureADConfigurationManager az = new ();
                        azureDet = az.GetAzureConfguration(dictionary["TenantCode"].ToString(), AppEnums.DefaultSMTPService);
                    }

                    // The notification result replaces userDetails, so the fields set above and
                    // UserExists depend on what SendUserNotification returns. The link-expiry
                    // hours come from ForgotLinkExpHrs.
                    userDetails = new NotificationManager().SendUserNotification(
                        (int)AppEnums.FunctionalPoints.PasswordReset,
                        0,
                        defaultCompany,
                        defaultServiceCenter,
                        dictionary["TenantCode"],
                        azureDet.ClientID,
                        azureDet.TenantID,
                        azureDet.ClientSecretValue,
                        userDetails,
                        baseUrl,
                        string.Empty,
                        applicationConfigurations.Where(x => x.Key == "ForgotLinkExpHrs").FirstOrDefault().Value);
                    // UserId is set on the returned object after the replacement, so it is there
                    // whatever the notification returned.
                    userDetails.UserId = existingUser.UserId;
                    // The link date is recorded only after the notification call returns without
                    // throwing.
                    localRepository.UpdateForgotPwdLinkDate(dictionary["UserName"].ToString(), dictionary["TenantCode"].ToString());
                    userDetails.ErrorMsg = string.Empty;
                }
                else
                {
                    // An unknown or directory-only user name gets UserExists false and the
                    // "UserNotExist" message instead of an exception.
                    userDetails.UserExists = false;
                    userDetails.ErrorMsg = "UserNotExist";
                }

                return userDetails;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Change User Password.
        /// </summary>
        /// <param name="dictionary">New Password.</param>
        /// <returns>User Details.</returns>
        public User ChangePassword(Dictionary<string, string> dictionary)
        {
            User user = new ();
            try
            {
                GeneratePassword generatePassword = new GeneratePassword();
                string newPassword = generatePassword.Encrypt(dictionary["NewPassword"]);
                // The caller's dictionary is changed: "NewPassword" now holds the encrypted value
                // that UpdateNewPassword stores for the "TenantCode" tenant.
                dictionary["NewPassword"] = newPassword;
                new LocalRepository(this.cs.SetContext(dictionary["TenantCode"].ToString())).UpdateNewPassword(dictionary);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // A newly built, empty User is returned whether or not the update changed anything;
            // only an exception signals failure.
            return user;
        }
    }
}
#pragma warning restore CA1303
