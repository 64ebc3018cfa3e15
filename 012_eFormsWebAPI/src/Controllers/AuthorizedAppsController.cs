/*
 * Exposes POST endpoints under api/AuthorizedApps that list, add, save, edit, update and delete
 * authorized-app records. Each one hands the request body, or a record parsed from it, to an
 * injected AuthorizedAppsManager and returns the manager's result as JSON. Every action follows
 * the same steps: take tenant, user and module from the body, decide whether tracing is on for
 * that tenant and user, write a start entry, call the manager, write an end entry, and on any
 * exception write an exception entry and rethrow. The methodInput field carries the serialized
 * parameters from the start entry to the exception entry, so they are built once when both entries
 * are written.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using eForms.Common;
using System.Collections.Generic;
using Newtonsoft.Json;
using Microsoft.AspNetCore.Authorization;
using eForms.Model.Master;
using eForms.Master;
using Microsoft.Extensions.Caching.Distributed;
using eForms.Logging;
using System.Reflection;

namespace eForms.WebAPI.Controllers
{
    /// <summary>
    /// Every action here is an authorized POST under this route prefix. Bodies are loose key/value
    /// dictionaries, so a required key is checked only when it is indexed, and a missing one
    /// surfaces as KeyNotFoundException.
    /// </summary>
    [Produces("application/json")]
    [Route("api/AuthorizedApps")]
    public class AuthorizedAppsController : Controller
    {
        /// <summary>
        /// Does the data work; the controller only unpacks requests, logs around each call and
        /// passes results through unchanged.
        /// </summary>
        AuthorizedAppsManager _objAuthorizedAppsManager;
        private readonly IDistributedCache _distributedCache;

        /// <summary>
        /// Serialized request parameters from the current action's start log entry. Catch blocks
        /// compare it with string.Empty to decide whether they still have to build it themselves.
        /// </summary>
        private string methodInput = string.Empty;
        /// <summary>
        /// Source label written into every log entry this controller produces.
        /// </summary>
        private string source = "API";
        public AuthorizedAppsController(AuthorizedAppsManager objAuthorizedAppsManager, IDistributedCache distributedCache)
        {
            _objAuthorizedAppsManager = objAuthorizedAppsManager;
            _distributedCache = distributedCache;

            NLogger log = new NLogger(_distributedCache);
        }


        /// <summary>
        /// The body must hold a "MasterRequest" entry whose text parses as a MasterRequest, which
        /// supplies the tenant, user and module for logging. The whole dictionary, not just the
        /// parsed request, goes to the manager.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAuthorizedAppsList")]
        public List<AuthorizedApps> GetAuthorizedAppsList([FromBody] Dictionary<string, object> dictionary)
        {
            List<AuthorizedApps> retrievedAuthorizedApps = null;
            // This runs before the try, so a missing "MasterRequest" key or JSON that will not
            // parse throws without an exception log entry. The value's ToString text is what gets
            // parsed, so the entry must render as a JSON object.
            MasterRequest masterRequest = JsonConvert.DeserializeObject<MasterRequest>(dictionary["MasterRequest"].ToString());

            try
            {
                // Tracing is on only when NLog is enabled for the tenant at "api" level and user
                // tracing is on for this user. Because && short-circuits, the user check runs only
                // when the tenant check passes. A null currentUser is checked as an empty string.
                bool loggingEnabled = NLogger.CheckEnableNLog(masterRequest.TenantCode, "api") && NLogger.CheckUserTraceNLog(masterRequest.TenantCode, masterRequest.currentUser != null ? masterRequest.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);


                if (loggingEnabled)
                {
                    // Parameters are serialized here and kept in methodInput so the catch block
                    // can reuse them instead of serializing again.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(masterRequest.ModuleId,
                         masterRequest.TenantCode,
                        masterRequest.currentUser!=null? masterRequest.currentUser : string.Empty,
                        MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_START,
                        source,
                        methodInput);
                }

                // The manager receives the raw dictionary, and whatever list it returns, null
                // included, is returned to the caller as is.
                retrievedAuthorizedApps = _objAuthorizedAppsManager.GetAuthorizedAppsList(dictionary);

                // Reuses the flag computed before the call, so a successful call that wrote a
                // start entry also writes a matching end entry.
                if (loggingEnabled)
                {
                    NLogger.AddLogDetails(masterRequest.ModuleId,
                        masterRequest.TenantCode,
                        masterRequest.currentUser != null ? masterRequest.currentUser : string.Empty,
                        MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_END,
                        source);
                }
            }
            catch (Exception exception)
            {
                // Exception logging has its own tenant setting, separate from tracing, so failures
                // can be recorded even when start and end entries are off.
                if (NLogger.CheckExceptionNLog(masterRequest.TenantCode, "api"))
                {
                    // Still empty when tracing was off and no start entry was written. In that
                    // case the parameters are serialized only now, on failure.
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }
                    // The serialized exception is logged together with the message and stack
                    // trace, after the method input and an empty string.
                    var ExceptionData = NLogger.GetSerializedData(exception);
                    NLogger.AddLogDetails(masterRequest.ModuleId,
                       masterRequest.TenantCode,
                       masterRequest.currentUser != null ? masterRequest.currentUser : string.Empty,
                       MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                       LoggingConstants.MSG_METHOD_EXCEPTION,
                       source,
                       methodInput,
                       "",
                       Convert.ToString(exception.Message),
                       Convert.ToString(exception.StackTrace),
                       ExceptionData);
                }
                // A bare throw rethrows with the original stack trace, so the caller sees the
                // manager's exception after it has been logged.
                throw;
            }


            return retrievedAuthorizedApps;
        }

        /// <summary>
        /// The body is a flat string dictionary. TenantCode is required, while currentUser and
        /// moduleId are optional. The dictionary is handed to the manager as it arrives.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("Add")]
        public AuthorizedApps Add([FromBody] Dictionary<string, string> dictionary)
        {
            AuthorizedApps objAuthorizedAdded = null;
            try
            {
                // TenantCode must be present: without it this line throws, and the catch block's
                // own lookup of the key throws the same way, so no exception entry is written.
                bool loggingEnabled = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (loggingEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    // moduleId goes through Convert.ToInt16. An absent or null value gives 0, and
                    // "12" gives 12. A non-numeric value throws FormatException, and a value
                    // outside -32768..32767 throws OverflowException. The conversion runs only
                    // when tracing is on.
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null?Convert.ToInt16(dictionary["moduleId"]) : 0,
                       dictionary["TenantCode"].ToString(),
                       dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty,
                       MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                       LoggingConstants.MSG_METHOD_START,
                       source,
                       methodInput);
                }
                // The manager builds the new record from the dictionary, and that record is the
                // response body.
                objAuthorizedAdded = _objAuthorizedAppsManager.Add(dictionary);
                if (loggingEnabled)
                {
                    // Values in this dictionary are already strings, so dropping ToString here
                    // gives the same arguments as in the start entry.
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0,
                        dictionary["TenantCode"],
                       dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"] : string.Empty,
                        MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_END,
                        source);
                }
            }
            catch (Exception exception)
            {
                // Reads TenantCode again. The catch block keeps the same key requirements as the
                // try body.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }
                    var ExceptionData = NLogger.GetSerializedData(exception);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0,
                       dictionary["TenantCode"],
                      dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"] : string.Empty,
                       MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                       LoggingConstants.MSG_METHOD_EXCEPTION,
                       source,
                       methodInput,
                       "",
                       Convert.ToString(exception.Message),
                       Convert.ToString(exception.StackTrace),
                       ExceptionData);
                }
                // Rethrows after logging, so the client gets the framework's error response rather
                // than a null record.
                throw;
            }


            return objAuthorizedAdded;
        }

        /// <summary>
        /// The body's "AuthorizedApps" entry holds the record as JSON. Tenant, module and user for
        /// logging all come from the parsed record, with CreatedBy used as the user.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("Save")]
        public AuthorizedApps Save([FromBody] Dictionary<string, object> reqDictionary)
        {
            // Parsed before the try, as in the list action, so a missing key or JSON that will not
            // parse is not logged as an exception.
            AuthorizedApps objAuthorized = JsonConvert.DeserializeObject<AuthorizedApps>(reqDictionary["AuthorizedApps"].ToString());
            AuthorizedApps objSaveAuthorizedApps;
            try
            {
                // Tenant and user for the trace check come from the record itself rather than from
                // separate body keys.
                bool loggingEnabled = NLogger.CheckEnableNLog(objAuthorized.TenantCode, "api") && NLogger.CheckUserTraceNLog(objAuthorized.TenantCode, objAuthorized.CreatedBy != null ? objAuthorized.CreatedBy : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (loggingEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), reqDictionary);
                    NLogger.AddLogDetails(objAuthorized.ModuleId,
                       objAuthorized.TenantCode,
                        objAuthorized.CreatedBy != null ? objAuthorized.CreatedBy : string.Empty,
                       MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                       LoggingConstants.MSG_METHOD_START,
                       source,
                       methodInput);
                }

                // CreatedBy is passed as the acting user, with null turned into an empty string.
                // This is the same value the trace check and the log entries use.
                objSaveAuthorizedApps = _objAuthorizedAppsManager.Save(objAuthorized, objAuthorized.CreatedBy != null ? objAuthorized.CreatedBy : string.Empty);

                if (loggingEnabled)
                {
                    NLogger.AddLogDetails(objAuthorized.ModuleId,
                      objAuthorized.TenantCode,
                      objAuthorized.CreatedBy != null ? objAuthorized.CreatedBy : string.Empty,
                       MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                       LoggingConstants.MSG_METHOD_END,
                       source);
                }

            }
            catch (Exception exception)
            {
                // objAuthorized was assigned before the try, so the catch block can always read
                // its TenantCode here.
                if (NLogger.CheckExceptionNLog(objAuthorized.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), reqDictionary);
                    }
                    var ExceptionData = NLogger.GetSerializedData(exception);
                    NLogger.AddLogDetails(
                       objAuthorized.ModuleId,
                      objAuthorized.TenantCode,
                    objAuthorized.CreatedBy != null ? objAuthorized.CreatedBy : string.Empty,
                       MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                       LoggingConstants.MSG_METHOD_EXCEPTION,
                       source,
                       methodInput,
                       "",
                       Convert.ToString(exception.Message),
                       Convert.ToString(exception.StackTrace),
                       ExceptionData);
                }
                throw;
            }
            return objSaveAuthorizedApps;
        }
        /// <summary>
        /// Uses the same key conventions as Add: TenantCode is required, and currentUser and
        /// moduleId are optional, with moduleId falling back to 0.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("Edit")]
        public AuthorizedApps Edit([FromBody] Dictionary<string, string> dictionary)
        {
            AuthorizedApps editedApp = null;
            try
            {
                bool loggingEnabled = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (loggingEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0,
                       dictionary["TenantCode"].ToString(),
                       dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty,
                       MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                       LoggingConstants.MSG_METHOD_START,
                       source,
                       methodInput);
                }
                // The manager looks the record up from the dictionary's keys and returns it. That
                // result, null included, is returned unchanged.
                editedApp = _objAuthorizedAppsManager.Edit(dictionary);
                if (loggingEnabled)
                {
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0,
                       dictionary["TenantCode"],
                      dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty,
                       MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                       LoggingConstants.MSG_METHOD_END,
                       source);
                }
            }
            catch (Exception exception)
            {
                // The catch block indexes TenantCode directly, so the key must exist for exception
                // logging to run.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }
                    var ExceptionData = NLogger.GetSerializedData(exception);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0,
                       dictionary["TenantCode"],
                      dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty,
                       MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                       LoggingConstants.MSG_METHOD_EXCEPTION,
                       source,
                       methodInput,
                       "",
                       Convert.ToString(exception.Message),
                       Convert.ToString(exception.StackTrace),
                       ExceptionData);
                }
                throw;
            }
            return editedApp;
        }

        /// <summary>
        /// The body is a string dictionary, so the "AuthorizedApps" value must be a JSON document
        /// encoded inside a string. In Save, by contrast, it can be a nested object.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("Update")]
        public AuthorizedApps Update([FromBody] Dictionary<string, string> reqDictionary)
        {
            AuthorizedApps objAuthorizedAppsUpdated;
            // Parsed before the try. A missing key or JSON that will not parse throws without an
            // exception log entry.
            AuthorizedApps objAuthorized = JsonConvert.DeserializeObject<AuthorizedApps>(reqDictionary["AuthorizedApps"].ToString());
            try
            {
                // The trace decision checks CreatedBy, while the start, end and exception entries
                // below record ModifiedBy as the user.
                bool loggingEnabled = NLogger.CheckEnableNLog(objAuthorized.TenantCode, "api") && NLogger.CheckUserTraceNLog(objAuthorized.TenantCode, objAuthorized.CreatedBy != null ? objAuthorized.CreatedBy : string.Empty, LoggingConstants.CALL_FROM_COMMON);
               
                if (loggingEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), reqDictionary);
                    NLogger.AddLogDetails(
                       objAuthorized.ModuleId,
                       objAuthorized.TenantCode,
                       objAuthorized.ModifiedBy != null ? objAuthorized.ModifiedBy : string.Empty,
                       MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                       LoggingConstants.MSG_METHOD_START,
                       source,
                       methodInput);
                }

                // Only the parsed record reaches the manager; any other keys in the body are not
                // passed on.
                objAuthorizedAppsUpdated = _objAuthorizedAppsManager.Update(objAuthorized);

                if (loggingEnabled)
                {
                    NLogger.AddLogDetails(
                      objAuthorized.ModuleId,
                       objAuthorized.TenantCode,
                        objAuthorized.ModifiedBy != null ? objAuthorized.ModifiedBy : string.Empty,
                       MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                       LoggingConstants.MSG_METHOD_END,
                       source);
                }

            }
            catch (Exception exception)
            {
                // The record was parsed before the try, so its tenant and module are available for
                // exception logging.
                if (NLogger.CheckExceptionNLog(objAuthorized.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), reqDictionary);
                    }
                    var ExceptionData = NLogger.GetSerializedData(exception);
                    NLogger.AddLogDetails(
                      objAuthorized.ModuleId,
                      objAuthorized.TenantCode,
                      objAuthorized.ModifiedBy != null ? objAuthorized.ModifiedBy : string.Empty,
                       MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                       LoggingConstants.MSG_METHOD_EXCEPTION,
                       source,
                       methodInput,
                       "",
                       Convert.ToString(exception.Message),
                       Convert.ToString(exception.StackTrace),
                       ExceptionData);
                }
                throw;
            }
            return objAuthorizedAppsUpdated;
        }

        /// <summary>
        /// Returns nothing, so success yields an empty body. Uses the same key conventions as Add
        /// and Edit.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("Delete")]
        public void Delete([FromBody] Dictionary<string, string> dictionary)
        {
            try
            {
                bool loggingEnabled = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (loggingEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0,
                       dictionary["TenantCode"].ToString(),
                       dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty,
                       MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                       LoggingConstants.MSG_METHOD_START,
                       source,
                       methodInput);
                }
                // The manager receives the whole dictionary and works out from it what to delete.
                // No result is returned to the caller.
                _objAuthorizedAppsManager.Delete(dictionary);
                if (loggingEnabled)
                {
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0,
                       dictionary["TenantCode"],
                     dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty,
                       MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                       LoggingConstants.MSG_METHOD_END,
                       source);
                }
            }
            catch (Exception exception)
            {
                // TenantCode is read again here, so it must exist for any failure to be logged.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }
                    var ExceptionData = NLogger.GetSerializedData(exception);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0,
                       dictionary["TenantCode"],
                      dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty,
                       MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                       LoggingConstants.MSG_METHOD_EXCEPTION,
                       source,
                       methodInput,
                       "",
                       Convert.ToString(exception.Message),
                       Convert.ToString(exception.StackTrace),
                       ExceptionData);
                }
                // Rethrows after logging, so a failed delete reaches the client as an error
                // instead of an empty success response.
                throw;
            }
        }
    }
}
