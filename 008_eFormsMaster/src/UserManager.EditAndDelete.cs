/*
 * Handles editing, deleting and counting users for a tenant, plus culture lookup, password updates
 * and sending mail through SMTP. Most methods open a LocalRepository on a tenant context, hand the
 * work to it and map its entities to or from model types. Edit and DeleteUser also write start,
 * end and exception entries through NLogger, keeping the captured call parameters in the shared
 * methodInput member so the exception entry can reuse them. Every catch block rethrows, so callers
 * always see the failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Net;
using eForms.Data.Common;
using eForms.Model.Master;
using eForms.Data.Local;
using Newtonsoft.Json;
using System.Dynamic;
using eForms.Data.Local.Models;
using eForms.Common;
using eForms.Logging;
using System.Reflection;


namespace eForms.Master
{
    public partial class UserManager
    {
        #region Constructors
        #endregion
        #region Public Methods
       
        /// <summary>
        /// Takes a JSON payload split across dictionary keys: "UserData" holds the user,
        /// "LstObject" holds its company/service-centre pairs, "TenantCode" picks the logging
        /// tenant, and the optional "currentUser" names the caller for tracing. Saves the user,
        /// rebuilds the user's company/service-centre rows, and returns the same UserDetails object
        /// refreshed from the saved entity.
        /// </summary>
        public UserDetails Edit(Dictionary<string, object> dictionary)
        {
            // Both payloads are deserialized before the try block, so a missing key or malformed
            // JSON throws without an exception log entry.
            List<CompanyServiceCentre> objCompanyServiceCentre = JsonConvert.DeserializeObject<List<CompanyServiceCentre>>(dictionary["LstObject"].ToString());
            UserDetails user = JsonConvert.DeserializeObject<UserDetails>(dictionary["UserData"].ToString());
            // The database context comes from the TenantCode inside UserData, while logging below
            // reads the dictionary's TenantCode key, so the two can name different tenants.
            LocalRepository objLocalRepo = new Data.Local.LocalRepository(cs.SetContext(user.TenantCode));
            MstUser dbUser;
            try
            {
                // Start and end entries are written only when API logging is on for the tenant and
                // tracing is on for this user; the flag is computed once so both entries stay
                // paired.
                bool callNLog = (NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(),
                                                    dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON));
                if (callNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "."
                             + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, this.source, methodInput);
                }

                // Shift is always reset to an empty string and ModifiedOn is stamped with the
                // server's UTC time; the ModifiedOn value sent by the client is not used for the
                // user row.
                dbUser = new MstUser()
                {
                    UserId = user.UserId,
                    UserName = user.UserName,
                    EmployeeCode = user.EmployeeCode,
                    RoleId = user.RoleId,
                    Culture = user.Culture,
                    TimeZone = user.TimeZone,
                    TechnicianType = user.TechnicianType,
                    Email = user.Email,
                    IsActive = user.IsActive,
                    IxberiaDistributerId = user.IxberiaDistributerId ?? String.Empty,
                    IxberiaUserId = user.IxberiaUserId ?? String.Empty,
                    MobileView = user.MobileView,
                    MobileDeviceToken = user.MobileDeviceToken,
                    MobileDeviceType = user.MobileDeviceType,
                    LastActivityDate = user.LastActivityDate,
                    ModifiedOn = DateTime.UtcNow,
                    ModifiedBy = user.ModifiedBy,
                    Shift = "",
                    EmpCompany = user.EmpCompany,
                    EmployeeName = user.EmployeeName?.Trim() ?? String.Empty,
                    DefaultMenu = user.DefaultMenu,
                    IsSuperAdmin = user.IsSuperAdmin.GetValueOrDefault()
                };

                // InActiveDate is only set when the user is saved as inactive; an active save
                // leaves it unset on this object.
                if(!user.IsActive)
                {
                    dbUser.InActiveDate = DateTime.UtcNow;
                }

                // The entity returned by the repository is used from here on, so values it fills
                // in, such as CreatedOn and CreatedBy, reach the caller.
                dbUser = objLocalRepo.UpdateUserDetails(dbUser, user.TenantCode);
                // Existing company/service-centre rows are removed before the new list is written,
                // so the list replaces the old set in full; an empty "LstObject" leaves the user
                // with no rows.
                objLocalRepo.DeleteCompServiceCenterDetailsOfUser(dbUser.UserId, user.TenantCode);
                MstCompanyAndServiceCenterDetail compServiceCenterDetail = new MstCompanyAndServiceCenterDetail();
                foreach (CompanyServiceCentre item in objCompanyServiceCentre)
                {
                    compServiceCenterDetail.UserId = dbUser.UserId;
                    compServiceCenterDetail.Company = item.Company;
                    compServiceCenterDetail.ServiceCenter = item.ServiceCenter;
                    // Every row gets the same default company and service centre from the user
                    // record, and its ModifiedOn comes from the client-supplied value rather than
                    // from the server clock.
                    compServiceCenterDetail.DefaultCompany = user.DefaultCompany;
                    compServiceCenterDetail.DefaultServiceCenter = user.DefaultServCenter;
                    compServiceCenterDetail.ModifiedBy = user.ModifiedBy;
                    compServiceCenterDetail.ModifiedOn = user.ModifiedOn;
                    objLocalRepo.UpdateCompServiceCenterDetails(compServiceCenterDetail, user.TenantCode);
                }
                // Fields are copied back from the saved entity so the caller sees stored values;
                // EmployeeName, EmpCompany, Shift and InActiveDate are not copied and keep what
                // the client sent.
                user.UserId = dbUser.UserId;
                user.UserName = dbUser.UserName;
                user.EmployeeCode = dbUser.EmployeeCode;
                user.RoleId = dbUser.RoleId;
                user.Culture = dbUser.Culture;
                user.TimeZone = dbUser.TimeZone;
                user.TechnicianType = dbUser.TechnicianType;
                user.Email = dbUser.Email;
                user.IsActive = dbUser.IsActive;
                user.IxberiaDistributerId = dbUser.IxberiaDistributerId;
                user.IxberiaUserId = dbUser.IxberiaUserId;
                user.MobileView = dbUser.MobileView;
                user.MobileDeviceToken = dbUser.MobileDeviceToken;
                user.MobileDeviceType = dbUser.MobileDeviceType;
                user.LastActivityDate = dbUser.LastActivityDate;
                user.CreatedOn = dbUser.CreatedOn;
                user.CreatedBy = dbUser.CreatedBy;
                user.ModifiedOn = dbUser.ModifiedOn;
                user.ModifiedBy = dbUser.ModifiedBy;
                user.DefaultMenu = dbUser.DefaultMenu;
                user.IsSuperAdmin = dbUser.IsSuperAdmin;
                if (callNLog)
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "."
                         + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, this.source);
                return user;
            }
            catch (Exception ex)
            {
                // Exception logging depends only on the tenant's exception setting, not on user
                // tracing, so failures can be logged even when start and end entries were skipped.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    // Parameters are serialized here only if no value was captured at method
                    // start.
                    if (methodInput == String.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string serializeData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "."
                         + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, this.source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializeData);
                }
                // A bare throw rethrows the exception with its original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Reads every culture for the tenant and maps each one to a Culture with its code and
        /// description; returns an empty list when the repository yields null or nothing.
        /// </summary>
        public List<Culture> GetCulture(string tenantCode)
        {
            try
            {
                List<Culture> objLst = new List<Culture>();
                // A new ConnectionSetting is created here instead of using the shared cs member.
                IEnumerable<MstCulture> objCulture = new Data.Local.LocalRepository(new ConnectionSetting().SetContext(tenantCode)).GetCulture();
                if (objCulture != null && objCulture.Count() > 0)
                {
                    foreach (MstCulture mstCulture in objCulture)
                    {
                        Culture objUser = new Culture();
                        objUser.CultureCode = mstCulture.CultureCode;
                        objUser.CultureDesc = mstCulture.CultureDesc;
                        objLst.Add(objUser);

                    }
                }
                return objLst;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Encrypts the plain "NewPassword" value and passes the whole dictionary, including
        /// "TenantCode", to the repository for storage.
        /// </summary>
        public void UpdateNewPassword(Dictionary<string, string> dictionary)
        {
            try
            {
                GeneratePassword p = new GeneratePassword();
                string encryptedPassword = (p.Encrypt(dictionary["NewPassword"]));
                // The encrypted text overwrites the entry in the caller's own dictionary, so the
                // caller sees the encrypted value after the call.
                dictionary["NewPassword"] = encryptedPassword;
                LocalRepository objLocalRepo = new Data.Local.LocalRepository(cs.SetContext(dictionary["TenantCode"].ToString()));
                objLocalRepo.UpdateNewPassword(dictionary);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Sends the given message using SMTP settings read from the tenant's application
        /// configuration: server, SSL flag, port, user name and an encrypted password.
        /// </summary>
        public void SendMail(MailMessage objMailMsg, string tenantCode)
        {
            try
            {
                //fetch application config
                List<MstApplicationConfiguration> appConfig = new LocalRepository(cs.SetContext(tenantCode)).GetAllAppConfigDetails(tenantCode);

                //Configure smtp client
                SmtpClient smtp = new SmtpClient(appConfig.Where(x => x.Key == "SMTPServer").FirstOrDefault().Value);

                //use ssl
                if (appConfig.Where(x => x.Key == "IsSSL").FirstOrDefault().Value == "true")
                    smtp.EnableSsl = true;
                else
                    smtp.EnableSsl = false;
                // Each setting is found by key with FirstOrDefault, so a missing key gives null
                // and reading .Value throws a NullReferenceException. A port value that is not
                // numeric makes Convert.ToInt32 throw.
                smtp.Port = Convert.ToInt32(appConfig.Where(x => x.Key == "SMTPPort").FirstOrDefault().Value);
                //attach sender's credentials
                GeneratePassword p = new GeneratePassword();
                // The stored SMTPAuthPwd value is decrypted with the same GeneratePassword helper
                // that UpdateNewPassword uses to encrypt.
                smtp.Credentials = new NetworkCredential(appConfig.Where(x => x.Key == "SMTPAuthUser").FirstOrDefault().Value,
                                   p.Decrypt(appConfig.Where(x => x.Key == "SMTPAuthPwd").FirstOrDefault().Value));
                //send mail
                smtp.Send(objMailMsg);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Deletes the user through the repository, passing deleteDate on as a string without
        /// parsing it. Logging follows the same start, end and exception pattern as Edit, keyed by
        /// tenantCode and currentUser.
        /// </summary>
        public void DeleteUser(int userId, string tenantCode, string deleteDate, string currentUser)
        {
            try
            {
                // A null currentUser is traced as an empty string.
                bool callNLog = (NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode,
                                                    currentUser != null ? currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON));
                if (callNLog)
                {
                    // Only tenantCode and currentUser are serialized as the logged input, so
                    // userId and deleteDate do not appear in the log entry.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), tenantCode, currentUser);
                    NLogger.AddLogDetails(0, tenantCode, currentUser != null ? currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "."
                             + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, this.source, methodInput);
                }
                LocalRepository objLocalRepo = new LocalRepository(cs.SetContext(tenantCode));
                objLocalRepo.DeleteUser(userId, tenantCode, deleteDate);

                if (callNLog)
                {
                    NLogger.AddLogDetails(0, tenantCode, currentUser != null ? currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "."
                             + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, this.source);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == String.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), tenantCode, currentUser);
                    }
                    string serializeData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(0, tenantCode, currentUser != null ? currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "."
                         + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, this.source, methodInput,
                         "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializeData);
                }
                // The original exception is rethrown after logging, with its stack trace kept.
                throw;
            }
        }


        /// <summary>
        /// Returns the user count for the tenant straight from _repoUser, with no mapping or
        /// logging.
        /// </summary>
        public int GetCount(string tenantCode)
        {
            try
            {
                return _repoUser.GetCount(tenantCode);
            }
            catch (Exception)
            {
                throw;
            }
        }


        #endregion Public Methods

        #region Private Methods

        #endregion
    }
}
