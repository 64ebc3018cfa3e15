/*
 * Exposes role maintenance as authenticated HTTP POST endpoints under api/Role. Each action reads
 * tenant, user and operation arguments from the JSON body, passes them to RoleManager, or to
 * RoleAuthorizationManager for authorization lookups, and returns that manager's result unchanged.
 * Every action wraps its call in the same logging frame. A tracing flag built from the tenant and
 * current user decides whether start and end entries are written, and a separate exception check
 * decides whether a failure is logged before it is rethrown. All actions except GetRoles take a
 * loosely typed dictionary, so the keys TenantCode, currentUser, moduleId and RoleId form the
 * request contract.
 */
using eForms.Data.Common;
using eForms.Logging;
using eForms.Master;
using eForms.Model.Common;
using eForms.Model.Master;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Extensions.Caching.Distributed;

namespace eForms.WebAPI.Controllers
{
    /// <summary>
    /// Action routes combine with this prefix, so GetRoles is reached at POST api/Role/GetRoles and
    /// GetRoleAuthorization at POST api/Role/RoleAuthorization.
    /// </summary>
    [Produces("application/json")]
    [Route("api/Role")]
    public class RoleController : Controller
    {
        /// <summary>
        /// Handles every role operation in this controller except the authorization lookup, which
        /// goes to _roleAuthManager.
        /// </summary>
        private RoleManager _roleManager;
        /// <summary>
        /// Used only by GetRoleAuthorization.
        /// </summary>
        private RoleAuthorizationManager _roleAuthManager;
        /// <summary>
        /// Held for the controller's lifetime and also passed to the NLogger built in the
        /// constructor.
        /// </summary>
        private readonly IDistributedCache _distributedCache;
        /// <summary>
        /// Holds the serialized parameters of the running action. The start entry fills it, and the
        /// exception path reuses it instead of serializing the request a second time.
        /// </summary>
        private string methodInput = string.Empty;
        /// <summary>
        /// Passed as the source argument of every log entry written here, so these entries can be
        /// told apart from entries logged by other callers.
        /// </summary>
        private string source = "API";
        /// <summary>
        /// All four arguments come from dependency injection. The constructor only stores the
        /// managers and cache and builds the configuration and logger objects from them.
        /// </summary>
        public RoleController(IOptions<DefaultSetting> defaultSetting, RoleManager roleManager, RoleAuthorizationManager roleAuthManager, IDistributedCache distributedCache)
        {
            try
            {
                // The DefaultConfig instance is not kept after the constructor returns;
                // constructing it from the injected settings is its only use here.
                DefaultConfig defaultconfig = new DefaultConfig(defaultSetting);
                _roleManager = roleManager;
                _roleAuthManager = roleAuthManager;
                _distributedCache = distributedCache;
                NLogger nlog = new NLogger(distributedCache);
            }
            catch (Exception)
            {
                // A bare throw rethrows the same exception with its original stack trace, so a
                // construction failure reaches the framework unchanged.
                throw;
            }
        }

