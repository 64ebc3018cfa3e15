/*
 * Exposes notification set-up operations as authorized HTTP POST endpoints under
 * api/NotificationSetUp. Each endpoint hands its JSON body to NotificationSetUpManager and returns
 * what the manager produces, except Delete, which returns nothing. Every action follows the same
 * sequence: decide from the tenant code and user whether tracing is on, log a start entry with the
 * serialized parameters, call the manager, then log an end entry. On any exception it instead logs
 * the message, stack trace and serialized exception, then rethrows the exception unchanged. Most
 * actions read the tenant, user and module from loose string keys in the body, while GetNotifList,
 * Save and Update first parse one JSON-valued entry into a typed request and take those values
 * from it.
 */
using eForms.ErrorHandling;
using eForms.Logging;
using eForms.Master;
using eForms.Model.Common;
using eForms.Model.Master;
using eForms.Model.Request;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Distributed;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NLog;
using System;
using System.Collections.Generic;
using System.Reflection;


namespace eForms.WebAPI.Controllers
{
    /// <summary>
    /// The class route combines with each action's Route attribute, so Add is reached at
    /// api/NotificationSetUp/Add, and Produces fixes the response content type to JSON.
    /// </summary>
    [Produces("application/json")]
    [Route("api/NotificationSetUp")]
    public class NotificationSetUpController : Controller
    {
        /// <summary>
        /// Manager supplied by dependency injection; every action delegates its real work to it and
        /// adds only logging around the call.
        /// </summary>
        private NotificationSetUpManager _notifSetUpManager;
        /// <summary>
        /// Cache supplied by dependency injection and handed to the logger in the constructor; no
        /// action reads it directly.
        /// </summary>
        private readonly IDistributedCache _distributedCache;
        /// <summary>
        /// Serialized method parameters, filled by the start-of-method log step and reused by the
        /// exception step. Because it is an instance field, an exception entry prints text captured
        /// earlier by the same controller instance, and the catch block only rebuilds it while it
        /// is still empty.
        /// </summary>
        private string methodInput = string.Empty;
        /// <summary>
        /// Origin tag written with every log entry from this controller.
        /// </summary>
        private string source = "API";

        /// <summary>
        /// Both dependencies come from the container and are stored before any action runs.
        /// </summary>
        public NotificationSetUpController(NotificationSetUpManager notifSetUpManager, IDistributedCache distributedCache)
        {
            _notifSetUpManager = notifSetUpManager;
            _distributedCache = distributedCache;
            NLogger nLogger = new(_distributedCache);
        }


