/*
 * Exposes template set-up operations as authorized JSON POST endpoints that pass each request body
 * to a TemplateSetUpManager and return its result. Every action follows the same shape. It decides
 * once whether tenant and user tracing is on, writes a start entry with the serialized input,
 * calls the manager and writes an end entry. On any exception it writes a detailed entry under a
 * separate tenant check and rethrows. Most actions take a flat string dictionary keyed by
 * TenantCode, currentUser and moduleId, while GetTemplatesList, Save and Update deserialize a JSON
 * string held under one key into a typed request.
 */
using eForms.Logging;
using eForms.Master;
using eForms.Model.Common;
using eForms.Model.Master;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Distributed;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace eForms.WebAPI.Controllers
{
    /// <summary>
    /// All routes sit under api/TemplateSetUp, and the Produces attribute makes the response
    /// content type JSON, so each returned TemplateSetUp or list is written by the JSON output
    /// formatter.
    /// </summary>
    [Produces("application/json")]
    [Route("api/TemplateSetUp")]
    public class TemplateSetUpController : Controller
    {
        /// <summary>
        /// Receives the work of all nine actions; each action forwards its input to the manager
        /// method of the same name.
        /// </summary>
        private TemplateSetUpManager _templateManager;
        /// <summary>
        /// Kept only so it can be given to NLogger in the constructor; no action reads it.
        /// </summary>
        private readonly IDistributedCache _distributedCache;
        /// <summary>
        /// Holds the serialized request parameters from the start entry so the exception handler
        /// can reuse them; the handler serializes again only while this is still empty, as when
        /// tracing was off and the start entry was skipped.
        /// </summary>
        private string methodInput = string.Empty;
        /// <summary>
        /// Passed as the source argument of every AddLogDetails call in this controller.
        /// </summary>
        private string source = "API";

        /// <summary>
        /// Both dependencies arrive through constructor injection; the manager is kept for the
        /// actions and the cache is handed to a new NLogger.
        /// </summary>
        public TemplateSetUpController(TemplateSetUpManager templateManager, IDistributedCache distributedCache)
        {
            _templateManager = templateManager;
            _distributedCache = distributedCache;
            // The NLogger is built around the distributed cache, while the actions themselves call
            // only NLogger's static members such as CheckEnableNLog and AddLogDetails.
            NLogger logger = new NLogger(_distributedCache);
        }
        /// <summary>
        /// Returns the template list for the request. The body is a dictionary of objects, and the
        /// logging identity comes from a MasterRequest stored as JSON under the MasterRequest key.
        /// The whole dictionary still goes to the manager.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetTemplatesList")]
        public List<TemplateSetUp> GetTemplatesList([FromBody] Dictionary<string, object> dictionary)
        {
            // Keeps the manager's result exactly as returned, null included.
            List<TemplateSetUp> list = null;
            // Parsed before the try so that currentReq is in scope in the catch block; a missing
            // MasterRequest key or malformed JSON therefore throws before any logging. For
            // example, a value of {"TenantCode":"T1","ModuleId":3} gives tenant T1, module 3 and,
            // with no currentUser, an empty user in every entry.
            MasterRequest currentReq = JsonConvert.DeserializeObject<MasterRequest>(dictionary["MasterRequest"].ToString());

            try
            {
                // Tracing needs both the tenant switch for the api layer and the per-user trace
                // switch. Because of &&, the user check is skipped when the tenant switch is off.
                // The result is computed once, so an end entry is only written when a start entry
                // was.
                bool isEnableNLog = NLogger.CheckEnableNLog(currentReq.TenantCode, "api") &&
                                    NLogger.CheckUserTraceNLog(currentReq.TenantCode, currentReq.currentUser != null ? currentReq.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);

                // Serializing the parameters only inside this branch keeps that cost off requests
                // whose tracing is disabled.
                if (isEnableNLog)
                {
                    // NLogger gets this action's reflection metadata together with the request
                    // dictionary and returns the text kept in methodInput.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    // The start entry records module, tenant, user, the caller name built from
                    // declaring type and method name (for example
                    // TemplateSetUpController.GetTemplatesList), the start message, source and
                    // input. The trailing empty strings fill the slots that the exception entry
                    // uses for message, stack trace and serialized exception.
                    NLogger.AddLogDetails((currentReq?.ModuleId ?? 0),
                        currentReq.TenantCode,
                        currentReq.currentUser != null ? currentReq.currentUser : string.Empty,
                        MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                // The manager receives the untouched dictionary rather than the parsed
                // MasterRequest, so every key the client sent reaches it.
                list = _templateManager.GetTemplatesList(dictionary);

                // Reached only when the manager returned normally; the end entry carries no input,
                // just the caller name and the end message.
                if (isEnableNLog)
                {
                    NLogger.AddLogDetails((currentReq?.ModuleId ?? 0),
                          currentReq.TenantCode,
                          currentReq.currentUser != null ? currentReq.currentUser : string.Empty,
                          MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                // Exception logging has its own tenant switch, independent of isEnableNLog, so
                // failures can be recorded even for users whose tracing is off.
                if (NLogger.CheckExceptionNLog(currentReq.TenantCode, "api"))
                {
                    // Empty here means the start entry never serialized the input, so it is
                    // produced now to keep the exception entry complete.
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }

                    // The whole exception is serialized in addition to the separate message and
                    // stack trace; Convert.ToString turns a null stack trace into an empty string.
                    string exception = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails((currentReq?.ModuleId ?? 0),
                        currentReq.TenantCode,
                        currentReq.currentUser != null ? currentReq.currentUser : string.Empty,
                        MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exception);
                }
                // A bare throw rethrows the same exception with its original stack trace, so the
                // caller still sees the failure after it is logged.
                throw;
            }

            // Reached only on success, after the end entry when tracing is on.
            return list;
        }
        /// <summary>
        /// Creates a template from a flat string dictionary. TenantCode is read through the indexer
        /// and must be present, while currentUser and moduleId are optional.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("Add")]
        public TemplateSetUp Add([FromBody] Dictionary<string, string> dictionary)
        {
            // Holds the manager result so it can be returned after the end entry is written.
            TemplateSetUp templateSetUp = null;
            try
            {
                // The same two-switch test as in GetTemplatesList, but tenant and user come
                // straight from dictionary keys. A missing or null currentUser becomes an empty
                // string, and a missing TenantCode makes the indexer throw KeyNotFoundException.
                bool isEnableNLog = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") &&
                                    NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isEnableNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    // moduleId arrives as text and goes through Convert.ToInt16. "7" becomes 7 and
                    // a missing or null value becomes 0. Non-numeric text, or a number outside
                    // -32768 to 32767, throws and sends control to the catch block.
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0,
                        dictionary["TenantCode"].ToString(),
                        (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty,
                        MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                // The whole dictionary, extra keys included, is handed to the manager.
                templateSetUp = _templateManager.Add(dictionary);
                if (isEnableNLog)
                {
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0,
                          dictionary["TenantCode"].ToString(),
                          (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty,
                          MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                // The tenant is read from the dictionary again here, so the exception entry relies
                // on the same TenantCode key as the start entry.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }

                    string exception = NLogger.GetSerializedData(ex);
                    // Built like the start entry plus message, stack trace and serialized
                    // exception; the moduleId conversion runs again with the same rules.
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0,
                        dictionary["TenantCode"].ToString(),
                        (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty,
                        MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exception);
                }
                // Rethrown unchanged once the entry is written.
                throw;
            }
            return templateSetUp;
        }
        /// <summary>
        /// Edits a template through the manager. Request rules, logging steps and error handling
        /// are the same as in Add; only the manager call differs.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("Edit")]
        public TemplateSetUp Edit([FromBody] Dictionary<string, string> dictionary)
        {
            // Stays null unless the manager call returns.
            TemplateSetUp template = null;
            try
            {
                bool isEnableNLog = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") &&
                                    NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isEnableNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0,
                        dictionary["TenantCode"].ToString(),
                        (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty,
                        MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                // Whatever the manager produces is returned as is, null included.
                template = _templateManager.Edit(dictionary);

                if (isEnableNLog)
                {
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0,
                          dictionary["TenantCode"].ToString(),
                          (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty,
                          MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }

                    string exception = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0,
                        dictionary["TenantCode"].ToString(),
                        (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty,
                        MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exception);
                }
                throw;
            }
            return template;
        }
        /// <summary>
        /// Returns the TemplateSetUp that the manager's GetAction produces from the dictionary.
        /// TenantCode is required, and currentUser and moduleId are optional, as in Add.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetAction")]
        public TemplateSetUp GetAction([FromBody] Dictionary<string, string> dictionary)
        {
            // Assigned only by the manager call inside the try.
            TemplateSetUp templateSetUp = null;
            try
            {
                bool isEnableNLog = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") &&
                                    NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isEnableNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0,
                        dictionary["TenantCode"].ToString(),
                        (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty,
                        MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                // Every key the client sends is passed on, since the manager gets the dictionary
                // unchanged.
                templateSetUp = _templateManager.GetAction(dictionary);

                if (isEnableNLog)
                {
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0,
                          dictionary["TenantCode"].ToString(),
                          (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty,
                          MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }

                    string exception = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0,
                        dictionary["TenantCode"].ToString(),
                        (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty,
                        MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exception);
                }
                throw;
            }
            return templateSetUp;
        }
        /// <summary>
        /// Returns the TemplateSetUp from the manager's GetTemplateAttributes; input handling and
        /// logging follow Add.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetTemplateAttributes")]
        public TemplateSetUp GetTemplateAttributes([FromBody] Dictionary<string, string> dictionary)
        {
            TemplateSetUp templateSetUp = null;
            try
            {
                bool isEnableNLog = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") &&
                                    NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isEnableNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0,
                        dictionary["TenantCode"].ToString(),
                        (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty,
                        MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                // The result is returned exactly as the manager gives it.
                templateSetUp = _templateManager.GetTemplateAttributes(dictionary);

                if (isEnableNLog)
                {
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0,
                          dictionary["TenantCode"].ToString(),
                          (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty,
                          MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }

                    string exception = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0,
                        dictionary["TenantCode"].ToString(),
                        (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty,
                        MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exception);
                }
                throw;
            }
            return templateSetUp;
        }
        /// <summary>
        /// Returns the TemplateSetUp from the manager's GetServiceCenter; TenantCode must be in the
        /// dictionary, and logging follows Add.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("GetServiceCenter")]
        public TemplateSetUp GetServiceCenter([FromBody] Dictionary<string, string> dictionary)
        {
            TemplateSetUp templateSetUp = null;
            try
            {
                bool isEnableNLog = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") &&
                                    NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isEnableNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0,
                        dictionary["TenantCode"].ToString(),
                        (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty,
                        MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                // The dictionary goes to the manager unchanged.
                templateSetUp = _templateManager.GetServiceCenter(dictionary);

                if (isEnableNLog)
                {
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0,
                          dictionary["TenantCode"].ToString(),
                          (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty,
                          MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }

                    string exception = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0,
                        dictionary["TenantCode"].ToString(),
                        (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty,
                        MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exception);
                }
                throw;
            }
            return templateSetUp;
        }
        /// <summary>
        /// Saves a template from a TemplateSetUp serialized as JSON under the TemplateSetUp key.
        /// Unlike the dictionary actions, the manager receives the deserialized object, and the
        /// traced user is its CreatedBy value.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("Save")]
        public TemplateSetUp Save([FromBody] Dictionary<string, string> reqDictionary)
        {
            TemplateSetUp templateSetUp = null;
            // Deserialized before the try so the catch block can use it, which means a missing key
            // or malformed JSON fails before any logging. For example, a value of
            // {"TenantCode":"T1","CreatedBy":"u1"} gives tenant T1 and user u1 in the start and
            // end entries.
            TemplateSetUp currentReq = JsonConvert.DeserializeObject<TemplateSetUp>(reqDictionary["TemplateSetUp"].ToString());

            try
            {
                // CreatedBy serves as the traced user; a null CreatedBy is checked as an empty
                // user.
                bool isEnableNLog = NLogger.CheckEnableNLog(currentReq.TenantCode, "api") &&
                                    NLogger.CheckUserTraceNLog(currentReq.TenantCode, currentReq.CreatedBy != null ? currentReq.CreatedBy : string.Empty, LoggingConstants.CALL_FROM_COMMON);

                if (isEnableNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), reqDictionary);
                    NLogger.AddLogDetails((currentReq?.ModuleId ?? 0),
                        currentReq.TenantCode,
                        currentReq.CreatedBy != null ? currentReq.CreatedBy : string.Empty,
                        MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                // Only the deserialized object goes to the manager; other keys in reqDictionary
                // reach only the logging calls.
                templateSetUp = _templateManager.Save(currentReq);

                if (isEnableNLog)
                {
                    NLogger.AddLogDetails((currentReq?.ModuleId ?? 0),
                          currentReq.TenantCode,
                          currentReq.CreatedBy != null ? currentReq.CreatedBy : string.Empty,
                          MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                // As in the other actions, this exception switch is separate from isEnableNLog.
                if (NLogger.CheckExceptionNLog(currentReq.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), reqDictionary);
                    }

                    string exception = NLogger.GetSerializedData(ex);
                    // Here the user comes from a top-level CreatedBy key of reqDictionary rather
                    // than from currentReq. It is therefore empty unless the client sends that key
                    // next to TemplateSetUp.
                    NLogger.AddLogDetails((currentReq?.ModuleId ?? 0),
                        currentReq.TenantCode,
                        reqDictionary.ContainsKey("CreatedBy") && reqDictionary["CreatedBy"] != null ? reqDictionary["CreatedBy"].ToString() : string.Empty,
                        MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exception);
                }

                // Rethrown unchanged after logging.
                throw;
            }
            return templateSetUp;
        }

        /// <summary>
        /// Updates a template from a serialized TemplateSetUp in the same way Save does, except
        /// that ModifiedBy names the user in every entry.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("Update")]
        public TemplateSetUp Update([FromBody] Dictionary<string, string> reqDictionary)
        {
            TemplateSetUp templateSetUp = null;
            // Same precondition as Save: the TemplateSetUp key must hold valid JSON, and a failure
            // here happens before the try and is not logged.
            TemplateSetUp currentReq = JsonConvert.DeserializeObject<TemplateSetUp>(reqDictionary["TemplateSetUp"].ToString());
            try
            {
                // A null ModifiedBy is traced as an empty user.
                bool isEnableNLog = NLogger.CheckEnableNLog(currentReq.TenantCode, "api") &&
                                    NLogger.CheckUserTraceNLog(currentReq.TenantCode, currentReq.ModifiedBy != null ? currentReq.ModifiedBy : string.Empty, LoggingConstants.CALL_FROM_COMMON);

                if (isEnableNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), reqDictionary);
                    NLogger.AddLogDetails((currentReq?.ModuleId ?? 0),
                        currentReq.TenantCode,
                        currentReq.ModifiedBy != null ? currentReq.ModifiedBy : string.Empty,
                        MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                // The manager receives the deserialized object, not the dictionary.
                templateSetUp = _templateManager.Update(currentReq);

                if (isEnableNLog)
                {
                    NLogger.AddLogDetails((currentReq?.ModuleId ?? 0),
                          currentReq.TenantCode,
                          currentReq.ModifiedBy != null ? currentReq.ModifiedBy : string.Empty,
                          MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(currentReq.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), reqDictionary);
                    }

                    string exception = NLogger.GetSerializedData(ex);
                    // The exception entry also takes ModifiedBy from the deserialized object, so
                    // the start, end and exception entries name the same user.
                    NLogger.AddLogDetails((currentReq?.ModuleId ?? 0),
                        currentReq.TenantCode,
                        currentReq.ModifiedBy != null ? currentReq.ModifiedBy : string.Empty,
                        MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exception);
                }
                throw;
            }
            return templateSetUp;
        }

        /// <summary>
        /// Deletes through the manager and returns nothing, so a successful call produces an empty
        /// response. The dictionary rules and logging match Add.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("Delete")]
        public void Delete([FromBody] Dictionary<string, string> dictionary)
        {
            try
            {
                bool isEnableNLog = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") &&
                                    NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isEnableNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0,
                        dictionary["TenantCode"].ToString(),
                        (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty,
                        MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                // No result is kept; success is signalled only by the absence of an exception.
                _templateManager.Delete(dictionary);

                if (isEnableNLog)
                {
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0,
                          dictionary["TenantCode"].ToString(),
                          (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty,
                          MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }

                    string exception = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0,
                        dictionary["TenantCode"].ToString(),
                        (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty,
                        MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exception);
                }
                // Rethrown after logging so that a failed delete still reaches the caller as an
                // error.
                throw;
            }
        }
    }
}
