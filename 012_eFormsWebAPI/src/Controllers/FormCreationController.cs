/*
 * Exposes the form designer's operations as authorized POST endpoints under api/FormCreation, each
 * taking a JSON body and returning JSON. Every action follows the same path. It reads the tenant
 * code, the user and, where given, a module id from the body, and writes a start record if tracing
 * is on. It then builds a fresh FormCreationManager over the injected distributed cache, makes
 * exactly one call on it, and writes an end record; on any exception it writes an exception record
 * if the tenant allows it and rethrows. Bodies arrive either as typed models or as string
 * dictionaries whose values are converted with Convert, and some dictionary values are themselves
 * JSON text deserialized with Newtonsoft. Within a call, the cache reference and the methodInput
 * field are the only state the try and catch blocks share.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Caching.Distributed;
using eForms.FormCreation;
using eForms.Model.FormEngine;
using eForms.Data.Common;
using eForms.Logging;

#endregion

namespace eForms.WebAPI.Controllers
{
    /// <summary>
    /// Each action carries [Authorize] and an HttpPost template, so the framework rejects
    /// unauthenticated requests before any action body runs. The route joins the class route to the
    /// action template, for example POST api/FormCreation/GetAllAnswerTypes. Produces makes the
    /// return values serialize as JSON. Each action wraps one manager call in logging. Its only
    /// branches are whether tracing is on, whether exception logging is on, and the fallbacks for
    /// missing or null dictionary entries.
    /// </summary>
    [Produces("application/json")]
    [Route("api/FormCreation")]
    public class FormCreationController : Controller
    {
        /// <summary>
        /// Every action assigns a new FormCreationManager here before its single call on it, and
        /// nothing reads the field before that assignment. As a result, no manager state passes
        /// from one action to another through this field.
        /// </summary>
        FormCreationManager _objFormCreationManager;
        /// <summary>
        /// Distributed cache supplied by dependency injection; the constructor hands it to NLogger,
        /// and every action passes it to the FormCreationManager it creates.
        /// </summary>
        private readonly IDistributedCache _distributedCache = null;

        /// <summary>
        /// Serialized request parameters carried from an action's try block to its catch block. The
        /// start record fills it, and the exception record reuses it. The catch serializes again
        /// only while it is still empty, which happens when the start record was skipped or the
        /// failure came before serialization.
        /// </summary>
        string methodInput = string.Empty;
        /// <summary>
        /// Fixed source label written into every start, end and exception record this controller
        /// produces.
        /// </summary>
        string source = "API";
        /// <summary>
        /// Wraps the injected settings in a DefaultConfig and creates an NLogger over the cache,
        /// but keeps neither object: both live only in locals, and only the cache reference is
        /// stored in a field. Afterwards the actions reach NLogger only through its static members.
        /// </summary>
        public FormCreationController(IOptions<eForms.Model.Common.DefaultSetting> defaultSetting, IDistributedCache distributedCache)
        {
            DefaultConfig objDefaultConfig = new DefaultConfig(defaultSetting);
            _distributedCache = distributedCache;
            NLogger objNlogger = new NLogger(_distributedCache);
        }


        /// <summary>
        /// Returns the answer types the manager finds for the posted AnswerType, which is bound
        /// directly as a typed model rather than a dictionary. Its ModuleId is used as the module
        /// of all three records, while GetAnswerCategory, which takes the same model, logs module
        /// 0. The result starts as null and is returned only after the try completes, so a failure
        /// surfaces as a rethrown exception, not as a null result.
        /// </summary>
        [Authorize]
        [HttpPost("GetAllAnswerTypes")]
        public List<AnswerType> GetAllAnswerTypes([FromBody] AnswerType answerType)
        {
            List<AnswerType> answerTypeArr = null;
            try
            {
                // Tracing needs both checks to pass. Because && short-circuits, the per-user check
                // does not run at all when tenant-level API logging is off. A null currentUser is
                // passed as an empty string, so the user check never receives null. The flag is
                // computed once and reused for the end record, so the start and end records are
                // written together or not at all.
                bool isLogEnabled = NLogger.CheckEnableNLog(answerType.TenantCode, "api") && NLogger.CheckUserTraceNLog(answerType.TenantCode, answerType.currentUser != null ? answerType.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isLogEnabled)
                {
                    // Serializes the running method's parameters together with the bound argument
                    // and keeps the text in methodInput, so the exception path can reuse it
                    // without serializing again.
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), answerType);
                    // Start record. The method name comes from reflection as declaring type, a dot
                    // and the method name: "FormCreationController" + "." + "GetAllAnswerTypes"
                    // gives "FormCreationController.GetAllAnswerTypes". Three of the four trailing
                    // empty strings stand in the places where the exception record puts the
                    // message, the stack trace and the serialized exception.
                    NLogger.AddLogDetails(answerType.ModuleId, answerType.TenantCode, answerType.currentUser != null ? answerType.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                // The manager is built after the start record. If its construction fails, the
                // failure is still logged as an exception of this action and rethrown.
                _objFormCreationManager = new FormCreationManager(_distributedCache);
                // The whole posted model goes to the manager, and its list becomes the response as
                // is.
                answerTypeArr = _objFormCreationManager.GetAllAnswerTypes(answerType);

                if (isLogEnabled)
                {
                    // End record. It is written only on success and only when the start record was
                    // written. It repeats tenant, user and method name but carries no parameters;
                    // every slot after the source is empty.
                    NLogger.AddLogDetails(answerType.ModuleId, answerType.TenantCode, answerType.currentUser != null ? answerType.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {

                // isLogEnabled is declared inside the try and is out of scope here, so the
                // exception path asks its own question. CheckExceptionNLog decides per tenant
                // whether failures are recorded, independently of whether start and end tracing
                // was on.
                if (NLogger.CheckExceptionNLog(answerType.TenantCode, "api"))
                {
                    // When tracing was on, methodInput already holds the text captured for the
                    // start record and is reused as is. It is empty only if tracing was off or the
                    // failure happened before serialization.
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), answerType);
                    }
                    // Serializes the exception into the last slot of the record. The four empty
                    // strings are passed as given.
                    string StackTraceData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    // Exception record. It carries the same module, tenant, user and method name
                    // as the start record, plus the parameters, ex.Message, ex.StackTrace and the
                    // serialized exception.
                    NLogger.AddLogDetails(answerType.ModuleId, answerType.TenantCode, answerType.currentUser != null ? answerType.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), StackTraceData);
                }
                // A bare throw rethrows the original exception with its stack trace intact, so the
                // failure reaches the ASP.NET Core pipeline and logging never turns it into a
                // normal return.
                throw;
            }
            // Reached only when the try block completed without an exception.
            return answerTypeArr;
        }

        /// <summary>
        /// Looks up validation types for one answer type. The body is a string dictionary that must
        /// contain "tenantCode" and "AnswerTypeId", while "moduleId" and "currentUser" are
        /// optional. The action assembles an AnswerType from those entries and passes it to
        /// GetValidationByAnswerType, so this endpoint feeds the manager the same model type as
        /// GetAllAnswerTypes from a differently shaped body.
        /// </summary>
        [Authorize]
        [HttpPost("GetValidationTypes")]
        public List<ValidationType> GetValidationTypes([FromBody] Dictionary<string, string> dictionary)
        {
            List<ValidationType> validationTypes = null;
            try
            {
                // The dictionary indexer throws KeyNotFoundException when "tenantCode" is absent,
                // so that key is a precondition of this action. The user entry is guarded by
                // ContainsKey and a null check and falls back to an empty string; for example, a
                // body without "currentUser" is traced as user "".
                bool isLogEnabled = NLogger.CheckEnableNLog(Convert.ToString(dictionary["tenantCode"]), "api") && NLogger.CheckUserTraceNLog(Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isLogEnabled)
                {
                    // Serializes the dictionary itself, so every entry the client sent, including
                    // keys this action never reads, ends up in the record.
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    // The module id is parsed with Convert.ToInt16 only when the key exists and is
                    // non-null, otherwise 0. For example, "moduleId":"7" logs module 7 and a
                    // missing key logs 0. A value such as "abc" throws FormatException, which goes
                    // to the catch below.
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                // The model is filled by hand from the dictionary rather than bound directly from
                // the body.
                AnswerType answerType = new AnswerType();

                answerType.TenantCode = dictionary["tenantCode"];
                // Mind the key casing: this reads "AnswerTypeId" with capitals, while the tenant
                // key is lower camel case. Convert.ToInt32 turns "12" into 12 and a null value
                // into 0; a missing key throws.
                answerType.AnswerTypeId = Convert.ToInt32(dictionary["AnswerTypeId"]);
                // Uses the same fallback as the log records, so the model and the records agree on
                // the module: 0 when the entry is absent or null.
                answerType.ModuleId = dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0;
                answerType.currentUser = dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty;

                _objFormCreationManager = new FormCreationManager(_distributedCache);
                // The manager receives the assembled model; its list is returned unchanged after
                // the end record.
                validationTypes = _objFormCreationManager.GetValidationByAnswerType(answerType);

                if (isLogEnabled)
                {
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["tenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string StackTraceData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    // The exception record repeats the moduleId and currentUser fallbacks of the
                    // start record, so all records of one call carry the same module and user.
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), StackTraceData);
                }
                throw;
            }
            return validationTypes;
        }

        /// <summary>
        /// Creates a question with its answers. The body's "TemplateDesign" entry holds the whole
        /// TemplateDesign as a JSON string, which Newtonsoft deserializes here; the success path
        /// reads no other dictionary entry. Tenant and user for logging come from the deserialized
        /// object, so deserialization has to precede the logging check. All three records use
        /// module 0, and the response is the TemplateDesign the manager returns.
        /// </summary>
        [Authorize]
        [HttpPost("InsertQuestionAnswer")]
        public TemplateDesign InsertQuestionAnswer([FromBody] Dictionary<string, string> reqDictionary)
        {
            TemplateDesign dictReturn = null;
            // Declared before the try so the catch block can read the deserialized object's tenant
            // and user.
            TemplateDesign templateDesign = null;
            try
            {
                // The entry value is a string, so the request is JSON that contains JSON text, for
                // example {"TemplateDesign":"{\"TenantCode\":\"T1\"}"}. Malformed inner JSON
                // throws inside the try and takes the exception path.
                templateDesign = Newtonsoft.Json.JsonConvert.DeserializeObject<TemplateDesign>(reqDictionary["TemplateDesign"].ToString());
                bool isLogEnabled = NLogger.CheckEnableNLog(templateDesign.TenantCode, "api") && NLogger.CheckUserTraceNLog(templateDesign.TenantCode, templateDesign.currentUser != null ? templateDesign.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isLogEnabled)
                {
                    // Logs the raw dictionary, including the embedded JSON text, rather than the
                    // deserialized object.
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), reqDictionary);
                    NLogger.AddLogDetails(0, templateDesign.TenantCode, templateDesign.currentUser != null ? templateDesign.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                _objFormCreationManager = new FormCreationManager(_distributedCache);
                // The deserialized object goes to the manager whole, and the manager's
                // TemplateDesign is what the action returns.
                dictReturn = _objFormCreationManager.InsertQuestionAnswer(templateDesign);
                if (isLogEnabled)
                {
                    NLogger.AddLogDetails(0, templateDesign.TenantCode, templateDesign.currentUser != null ? templateDesign.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                // The exception gate reads the top-level "TenantCode" key of the dictionary, with
                // a capital T, while the record below takes its tenant and user from
                // templateDesign.
                if (NLogger.CheckExceptionNLog(reqDictionary["TenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), reqDictionary);
                    }
                    string StackTraceData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(0, templateDesign.TenantCode, templateDesign.currentUser != null ? templateDesign.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), StackTraceData);
                }
                throw;
            }
            return dictReturn;
        }

        /// <summary>
        /// Updates a question and its answers. The TemplateDesign is taken apart into separate
        /// manager arguments: the tenant code, the question, that question's listAnswers, the
        /// template's listQuestion and the user. A null user is passed as an empty string.
        /// </summary>
        [Authorize]
        [HttpPost("UpdateQuestionAnswer")]
        public TemplateDesign UpdateQuestionAnswer([FromBody] Dictionary<string, string> reqDictionary)
        {
            // This runs before the try, so the catch below is entered only after this
            // deserialization has returned. A failure here leaves the method before any logging
            // runs.
            TemplateDesign templateDesign = Newtonsoft.Json.JsonConvert.DeserializeObject<TemplateDesign>(reqDictionary["TemplateDesign"].ToString());
            TemplateDesign dictReturn = null;
            try
            {
                bool isLogEnabled = NLogger.CheckEnableNLog(templateDesign.TenantCode, "api") && NLogger.CheckUserTraceNLog(templateDesign.TenantCode, templateDesign.currentUser != null ? templateDesign.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isLogEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), reqDictionary);
                    NLogger.AddLogDetails(0, templateDesign.TenantCode, templateDesign.currentUser != null ? templateDesign.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                _objFormCreationManager = new FormCreationManager(_distributedCache);
                // templateDesign.question must be non-null, because its listAnswers is read while
                // the arguments are built. A missing question throws NullReferenceException, which
                // is logged and rethrown like any other failure.
                dictReturn = _objFormCreationManager.UpdateQuestionAnswer(templateDesign.TenantCode, templateDesign.question, templateDesign.question.listAnswers, templateDesign.listQuestion, templateDesign.currentUser != null ? templateDesign.currentUser : string.Empty);
                if (isLogEnabled)
                {
                    NLogger.AddLogDetails(0, templateDesign.TenantCode, templateDesign.currentUser != null ? templateDesign.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                // Unlike InsertQuestionAnswer, the exception gate here uses the deserialized
                // object's tenant code instead of a dictionary key.
                if (NLogger.CheckExceptionNLog(templateDesign.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), reqDictionary);
                    }
                    string StackTraceData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(0, templateDesign.TenantCode, templateDesign.currentUser != null ? templateDesign.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), StackTraceData);
                }
                throw;
            }
            return dictReturn;
        }

        /// <summary>
        /// Returns answer categories for a typed AnswerType body. It takes the same model as
        /// GetAllAnswerTypes but writes module 0 in every record instead of answerType.ModuleId.
        /// </summary>
        [Authorize]
        [HttpPost("GetAnswerCategory")]
        public List<AnswerCategory> GetAnswerCategory([FromBody] AnswerType answerType)
        {
            List<AnswerCategory> answerCategory = null;
            try
            {
                bool isLogEnabled = NLogger.CheckEnableNLog(answerType.TenantCode, "api") && NLogger.CheckUserTraceNLog(answerType.TenantCode, answerType.currentUser != null ? answerType.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isLogEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), answerType);
                    NLogger.AddLogDetails(0, answerType.TenantCode, answerType.currentUser != null ? answerType.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                _objFormCreationManager = new FormCreationManager(_distributedCache);
                // The whole model goes to the manager; which of its fields the lookup uses is
                // decided there.
                answerCategory = _objFormCreationManager.GetAnswerCategories(answerType);
                if (isLogEnabled)
                {
                    NLogger.AddLogDetails(0, answerType.TenantCode, answerType.currentUser != null ? answerType.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {

                if (NLogger.CheckExceptionNLog(answerType.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), answerType);
                    }
                    string StackTraceData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(0, answerType.TenantCode, answerType.currentUser != null ? answerType.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), StackTraceData);
                }
                throw;
            }
            return answerCategory;
        }

        /// <summary>
        /// Renames a template from a typed TemplateDesign body and returns the manager's result.
        /// The parameter variable is reassigned to that result, so the end record reads tenant and
        /// user from the returned object, not from the request.
        /// </summary>
        [Authorize]
        [HttpPost("UpdateTemplateName")]
        public TemplateDesign UpdateTemplateName([FromBody] TemplateDesign tempDesign)
        {
            try
            {
                bool isLogEnabled = NLogger.CheckEnableNLog(tempDesign.TenantCode, "api") && NLogger.CheckUserTraceNLog(tempDesign.TenantCode, tempDesign.currentUser != null ? tempDesign.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isLogEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), tempDesign);
                    NLogger.AddLogDetails(0, tempDesign.TenantCode, tempDesign.currentUser != null ? tempDesign.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                _objFormCreationManager = new FormCreationManager(_distributedCache);
                // From here on, tempDesign refers to the manager's returned object. If the call
                // throws, the variable still holds the request body, and that is what the catch
                // logs.
                tempDesign = _objFormCreationManager.UpdateTemplateName(tempDesign);
                if (isLogEnabled)
                {
                    NLogger.AddLogDetails(0, tempDesign.TenantCode, tempDesign.currentUser != null ? tempDesign.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
                // The return sits inside the try, so nothing follows the catch: the method either
                // returns here or rethrows.
                return tempDesign;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tempDesign.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), tempDesign);
                    }
                    string StackTraceData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(0, tempDesign.TenantCode, tempDesign.currentUser != null ? tempDesign.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), StackTraceData);
                }
                throw;
            }
        }

        /// <summary>
        /// Renames a section (a QuestionCategory) in the same shape as UpdateTemplateName. The
        /// typed body goes to the manager and is replaced by what the manager returns, and the
        /// returned object supplies tenant and user for the end record.
        /// </summary>
        [Authorize]
        [HttpPost("UpdateSectionName")]
        public QuestionCategory UpdateSectionName([FromBody] QuestionCategory queCat)
        {
            try
            {
                bool isLogEnabled = NLogger.CheckEnableNLog(queCat.TenantCode, "api") && NLogger.CheckUserTraceNLog(queCat.TenantCode, queCat.currentUser != null ? queCat.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isLogEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), queCat);
                    NLogger.AddLogDetails(0, queCat.TenantCode, queCat.currentUser != null ? queCat.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                _objFormCreationManager = new FormCreationManager(_distributedCache);
                // After this assignment, queCat is the manager's object. The end record and the
                // response both use it, so they depend on the manager returning a populated
                // instance.
                queCat = _objFormCreationManager.UpdateSectionName(queCat);
                if (isLogEnabled)
                {
                    NLogger.AddLogDetails(0, queCat.TenantCode, queCat.currentUser != null ? queCat.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
                return queCat;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(queCat.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), queCat);
                    }
                    string StackTraceData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(0, queCat.TenantCode, queCat.currentUser != null ? queCat.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), StackTraceData);
                }
                throw;
            }
        }

        /// <summary>
        /// Adds a section. The body's "QuestionCategory" entry is JSON text for a single
        /// QuestionCategory. Once deserialized, its tenant and user drive logging, and the object
        /// goes to the manager unchanged. The response is the QuestionCategory the manager returns.
        /// </summary>
        [Authorize]
        [HttpPost("InsertQuestionCategory")]
        public QuestionCategory InsertQuestionCategory([FromBody] Dictionary<string, string> reqDictionary)
        {
            QuestionCategory question = null;
            // Starts as an empty object but is replaced by the manager's result before the only
            // return, so the empty instance is never sent.
            QuestionCategory dictReturn = new QuestionCategory();
            try
            {
                // Deserialization comes before the logging check because the tenant code the check
                // needs lives inside the JSON text.
                question = Newtonsoft.Json.JsonConvert.DeserializeObject<QuestionCategory>(reqDictionary["QuestionCategory"].ToString());
                bool isLogEnabled = NLogger.CheckEnableNLog(question.TenantCode, "api") && NLogger.CheckUserTraceNLog(question.TenantCode, question.currentUser != null ? question.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isLogEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), reqDictionary);
                    NLogger.AddLogDetails(0, question.TenantCode, question.currentUser != null ? question.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                _objFormCreationManager = new FormCreationManager(_distributedCache);
                // The manager receives the deserialized category as is. Any fields the client left
                // out of the JSON keep their default values.
                dictReturn = _objFormCreationManager.InsertQuestionCategory(question);
                if (isLogEnabled)
                {
                    NLogger.AddLogDetails(0, question.TenantCode, question.currentUser != null ? question.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");

                }
                return dictReturn;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(question.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), reqDictionary);
                    }
                    string StackTraceData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(0, question.TenantCode, question.currentUser != null ? question.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), StackTraceData);
                }
                throw;
            }
        }

        /// <summary>
        /// Deletes a section identified by the QuestionCategoryId inside the "QuestionCategory"
        /// JSON entry and returns the manager's boolean. Only the id, tenant code and user of the
        /// deserialized object reach the manager.
        /// </summary>
        [Authorize]
        [HttpPost("DeleteQuestionCategory")]
        public bool DeleteQuestionCategory([FromBody] Dictionary<string, string> reqDictionary)
        {
            QuestionCategory QuestionCategory = null;
            // Stays false unless the manager call returns. It is returned only from inside the
            // try.
            bool returnStatus = false;
            try
            {
                QuestionCategory = Newtonsoft.Json.JsonConvert.DeserializeObject<QuestionCategory>(reqDictionary["QuestionCategory"].ToString());
                // currentUser is passed straight through, without the empty-string fallback used
                // elsewhere, so a null user reaches the trace check, the records and the manager
                // as null.
                bool isLogEnabled = NLogger.CheckEnableNLog(QuestionCategory.TenantCode, "api") && NLogger.CheckUserTraceNLog(QuestionCategory.TenantCode, QuestionCategory.currentUser, LoggingConstants.CALL_FROM_COMMON);
                if (isLogEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), reqDictionary);
                    NLogger.AddLogDetails(0, QuestionCategory.TenantCode, QuestionCategory.currentUser, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                _objFormCreationManager = new FormCreationManager(_distributedCache);
                // Example: inner JSON {"QuestionCategoryId":5,"TenantCode":"T1","currentUser":"u"}
                // leads to DeleteQuestionCategory(5, "T1", "u").
                returnStatus = _objFormCreationManager.DeleteQuestionCategory(QuestionCategory.QuestionCategoryId, QuestionCategory.TenantCode, QuestionCategory.currentUser);
                if (isLogEnabled)
                {
                    NLogger.AddLogDetails(0, QuestionCategory.TenantCode, QuestionCategory.currentUser, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
                return returnStatus;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(QuestionCategory.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), reqDictionary);
                    }
                    string StackTraceData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(0, QuestionCategory.TenantCode, QuestionCategory.currentUser, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), StackTraceData);
                }
                throw;
            }
        }

        /// <summary>
        /// Loads one question with its answers as a TemplateDesign. It requires "questionId" and
        /// "tenantCode"; "currentUser" and "moduleId" are optional and default to "" and 0.
        /// </summary>
        [Authorize]
        [HttpPost("GetQueAnsByQueId")]
        public TemplateDesign GetQueAnsByQueId([FromBody] Dictionary<string, string> dictionary)
        {
            // The empty TemplateDesign is overwritten by the manager's result before the return
            // inside the try.
            TemplateDesign templateDesign = new TemplateDesign();
            try
            {
                bool isLogEnabled = NLogger.CheckEnableNLog(Convert.ToString(dictionary["tenantCode"]), "api") && NLogger.CheckUserTraceNLog(Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isLogEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                _objFormCreationManager = new FormCreationManager(_distributedCache);
                // The argument order here is question id, tenant, user, module, while several
                // sibling calls put module before user, so check positions against each manager
                // method when editing. Example: {"questionId":"42","tenantCode":"T1"} calls
                // GetQueAnsByQueId(42, "T1", "", 0).
                templateDesign = _objFormCreationManager.GetQueAnsByQueId(Convert.ToInt32(dictionary["questionId"]), dictionary["tenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0);
                if (isLogEnabled)
                {
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
                return templateDesign;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(Convert.ToString(dictionary["tenantCode"]), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string StackTraceData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    // Reads "currentUser" directly with the indexer, without the ContainsKey and
                    // null guard used by the start and end records.
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary["currentUser"], System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), StackTraceData);
                }
                throw;
            }
        }

        /// <summary>
        /// Deletes a question with its answers by "questionId" and returns the manager's boolean.
        /// This manager call takes module before user: question id, tenant, module, user.
        /// </summary>
        [Authorize]
        [HttpPost("DeleteQuestionAnswer")]
        public bool DeleteQuestionAnswer([FromBody] Dictionary<string, string> dictionary)
        {
            bool returnStatus = false;
            try
            {
                bool isLogEnabled = NLogger.CheckEnableNLog(Convert.ToString(dictionary["tenantCode"]), "api") && NLogger.CheckUserTraceNLog(Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isLogEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                _objFormCreationManager = new FormCreationManager(_distributedCache);
                // Example: {"questionId":"42","tenantCode":"T1","moduleId":"2"} calls
                // DeleteQuestionAnswer(42, "T1", 2, ""). A non-numeric questionId throws
                // FormatException before the manager is called.
                returnStatus = _objFormCreationManager.DeleteQuestionAnswer(Convert.ToInt32(dictionary["questionId"]), dictionary["tenantCode"], dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty);
                if (isLogEnabled)
                {
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
                return returnStatus;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(Convert.ToString(dictionary["tenantCode"]), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string StackTraceData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary["currentUser"], System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), StackTraceData);
                }
                throw;
            }
        }

        /// <summary>
        /// Sets a template's description from a typed TemplateInfo and returns the manager's
        /// message string. The manager receives tempInfo.modifiedBy as the acting user, while the
        /// records use tempInfo.currentUser, so the two fields can differ in one request.
        /// </summary>
        [Authorize]
        [HttpPost("UpdateTemplateDesc")]
        public string UpdateTemplateDesc([FromBody] TemplateInfo tempInfo)
        {
            // The initial empty string is replaced by the manager's message before the only
            // return.
            string returnMessage = "";
            try
            {
                bool isLogEnabled = NLogger.CheckEnableNLog(tempInfo.TenantCode, "api") && NLogger.CheckUserTraceNLog(tempInfo.TenantCode, tempInfo.currentUser != null ? tempInfo.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isLogEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), tempInfo);
                    NLogger.AddLogDetails(0, tempInfo.TenantCode, tempInfo.currentUser != null ? tempInfo.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                _objFormCreationManager = new FormCreationManager(_distributedCache);
                // Template id, new description, tenant and modifiedBy are passed in that order;
                // other TemplateInfo fields are used only for logging.
                returnMessage = _objFormCreationManager.UpdateTemplateDesc(tempInfo.templateId, tempInfo.TempDesc, tempInfo.TenantCode, tempInfo.modifiedBy);
                if (isLogEnabled)
                {
                    NLogger.AddLogDetails(0, tempInfo.TenantCode, tempInfo.currentUser != null ? tempInfo.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
                return returnMessage;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tempInfo.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), tempInfo);
                    }
                    string StackTraceData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(0, tempInfo.TenantCode, tempInfo.currentUser != null ? tempInfo.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), StackTraceData);
                }
                throw;
            }
        }

        /// <summary>
        /// Lists the sections of the template given by "templateId". Tenant, module and user follow
        /// the usual fallbacks.
        /// </summary>
        [Authorize]
        [HttpPost("GetQuestionCategoryByTemplateId")]
        public List<QuestionCategory> GetQuestionCategoryByTemplateId([FromBody] Dictionary<string, string> dictionary)
        {
            try
            {
                bool isLogEnabled = NLogger.CheckEnableNLog(Convert.ToString(dictionary["tenantCode"]), "api") && NLogger.CheckUserTraceNLog(Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isLogEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                // The empty list is replaced by the manager's result on the next call, so the
                // response is exactly what the manager returns.
                List<QuestionCategory> dicReturn = new List<QuestionCategory>();
                _objFormCreationManager = new FormCreationManager(_distributedCache);
                // Example: {"templateId":"10","tenantCode":"T1"} calls
                // GetQuestionCategoryByTemplateId(10, "T1", 0, ""). A missing "templateId" throws
                // KeyNotFoundException.
                dicReturn = _objFormCreationManager.GetQuestionCategoryByTemplateId(Convert.ToInt32(dictionary["templateId"]), dictionary["tenantCode"], dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty);
                if (isLogEnabled)
                {
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
                return dicReturn;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(Convert.ToString(dictionary["tenantCode"]), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string StackTraceData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), StackTraceData);
                }
                throw;
            }
        }

        /// <summary>
        /// Returns template content for one section. "templateId" and "sectionId" are both read
        /// with the indexer and converted to Int32, so both keys must be present; a null value
        /// converts to 0.
        /// </summary>
        [Authorize]
        [HttpPost("GetTemplateData")]
        public TemplateContent GetTemplateData([FromBody] Dictionary<string, string> dictionary)
        {
            try
            {
                bool isLogEnabled = NLogger.CheckEnableNLog(Convert.ToString(dictionary["tenantCode"]), "api") && NLogger.CheckUserTraceNLog(Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isLogEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                TemplateContent returnTemplateContent = new TemplateContent();
                _objFormCreationManager = new FormCreationManager(_distributedCache);
                // Example: {"templateId":"10","sectionId":"3","tenantCode":"T1","moduleId":"2"}
                // calls GetTemplateData(10, 3, "T1", 2, "").
                returnTemplateContent = _objFormCreationManager.GetTemplateData(Convert.ToInt32(dictionary["templateId"]), Convert.ToInt32(dictionary["sectionId"]), dictionary["tenantCode"], dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty);
                if (isLogEnabled)
                {
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }

                return returnTemplateContent;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(Convert.ToString(dictionary["tenantCode"]), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string StackTraceData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), StackTraceData);
                }
                throw;
            }
        }

        /// <summary>
        /// Reorders questions from a "Question" entry holding one Question as JSON text. Tenant,
        /// user and module for logging come from the outer dictionary, not from the deserialized
        /// question, and the manager receives only the question. The action returns void, so a
        /// successful call answers with an empty body.
        /// </summary>
        [Authorize]
        [HttpPost("UpdateQuestionSequence")]
        public void UpdateQuestionSequence([FromBody] Dictionary<string, string> reqDictionary)
        {
            try
            {
                bool isLogEnabled = NLogger.CheckEnableNLog(Convert.ToString(reqDictionary["tenantCode"]), "api") && NLogger.CheckUserTraceNLog(Convert.ToString(reqDictionary["tenantCode"]), reqDictionary.ContainsKey("currentUser") && reqDictionary["currentUser"] != null ? Convert.ToString(reqDictionary["currentUser"]) : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isLogEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), reqDictionary);
                    NLogger.AddLogDetails(reqDictionary.ContainsKey("moduleId") && reqDictionary["moduleId"] != null ? Convert.ToInt16(reqDictionary["moduleId"]) : 0, Convert.ToString(reqDictionary["tenantCode"]), reqDictionary.ContainsKey("currentUser") && reqDictionary["currentUser"] != null ? Convert.ToString(reqDictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                // Unlike InsertQuestionAnswer, this deserializes after the start record, because
                // nothing logging needs lives in the JSON text. A parse failure is still inside
                // the try and gets logged.
                Question question = Newtonsoft.Json.JsonConvert.DeserializeObject<Question>(reqDictionary["Question"].ToString());

                _objFormCreationManager = new FormCreationManager(_distributedCache);
                // There is no result to return; the manager call either completes or throws.
                _objFormCreationManager.UpdateQuestionSequence(question);
                if (isLogEnabled)
                {
                    NLogger.AddLogDetails(reqDictionary.ContainsKey("moduleId") && reqDictionary["moduleId"] != null ? Convert.ToInt16(reqDictionary["moduleId"]) : 0, Convert.ToString(reqDictionary["tenantCode"]), reqDictionary.ContainsKey("currentUser") && reqDictionary["currentUser"] != null ? Convert.ToString(reqDictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(Convert.ToString(reqDictionary["tenantCode"]), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), reqDictionary);
                    }
                    string StackTraceData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(reqDictionary.ContainsKey("moduleId") && reqDictionary["moduleId"] != null ? Convert.ToInt16(reqDictionary["moduleId"]) : 0, Convert.ToString(reqDictionary["tenantCode"]), reqDictionary.ContainsKey("currentUser") && reqDictionary["currentUser"] != null ? Convert.ToString(reqDictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), StackTraceData);
                }
                throw;
            }
        }

        /// <summary>
        /// Lists static data sources for a tenant. Besides tenant, module and user, it uses no
        /// request value.
        /// </summary>
        [Authorize]
        [HttpPost("GetStaticDataSource")]
        public List<StaticDataSource> GetStaticDataSource([FromBody] Dictionary<string, string> dictionary)
        {
            List<StaticDataSource> returnStaticDataSource = null;
            try
            {
                bool isLogEnabled = NLogger.CheckEnableNLog(Convert.ToString(dictionary["tenantCode"]), "api") && NLogger.CheckUserTraceNLog(Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isLogEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                _objFormCreationManager = new FormCreationManager(_distributedCache);
                // The manager takes tenant, module, user in that order; an empty body apart from
                // "tenantCode" yields GetStaticDataSource("T1", 0, "") for tenant T1.
                returnStaticDataSource = _objFormCreationManager.GetStaticDataSource(dictionary["tenantCode"], dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty);
                if (isLogEnabled)
                {
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(Convert.ToString(dictionary["tenantCode"]), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string StackTraceData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), StackTraceData);
                }
                throw;
            }
            // Reached only on success; the result is whatever list the manager returned.
            return returnStaticDataSource;
        }

        /// <summary>
        /// Lists dynamic data sources for an answer type. "AnswerTypeId" is passed on as a string
        /// through Convert.ToString rather than parsed as a number, so any text in that entry
        /// reaches the manager unchanged.
        /// </summary>
        [Authorize]
        [HttpPost("GetDynamicDataSource")]
        public List<DynamicDataSource> GetDynamicDataSource([FromBody] Dictionary<string, string> dictionary)
        {
            List<DynamicDataSource> returnDynamicDataSource = null;
            try
            {
                bool isLogEnabled = NLogger.CheckEnableNLog(Convert.ToString(dictionary["tenantCode"]), "api") && NLogger.CheckUserTraceNLog(Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isLogEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                _objFormCreationManager = new FormCreationManager(_distributedCache);
                // Example: {"AnswerTypeId":"8","tenantCode":"T1"} calls GetDynamicDataSource("8",
                // "T1", 0, ""). A missing "AnswerTypeId" throws KeyNotFoundException.
                returnDynamicDataSource = _objFormCreationManager.GetDynamicDataSource(Convert.ToString(dictionary["AnswerTypeId"]), Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty);
                if (isLogEnabled)
                {
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(Convert.ToString(dictionary["tenantCode"]), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string StackTraceData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary["currentUser"], System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), StackTraceData);
                }
                throw;
            }
            return returnDynamicDataSource;
        }

        /// <summary>
        /// Returns field mappings for a dynamic data source. It reads "dynamicDSId" and
        /// "answerTypeId", both converted to Int32; note the lower-case a, unlike the
        /// "AnswerTypeId" key read by GetValidationTypes and GetDynamicDataSource.
        /// </summary>
        [Authorize]
        [HttpPost("GetAutoPopulateField")]
        public List<DynamicDataSourceFieldMap> GetAutoPopulateField([FromBody] Dictionary<string, string> dictionary)
        {
            List<DynamicDataSourceFieldMap> autoPopulateFields = null;
            try
            {
                bool isLogEnabled = NLogger.CheckEnableNLog(Convert.ToString(dictionary["tenantCode"]), "api") && NLogger.CheckUserTraceNLog(Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isLogEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                _objFormCreationManager = new FormCreationManager(_distributedCache);
                // Example:
                // {"dynamicDSId":"4","answerTypeId":"8","tenantCode":"T1","currentUser":"u"} calls
                // GetAutoPopulateField(4, 8, "T1", 0, "u").
                autoPopulateFields = _objFormCreationManager.GetAutoPopulateField(Convert.ToInt32(dictionary["dynamicDSId"]), Convert.ToInt32(dictionary["answerTypeId"]), dictionary["tenantCode"], dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty);
                if (isLogEnabled)
                {
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(Convert.ToString(dictionary["tenantCode"]), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string StackTraceData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary["currentUser"], System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), StackTraceData);
                }
                throw;
            }
            return autoPopulateFields;
        }

        /// <summary>
        /// Renames a form from a typed TemplateInfo. templateId and templateName go to the manager
        /// with modifiedBy as the acting user, and the manager's message string is returned.
        /// Logging uses currentUser and module 0, as in UpdateTemplateDesc.
        /// </summary>
        [Authorize]
        [HttpPost("UpdateFormName")]
        public string UpdateFormName([FromBody] TemplateInfo tempInfo)
        {
            string returnMessage = "";
            try
            {
                bool isLogEnabled = NLogger.CheckEnableNLog(tempInfo.TenantCode, "api") && NLogger.CheckUserTraceNLog(tempInfo.TenantCode, tempInfo.currentUser != null ? tempInfo.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isLogEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), tempInfo);
                    NLogger.AddLogDetails(0, tempInfo.TenantCode, tempInfo.currentUser != null ? tempInfo.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                _objFormCreationManager = new FormCreationManager(_distributedCache);
                // Only these four fields affect the update; a null templateName is passed to the
                // manager as null.
                returnMessage = _objFormCreationManager.UpdateFormName(tempInfo.templateId, tempInfo.templateName, tempInfo.TenantCode, tempInfo.modifiedBy);
                if (isLogEnabled)
                {
                    NLogger.AddLogDetails(0, tempInfo.TenantCode, tempInfo.currentUser != null ? tempInfo.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
                return returnMessage;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tempInfo.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), tempInfo);
                    }
                    string StackTraceData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(0, tempInfo.TenantCode, tempInfo.currentUser != null ? tempInfo.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), StackTraceData);
                }
                throw;
            }
        }

        /// <summary>
        /// Asks the manager for a boolean about the template in tempInfo.templateId. Unlike the
        /// other TemplateInfo actions, it logs tempInfo.ModuleId rather than 0 and passes that
        /// module and the null-safe current user to the manager.
        /// </summary>
        [Authorize]
        [HttpPost("CheckSOConfiguration")]
        public bool CheckSOConfiguration([FromBody] TemplateInfo tempInfo)
        {
            try
            {
                // Declared without a value; the compiler accepts this because it is read only
                // after the manager call assigns it.
                bool result;

                bool isLogEnabled = NLogger.CheckEnableNLog(tempInfo.TenantCode, "api") && NLogger.CheckUserTraceNLog(tempInfo.TenantCode, tempInfo.currentUser != null ? tempInfo.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isLogEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), tempInfo);
                    NLogger.AddLogDetails(tempInfo.ModuleId, tempInfo.TenantCode, tempInfo.currentUser != null ? tempInfo.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                _objFormCreationManager = new FormCreationManager(_distributedCache);
                // Example: templateId 10, TenantCode "T1", ModuleId 2 and no currentUser call
                // CheckSOConfiguration(10, "T1", 2, "").
                result = _objFormCreationManager.CheckSOConfiguration(tempInfo.templateId, tempInfo.TenantCode, tempInfo.ModuleId, tempInfo.currentUser != null ? tempInfo.currentUser : string.Empty);
                if (isLogEnabled)
                {
                    NLogger.AddLogDetails(tempInfo.ModuleId, tempInfo.TenantCode, tempInfo.currentUser != null ? tempInfo.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
                return result;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tempInfo.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), tempInfo);
                    }
                    string StackTraceData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(tempInfo.ModuleId, tempInfo.TenantCode, tempInfo.currentUser != null ? tempInfo.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), StackTraceData);
                }
                throw;
            }
        }

        /// <summary>
        /// Returns one section's properties by "sectionId", with the usual tenant, module and user
        /// fallbacks.
        /// </summary>
        [Authorize]
        [HttpPost("GetSectionPropBySecId")]
        public QuestionCategory GetSectionPropBySecId([FromBody] Dictionary<string, string> dictionary)
        {
            try
            {
                bool isLogEnabled = NLogger.CheckEnableNLog(Convert.ToString(dictionary["tenantCode"]), "api") && NLogger.CheckUserTraceNLog(Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isLogEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                QuestionCategory dictReturn = new QuestionCategory();
                _objFormCreationManager = new FormCreationManager(_distributedCache);
                // Example: {"sectionId":"3","tenantCode":"T1"} calls GetSectionPropBySecId(3,
                // "T1", 0, ""). The empty QuestionCategory created just before is replaced by this
                // result.
                dictReturn = _objFormCreationManager.GetSectionPropBySecId(Convert.ToInt32(dictionary["sectionId"]), dictionary["tenantCode"], dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty);
                if (isLogEnabled)
                {
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
                return dictReturn;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(Convert.ToString(dictionary["tenantCode"]), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string StackTraceData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), StackTraceData);
                }
                throw;
            }
        }

        /// <summary>
        /// Updates a section description. It mirrors UpdateSectionName, including replacing queCat
        /// with the manager's returned object before the end record reads its tenant and user.
        /// </summary>
        [Authorize]
        [HttpPost("UpdateSectionDesc")]
        public QuestionCategory UpdateSectionDesc([FromBody] QuestionCategory queCat)
        {
            try
            {
                bool isLogEnabled = NLogger.CheckEnableNLog(queCat.TenantCode, "api") && NLogger.CheckUserTraceNLog(queCat.TenantCode, queCat.currentUser != null ? queCat.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isLogEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), queCat);
                    NLogger.AddLogDetails(0, queCat.TenantCode, queCat.currentUser != null ? queCat.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                _objFormCreationManager = new FormCreationManager(_distributedCache);
                queCat = _objFormCreationManager.UpdateSectionDesc(queCat);
                if (isLogEnabled)
                {
                    NLogger.AddLogDetails(0, queCat.TenantCode, queCat.currentUser != null ? queCat.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
                return queCat;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(queCat.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), queCat);
                    }
                    string StackTraceData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(0, queCat.TenantCode, queCat.currentUser != null ? queCat.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), StackTraceData);
                }
                throw;
            }
        }

        /// <summary>
        /// Returns questions for the parent-child setup of "parentQueId" within the given
        /// "templateId" and "sectionId". All three ids are required keys converted to Int32, and
        /// the tenant comes first in this manager's argument list.
        /// </summary>
        [Authorize]
        [HttpPost("getQuestionsToSetChild")]
        public List<Question> getQuestionsToSetChild([FromBody] Dictionary<string, string> dictionary)
        {
            List<Question> questions = null;
            try
            {
                bool isLogEnabled = NLogger.CheckEnableNLog(Convert.ToString(dictionary["tenantCode"]), "api") && NLogger.CheckUserTraceNLog(Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isLogEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                _objFormCreationManager = new FormCreationManager(_distributedCache);
                // Example:
                // {"tenantCode":"T1","templateId":"10","sectionId":"3","parentQueId":"42"} calls
                // getQuestionsToSetChild("T1", 10, 3, 42, 0, "").
                questions = _objFormCreationManager.getQuestionsToSetChild(Convert.ToString(dictionary["tenantCode"]), Convert.ToInt32(dictionary["templateId"]), Convert.ToInt32(dictionary["sectionId"]), Convert.ToInt32(dictionary["parentQueId"]), dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty);
                if (isLogEnabled)
                {
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                // Passes the raw "tenantCode" value without Convert.ToString, which gives the same
                // string for a string dictionary.
                if (NLogger.CheckExceptionNLog(dictionary["tenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string StackTraceData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), StackTraceData);
                }
                throw;
            }
            return questions;
        }

        /// <summary>
        /// Returns the child questions of "parentQueId" for the tenant.
        /// </summary>
        [Authorize]
        [HttpPost("displayChildQuesions")]
        public List<Question> displayChildQuesions([FromBody] Dictionary<string, string> dictionary)
        {
            List<Question> displayChildQuesionsList = null;
            try
            {
                bool isLogEnabled = NLogger.CheckEnableNLog(Convert.ToString(dictionary["tenantCode"]), "api") && NLogger.CheckUserTraceNLog(Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isLogEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                _objFormCreationManager = new FormCreationManager(_distributedCache);
                // Example: {"tenantCode":"T1","parentQueId":"42","moduleId":"2"} calls
                // displayChildQuesions("T1", 42, 2, "").
                displayChildQuesionsList = _objFormCreationManager.displayChildQuesions(Convert.ToString(dictionary["tenantCode"]), Convert.ToInt32(dictionary["parentQueId"]), dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty);
                if (isLogEnabled)
                {
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(Convert.ToString(dictionary["tenantCode"]), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string StackTraceData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), StackTraceData);
                }
                throw;
            }
            return displayChildQuesionsList;
        }

        /// <summary>
        /// Returns the manager's boolean for an answer type within a template. Both ids are read
        /// from capitalised keys, "AnswerTypeId" and "TemplateId", unlike the "templateId" key
        /// other actions read.
        /// </summary>
        [Authorize]
        [HttpPost("CheckControlExist")]
        public bool CheckControlExist([FromBody] Dictionary<string, string> dictionary)
        {
            bool result = false;
            try
            {
                bool isLogEnabled = NLogger.CheckEnableNLog(Convert.ToString(dictionary["tenantCode"]), "api") && NLogger.CheckUserTraceNLog(Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isLogEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                _objFormCreationManager = new FormCreationManager(_distributedCache);
                // Example: {"AnswerTypeId":"8","TemplateId":"10","tenantCode":"T1"} calls
                // CheckControlExist(8, 10, "T1", 0, "").
                result = _objFormCreationManager.CheckControlExist(Convert.ToInt32(dictionary["AnswerTypeId"]), Convert.ToInt32(dictionary["TemplateId"]), Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty);
                if (isLogEnabled)
                {
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
                return result;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(Convert.ToString(dictionary["tenantCode"]), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string StackTraceData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), StackTraceData);
                }
                throw;
            }
        }

        /// <summary>
        /// Copies the question "sourceQueId" and returns the resulting TemplateDesign. Besides the
        /// optional "currentUser" text, it requires a numeric "userId", which the manager receives
        /// as its first argument.
        /// </summary>
        [Authorize]
        [HttpPost("CopyQuestion")]
        public TemplateDesign CopyQuestion([FromBody] Dictionary<string, string> dictionary)
        {
            // The empty TemplateDesign is overwritten by the manager's result. The catch only
            // rethrows, so the return after it always sends the manager's value.
            TemplateDesign returnContent = new TemplateDesign();
            try
            {
                bool isLogEnabled = NLogger.CheckEnableNLog(Convert.ToString(dictionary["tenantCode"]), "api") && NLogger.CheckUserTraceNLog(Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isLogEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                _objFormCreationManager = new FormCreationManager(_distributedCache);
                // Example: {"userId":"5","sourceQueId":"42","tenantCode":"T1"} calls
                // CopyQuestion(5, 42, "T1", 0, "").
                returnContent = _objFormCreationManager.CopyQuestion(Convert.ToInt32(dictionary["userId"]), Convert.ToInt32(dictionary["sourceQueId"]), Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty);
                if (isLogEnabled)
                {
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(Convert.ToString(dictionary["tenantCode"]), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string StackTraceData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), StackTraceData);
                }
                throw;
            }
            return returnContent;
        }

        /// <summary>
        /// Reorders sections. Here the "QuestionCategory" entry holds a JSON array, deserialized
        /// into a list, whereas in InsertQuestionCategory and DeleteQuestionCategory the same key
        /// holds a single object. Module and user from the outer dictionary go to the manager along
        /// with the list; the tenant code is used only for logging.
        /// </summary>
        [Authorize]
        [HttpPost("UpdateSectionSequence")]
        public void UpdateSectionSequence([FromBody] Dictionary<string, string> reqDictionary)
        {
            TemplateDesign returnContent = new TemplateDesign();
            try
            {
                bool isLogEnabled = NLogger.CheckEnableNLog(Convert.ToString(reqDictionary["tenantCode"]), "api") && NLogger.CheckUserTraceNLog(Convert.ToString(reqDictionary["tenantCode"]), reqDictionary.ContainsKey("currentUser") && reqDictionary["currentUser"] != null ? Convert.ToString(reqDictionary["currentUser"]) : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isLogEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), reqDictionary);
                    NLogger.AddLogDetails(reqDictionary.ContainsKey("moduleId") && reqDictionary["moduleId"] != null ? Convert.ToInt16(reqDictionary["moduleId"]) : 0, Convert.ToString(reqDictionary["tenantCode"]), reqDictionary.ContainsKey("currentUser") && reqDictionary["currentUser"] != null ? Convert.ToString(reqDictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                // Example: {"tenantCode":"T1","QuestionCategory":"[{...},{...}]"}. A single object
                // instead of an array fails deserialization, and that failure is logged and
                // rethrown.
                List<QuestionCategory> questionCategory = Newtonsoft.Json.JsonConvert.DeserializeObject<List<QuestionCategory>>(reqDictionary["QuestionCategory"].ToString());
                _objFormCreationManager = new FormCreationManager(_distributedCache);
                // The list goes to the manager in the order the client sent it.
                _objFormCreationManager.UpdateSectionSequence(questionCategory, reqDictionary.ContainsKey("moduleId") && reqDictionary["moduleId"] != null ? Convert.ToInt16(reqDictionary["moduleId"]) : 0, reqDictionary.ContainsKey("currentUser") && reqDictionary["currentUser"] != null ? Convert.ToString(reqDictionary["currentUser"]) : string.Empty);
                if (isLogEnabled)
                {
                    NLogger.AddLogDetails(reqDictionary.ContainsKey("moduleId") && reqDictionary["moduleId"] != null ? Convert.ToInt16(reqDictionary["moduleId"]) : 0, Convert.ToString(reqDictionary["tenantCode"]), reqDictionary.ContainsKey("currentUser") && reqDictionary["currentUser"] != null ? Convert.ToString(reqDictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(Convert.ToString(reqDictionary["tenantCode"]), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), reqDictionary);
                    }
                    string StackTraceData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(reqDictionary.ContainsKey("moduleId") && reqDictionary["moduleId"] != null ? Convert.ToInt16(reqDictionary["moduleId"]) : 0, Convert.ToString(reqDictionary["tenantCode"]), reqDictionary.ContainsKey("currentUser") && reqDictionary["currentUser"] != null ? Convert.ToString(reqDictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), StackTraceData);
                }
                throw;
            }
        }

        /// <summary>
        /// Returns the questions that depend on the parent answer "parentAnsId".
        /// </summary>
        [Authorize]
        [HttpPost("GetDependentQueByParAnsId")]
        public List<Question> GetDependentQueByParAnsId([FromBody] Dictionary<string, string> dictionary)
        {
            List<Question> returnQuestions = null;
            try
            {
                bool isLogEnabled = NLogger.CheckEnableNLog(Convert.ToString(dictionary["tenantCode"]), "api") && NLogger.CheckUserTraceNLog(Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isLogEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                _objFormCreationManager = new FormCreationManager(_distributedCache);
                // Example: {"tenantCode":"T1","parentAnsId":"17"} calls
                // GetDependentQueByParAnsId("T1", 17, 0, "").
                returnQuestions = _objFormCreationManager.GetDependentQueByParAnsId(Convert.ToString(dictionary["tenantCode"]), Convert.ToInt32(dictionary["parentAnsId"]), dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty);
                if (isLogEnabled)
                {
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(Convert.ToString(dictionary["tenantCode"]), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string StackTraceData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, Convert.ToString(dictionary["tenantCode"]), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? Convert.ToString(dictionary["currentUser"]) : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), StackTraceData);
                }
                throw;
            }
            return returnQuestions;
        }

        /// <summary>
        /// Returns search options as SelectListItem entries for a tenant. This action reads
        /// capitalised keys, "TenantCode" and "CurrentUser", and logs module 0. The manager
        /// receives nothing but the tenant code.
        /// </summary>
        [Authorize]
        [HttpPost("GetSearchOptions")]
        public List<SelectListItem> GetSearchOptions([FromBody] Dictionary<string, string> dictionary)
        {
            // Initialised to an empty list, but the manager's result replaces it, so the response
            // is the manager's list.
            List<SelectListItem> returnSearchOptions = new List<SelectListItem>();
            try
            {
                // Only ContainsKey guards the user, so a present but null "CurrentUser" is passed
                // on as null rather than as an empty string.
                bool isLogEnabled = NLogger.CheckEnableNLog(dictionary["TenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"], dictionary.ContainsKey("CurrentUser") ? dictionary["CurrentUser"] : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isLogEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"], dictionary.ContainsKey("CurrentUser") ? dictionary["CurrentUser"] : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                _objFormCreationManager = new FormCreationManager(_distributedCache);
                // Tenant code only: "CurrentUser" and any module entry affect the records but not
                // the options returned.
                returnSearchOptions = _objFormCreationManager.GetSearchOptions(dictionary["TenantCode"]);
                if (isLogEnabled)
                {
                    NLogger.AddLogDetails(0, dictionary["TenantCode"], dictionary.ContainsKey("CurrentUser") ? dictionary["CurrentUser"] : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string StackTraceData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"], dictionary.ContainsKey("CurrentUser") ? dictionary["CurrentUser"] : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), StackTraceData);
                }
                throw;
            }
            // Reached only on success; the catch above always rethrows.
            return returnSearchOptions;
        }
    }
}