        /// <summary>
        /// Returns the list the manager builds from the whole body. The body maps names to
        /// arbitrary JSON values, and its MasterRequest entry must hold a serialized MasterRequest.
        /// That parsed object only supplies the tenant code, current user and module id for log
        /// entries, while the manager receives the untouched dictionary.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetNotifList")]
        public List<NotificationSetUp> GetNotifList([FromBody] Dictionary<string, object> dictionary)
        {
            List<NotificationSetUp> list = null;
            // Filled only on the failure path, with the serialized exception.
            string serializedData = string.Empty;

            // Parsed before the try block, so a missing MasterRequest key or malformed JSON
            // reaches the caller without any exception log entry. The entry's text form is read as
            // JSON; for example {"TenantCode":"T1","currentUser":"u1"} gives req.TenantCode "T1"
            // and req.currentUser "u1".
            MasterRequest req= JsonConvert.DeserializeObject<MasterRequest>(dictionary["MasterRequest"].ToString());
            
            try
            {
                // Tracing needs both checks: the tenant must have logging enabled for the "api"
                // channel, and the user must be traced. The && short-circuits, so the user check
                // is skipped when the tenant check fails, and a null currentUser is sent as an
                // empty string.
                bool enableLogger= NLogger.CheckEnableNLog(req.TenantCode, "api") && NLogger.CheckUserTraceNLog(req.TenantCode, req.currentUser != null ? req.currentUser : string.Empty, eForms.Logging.LoggingConstants.CALL_FROM_COMMON);

                if(enableLogger)
                {
                    // Parameters are captured only when tracing is on; otherwise methodInput stays
                    // empty, which tells the catch block to build it.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    // The module id falls back to 0 when the value is null. The method name is
                    // built by reflection as type plus method, giving
                    // NotificationSetUpController.GetNotifList.
                    NLogger.AddLogDetails(req?.ModuleId ?? 0, req.TenantCode, req.currentUser != null ? req.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                // The full dictionary, not the parsed request, goes to the manager.
                list = _notifSetUpManager.GetNotifList(dictionary);

                // Reuses the flag computed before the call, so start and end entries are written
                // as a pair or not at all. If the manager throws, control jumps to the catch block
                // and no end entry is written.
                if(enableLogger)
                    NLogger.AddLogDetails(req?.ModuleId ?? 0, req.TenantCode, req.currentUser != null ? req.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
            }
            catch (System.Exception ex)
            {
                // Exception logging has its own tenant switch, independent of the tracing checks,
                // so failures can be recorded even when start and end entries are off.
                if(NLogger.CheckExceptionNLog(req.TenantCode, "api"))
                {
                    // Builds the parameter text only if the start step did not, so it is
                    // serialized at most once per failure.
                    if(methodInput.Equals(string.Empty))
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);

                    // The whole exception is serialized here, and its message and stack trace are
                    // also passed as separate fields.
                    serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(req?.ModuleId ?? 0, req.TenantCode, req.currentUser != null ? req.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, System.Convert.ToString(ex.Message), System.Convert.ToString(ex.StackTrace), serializedData);
                }
                // A bare throw rethrows the original exception with its stack trace intact, so the
                // caller or the framework still sees the failure after it is logged.
                throw;
            }
            
            // Reached only when the manager returned normally.
            return list;
        }


        /// <summary>
        /// Passes the string dictionary to the manager's Add and returns its result. TenantCode is
        /// required, while currentUser and moduleId are optional. A default dictionary compares
        /// keys case-sensitively, so these keys must be sent with exactly this casing.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("Add")]
        public NotificationSetUp Add([FromBody] Dictionary<string, string> dictionary)
        {
            // Assigned only by the manager call.
            NotificationSetUp getResult = null;
            string serializedData = string.Empty;
            try
            {
                // A missing TenantCode key throws KeyNotFoundException at this first lookup,
                // inside the try block. currentUser counts only when present and non-null;
                // otherwise the trace check receives an empty string.
                bool enableLogger= NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty,eForms.Logging.LoggingConstants.CALL_FROM_COMMON);

                if (enableLogger)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    // moduleId is parsed with Convert.ToInt16: "12" becomes 12, and an absent or
                    // null value becomes 0. Text that is not a whole number, or that lies outside
                    // -32768 to 32767, throws.
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] is not null) ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                // The manager receives the same dictionary the logging read, unchanged.
                getResult = _notifSetUpManager.Add(dictionary);

                // Written only after the manager returned, using the same module, tenant and user
                // values as the start entry.
                if(enableLogger)
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] is not null) ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
            }
            catch (System.Exception ex)
            {
                // Uses the same exception switch as the other actions, keyed by the body's
                // TenantCode.
                if(NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    // Empty only when tracing was off or the field was never filled in this
                    // instance.
                    if(methodInput.Equals(string.Empty))
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);

                    serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] is not null) ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, System.Convert.ToString(ex.Message), System.Convert.ToString(ex.StackTrace), serializedData);
                }
                // Rethrows after logging so the request still fails.
                throw;
            }
            
            return getResult;
        }


        /// <summary>
        /// Passes the string dictionary to the manager's Edit, with the same key rules and logging
        /// steps as Add; only the manager method and the result variable differ.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("Edit")]
        public NotificationSetUp Edit([FromBody] Dictionary<string, string> dictionary)
        {
            NotificationSetUp tempResult = null;
            string serializedData = string.Empty;
            try
            {
                // Same two-step tracing decision as Add, short-circuiting on the tenant check.
                bool enableLogger= NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty,eForms.Logging.LoggingConstants.CALL_FROM_COMMON);

                if(enableLogger)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] is not null) ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                // Whatever the manager returns is passed straight back as the response body.
                tempResult = _notifSetUpManager.Edit(dictionary);

                if(enableLogger)
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] is not null) ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
            }
            catch (System.Exception ex)
            {
                // Exception logging here depends only on the tenant switch, not on enableLogger.
                if(NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if(methodInput.Equals(string.Empty))
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);

                    serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] is not null) ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, System.Convert.ToString(ex.Message), System.Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            
            return tempResult;
        }


        /// <summary>
        /// Returns the result of the manager's GetAction for the given dictionary, keeping the same
        /// key rules and logging steps as Add.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAction")]
        public NotificationSetUp GetAction([FromBody] Dictionary<string, string> dictionary)
        {
            NotificationSetUp getResult = null;
            string serializedData = string.Empty;
            try
            {
                // TenantCode must be present here; currentUser is optional and empty when absent
                // or null.
                bool enableLogger= NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, eForms.Logging.LoggingConstants.CALL_FROM_COMMON);

                if (enableLogger)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] is not null) ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                // The dictionary goes to the manager exactly as bound from the request body.
                getResult = _notifSetUpManager.GetAction(dictionary);

                if(enableLogger)
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] is not null) ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
            }
            catch (System.Exception ex)
            {
                if(NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if(methodInput.Equals(string.Empty))
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);

                    serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] is not null) ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, System.Convert.ToString(ex.Message), System.Convert.ToString(ex.StackTrace), serializedData);
                }
                // Rethrows the original exception so the framework produces the error response.
                throw;
            }
            
            return getResult;
        }


        /// <summary>
        /// Returns the result of the manager's GetServiceCenter for the given dictionary, with the
        /// same key rules and logging steps as Add.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetServiceCenter")]
        public NotificationSetUp GetServiceCenter([FromBody] Dictionary<string, string> dictionary)
        {
            NotificationSetUp getResult = null;
            string serializedData = string.Empty;
            
 
            try
            {
                // The tracing decision reads TenantCode and currentUser from the body, as in the
                // other dictionary-keyed actions.
                bool enableLogger= NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty,eForms.Logging.LoggingConstants.CALL_FROM_COMMON);

                if (enableLogger)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] is not null) ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                // The manager receives the untouched dictionary.
                getResult = _notifSetUpManager.GetServiceCenter(dictionary);

                if(enableLogger)
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] is not null) ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
            }
            catch (System.Exception ex)
            {
                if(NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if(methodInput.Equals(string.Empty))
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);

                    serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] is not null) ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, System.Convert.ToString(ex.Message), System.Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            
            return getResult;
        }


        /// <summary>
        /// Unlike the dictionary-keyed actions, Save expects the body's NotificationSetUp entry to
        /// hold a JSON-serialized NotificationSetUp. It passes the parsed object, not the
        /// dictionary, to the manager.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("Save")]
        public NotificationSetUp Save([FromBody] Dictionary<string, string> reqDictionary)
        {
            NotificationSetUp getResult = null;
            string serializedData = string.Empty;
            // Parsed outside the try block, so a missing NotificationSetUp key or malformed JSON
            // escapes without an exception log entry.
            NotificationSetUp request = JsonConvert.DeserializeObject<NotificationSetUp>(reqDictionary["NotificationSetUp"].ToString());

            try
            {
                // The tenant comes from the parsed object, and CreatedBy is the user checked for
                // tracing; a null CreatedBy is sent as an empty string.
                bool enableLogger= NLogger.CheckEnableNLog(request.TenantCode, "api") && NLogger.CheckUserTraceNLog(request.TenantCode, request.CreatedBy != null ? request.CreatedBy : string.Empty, eForms.Logging.LoggingConstants.CALL_FROM_COMMON);

                if (enableLogger)
                {
                    // The logged parameters are the raw dictionary, so the entry shows the
                    // serialized text as received rather than the parsed object.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), reqDictionary);
                    NLogger.AddLogDetails(request?.ModuleId ?? 0, request.TenantCode, request.CreatedBy != null ? request.CreatedBy : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                // The manager's Save receives the typed object built above.
                getResult = _notifSetUpManager.Save(request);

                if(enableLogger)
                    NLogger.AddLogDetails(request?.ModuleId ?? 0, request.TenantCode, request.CreatedBy != null ? request.CreatedBy : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
            }
            catch (System.Exception ex)
            {
                // Reads the tenant from the parsed object, which already exists because parsing
                // happens before the try block.
                if (NLogger.CheckExceptionNLog(request.TenantCode, "api"))
                {
                    if (methodInput.Equals(string.Empty))
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), reqDictionary);

                    serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(request?.ModuleId ?? 0, request.TenantCode, request.CreatedBy != null ? request.CreatedBy : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, System.Convert.ToString(ex.Message), System.Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            return getResult;
        }


        /// <summary>
        /// Mirrors Save, but ModifiedBy is the user for tracing and logging instead of CreatedBy,
        /// and the manager's Update receives the parsed object.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("Update")]
        public NotificationSetUp Update([FromBody] Dictionary<string, string> reqDictionary)
        {
            NotificationSetUp getResult = null;
            string serializedData = string.Empty;
            // Parsed before the try block, so parse failures are not logged as exceptions of this
            // method.
            NotificationSetUp request = JsonConvert.DeserializeObject<NotificationSetUp>(reqDictionary["NotificationSetUp"].ToString());

            try
            {
                // Tracing for updates is decided by the tenant and ModifiedBy, with an empty
                // string sent when ModifiedBy is null.
                bool enableLogger= NLogger.CheckEnableNLog(request.TenantCode, "api") && NLogger.CheckUserTraceNLog(request.TenantCode, request.ModifiedBy != null ? request.ModifiedBy : string.Empty, eForms.Logging.LoggingConstants.CALL_FROM_COMMON);

                if (enableLogger)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), reqDictionary);
                    NLogger.AddLogDetails(request?.ModuleId ?? 0, request.TenantCode, request.ModifiedBy != null ? request.ModifiedBy : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                // The object from the request body is handed to the manager as parsed.
                getResult = _notifSetUpManager.Update(request);

                if(enableLogger)
                    NLogger.AddLogDetails(request?.ModuleId ?? 0, request.TenantCode, request.ModifiedBy != null ? request.ModifiedBy : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                
            }
            catch (System.Exception ex)
            {
                if (NLogger.CheckExceptionNLog(request.TenantCode, "api"))
                {
                    if (methodInput.Equals(string.Empty))
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), reqDictionary);

                    serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(request?.ModuleId ?? 0, request.TenantCode, request.ModifiedBy != null ? request.ModifiedBy : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, System.Convert.ToString(ex.Message), System.Convert.ToString(ex.StackTrace), serializedData);
                }
                
                throw;
            }
            
            return getResult;
        }


        /// <summary>
        /// Passes the string dictionary to the manager's Delete and returns nothing. Success is
        /// signalled only by the absence of an exception, which reaches the framework after it is
        /// logged.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("Delete")]
        public void Delete([FromBody] Dictionary<string, string> dictionary)
        {
            string serializedData = string.Empty;

            try
            {
                // Requires TenantCode in the body, like Add; currentUser and moduleId follow the
                // same optional rules.
                bool enableLogger= NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, eForms.Logging.LoggingConstants.CALL_FROM_COMMON);

                if (enableLogger)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] is not null) ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                // No result is kept; the end entry is written as soon as the manager returns.
                _notifSetUpManager.Delete(dictionary);

                if(enableLogger)
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] is not null) ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                
            }
            catch (System.Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput.Equals(string.Empty))
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);

                    serializedData = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] is not null) ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, System.Convert.ToString(ex.Message), System.Convert.ToString(ex.StackTrace), serializedData);
                }
                // Rethrows after logging, so a failed delete still surfaces as an error to the
                // caller.
                throw;
            }
            
        }
        
    }
}
