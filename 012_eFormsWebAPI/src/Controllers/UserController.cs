/*
 * Exposes user administration, login, token, password and lookup endpoints under api/User. Every
 * action hands its request body to the injected UserManager and returns that manager's result as
 * JSON. Most actions wrap the call in the same logging envelope. A per-tenant and per-user trace
 * check decides whether start and end entries are written through NLogger. A separate per-tenant
 * check decides whether a failure is logged before it is rethrown unchanged. Bodies are mostly
 * string or object dictionaries, so each action reads its own keys, and the methodInput field
 * carries serialized parameters from the start entry to the exception entry.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Options;
using eForms.Data.Common;
using eForms.Master;
using eForms.Model.Common;
using eForms.Model.Master;
using eForms.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using eForms.WebAPI.Controllers;

namespace eForms.WebAPI.Controllers
{
    /// <summary>
    /// Controller for managing users and their authentication.
    /// </summary>
    [Produces("application/json")]
    [Route("api/User")]
    public class UserController : Controller
    {
        /// <summary>
        /// Property of type UserManager to map with UserManager class
        /// </summary>
        private UserManager _userManager;

        /// <summary>
        /// Property of type DefaultSetting to map with DefaultSetting class
        /// </summary>
        private IOptions<DefaultSetting> _defaultSetting;

        /// <summary>
        /// Injected distributed cache. In this class its only use is to construct the NLogger
        /// instance in the constructor; the actions themselves never read it.
        /// </summary>
        private readonly IDistributedCache _distributedCache;

        /// <summary>
        /// Serialized parameters of the running action, as produced by NLogger.GetMethodParameters.
        /// An empty string means they have not been built yet. The catch blocks test for that so
        /// the parameters are built at most once per request: they reuse the value from the start
        /// entry when tracing ran, and build it themselves otherwise. ASP.NET Core creates a
        /// controller instance per request by default, so each request starts with this empty.
        /// </summary>
        private string methodInput = string.Empty;

        /// <summary>
        /// Fixed source label "API". It is passed as the source argument of every
        /// NLogger.AddLogDetails call in this controller, so log rows can be told apart from rows
        /// written by other callers.
        /// </summary>
        private string source = "API";

        /// <summary>
        /// UserController - Constructor function to initilaize user repository instance through dependency injection
        /// </summary>
        public UserController(IOptions<DefaultSetting> defaultSetting,
            UserManager userManager,
            IDistributedCache distributedCache)
        {
            // The catch rethrows with a bare throw, which keeps the original stack trace. Any
            // failure while storing the dependencies therefore stops dependency injection from
            // building the controller, and the request fails before an action runs.
            try
            {
                // A DefaultConfig is built from the same options object that is stored below. The
                // local variable is not read again in this constructor.
                DefaultConfig dConfig = new DefaultConfig(defaultSetting);
                // Kept for ValidateUser, GenerateJwtToken and Authenticate, which pass the options
                // object on to UserManager with the request data.
                _defaultSetting = defaultSetting;
                // Every action in this controller goes through this manager. The controller adds
                // only logging and key extraction around it.
                _userManager = userManager;
                _distributedCache = distributedCache;
                // The NLogger instance is created over the distributed cache before any action
                // runs. The actions afterwards call only static NLogger members such as
                // CheckEnableNLog and AddLogDetails.
                NLogger nLog = new NLogger(_distributedCache);
            }
            catch (Exception)
            {
                // Rethrows unchanged; nothing is logged here because no tenant code is known yet
                // at construction time.
                throw;
            }
        }

        /// <summary>
        /// function to get user
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        [Authorize]
        [HttpPost]
        [Route("GetUser")]
        public List<UserDetails> GetUser([FromBody] MasterRequest req)
        {
            // Stays null unless the manager call completes. When an exception occurs it is
            // rethrown, so this value is not returned in that case.
            List<UserDetails> response = null;
            // Standard envelope: optional start entry, manager call, optional end entry, and an
            // exception entry followed by a rethrow.
            try
            {
                // Tracing needs both checks to pass. The && short-circuits, so the per-user check
                // runs only when the tenant has API logging enabled. req must not be null, because
                // TenantCode is read from it first. A null currentUser is replaced by an empty
                // string so the user check still gets a string.
                bool isTraceEnabled = NLogger.CheckEnableNLog(req.TenantCode, "api") && NLogger.CheckUserTraceNLog(req.TenantCode, req.currentUser != null ? req.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    // GetMethodParameters receives the reflected MethodBase of GetUser together
                    // with the request object, and its result is kept in methodInput for a
                    // possible exception entry later.
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), req);
                    // Writes the start entry. The method label is built from the reflected names
                    // and reads "UserController.GetUser". The four trailing empty strings fill the
                    // slots that the exception entry uses for the exception message, stack trace
                    // and serialized variables.
                    NLogger.AddLogDetails((req != null ? req.ModuleId : 0), req.TenantCode, req.currentUser != null ? req.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                // Paging, search and sort values go straight to GetAllUsers. Convert.ToBoolean
                // turns IsSuperAdmin into a bool, and a null value gives false, so a request
                // without it is treated as a non-super-admin listing.
                response = _userManager.GetAllUsers(req.TenantCode, req.PageIndex, req.PageSize, req.SearchCriteria,
                    req.Sorting, req.SortOrder, Convert.ToBoolean(req.IsSuperAdmin), req.currentUser);

                // Uses the flag computed before the call, so the end entry is written only when
                // the start entry was. A change in trace settings during the call does not split
                // the pair.
                if (isTraceEnabled)
                {
                    // The end entry carries no parameters; the input was already logged with the
                    // start entry.
                    NLogger.AddLogDetails((req != null ? req.ModuleId : 0), req.TenantCode, req.currentUser != null ? req.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                // Exception logging has its own switch, independent of isTraceEnabled. A failure
                // can therefore be logged for a tenant that has tracing off, and the user-level
                // trace check plays no part here.
                if (NLogger.CheckExceptionNLog(req.TenantCode, "api"))
                {
                    // When tracing ran, methodInput already holds the parameters and is reused.
                    // Otherwise the parameters are serialized only now, so untraced requests pay
                    // that cost only when they fail.
                    if (methodInput == string.Empty)
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), req);
                    // Serializes the exception for the variables column. The four empty strings
                    // are passed as the remaining arguments of GetSerializedData.
                    string variables = NLogger.GetSerializedData(ex, "", "", "", "");
                    // The exception entry is the only one carrying ex.Message and ex.StackTrace.
                    // Convert.ToString turns a null into an empty string instead of throwing.
                    NLogger.AddLogDetails((req != null ? req.ModuleId : 0), req.TenantCode, req.currentUser != null ? req.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), variables);
                }
                // Rethrows the original exception with its stack trace. The caller then sees the
                // failure through the framework's error handling instead of a null result.
                throw;
            }
            // Reached only on success; returns the user list produced by GetAllUsers.
            return response;
        }

        /// <summary>
        /// function to get user by id
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        [Authorize]
        [HttpPost]
        [Route("GetUserById")]
        public User GetUserById([FromBody] Dictionary<string, string> dictionary)
        {
            // Null until GetUserById returns. The body is a string dictionary, so every value
            // arrives as text and is converted where a number is needed.
            User response = null;
            try
            {
                // TenantCode is a required key: a body without it throws KeyNotFoundException
                // here. currentUser is optional, because ContainsKey is checked before it is read
                // and a missing or null value becomes an empty string.
                bool isTraceEnabled = NLogger.CheckEnableNLog(dictionary["TenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);

                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    // moduleId falls back to 0 when the key is missing or its value is null.
                    // Otherwise Convert.ToInt16 parses it, so "7" becomes 7, while "abc" throws
                    // FormatException and "40000" throws OverflowException. string.Concat builds
                    // the same "UserController.GetUserById" label that other actions build with +.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, string.Concat(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name, ".", System.Reflection.MethodBase.GetCurrentMethod().Name), LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                // UserId is parsed with Convert.ToInt32, so "42" becomes 42 and a null value gives
                // 0. CheckUserPrincipleFlag is a required key and is passed through as text. The
                // current user goes through the same empty-string fallback used for logging.
                response = _userManager.GetUserById(Convert.ToInt32(dictionary["UserId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, dictionary["CheckUserPrincipleFlag"]);
                // Same flag as the start entry, so the start and end entries come in pairs.
                if (isTraceEnabled)
                {
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, string.Concat(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name, ".", System.Reflection.MethodBase.GetCurrentMethod().Name), LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                // The tenant code is read again, so exception logging depends on the same required
                // key as the rest of the action.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api"))
                {
                    // The dictionary is serialized here only if the traced path did not already do
                    // it.
                    if (methodInput == string.Empty)
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    string variables = NLogger.GetSerializedData(ex, "", "", "", "");
                    // Uses the same moduleId and user fallbacks as the start entry, so the
                    // exception row lines up with the trace rows of the same request.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, string.Concat(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name, ".", System.Reflection.MethodBase.GetCurrentMethod().Name), LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), variables);
                }
                // The bare throw keeps the exception from the manager, or from a key lookup, with
                // its original stack trace.
                throw;
            }
            // Returns the User from GetUserById; whether it can be null for an unknown id depends
            // on UserManager.
            return response;
        }

        /// <summary>
        /// function to add user
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns> 
        [Authorize]
        [HttpPost]
        [Route("AddUser")]
        public User AddUser([FromBody] Dictionary<string, object> dictionary)
        {
            // This action and Edit bind the body as Dictionary<string, object>, unlike most
            // actions here, which take string dictionaries. Values therefore need ToString before
            // they are used as text.
            User response = null;
            try
            {
                // TenantCode.ToString() is needed because the value is an object. A JSON null
                // there gives a null value, and calling ToString on it throws
                // NullReferenceException.
                bool isTraceEnabled = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);

                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    // Start entry for AddUser. The module and user fallbacks work as in the
                    // string-dictionary actions, but Convert.ToInt16 here receives an object
                    // value.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                // The whole dictionary, including the logging keys, goes to UserManager.Add, which
                // returns the resulting User. The controller checks none of the user fields
                // itself.
                response = _userManager.Add(dictionary);
                if (isTraceEnabled)
                {
                    // End entry; written only when tracing was on before the call.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                // Exception logging for AddUser is switched per tenant, as in the other actions,
                // using the TenantCode value converted with ToString.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    // Builds the parameter text only when tracing had not done so already.
                    if (methodInput == string.Empty)
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    string variables = NLogger.GetSerializedData(ex, "", "", "", "");
                    // Records the failure with the exception message and stack before the rethrow
                    // below.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), variables);
                }
                // Rethrow keeps the original stack trace for the caller.
                throw;
            }
            // Returns the User produced by Add.
            return response;
        }

        /// <summary>
        /// function to edit user
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        [Authorize]
        [HttpPut("{userId}")]
        [Route("Edit")]
        public User Edit([FromBody] Dictionary<string, object> dictionary)
        {
            // The HttpPut template names a userId route value, but no action parameter binds it.
            // Everything this action uses comes from the body dictionary.
            User response = null;
            try
            {
                // Same trace decision as AddUser: TenantCode is required and converted with
                // ToString, and currentUser is optional.
                bool isTraceEnabled = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);

                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    // Start entry; the label reads "UserController.Edit".
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                // UserManager.Edit receives the full body dictionary and returns the edited User.
                response = _userManager.Edit(dictionary);
                if (isTraceEnabled)
                {
                    // End entry only when the start entry was written.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                // Exception logging is checked per tenant, independent of tracing.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    // Serializes the parameters only if the traced path did not.
                    if (methodInput == string.Empty)
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    string variables = NLogger.GetSerializedData(ex, "", "", "", "");
                    // Exception entry with message, stack trace and serialized exception data.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), variables);
                }
                // Original exception propagates unchanged.
                throw;
            }
            // Returns the User from Edit.
            return response;
        }

        /// <summary>
        /// function to delete user
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        [Authorize]
        [HttpPost]
        [Route("DeleteUser")]
        public void DeleteUser([FromBody] Dictionary<string, string> dictionary)
        {
            // The keys here are read as tenantCode and userId, with a lower-case first letter,
            // while most other actions read TenantCode. The binder builds a dictionary with the
            // default, case-sensitive comparer, so callers must send exactly these spellings.
            try
            {
                // The trace decision uses tenantCode and the optional currentUser. Calling
                // ToString on a string value returns the same string.
                bool isTraceEnabled = NLogger.CheckEnableNLog(dictionary["tenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["tenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);

                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    // Start entry for the delete; the parameter text holds the whole body.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["tenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                // userId is parsed with Convert.ToInt32, so "15" becomes 15. DeleteDate is a
                // required key and is passed on as unparsed text. The action returns void, so a
                // successful call answers with an empty 200 response.
                _userManager.DeleteUser(Convert.ToInt32(dictionary["userId"]), dictionary["tenantCode"],
                    dictionary["DeleteDate"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty);
                if (isTraceEnabled)
                {
                    // End entry, paired with the start entry through the same flag.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["tenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                // Exception logging for this action is keyed on the lower-case tenantCode value.
                if (NLogger.CheckExceptionNLog(dictionary["tenantCode"], "api"))
                {
                    // Serializes the parameters only when tracing had not.
                    if (methodInput == string.Empty)
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    string variables = NLogger.GetSerializedData(ex, "", "", "", "");
                    // Exception entry, written before the failure propagates.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["tenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), variables);
                }
                // Rethrown so a failed delete does not look like the empty success response.
                throw;
            }
        }

        /// <summary>
        /// function to get user records count
        /// </summary>
        /// <param name="tenantCode"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("GetCount")]
        public int GetCount([FromBody] string tenantCode)
        {
            // This action has no trace entries and no [Authorize] attribute. It logs only on
            // failure, and the body is a single JSON string holding the tenant code rather than a
            // dictionary.
            int response = 0;
            try
            {
                // Returns the count from UserManager.GetCount for that tenant. The initial 0 is
                // never returned on failure because the exception is rethrown.
                response = _userManager.GetCount(tenantCode);
            }
            catch (Exception ex)
            {
                // Exception logging uses the raw tenantCode body value. A null body value is
                // passed to the check as-is.
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    // methodInput is always empty at this point in this action, because no start
                    // entry sets it, so the tenant code is serialized here.
                    if (methodInput == string.Empty)
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), tenantCode);
                    string variables = NLogger.GetSerializedData(ex, "", "", "", "");
                    // No module id or user is available, so 0 and an empty user are logged with
                    // the failure.
                    NLogger.AddLogDetails(0, tenantCode, "", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), variables);
                }
                // Rethrows after the optional exception entry.
                throw;
            }
            // Returns the count on success.
            return response;
        }

        /// <summary>
        /// function to validate user using login credentials
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("ValidateUser")]
        public User ValidateUser([FromBody] Dictionary<string, string> dictionary)
        {
            // Null until validation returns. The action has no [Authorize] attribute and reads
            // credentials from a nested JSON string under the Login key.
            User response = null;
            // The Login value is a JSON text that is deserialized into a Login object. This
            // happens before the try block, so a missing Login key or malformed JSON throws
            // without any log entry.
            Login login = JsonConvert.DeserializeObject<Login>(dictionary["Login"].ToString());
            try
            {
                // Tenant and user for tracing come from the deserialized Login rather than from
                // dictionary keys. A null UserName becomes an empty string.
                bool isTraceEnabled = NLogger.CheckEnableNLog(login.TenantCode, "api") && NLogger.CheckUserTraceNLog(login.TenantCode, login.UserName != null ? login.UserName : string.Empty, LoggingConstants.CALL_FROM_COMMON);

                if (isTraceEnabled)
                {
                    // Only login.UserName is serialized into methodInput, not the whole Login
                    // object, so the other Login fields stay out of the log.
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), login.UserName);
                    // The module id still comes from the outer dictionary, with the usual 0
                    // fallback when moduleId is missing or null.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), login.TenantCode, login.UserName != null ? login.UserName : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                // ValidateUser receives the Login and the options object held since construction.
                // The returned User, or whatever the manager returns on bad credentials, is passed
                // back unchanged.
                response = _userManager.ValidateUser(login, _defaultSetting);
                if (isTraceEnabled)
                {
                    // End entry, labelled with the login user name.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), login.TenantCode, login.UserName != null ? login.UserName : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                // Exception logging uses login.TenantCode, so a Login that deserialized to null
                // fails here as well.
                if (NLogger.CheckExceptionNLog(login.TenantCode, "api"))
                {
                    // As on the traced path, only the user name is serialized for the exception
                    // entry.
                    if (methodInput == string.Empty)
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), login.UserName);
                    string variables = NLogger.GetSerializedData(ex, "", "", "", "");
                    // Exception entry; it carries the same module and user fallbacks as the trace
                    // entries.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), login.TenantCode, login.UserName != null ? login.UserName : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), variables);
                }
                // The rethrow lets the caller see that validation failed with an exception, which
                // is distinct from a normal negative result.
                throw;
            }
            // Returns the manager's User result.
            return response;
        }

        /// <summary>
        /// function to generate jwt token
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("generateJwtToken")]
        public string GenerateJwtToken([FromBody] User user)
        {
            // Starts as an empty string; a token string replaces it only if the manager returns
            // one. The action has no [Authorize] attribute.
            string response = "";
            try
            {
                // The body binds to a User, and its TenantCode and currentUser drive the trace
                // decision. A null body fails here.
                bool isTraceEnabled = NLogger.CheckEnableNLog(user.TenantCode, "api") && NLogger.CheckUserTraceNLog(user.TenantCode, user.currentUser != null ? user.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);

                if (isTraceEnabled)
                {
                    // The whole User object is serialized into methodInput for the start entry.
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), user);
                    // ModuleId is compared with null, so a missing value logs module 0. Otherwise
                    // Convert.ToInt16 converts it, for example 3 to 3.
                    NLogger.AddLogDetails((user == null || user.ModuleId == null) ? 0 : Convert.ToInt16(user.ModuleId), user.TenantCode, user.currentUser != null ? user.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                // Token creation is delegated entirely to UserManager.GenerateJwtToken, which
                // receives the User and the stored options.
                response = _userManager.GenerateJwtToken(user, _defaultSetting);

                if (isTraceEnabled)
                {
                    // End entry; the token itself is not written to the log.
                    NLogger.AddLogDetails((user == null || user.ModuleId == null) ? 0 : Convert.ToInt16(user.ModuleId), user.TenantCode, user.currentUser != null ? user.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                // Exception logging is checked against the tenant in the bound User.
                if (NLogger.CheckExceptionNLog(user.TenantCode, "api"))
                {
                    // The User is serialized now if tracing had not done it.
                    if (methodInput == string.Empty)
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), user);
                    string variables = NLogger.GetSerializedData(ex, "", "", "", "");
                    // Exception entry with the same module fallback as the start entry.
                    NLogger.AddLogDetails((user == null || user.ModuleId == null) ? 0 : Convert.ToInt16(user.ModuleId), user.TenantCode, user.currentUser != null ? user.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), variables);
                }
                // Rethrows the original exception.
                throw;
            }
            // Returns the token string produced by the manager.
            return response;
        }

        /// <summary>
        /// function to get distributors
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        [Authorize]
        [HttpPost]
        [Route("GetIxberiaDistributors")]
        public List<CSSIxberiaDistributor> GetIxberiaDistributors([FromBody] Dictionary<string, string> dictionary)
        {
            // Null until the distributor lookup returns.
            List<CSSIxberiaDistributor> response = null;
            try
            {
                // TenantCode is required; the trace user is the optional currentUser key.
                bool isTraceEnabled = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);

                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    // Start entry for the distributor lookup.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                // Only the tenant code reaches the manager. Convert.ToString on a string value
                // returns it unchanged, so the other keys are used for logging only.
                response = _userManager.GetIxberiaDistributors(Convert.ToString(dictionary["TenantCode"]));
                if (isTraceEnabled)
                {
                    // End entry written when tracing is on.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                // Per-tenant exception logging switch.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api"))
                {
                    // Serializes the parameters if they were not built for the start entry.
                    if (methodInput == string.Empty)
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    string variables = NLogger.GetSerializedData(ex, "", "", "", "");
                    // Exception entry before the rethrow.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), variables);
                }
                // Original exception propagates.
                throw;
            }
            // Returns the distributor list from the manager.
            return response;
        }

        /// <summary>
        /// function to get culture
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        [Authorize]
        [HttpPost]
        [Route("GetCulture")]
        public List<Culture> GetCulture([FromBody] Dictionary<string, string> dictionary)
        {
            // Null until the culture list is returned.
            List<Culture> response = null;
            try
            {
                // Same tenant and user trace decision as the lookup above.
                bool isTraceEnabled = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);

                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    // Start entry for the culture lookup.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                // As with the distributors, the manager receives only the tenant code.
                response = _userManager.GetCulture(Convert.ToString(dictionary["TenantCode"]));
                if (isTraceEnabled)
                {
                    // End entry paired with the start entry.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                // Exception logging is checked for the tenant.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api"))
                {
                    // Builds the parameter text if needed.
                    if (methodInput == string.Empty)
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    string variables = NLogger.GetSerializedData(ex, "", "", "", "");
                    // Exception entry with message and stack trace.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), variables);
                }
                // Rethrown unchanged.
                throw;
            }
            // Returns the culture list.
            return response;
        }

        /// <summary>
        /// function to update new password
        /// </summary>
        /// <param name="dictionary"></param>
        [HttpPost]
        [Route("UpdateNewPassword")]
        public void UpdateNewPassword([FromBody] Dictionary<string, string> dictionary)
        {
            // The action returns nothing and has no [Authorize] attribute. It is one of two
            // actions that log through WithoutPasswords.
            try
            {
                // Trace decision on the TenantCode and optional currentUser keys.
                bool isTraceEnabled = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);

                if (isTraceEnabled)
                {
                    // The logged parameters come from a masked copy. A key such as NewPassword is
                    // logged as "***", while TenantCode keeps its value.
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), WithoutPasswords(dictionary));
                    // Start entry using the masked parameter text.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                // The original, unmasked dictionary goes to the manager. Masking affects only what
                // is logged.
                _userManager.UpdateNewPassword(dictionary);
                if (isTraceEnabled)
                {
                    // End entry; it has no parameter text, so no password values are involved.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                // Exception logging is checked for the tenant.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api"))
                {
                    // The exception path also serializes the masked copy, so password values stay
                    // out of the log on failure as well.
                    if (methodInput == string.Empty)
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), WithoutPasswords(dictionary));
                    string variables = NLogger.GetSerializedData(ex, "", "", "", "");
                    // Exception entry with the masked parameters.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), variables);
                }
                // Rethrows so the caller knows the password was not updated.
                throw;
            }
        }



        /// <summary>
        /// function to get ad users
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        [Authorize]
        [HttpPost]
        [Route("GetADUserList")]
        public List<ADUsers> GetADUserList([FromBody] Dictionary<string, string> dictionary)
        {
            // Null until the directory user list is returned.
            List<ADUsers> response = null;
            try
            {
                // currentUser is optional for the trace decision.
                bool isTraceEnabled = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);

                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    // Start entry for the directory user query.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                // Unlike the logging expressions, this call reads currentUser without ContainsKey.
                // A body without that key throws KeyNotFoundException, and a null value throws
                // NullReferenceException from ToString. The full dictionary is passed along with
                // the tenant and user.
                response = _userManager.GetADUserList(dictionary, dictionary["TenantCode"].ToString(), dictionary["currentUser"].ToString());
                if (isTraceEnabled)
                {
                    // End entry when traced.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                // Exception logging is checked per tenant.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api"))
                {
                    // Serializes the body if tracing did not.
                    if (methodInput == string.Empty)
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    string variables = NLogger.GetSerializedData(ex, "", "", "", "");
                    // Exception entry before the rethrow.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), variables);
                }
                // Rethrown unchanged.
                throw;
            }
            // Returns the list from GetADUserList.
            return response;
        }

        /// <summary>
        /// function to check duplicate user
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        [Authorize]
        [HttpPost]
        [Route("CheckDuplicateUser")]
        public bool CheckDuplicateUser([FromBody] Dictionary<string, string> dictionary)
        {
            // False until the manager answers. An exception is rethrown rather than reported as
            // false.
            bool response = false;
            try
            {
                // This action takes the trace user from the UserName key, the name being checked,
                // not from currentUser. A missing UserName gives an empty string.
                bool isTraceEnabled = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("UserName") && dictionary["UserName"] != null ? dictionary["UserName"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);

                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    // Start entry attributed to the UserName value.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"].ToString(), dictionary.ContainsKey("UserName") && dictionary["UserName"] != null ? dictionary["UserName"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                // The whole dictionary goes to CheckDuplicateUser, and its bool is returned
                // unchanged.
                response = _userManager.CheckDuplicateUser(dictionary);
                if (isTraceEnabled)
                {
                    // End entry attributed to the same UserName value.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("UserName") && dictionary["UserName"] != null ? dictionary["UserName"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                // Exception logging is checked per tenant.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api"))
                {
                    // Serializes the body if needed.
                    if (methodInput == string.Empty)
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    string variables = NLogger.GetSerializedData(ex, "", "", "", "");
                    // Exception entry attributed to UserName, as on the traced path.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("UserName") && dictionary["UserName"] != null ? dictionary["UserName"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), variables);
                }
                // Rethrow so a failed check is not mistaken for "no duplicate".
                throw;
            }
            // Returns the manager's duplicate flag.
            return response;
        }

        /// <summary>
        /// function to check duplicate employee
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        [Authorize]
        [HttpPost]
        [Route("CheckDuplicateEmp")]
        public bool CheckDuplicateEmp([FromBody] Dictionary<string, string> dictionary)
        {
            // False until the employee check returns.
            bool response = false;
            try
            {
                // Unlike CheckDuplicateUser, this check attributes its log entries to currentUser.
                bool isTraceEnabled = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);

                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    // Start entry for the employee duplicate check.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                // The whole dictionary is passed to CheckDuplicateEmp; which keys it compares is
                // decided there.
                response = _userManager.CheckDuplicateEmp(dictionary);
                if (isTraceEnabled)
                {
                    // End entry when traced.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                // Exception logging is checked per tenant.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api"))
                {
                    // Serializes the body if tracing did not.
                    if (methodInput == string.Empty)
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    string variables = NLogger.GetSerializedData(ex, "", "", "", "");
                    // Exception entry before the rethrow.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), variables);
                }
                // Rethrown rather than returned as false.
                throw;
            }
            // Returns the employee duplicate flag.
            return response;
        }

        /// <summary>
        /// function to check duplicate email
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        [Authorize]
        [HttpPost]
        [Route("CheckDuplicateEmail")]
        public bool CheckDuplicateEmail([FromBody] Dictionary<string, string> dictionary)
        {
            // False until the e-mail check returns.
            bool response = false;
            try
            {
                // Like CheckDuplicateUser, this action attributes its entries to the UserName key.
                bool isTraceEnabled = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("UserName") && dictionary["UserName"] != null ? dictionary["UserName"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);

                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    // Start entry for the e-mail duplicate check.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"].ToString(), dictionary.ContainsKey("UserName") && dictionary["UserName"] != null ? dictionary["UserName"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                // The full body is passed to CheckDuplicateEmail.
                response = _userManager.CheckDuplicateEmail(dictionary);
                if (isTraceEnabled)
                {
                    // End entry attributed to UserName.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("UserName") && dictionary["UserName"] != null ? dictionary["UserName"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                // Exception logging is checked per tenant.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api"))
                {
                    // Serializes the body if needed.
                    if (methodInput == string.Empty)
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    string variables = NLogger.GetSerializedData(ex, "", "", "", "");
                    // Exception entry attributed to UserName.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("UserName") && dictionary["UserName"] != null ? dictionary["UserName"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), variables);
                }
                // Rethrown unchanged.
                throw;
            }
            // Returns the e-mail duplicate flag.
            return response;
        }


        /// <summary>
        /// function to get culture for user
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("GetCultureForUser")]
        public User GetCultureForUser([FromBody] Dictionary<string, string> dictionary)
        {
            // Null until the manager returns. This action has no [Authorize] attribute.
            User response = null;
            try
            {
                // Trace decision on TenantCode and the optional currentUser.
                bool isTraceEnabled = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);

                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    // Start entry for the per-user culture lookup.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                // UserId is parsed with Convert.ToInt32, so "9" becomes 9 and a null value gives
                // 0. The tenant code and the current user, with its empty fallback, are passed
                // alongside it.
                response = _userManager.GetCultureForUser(Convert.ToInt32(dictionary["UserId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty);
                if (isTraceEnabled)
                {
                    // End entry when traced.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                // Exception logging is checked per tenant.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api"))
                {
                    // Serializes the body if tracing did not.
                    if (methodInput == string.Empty)
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    string variables = NLogger.GetSerializedData(ex, "", "", "", "");
                    // Exception entry before the rethrow.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), variables);
                }
                // Rethrown unchanged.
                throw;
            }
            // Returns the User that carries the culture data.
            return response;
        }


        /// <summary>
        /// function to generate link for forgot password
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("GenerateLinkForgotPassword")]
        public UserDetails GenerateLinkForgotPassword([FromBody] Dictionary<string, string> dictionary)
        {
            // Null until the manager returns the UserDetails for the reset link. This action has
            // no [Authorize] attribute.
            UserDetails response = null;
            try
            {
                // Trace decision on TenantCode and the optional currentUser.
                bool isTraceEnabled = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);

                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    // Start entry; the whole body is serialized without masking, unlike the two
                    // password-changing actions.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                // Link generation and whatever it sends are handled inside
                // GenerateLinkForgotPassword. The controller only relays the body.
                response = _userManager.GenerateLinkForgotPassword(dictionary);
                if (isTraceEnabled)
                {
                    // End entry when traced.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                // Exception logging is checked per tenant.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api"))
                {
                    // Serializes the body if needed.
                    if (methodInput == string.Empty)
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    string variables = NLogger.GetSerializedData(ex, "", "", "", "");
                    // Exception entry before the rethrow.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), variables);
                }
                // Rethrown unchanged.
                throw;
            }
            // Returns the UserDetails produced by the manager.
            return response;
        }

        /// <summary>
        /// function to change password
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        [Authorize]
        [HttpPost]
        [Route("ChangePassword")]
        public User ChangePassword([FromBody] Dictionary<string, string> dictionary)
        {
            // Null until ChangePassword returns a User.
            User response = null;
            try
            {
                // Trace decision on TenantCode and the optional currentUser.
                bool isTraceEnabled = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);

                if (isTraceEnabled)
                {
                    // Masked copy again: keys containing "password" in any letter case, such as
                    // OldPassword or ConfirmPassword, are logged as "***".
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), WithoutPasswords(dictionary));
                    // Start entry with the masked parameters.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }


                // The manager receives the unmasked dictionary it needs to change the password.
                response = _userManager.ChangePassword(dictionary);
                if (isTraceEnabled)
                {
                    // End entry when traced.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                // Exception logging is checked per tenant.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api"))
                {
                    // The exception path serializes the masked copy too, not the raw body.
                    if (methodInput == string.Empty)
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), WithoutPasswords(dictionary));
                    string variables = NLogger.GetSerializedData(ex, "", "", "", "");
                    // Exception entry with masked parameters.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), variables);
                }
                // Rethrown so the caller learns the change failed.
                throw;
            }
            // Returns the User from ChangePassword.
            return response;
        }

        /// <summary>
        /// function to validate license
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        [Authorize]
        [HttpPost]
        [Route("ValidateLic")]
        public string ValidateLic([FromBody] Dictionary<string, string> dictionary)
        {
            // Empty until ValidateLic returns its string result.
            string response = "";
            try
            {
                // Trace decision on TenantCode and the optional currentUser.
                bool isTraceEnabled = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);

                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    // Start entry for the license check.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                // The whole body goes to ValidateLic; the meaning of the returned string is
                // defined there.
                response = _userManager.ValidateLic(dictionary);
                if (isTraceEnabled)
                {
                    // End entry when traced.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                // Exception logging is checked per tenant.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api"))
                {
                    // Serializes the body if needed.
                    if (methodInput == string.Empty)
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    string variables = NLogger.GetSerializedData(ex, "", "", "", "");
                    // Exception entry before the rethrow.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), variables);
                }
                // Rethrown unchanged.
                throw;
            }
            // Returns the license result string.
            return response;
        }

        /// <summary>
        /// function to get user names
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        [Authorize]
        [HttpPost]
        [Route("GetUserNames")]
        public List<User> GetUserNames([FromBody] Dictionary<string, string> dictionary)
        {
            // Null until the name list is returned.
            List<User> response = null;
            try
            {
                // Trace decision on TenantCode and the optional currentUser.
                bool isTraceEnabled = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);

                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    // Start entry for the name lookup.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                // The full body is passed to GetUserNames, which returns a list of User objects.
                response = _userManager.GetUserNames(dictionary);
                if (isTraceEnabled)
                {
                    // End entry when traced.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                // Exception logging is checked per tenant.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api"))
                {
                    // Serializes the body if needed.
                    if (methodInput == string.Empty)
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    string variables = NLogger.GetSerializedData(ex, "", "", "", "");
                    // Exception entry before the rethrow.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), variables);
                }
                // Rethrown unchanged.
                throw;
            }
            // Returns the user list.
            return response;
        }

        /// <summary>
        /// function to Authenticate using login credentials
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("Authenticate")]
        public User Authenticate([FromBody] Dictionary<string, string> dictionary)
        {
            // Null until authentication returns. This action has no [Authorize] attribute.
            User response = null;
            try
            {
                // Trace decision on TenantCode and the optional currentUser.
                bool isTraceEnabled = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);

                if (isTraceEnabled)
                {
                    // Only the ClientId value is serialized, not the whole body, so ClientId is a
                    // required key whenever tracing is on. Without it this line throws
                    // KeyNotFoundException.
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary["ClientId"]);
                    // Start entry whose parameter text holds only the ClientId.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                // Authenticate receives the full dictionary and the stored options object and
                // returns the authenticated User.
                response = _userManager.Authenticate(dictionary, _defaultSetting);
                if (isTraceEnabled)
                {
                    // End entry when traced.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                // Exception logging is checked per tenant.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api"))
                {
                    // The exception path also logs only ClientId, so that key is read here as well
                    // when parameters were not built earlier.
                    if (methodInput == string.Empty)
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary["ClientId"]);
                    string variables = NLogger.GetSerializedData(ex, "", "", "", "");
                    // Exception entry before the rethrow.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), variables);
                }
                // Rethrown unchanged.
                throw;
            }
            // Returns the User from Authenticate.
            return response;
        }

        /// <summary>
        /// function to insert user session data
        /// </summary>
        /// <param name="sessionData"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("InsertUserSessionData")]
        public int InsertUserSessionData([FromBody] UserSessionDetails sessionData)
        {
            // 0 until InsertSessionData returns. This action has no [Authorize] attribute.
            int response = 0;
            try
            {
                // The body binds to UserSessionDetails, whose TenantCode and UserName drive
                // tracing. A null UserName becomes an empty string.
                bool isTraceEnabled = NLogger.CheckEnableNLog(sessionData.TenantCode, "api") && NLogger.CheckUserTraceNLog(sessionData.TenantCode, sessionData.UserName != null ? sessionData.UserName : string.Empty, LoggingConstants.CALL_FROM_COMMON);

                if (isTraceEnabled)
                {
                    // The whole session object is serialized for the start entry.
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), sessionData);
                    // ModuleId is used directly from the typed model, with no string conversion.
                    NLogger.AddLogDetails((sessionData != null ? sessionData.ModuleId : 0), sessionData.TenantCode, sessionData.UserName != null ? sessionData.UserName : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                // The manager's integer result is returned unchanged.
                response = _userManager.InsertSessionData(sessionData);
                if (isTraceEnabled)
                {
                    // End entry when traced.
                    NLogger.AddLogDetails((sessionData != null ? sessionData.ModuleId : 0), sessionData.TenantCode, sessionData.UserName != null ? sessionData.UserName : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                // Exception logging is checked against the session's tenant.
                if (NLogger.CheckExceptionNLog(sessionData.TenantCode, "api"))
                {
                    // Serializes the session object if needed.
                    if (methodInput == string.Empty)
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), sessionData);
                    string variables = NLogger.GetSerializedData(ex, "", "", "", "");
                    // Exception entry before the rethrow.
                    NLogger.AddLogDetails((sessionData != null ? sessionData.ModuleId : 0), sessionData.TenantCode, sessionData.UserName != null ? sessionData.UserName : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), variables);
                }
                // Rethrown unchanged.
                throw;
            }
            // Returns the integer from InsertSessionData.
            return response;
        }

        /// <summary>
        /// function to check login exist
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("CheckLoginExist")]
        public int CheckLoginExist([FromBody] Dictionary<string, string> dictionary)
        {
            // 0 until CheckLoginExist returns. This action has no [Authorize] attribute.
            int response = 0;
            try
            {
                // Entries are attributed to the UserName key, like the duplicate-name checks.
                bool isTraceEnabled = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("UserName") && dictionary["UserName"] != null ? dictionary["UserName"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);

                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    // Start entry attributed to UserName.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"].ToString(), dictionary.ContainsKey("UserName") && dictionary["UserName"] != null ? dictionary["UserName"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                // The full body is passed on; the integer result comes back as it is.
                response = _userManager.CheckLoginExist(dictionary);
                if (isTraceEnabled)
                {
                    // End entry when traced.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("UserName") && dictionary["UserName"] != null ? dictionary["UserName"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                // Exception logging is checked per tenant.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api"))
                {
                    // Serializes the body if needed.
                    if (methodInput == string.Empty)
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    string variables = NLogger.GetSerializedData(ex, "", "", "", "");
                    // Exception entry attributed to UserName.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("UserName") && dictionary["UserName"] != null ? dictionary["UserName"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), variables);
                }
                // Rethrown unchanged.
                throw;
            }
            // Returns the manager's integer result.
            return response;
        }

        /// <summary>
        /// function to get user by user name
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("GetUserByUserName")]
        public UserDetails GetUserByUserName([FromBody] Dictionary<string, string> dictionary)
        {
            // Null until the lookup returns. This action has no [Authorize] attribute.
            UserDetails response = null;
            try
            {
                // Entries are attributed to the UserName being looked up.
                bool isTraceEnabled = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("UserName") && dictionary["UserName"] != null ? dictionary["UserName"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);

                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    // Start entry for the lookup by name.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"].ToString(), dictionary.ContainsKey("UserName") && dictionary["UserName"] != null ? dictionary["UserName"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                // The full body goes to GetUserByUserName, which returns UserDetails.
                response = _userManager.GetUserByUserName(dictionary);
                if (isTraceEnabled)
                {
                    // End entry when traced.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("UserName") && dictionary["UserName"] != null ? dictionary["UserName"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                // Exception logging is checked per tenant.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api"))
                {
                    // Serializes the body if needed.
                    if (methodInput == string.Empty)
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    string variables = NLogger.GetSerializedData(ex, "", "", "", "");
                    // Exception entry attributed to UserName.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("UserName") && dictionary["UserName"] != null ? dictionary["UserName"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), variables);
                }
                // Rethrown unchanged.
                throw;
            }
            // Returns the UserDetails found.
            return response;
        }


        /// <summary>
        /// function to generate otp
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("GenerateOTP")]
        public bool GenerateOTP([FromBody] Dictionary<string, string> dictionary)
        {
            // False until GenerateOTP returns. This action has no [Authorize] attribute.
            bool response = false;
            try
            {
                // Trace decision on TenantCode and the optional currentUser.
                bool isTraceEnabled = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);

                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    // Start entry with the whole body serialized.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                // The manager handles the one-time code itself; the controller relays only its
                // bool.
                response = _userManager.GenerateOTP(dictionary);
                if (isTraceEnabled)
                {
                    // End entry when traced.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                // Exception logging is checked per tenant.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api"))
                {
                    // Serializes the body if needed.
                    if (methodInput == string.Empty)
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    // Serializes the exception for the variables column of the exception entry.
                    string variables = NLogger.GetSerializedData(ex, "", "", "", "");
                    // Exception entry before the rethrow.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), variables);
                }
                // Rethrown rather than reported as false.
                throw;
            }
            // Returns the manager's bool.
            return response;
        }

        /// <summary>
        /// function to validate super user
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("ValidateSuperUser")]
        public bool ValidateSuperUser([FromBody] Dictionary<string, string> dictionary)
        {
            // False until the check returns. This action writes no log entries and has no
            // [Authorize] attribute.
            bool response = false;
            try
            {
                // UserName and TenantCode are both required keys; a missing one throws
                // KeyNotFoundException, which the catch below rethrows.
                response = _userManager.ValidateSuperUser(dictionary["UserName"], dictionary["TenantCode"]);
            }
            catch (Exception)
            {
                // Rethrows unchanged; no logging happens on this path.
                throw;
            }
            // Returns the super-user flag.
            return response;
        }

        /// <summary>
        /// function to sync user
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("SyncEmployeeName")]
        public bool SyncEmployeeName([FromBody] Dictionary<string, string> dictionary)
        {
            // False until the sync returns. This action has no [Authorize] attribute.
            bool response = false;
            try
            {
                // The user trace check is made with CALL_FROM_AD instead of CALL_FROM_COMMON. It
                // reads the key currentUser, with a lower-case c.
                bool isTraceEnabled = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_AD);

                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    // The log entries read CurrentUser, with a capital C. Because dictionary keys
                    // are case-sensitive, a body carrying only currentUser is traced but logged
                    // with an empty user.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"].ToString(), dictionary.ContainsKey("CurrentUser") && dictionary["CurrentUser"] != null ? dictionary["CurrentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                // The full body is passed to SyncEmpName, and its bool result is returned.
                response = _userManager.SyncEmpName(dictionary);
                if (isTraceEnabled)
                {
                    // End entry, also attributed through the CurrentUser key.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("CurrentUser") && dictionary["CurrentUser"] != null ? dictionary["CurrentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                // Exception logging is checked per tenant, using the "api" setting like the other
                // actions.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api"))
                {
                    // Serializes the body if needed.
                    if (methodInput == string.Empty)
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    string variables = NLogger.GetSerializedData(ex, "", "", "", "");
                    // Exception entry before the rethrow.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || dictionary["moduleId"] == null) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"], dictionary.ContainsKey("CurrentUser") && dictionary["CurrentUser"] != null ? dictionary["CurrentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), variables);
                }
                // Rethrown unchanged.
                throw;
            }
            // Returns the sync result.
            return response;
        }

        /// <summary>
        /// Requires authorization and passes the body straight to GetAzureAdGroups. It writes no
        /// log entries, and its catch only rethrows.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAzureADGroups")]
        public List<AzureADGroups> GetAzureADGroups([FromBody] Dictionary<string, string> reqDictionary)
        {
            try
            {
                // The whole request dictionary goes to the manager, and its group list is returned
                // as it is.
                return _userManager.GetAzureAdGroups(reqDictionary);
            }
            catch (Exception)
            {
                // Bare rethrow that keeps the stack trace.
                throw;
            }
        }

        /// <summary>
        /// Requires authorization and relays the body to GetAzureADUserList without any logging.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAzureADUserList")]
        public List<AzureADUsers> GetAzureADUserList([FromBody] Dictionary<string, string> reqDictionary)
        {
            try
            {
                // The manager's list is returned directly.
                return _userManager.GetAzureADUserList(reqDictionary);
            }
            catch (Exception)
            {
                // Bare rethrow that keeps the stack trace.
                throw;
            }
        }

        /// <summary>
        /// copy of the request with password values hidden, for logging
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        private static Dictionary<string, string> WithoutPasswords(Dictionary<string, string> dictionary)
        {
            // Builds a new dictionary, so the caller's dictionary, which still goes to the
            // manager, keeps its real values.
            Dictionary<string, string> safeCopy = new Dictionary<string, string>();
            // A null input gives an empty copy rather than an exception, so the logging calls can
            // pass the body without checking it first.
            if (dictionary == null)
                return safeCopy;
            // Copies every entry, masking by key name only. For example,
            // {"TenantCode":"T1","NewPassword":"x"} becomes
            // {"TenantCode":"T1","NewPassword":"***"}.
            foreach (KeyValuePair<string, string> item in dictionary)
            {
                // The match is a case-insensitive ordinal substring search, so "password",
                // "Password" and "NEWPASSWORD" are all masked. Keys that do not contain that word
                // are copied unchanged.
                safeCopy[item.Key] = item.Key.IndexOf("password", StringComparison.OrdinalIgnoreCase) >= 0 ? "***" : item.Value;
            }
            // Returns the copy, which holds the same number of keys as the input.
            return safeCopy;
        }
    }
}
