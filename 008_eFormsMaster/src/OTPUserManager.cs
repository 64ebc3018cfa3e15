/*
 * Reads and writes OTP user records for one tenant per call. Each call builds a fresh
 * LocalRepository from a tenant-specific context, and writes optional start, end and exception log
 * entries around its work. GetOTPUsers decrypts the stored email and phone values before returning
 * them. UpdateOTPUsers takes JSON lists from a dictionary, sends inserts and updates in one
 * repository call and deletions in another, and returns both results joined by a pipe. Start and
 * end entries depend on a tenant switch and a user trace check, while exception entries depend
 * only on a tenant switch. The method input captured for the start entry is kept in a field and
 * reused by the exception entry.
 */
namespace eForms.Master
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Microsoft.Extensions.Caching.Distributed;
    using Newtonsoft.Json;
    using eForms.Data.Common;
    using eForms.Data.Local;
    using eForms.Data.Local.Models;
    using eForms.Logging;
    using eForms.Model.Master;


    public class OTPUserManager
    {
        private readonly IDistributedCache _distributedCache;

        private bool addNLog;
        /// <summary>
        /// Each method asks this for a context via SetContext(tenantCode) and builds its own
        /// LocalRepository on it, so calls do not share a repository.
        /// </summary>
        private ConnectionSetting cs = new ConnectionSetting();
        /// <summary>
        /// Holds the serialized parameters from the last start entry. The exception handlers
        /// rebuild it only while it is still empty, so a set value stays on the instance across
        /// calls.
        /// </summary>
        private string methodInput = string.Empty;
        /// <summary>
        /// Passed as the source argument of every log entry this class writes.
        /// </summary>
        private string source = "BAL";

        public OTPUserManager(GenericRepository<MstRole> repoRole, IDistributedCache distributedCache)
        {
            try
            {
                this._distributedCache = distributedCache;
                // An NLogger is built with the distributed cache and held only in a local
                // variable.
                NLogger nLogger = new NLogger(this._distributedCache);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Get all OTP users
        /// </summary>
        /// <returns>List of OTP users</returns>
        public List<OTPUserDetails> GetOTPUsers(string tenantCode, string currentUser)
        {
            List<OTPUserDetails> otpUserLists = new List<OTPUserDetails>();
            IEnumerable<MstOTPUserDetails> modelOTPUserLists = new List<MstOTPUserDetails>();

            try
            {
                // Start and end logging need both the tenant's API switch and the user trace
                // check. A null currentUser is passed as an empty string, and because &&
                // short-circuits, the user check runs only when the tenant check passes.
                bool logStatus = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser != null ? currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (logStatus)
                {
                    this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), tenantCode, currentUser);
                    NLogger.AddLogDetails(0, tenantCode, currentUser != null ? currentUser : string.Empty, string.Concat(MethodBase.GetCurrentMethod().DeclaringType.Name, ".", MethodBase.GetCurrentMethod().Name), LoggingConstants.MSG_METHOD_START, this.source, this.methodInput, string.Empty, string.Empty, string.Empty, string.Empty);
                }
                LocalRepository repoOTP = new LocalRepository(cs.SetContext(tenantCode));
                modelOTPUserLists = repoOTP.GetOTPUsers(tenantCode);
                // A null or empty result skips the loop, so the caller gets an empty list rather
                // than null.
                if (modelOTPUserLists != null && modelOTPUserLists.Count() > 0)
                {
                    GeneratePassword generatePassword = new GeneratePassword();
                    foreach (var item in modelOTPUserLists)
                    {
                        // Email is always decrypted, but a null Phone becomes an empty string
                        // without being decrypted. TenantCode comes from the argument, not from
                        // the stored row.
                        OTPUserDetails otpUserList = new OTPUserDetails
                        {
                            OTPUserDetailId = item.OTPUserDetailId,
                            Email = generatePassword.Decrypt(item.Email),
                            Phone = item.Phone != null ? generatePassword.Decrypt(item.Phone) : string.Empty,
                            UserName = item.UserName,
                            IsActive = item.IsActive,
                            CreatedOn = item.CreatedOn,
                            CreatedBy = item.CreatedBy,
                            TenantCode = tenantCode
                        };
                        otpUserLists.Add(otpUserList);
                    }
                }
                if (logStatus)
                {
                    NLogger.AddLogDetails(0, tenantCode, currentUser != null ? currentUser : string.Empty, string.Concat(MethodBase.GetCurrentMethod().DeclaringType.Name, ".", MethodBase.GetCurrentMethod().Name), LoggingConstants.MSG_METHOD_END, source, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }
                return otpUserLists;
            }
            catch (Exception ex)
            {
                // Exception logging checks only the tenant switch and skips the user trace check,
                // so an error can be logged even when no start entry was written.
                bool errorStatus = NLogger.CheckExceptionNLog(tenantCode, "api");
                if (errorStatus)
                {
                    if (this.methodInput == string.Empty)
                    {
                        this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), tenantCode, currentUser);
                    }
                    string serializedData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(0, tenantCode, currentUser != null ? currentUser : string.Empty, string.Concat(MethodBase.GetCurrentMethod().DeclaringType.Name, ".", MethodBase.GetCurrentMethod().Name), LoggingConstants.MSG_METHOD_EXCEPTION, source, this.methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                // A bare rethrow, so the caller receives the original exception with its stack
                // trace.
                throw;
            }
        }

        public string UpdateOTPUsers(Dictionary<string, object> dictionary)
        {
            try
            {
                // TenantCode is read with the indexer, so a dictionary without that key throws
                // KeyNotFoundException here, before any logging. UserName falls back to an empty
                // string only in the logging calls.
                bool logStatus = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("UserName") && dictionary["UserName"] != null ? dictionary["UserName"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (logStatus)
                {
                    this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("UserName") && dictionary["UserName"] != null ? dictionary["UserName"].ToString() : string.Empty, string.Concat(MethodBase.GetCurrentMethod().DeclaringType.Name, ".", MethodBase.GetCurrentMethod().Name), LoggingConstants.MSG_METHOD_START, this.source, this.methodInput, string.Empty, string.Empty, string.Empty, string.Empty);
                }
                // Each list arrives as a JSON string under its own key, and all three keys must be
                // present. A null value under a key throws when ToString is called on it.
                var newotplst = JsonConvert.DeserializeObject<List<OTPUserDetails>>(dictionary["newOTPUserList"].ToString());
                var updateotplst = JsonConvert.DeserializeObject<List<OTPUserDetails>>(dictionary["updateOTPUserList"].ToString());
                var deleteOtpUserLst = JsonConvert.DeserializeObject<List<string>>(dictionary["deleteOTPUserList"].ToString());
                // Unlike the logging calls, this read has no ContainsKey check, so UserName is
                // required on the update path.
                var UserName = dictionary["UserName"].ToString();
                var tenantCode = dictionary["TenantCode"].ToString();
                int resultNum = 0;
                string deleteDetails = string.Join('|', deleteOtpUserLst);
                LocalRepository repoOTP = new LocalRepository(cs.SetContext(tenantCode));
                // New and changed users go to the repository in one call along with UserName.
                // Deletions follow in a separate call, made only when the delete list has entries.
                var result = repoOTP.UpdateOTPUsers(newotplst, updateotplst, UserName, tenantCode);
                if (deleteOtpUserLst.Count > 0)
                {
                    resultNum = repoOTP.DeleteOTPUsers(deleteOtpUserLst);
                }
                // The result is the update result, a pipe, then the delete count, which stays 0
                // when nothing was deleted. For example, an update result of 1 with three deleted
                // users gives "1|3", and with no deletions gives "1|0".
                string opResult = result + "|" + resultNum.ToString();
                if (logStatus)
                {
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("UserName") && dictionary["UserName"] != null ? dictionary["UserName"].ToString() : string.Empty, string.Concat(MethodBase.GetCurrentMethod().DeclaringType.Name, ".", MethodBase.GetCurrentMethod().Name), LoggingConstants.MSG_METHOD_END, source, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }
                return opResult;
            }
            catch (Exception ex)
            {
                // The handler reads TenantCode again, so if that key was missing, the lookup here
                // throws a fresh KeyNotFoundException in place of the original exception.
                bool errorStatus = NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api");
                if (errorStatus)
                {
                    if (this.methodInput == string.Empty)
                    {
                        this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string serializedData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("UserName") && dictionary["UserName"] != null ? dictionary["UserName"].ToString() : string.Empty, string.Concat(MethodBase.GetCurrentMethod().DeclaringType.Name, ".", MethodBase.GetCurrentMethod().Name), LoggingConstants.MSG_METHOD_EXCEPTION, source, this.methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
        }
    }
}