        /// <summary>
        /// The attribute uses the default policy, so any authenticated caller can reach this
        /// action; no role or tenant check is made at this level.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetRoles")]
        public List<Role> GetRoles([FromBody] MasterRequest req)
        {
            // Stays null unless the manager call finishes, but because the catch block always
            // rethrows, a null is returned only when the manager itself returns null.
            List<Role> roleList = null;
            try
            {
                // Both checks must pass for start and end tracing. Because && short-circuits, the
                // per-user trace check runs only when API logging is enabled for the tenant. A
                // null currentUser is sent as an empty string.
                bool is_debug_log = NLogger.CheckEnableNLog(req.TenantCode, "api") && NLogger.CheckUserTraceNLog(req.TenantCode, req.currentUser ?? string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (is_debug_log)
                {
                    // Serializes the request through reflection on the current method, so the log
                    // records the real parameter name together with its value.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { req });
                    // The logged method name is built as declaring type plus method, for example
                    // RoleController.GetRoles.
                    NLogger.AddLogDetails(req.ModuleId, req.TenantCode, req.currentUser ?? string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                // Paging, search and sort values pass straight through to the manager without any
                // check here, so ranges and defaults are whatever GetAllRole applies. IsSuperAdmin
                // is converted to a bool with Convert.ToBoolean before the call.
                roleList = _roleManager.GetAllRole(req.TenantCode, req.PageIndex, req.PageSize, req.SearchCriteria, req.Sorting, req.SortOrder, req.currentUser, Convert.ToBoolean(req.IsSuperAdmin));
                if (is_debug_log)
                {
                    var moduleId = req != null ? req.ModuleId : 0;
                    // The end entry is written only after a successful call and carries no input,
                    // because the start entry already recorded it.
                    NLogger.AddLogDetails(moduleId, req.TenantCode, req.currentUser ?? string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, string.Empty, "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                // Exception logging is gated by its own tenant setting, separate from
                // is_debug_log. A failure can therefore be logged even when start and end tracing
                // is off.
                if (NLogger.CheckExceptionNLog(req.TenantCode, "api"))
                {
                    // The field is empty here when tracing was off, so the parameters are
                    // serialized now. When tracing was on, the copy made at the start is reused.
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { req });
                    }
                    // Turns the exception into a string that is stored next to its message and
                    // stack trace in the same entry.
                    string data = NLogger.GetSerializedData(ex, "", "", "", "");
                    var moduleId = req != null ? req.ModuleId : 0;
                    NLogger.AddLogDetails(moduleId, req.TenantCode, req.currentUser ?? string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), data);
                }
                // The exception is always rethrown after any logging, so the caller sees the
                // failure and the return statement is never reached on this path.
                throw;
            }
            // On success the manager's list is returned as is, and the framework serializes it as
            // JSON.
            return roleList;
        }

        /// <summary>
        /// Loads one role for editing. The body must contain TenantCode and RoleId, and may contain
        /// currentUser and moduleId.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("Edit")]
        public IList Edit([FromBody] Dictionary<string, string?> dictionary)
        {
            // Typed as the non-generic IList, so the shape of each element is decided by
            // RoleManager.Edit.
            IList role = null;
            try
            {
                // dictionary["TenantCode"] uses the indexer, which throws KeyNotFoundException
                // when the key is missing. currentUser is optional: when the key is absent or its
                // value is null, an empty string is used.
                bool is_debug_log = NLogger.CheckEnableNLog(dictionary["TenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (is_debug_log)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    // moduleId becomes 0 when the key is missing or null, and is otherwise
                    // converted with Convert.ToInt16. For example, "12" gives 12, while a
                    // non-numeric value or a number above 32767 throws before the manager is
                    // called.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] is null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                // Convert.ToInt32 on the string RoleId turns "15" into 15 and a null value into 0.
                // Text that is not a number throws FormatException, which the catch block logs and
                // rethrows.
                role = _roleManager.Edit(Convert.ToInt32(dictionary["RoleId"]), Convert.ToString(dictionary["TenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty);
                if (is_debug_log)
                {
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] is null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                // The tenant code is read again here, so the exception entry is keyed to the same
                // tenant as the trace entries.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    }
                    string data = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] is null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), data);
                }
                // The bare throw keeps the original stack trace for callers and for the
                // framework's error handling.
                throw;
            }
            return role;
        }

        /// <summary>
        /// Creates a role. The whole body dictionary is passed to RoleManager.Save, which reads the
        /// role fields itself; this action reads only TenantCode, currentUser and moduleId for
        /// logging.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("Save")]
        public int Save([FromBody] Dictionary<string, object> dictionary)
        {
            int result = 0;
            try
            {
                // The values are typed object here, so TenantCode needs ToString() before it can
                // be passed as the tenant string to the logger.
                bool is_debug_log = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (is_debug_log)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] is null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                // The integer result comes from the manager and is returned unchanged. It stays 0
                // only if the manager returns 0, because failures rethrow instead of returning.
                result = _roleManager.Save(dictionary);
                if (is_debug_log)
                {
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] is null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                // The same ToString() conversion is needed here because the dictionary values are
                // typed object.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    }
                    string data = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] is null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), data);
                }
                throw;
            }
            return result;
        }

        /// <summary>
        /// Updates an existing role. It mirrors Save: the full dictionary goes to
        /// RoleManager.Update, and the same keys are read for logging.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("Update")]
        public int Update([FromBody] Dictionary<string, object> dictionary)
        {
            int result = 0;
            try
            {
                bool is_debug_log = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (is_debug_log)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] is null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                // Every field the update needs, including any role identifier, must be present in
                // the dictionary, because this action extracts none of them.
                result = _roleManager.Update(dictionary);
                if (is_debug_log)
                {
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] is null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    }
                    string data = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] is null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), data);
                }
                throw;
            }
            return result;
        }

        /// <summary>
        /// Deletes a role identified by RoleId within TenantCode. The boolean result comes from
        /// RoleManager.Delete.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("Delete")]
        public bool Delete([FromBody] Dictionary<string, string?> dictionary)
        {
            bool result = false;
            try
            {
                bool is_debug_log = NLogger.CheckEnableNLog(dictionary["TenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (is_debug_log)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] is null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                // RoleId follows the same conversion rule as in Edit, so a null value becomes 0
                // and the manager receives role id 0 rather than an error.
                result = _roleManager.Delete(Convert.ToInt32(dictionary["RoleId"]), Convert.ToString(dictionary["TenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty);
                if (is_debug_log)
                {
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] is null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    }
                    string data = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] is null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), data);
                }
                throw;
            }
            return result;
        }

        /// <summary>
        /// Starts a new role. Only TenantCode and currentUser are passed on, and no role id is read
        /// from the body.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("Add")]
        public IList Add([FromBody] Dictionary<string, string?> dictionary)
        {
            IList role = null;
            try
            {
                bool is_debug_log = NLogger.CheckEnableNLog(dictionary["TenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (is_debug_log)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] is null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                // TenantCode goes through Convert.ToString, which yields null for a null string
                // value. The current user falls back to an empty string.
                role = _roleManager.Add(Convert.ToString(dictionary["TenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty);
                if (is_debug_log)
                {
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] is null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    }
                    string data = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] is null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), data);
                }
                throw;
            }
            return role;
        }

        /// <summary>
        /// Returns role-related lookup values. The full dictionary is passed on, so which keys
        /// drive the lookup is decided by RoleManager.GetDependantValues.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetDependantValues")]
        public List<RoleDependentValues> GetDependantValues([FromBody] Dictionary<string, string?> dictionary)
        {
            List<RoleDependentValues> role = null;
            try
            {
                bool is_debug_log = NLogger.CheckEnableNLog(dictionary["TenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (is_debug_log)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] is null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                // The list is returned exactly as the manager builds it; no filtering or ordering
                // is applied here.
                role = _roleManager.GetDependantValues(dictionary);
                if (is_debug_log)
                {
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] is null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    }
                    string data = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] is null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), data);
                }
                throw;
            }
            return role;
        }

        /// <summary>
        /// Asks whether a role described by the body already exists. The result is whatever
        /// RoleManager.CheckDuplicateRole decides from the full dictionary.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("CheckDuplicateRole")]
        public bool CheckDuplicateRole([FromBody] Dictionary<string, string?> dictionary)
        {
            bool result = false;
            try
            {
                bool is_debug_log = NLogger.CheckEnableNLog(dictionary["TenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (is_debug_log)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] is null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                // The default false in result is never returned on failure, because the catch
                // block rethrows.
                result = _roleManager.CheckDuplicateRole(dictionary);
                if (is_debug_log)
                {
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] is null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    }
                    string data = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] is null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), data);
                }
                throw;
            }
            return result;
        }

        /// <summary>
        /// The method name differs from its route, so clients call RoleAuthorization and not
        /// GetRoleAuthorization. It is the only action here that uses _roleAuthManager.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("RoleAuthorization")]
        public List<RoleAuthorization> GetRoleAuthorization([FromBody] Dictionary<string, string?> dictionary)
        {
            List<RoleAuthorization> roleAuthorization = null;
            try
            {
                bool is_debug_log = NLogger.CheckEnableNLog(dictionary["TenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (is_debug_log)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] is null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                // The full dictionary is passed to GetRoleAuthorizations, which selects the role
                // and tenant from it.
                roleAuthorization = _roleAuthManager.GetRoleAuthorizations(dictionary);
                if (is_debug_log)
                {
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] is null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });
                    }
                    string data = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] is null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), data);
                }
                throw;
            }
            // On success the authorization list is returned unchanged for JSON serialization.
            return roleAuthorization;
        }
    }
}
