/*
 * Keeps each tenant's register of client apps. It lists a sorted page of live apps, creates an
 * unsaved app with a fresh client id and random secret, saves it after a duplicate check on client
 * name and module, loads one by id, updates it and deletes it. Add writes nothing to the store, so
 * a new app needs Add for its keys and then Save to persist them. The paged list, the insert and
 * the lookup by id go through the injected generic repository, while the duplicate check, update,
 * delete and user lookup build a LocalRepository on the tenant's context from ConnectionSetting.
 * Every public method uses the same logging frame: start and end entries when tracing is on, an
 * exception entry when exception logging is on, then a rethrow, with the tracing flag and logged
 * input held in fields shared by all calls on one instance.
 */
namespace eForms.Master
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using System.Security.Cryptography;
    using Microsoft.Extensions.Caching.Distributed;
    using Newtonsoft.Json;
    using eForms.Data.Common;
    using eForms.Data.Local;
    using eForms.Data.Local.Models;
    using eForms.Logging;
    using eForms.Model.Master;

    /// <summary>
    /// Manages the client applications that may sign in to the API with a client id and secret key
    /// (api/User/Authenticate), each acting as one eForms user.
    /// </summary>
    public class AuthorizedAppsManager
    {
        /// <summary>
        /// Injected repository used for the paged list, the insert in Save and the lookup by id in
        /// Edit; the other data calls go through a LocalRepository built per call.
        /// </summary>
        private GenericRepository<MstAuthorizedApps> _repoAuthApps;
        private readonly IDistributedCache _distributedCache;

        /// <summary>
        /// Set anew at the top of every public method; it is true only when the tenant's API
        /// logging switch and the user's trace switch are both on, and only then are start and end
        /// entries written.
        /// </summary>
        private bool addNLog;
        private ConnectionSetting cs = new ConnectionSetting();
        /// <summary>
        /// Serialized method parameters for the log; as a field it keeps its value from earlier
        /// calls on the same instance, and the catch blocks serialize the parameters only while it
        /// is still empty.
        /// </summary>
        private string methodInput = string.Empty;
        /// <summary>
        /// Fixed source tag written into every log entry from this class.
        /// </summary>
        private string source = "BAL";

        /// <summary>
        /// Stores the repository and the distributed cache; the cache is also handed to a new
        /// NLogger during construction.
        /// </summary>
        public AuthorizedAppsManager(GenericRepository<MstAuthorizedApps> repoAuthApps, IDistributedCache distributedCache)
        {
            try
            {
                this._repoAuthApps = repoAuthApps;
                this._distributedCache = distributedCache;
                NLogger nLogger = new NLogger(this._distributedCache);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// One page of the apps that are not deleted, sorted by MasterRequest.Sorting (newest first
        /// when the column is not known); every item carries the total count.
        /// </summary>
        public List<AuthorizedApps> GetAuthorizedAppsList(Dictionary<string, object> dictionary)
        {
            // The request arrives as JSON text under the key MasterRequest; this runs before the
            // try, so a missing key or unreadable JSON throws without an exception log entry.
            MasterRequest masterRequest = JsonConvert.DeserializeObject<MasterRequest>(dictionary["MasterRequest"].ToString());
            // A null currentUser becomes an empty string, so the trace check and every log entry
            // get a non-null user name.
            string currentUser = masterRequest.currentUser != null ? masterRequest.currentUser : string.Empty;
            try
            {
                addNLog = NLogger.CheckEnableNLog(masterRequest.TenantCode, "api") && NLogger.CheckUserTraceNLog(masterRequest.TenantCode, currentUser, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    // Parameters are serialized only on traced calls; if an exception comes first,
                    // the catch block serializes them then.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(masterRequest.ModuleId, masterRequest.TenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                // Only "asc" in any case, with surrounding spaces ignored, gives ascending order;
                // null, empty or any other text, "ascending" included, gives descending.
                ListSortDirection direction = (masterRequest.SortOrder ?? string.Empty).Trim().ToLower() == "asc" ? ListSortDirection.Ascending : ListSortDirection.Descending;
                Expression<Func<MstAuthorizedApps, object>> sortBy;
                // Column names match after trimming and lower-casing, so Sorting " ModifiedOn"
                // with SortOrder null sorts by ModifiedOn descending.
                switch ((masterRequest.Sorting ?? string.Empty).Trim().ToLower())
                {
                    case "clientname": sortBy = p => p.ClientName; break;
                    case "clientid": sortBy = p => p.ClientId; break;
                    case "description": sortBy = p => p.Description; break;
                    case "createdby": sortBy = p => p.CreatedBy; break;
                    case "createdon": sortBy = p => p.CreatedOn; break;
                    case "modifiedby": sortBy = p => p.ModifiedBy; break;
                    case "modifiedon": sortBy = p => p.ModifiedOn; break;
                    // An unknown or missing column falls back to newest created first and
                    // overrides SortOrder: Sorting "UserId" with SortOrder "asc" still gives
                    // CreatedOn descending.
                    default: sortBy = p => p.CreatedOn; direction = ListSortDirection.Descending; break;
                }

                // Filled through Get's out parameter; the Select lambda only runs after Get has
                // returned, so every mapped item receives the assigned total.
                int totalRecords = 0;
                // Only rows with IsDelete false are read, so deleted apps never appear here; the
                // first ToList materializes the rows before mapping. An empty page gives an empty
                // list, so no item carries the total.
                List<AuthorizedApps> authApps = _repoAuthApps.Get(masterRequest.TenantCode, new SortExpression<MstAuthorizedApps>(sortBy, direction), out totalRecords, p => p.IsDelete == false, masterRequest.PageIndex, masterRequest.PageSize)
                    .ToList()
                    .Select(p => ToAuthorizedApps(p, masterRequest.TenantCode, totalRecords))
                    .ToList();

                if (addNLog)
                {
                    NLogger.AddLogDetails(masterRequest.ModuleId, masterRequest.TenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }
                return authApps;
            }
            catch (Exception ex)
            {
                // The exception entry has its own switch, independent of addNLog, so a failure can
                // be logged even when tracing is off.
                if (NLogger.CheckExceptionNLog(masterRequest.TenantCode, "api"))
                {
                    // Recomputed only when still empty, which keeps a value already set by the
                    // trace path.
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string serializedData = NLogger.GetSerializedData(ex, currentUser, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(masterRequest.ModuleId, masterRequest.TenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                // A bare throw passes the original exception on to the caller with its stack trace
                // intact.
                throw;
            }
        }

        /// <summary>
        /// A new, unsaved app for the current user (keys TenantCode, currentUser) with a newly
        /// generated client id and secret key.
        /// </summary>
        public AuthorizedApps Add(Dictionary<string, string> dictionary)
        {
            // TenantCode is required: a missing key throws KeyNotFoundException before the try, so
            // no exception entry is written.
            string tenantCode = dictionary["TenantCode"];
            string currentUser = dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"] : string.Empty;
            // moduleId is parsed as a 16-bit integer and here serves only the log entries; "40000"
            // throws OverflowException and "abc" throws FormatException, both outside the try.
            int moduleId = dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0;
            try
            {
                addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(moduleId, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                // Nothing is written to the store: ClientName, ModuleId and Description stay unset
                // until the caller fills them and calls Save. ClientId is a new Guid in its
                // 36-character hyphenated form; the secret is 32 bytes from the cryptographic
                // random generator, hex-encoded to 64 uppercase characters. UserId comes from
                // GetUserId and is 0 when the user name matches no user.
                AuthorizedApps authApps = new AuthorizedApps
                {
                    ClientId = Guid.NewGuid().ToString(),
                    ClientSecretKey = Convert.ToHexString(RandomNumberGenerator.GetBytes(32)),
                    UserId = GetUserId(currentUser, tenantCode),
                    TenantCode = tenantCode,
                    CreatedBy = currentUser,
                    CreatedOn = DateTime.UtcNow
                };

                if (addNLog)
                {
                    NLogger.AddLogDetails(moduleId, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }
                return authApps;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string serializedData = NLogger.GetSerializedData(ex, currentUser, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(moduleId, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
        }

        /// <summary>
        /// Saves a new app. When an app with the same client name already exists for the module,
        /// nothing is saved and the app comes back with ChkDuplicateRecord set.
        /// </summary>
        public AuthorizedApps Save(AuthorizedApps authApps, string userName)
        {
            try
            {
                addNLog = NLogger.CheckEnableNLog(authApps.TenantCode, "api") && NLogger.CheckUserTraceNLog(authApps.TenantCode, userName, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), authApps, userName);
                    NLogger.AddLogDetails(authApps.ModuleId, authApps.TenantCode, userName, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                AuthorizedApps savedAuthApps;
                // Built on the tenant's context from ConnectionSetting, separate from the injected
                // repository that performs the insert.
                LocalRepository localRepository = new LocalRepository(cs.SetContext(authApps.TenantCode));
                // The check is given the client name and module id; any non-null result counts as
                // a duplicate, and the incoming object is returned with only the flag changed and
                // no Id assigned here.
                if (localRepository.CheckAuthAppsExists(authApps.ClientName, authApps.ModuleId) != null)
                {
                    authApps.ChkDuplicateRecord = true;
                    savedAuthApps = authApps;
                }
                else
                {
                    // Client id and secret are copied from the incoming object, so keys generated
                    // by Add persist only if the caller sends them back. UserId keeps a non-zero
                    // incoming value and otherwise is looked up from userName, giving 0 when none
                    // matches. CreatedBy and CreatedOn are set again from userName and the current
                    // UTC time, replacing what Add put there.
                    MstAuthorizedApps mstAuthApps = new MstAuthorizedApps
                    {
                        ClientName = authApps.ClientName,
                        ModuleId = authApps.ModuleId,
                        Description = authApps.Description,
                        ClientId = authApps.ClientId,
                        ClientSecretKey = authApps.ClientSecretKey,
                        UserId = authApps.UserId != 0 ? authApps.UserId : GetUserId(userName, authApps.TenantCode),
                        IsDelete = false,
                        CreatedBy = userName,
                        CreatedOn = DateTime.UtcNow
                    };
                    // The entity returned by Insert is mapped with a total count of 0; TenantCode
                    // comes from the request because the mapper takes it as an argument.
                    savedAuthApps = ToAuthorizedApps(_repoAuthApps.Insert(mstAuthApps, authApps.TenantCode), authApps.TenantCode, 0);
                    // Set explicitly because the mapper never assigns ChkDuplicateRecord.
                    savedAuthApps.ChkDuplicateRecord = false;
                }

                if (addNLog)
                {
                    NLogger.AddLogDetails(authApps.ModuleId, authApps.TenantCode, userName, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }
                return savedAuthApps;
            }
            catch (Exception ex)
            {
                // The catch reads authApps.TenantCode again, so the same tenant decides whether
                // the exception is logged.
                if (NLogger.CheckExceptionNLog(authApps.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), authApps, userName);
                    }
                    string serializedData = NLogger.GetSerializedData(ex, userName, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(authApps.ModuleId, authApps.TenantCode, userName, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
        }

        /// <summary>
        /// The app with the id in AuthAppsId, or null when there is none.
        /// </summary>
        public AuthorizedApps Edit(Dictionary<string, string> dictionary)
        {
            string tenantCode = dictionary["TenantCode"];
            string currentUser = dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"] : string.Empty;
            int moduleId = dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0;
            try
            {
                addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(moduleId, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                // AuthAppsId must be present and numeric: a missing key or text such as "abc"
                // throws inside the try and can be logged, while a null value converts to 0.
                MstAuthorizedApps mstAuthApps = _repoAuthApps.GetbyId(Convert.ToInt32(dictionary["AuthAppsId"]), tenantCode);
                // A missing row yields null rather than an exception, so callers must test the
                // result; a found row is mapped with a total count of 0.
                AuthorizedApps authApps = mstAuthApps != null ? ToAuthorizedApps(mstAuthApps, tenantCode, 0) : null;

                if (addNLog)
                {
                    NLogger.AddLogDetails(moduleId, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }
                return authApps;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string serializedData = NLogger.GetSerializedData(ex, currentUser, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(moduleId, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
        }

        /// <summary>
        /// Updates the description, keys, user and audit fields of an app; null when no app has
        /// the id.
        /// </summary>
        public AuthorizedApps Update(AuthorizedApps authApps)
        {
            // ModifiedBy serves as the acting user for the trace check and every log entry; null
            // becomes an empty string.
            string currentUser = authApps.ModifiedBy != null ? authApps.ModifiedBy : string.Empty;
            try
            {
                addNLog = NLogger.CheckEnableNLog(authApps.TenantCode, "api") && NLogger.CheckUserTraceNLog(authApps.TenantCode, currentUser, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), authApps);
                    NLogger.AddLogDetails(authApps.ModuleId, authApps.TenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                LocalRepository localRepository = new LocalRepository(cs.SetContext(authApps.TenantCode));
                // Which columns change is decided inside UpdateAuthorizedApps; this method passes
                // the whole object and maps whatever entity comes back.
                MstAuthorizedApps mstAuthApps = localRepository.UpdateAuthorizedApps(authApps);
                AuthorizedApps updatedAuthApps = mstAuthApps != null ? ToAuthorizedApps(mstAuthApps, authApps.TenantCode, 0) : null;

                if (addNLog)
                {
                    NLogger.AddLogDetails(authApps.ModuleId, authApps.TenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }
                return updatedAuthApps;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(authApps.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), authApps);
                    }
                    string serializedData = NLogger.GetSerializedData(ex, currentUser, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(authApps.ModuleId, authApps.TenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
        }

        /// <summary>
        /// Marks the app with the id in AuthAppsId as deleted.
        /// </summary>
        public void Delete(Dictionary<string, string> dictionary)
        {
            string tenantCode = dictionary["TenantCode"];
            string currentUser = dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"] : string.Empty;
            int moduleId = dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0;
            try
            {
                addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(moduleId, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                LocalRepository localRepository = new LocalRepository(cs.SetContext(tenantCode));
                // AuthAppsId is parsed as in Edit. The method returns nothing, so a caller cannot
                // tell from it whether a row with that id existed.
                localRepository.DeleteAuthApps(Convert.ToInt32(dictionary["AuthAppsId"]), tenantCode);

                if (addNLog)
                {
                    NLogger.AddLogDetails(moduleId, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string serializedData = NLogger.GetSerializedData(ex, currentUser, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(moduleId, tenantCode, currentUser, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
        }

        /// <summary>
        /// The id of the user with this user name, or 0 when there is none.
        /// </summary>
        private int GetUserId(string userName, string tenantCode)
        {
            // A new LocalRepository on the tenant's context is built for each lookup; when several
            // users share the name, only the first returned is used.
            MstUser user = new LocalRepository(cs.SetContext(tenantCode)).GetUserByUserName(userName, tenantCode).FirstOrDefault();
            return user != null ? user.UserId : 0;
        }

        /// <summary>
        /// Copies the stored fields into the API model; TenantCode comes from the argument, and
        /// TotalCount is the list total from GetAuthorizedAppsList or 0 from the single-app
        /// methods. IsDelete is not carried over, and ChkDuplicateRecord is left at its default for
        /// Save to set.
        /// </summary>
        private static AuthorizedApps ToAuthorizedApps(MstAuthorizedApps mstAuthApps, string tenantCode, int totalCount)
        {
            return new AuthorizedApps
            {
                Id = mstAuthApps.Id,
                ClientId = mstAuthApps.ClientId,
                ClientName = mstAuthApps.ClientName,
                ClientSecretKey = mstAuthApps.ClientSecretKey,
                Description = mstAuthApps.Description,
                ModuleId = mstAuthApps.ModuleId,
                UserId = mstAuthApps.UserId,
                TenantCode = tenantCode,
                CreatedBy = mstAuthApps.CreatedBy,
                CreatedOn = mstAuthApps.CreatedOn,
                ModifiedBy = mstAuthApps.ModifiedBy,
                ModifiedOn = mstAuthApps.ModifiedOn,
                TotalCount = totalCount
            };
        }
    }
}
