/*
 * Exposes four authorized POST endpoints under api/EmployeeImage that list, upload, clear and
 * fetch employee images. Each one hands request values to EmployeeImageManager and returns its
 * result as JSON. Three actions take a string dictionary from the body and read fixed keys from
 * it, while AddImage takes an ImageRequestModel. Every action runs the same sequence: decide per
 * tenant and user whether tracing is on, log a start entry with the serialized inputs, call the
 * manager and log an end entry. On any exception it logs an exception entry when the tenant allows
 * it, then rethrows. The methodInput field carries the serialized inputs from the start entry into
 * the exception entry.
 */
using eForms.Data.Common;
using eForms.Logging;
using eForms.Master;
using eForms.Model.Common;
using eForms.Model.Master;
using eForms.Model.Request;
using eService.Model.Master;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace eForms.WebAPI.Controllers
{
    /// <summary>
    /// The final route joins this prefix with each action's Route, so POST
    /// api/EmployeeImage/UploadImages reaches AddImage. Produces makes every response JSON.
    /// </summary>
    [Route("api/EmployeeImage")]
    [Produces("application/json")]
    public class EmployeeImageController : Controller
    {
        #region Variables
        /// <summary>
        /// Injected manager that does the actual reads and writes; every action delegates to it and
        /// returns its value unchanged.
        /// </summary>
        EmployeeImageManager _employeeImageManager;
        IOptions<DefaultSetting> _defaultSetting;
        private readonly IDistributedCache _distributedCache;
        /// <summary>
        /// Holds the serialized action parameters once tracing has produced them. The catch blocks
        /// reuse it when it is non-empty and only serialize again when it is still empty, for
        /// example when tracing was off or the failure came before the start entry.
        /// </summary>
        private string methodInput = string.Empty;
        /// <summary>
        /// Source tag written into every start, end and exception log entry of this controller.
        /// </summary>
        private string source = "API";
        #endregion

        #region Constructor
        public EmployeeImageController(IOptions<DefaultSetting> defaultSetting, EmployeeImageManager employeeImageManager, IDistributedCache distributedCache)
        {
            // DefaultConfig and NLogger are built from the injected settings and cache but neither
            // instance is stored; the actions below log through NLogger's static methods.
            DefaultConfig defaultConfig = new DefaultConfig(defaultSetting);
            _defaultSetting = defaultSetting;
            _employeeImageManager = employeeImageManager;
            _distributedCache = distributedCache;
            NLogger nLogger = new NLogger(_distributedCache);
        }
        #endregion

        #region getEmployeeImage
        /// <summary>
        /// Get employee images
        /// </summary>
        /// <returns>json</returns>
        [HttpPost]
        [Authorize]
        [Route("GetEmployeeImages")]
        public List<EmployeeImageView> GetEmployeeImages([FromBody] Dictionary<string, string> dictionary)
        {
            // Returned only on the success path, because the catch block always rethrows.
            List<EmployeeImageView> employeeImageViews = null;
            try
            {
                // Tracing needs both checks: the tenant must have API logging enabled, and the
                // current user must be selected for tracing. The && operator skips the user check
                // when the first check is false. A missing TenantCode key throws
                // KeyNotFoundException, so that key is required, while a missing or null
                // currentUser becomes an empty string.
                bool isTraceEnabled = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"] : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    // moduleId falls back to 0 when it is absent or null; otherwise it is parsed
                    // with Convert.ToInt16, so "12" gives 12 and a non-numeric value throws
                    // FormatException. The method is logged as DeclaringType.Method, here
                    // EmployeeImageController.GetEmployeeImages.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || (dictionary["moduleId"] == null)) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"] : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                // PageIndex, PageSize, SearchCriteria, Sorting, SortOrder, Company and
                // ServiceCenter are all required keys. The two paging values go through
                // Convert.ToInt32, which turns a null value into 0 and a non-numeric one into a
                // FormatException. The caller's currentUser, or an empty string, is passed last.
                employeeImageViews = _employeeImageManager.GetEmployeeImages(dictionary["TenantCode"], Convert.ToInt32(dictionary["PageIndex"]), Convert.ToInt32(dictionary["PageSize"]), dictionary["SearchCriteria"], dictionary["Sorting"], dictionary["SortOrder"], dictionary["Company"], dictionary["ServiceCenter"],(dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"] : string.Empty);
                if (isTraceEnabled)
                {
                    // The end entry carries no inputs or error fields and is written only when the
                    // start entry was, since both depend on the same flag.
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || (dictionary["moduleId"] == null)) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"] : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                // Exception logging has its own tenant switch, independent of tracing, so failures
                // can be recorded even when start and end entries are not.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }
                    // The exception is serialized with empty extra context; its message and stack
                    // trace are also passed as separate fields of the entry.
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || (dictionary["moduleId"] == null)) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"] : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                // Rethrowing with throw; keeps the original stack trace, so the client receives
                // the error rather than a null list.
                throw;
            }
            return employeeImageViews;
        }
        #endregion

        #region UploadImage
        /// <summary>
        /// Add Image according new model;
        /// </summary>
        [HttpPost]
        [Authorize]
        [Route("UploadImages")]
        public int AddImage([FromBody] ImageRequestModel model)
        {
            // Returned unchanged from UploadImage on success; the catch rethrows, so the initial 0
            // is never sent back.
            int result = 0;
            try
            {
                // Tenant and user come from the model. A null User is replaced by an empty string
                // only for the trace checks and log entries.
                bool isTraceEnabled = NLogger.CheckEnableNLog(model.TenantCode, "api") && NLogger.CheckUserTraceNLog(model.TenantCode, model.User != null ? model.User : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(),model );
                    // Module id is always logged as 0 here, because it is never read from the
                    // model.
                    NLogger.AddLogDetails(0, model.TenantCode, model.User != null ? model.User : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                // The raw model.User, which may be null, goes to UploadImage together with the
                // image collection and the tenant.
                result = _employeeImageManager.UploadImage(model.EmployeeImages, model.User, model.TenantCode);
                if (isTraceEnabled)
                {
                    NLogger.AddLogDetails(0, model.TenantCode, model.User != null ? model.User : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                // Same tenant-level exception switch as the other actions, keyed by the model's
                // TenantCode.
                if (NLogger.CheckExceptionNLog(model.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), model);
                    }
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, model.TenantCode, model.User != null ? model.User : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }
            return result;
        }
        #endregion

        #region DeleteImage
        /// <summary>
        /// Clear Employee image
        /// </summary>
        /// <returns>SUCCESS OR FAIL</returns>
        [HttpPost]
        [Authorize]
        [Route("ClearImage")]
        public int DeleteImage([FromBody] Dictionary<string, string> dictionary)
        {
            int result = 0;
            try
            {
                // Tracing is gated on the tenant and the optional currentUser key, exactly as in
                // GetEmployeeImages.
                bool isTraceEnabled = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"] : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary );
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || (dictionary["moduleId"] == null)) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"] : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                // The manager receives the User key, which is required, while logging uses the
                // optional currentUser key, so a request must send User even when currentUser is
                // present. ImageId is parsed with Convert.ToInt32, so "57" becomes 57 and a
                // non-numeric value throws FormatException.
                result = _employeeImageManager.DeleteImage(Convert.ToInt32(dictionary["ImageId"]),dictionary["User"], dictionary["TenantCode"]);
                if (isTraceEnabled)
                {
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || (dictionary["moduleId"] == null)) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"] : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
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
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || (dictionary["moduleId"] == null)) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"] : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                throw;
            }

            // The integer from DeleteImage is returned as is.
            return result;
        }
        #endregion

        #region GetEmployeeImage
        /// <summary>
        /// Get image of an employee by employee code
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns>EmployeeImageView</returns>
        [HttpPost]
        [Authorize]
        [Route("GetImageByEmployeeCode")]
        public EmployeeImageView GetImageByEmployeeCode([FromBody] Dictionary<string, string> dictionary)
        {
            // Holds whatever the manager returns, including null when it finds nothing; the
            // response is then a JSON null.
            EmployeeImageView employeeImageView = null;

            try
            {
                // Same tracing checks as the other dictionary actions, except currentUser is
                // passed through ToString().
                bool isTraceEnabled = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] !=null) ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isTraceEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary );
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || (dictionary["moduleId"] == null)) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                // UserId, TenantCode and EmployeeCode are required keys and are passed in that
                // order. UserId here is separate from the currentUser used for logging.
                employeeImageView = _employeeImageManager.GetEmployeeImage(dictionary["UserId"], dictionary["TenantCode"], dictionary["EmployeeCode"]);
                if (isTraceEnabled)
                {
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || (dictionary["moduleId"] == null)) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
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
                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails((!dictionary.ContainsKey("moduleId") || (dictionary["moduleId"] == null)) ? 0 : Convert.ToInt16(dictionary["moduleId"]), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null) ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "",Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                // Rethrows after optional logging, so no partial view is returned on failure.
                throw;
            }
            return employeeImageView;
        }
        #endregion
    }
}
