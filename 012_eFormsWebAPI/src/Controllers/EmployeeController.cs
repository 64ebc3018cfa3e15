/*
 * Serves employee lookups at api/Employee: a paged employee list, employee codes matched by prefix
 * and company, and the shift list. The class-level Authorize attribute covers every action. Each
 * action reads a JSON body bound to a string-to-string dictionary and pulls typed arguments from
 * it, or passes it whole, before calling EmployeeManager. Around each call the same logging
 * sequence runs: an optional start entry, the manager call, an optional end entry. On failure an
 * exception entry is written with the captured parameters and the exception is rethrown.
 * TenantCode must be present in every request, while currentUser and moduleId are optional.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using eForms.Master;
using Microsoft.Extensions.Caching.Distributed;
using System.Reflection;
using eForms.Logging;
using Newtonsoft.Json;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Diagnostics;
using Microsoft.AspNetCore.Authorization;

namespace eForms.WebAPI.Controllers
{
    /// <summary>
    /// Employee controller class
    /// </summary>
    [Produces("application/json")]
    [Route("api/Employee")]
    [Authorize]
    public class EmployeeController : Controller
    {
        /// <summary>
        /// All data access goes through this manager; the controller converts request values and
        /// handles logging.
        /// </summary>
        private EmployeeManager _employeeManager;
        private readonly IDistributedCache _distributedCache;
        /// <summary>
        /// Holds the serialized request between the start-log step and the catch block of the same
        /// action, so an exception entry can reuse text already built.
        /// </summary>
        private string methodInput = string.Empty;
        private string source = "API";
        /// <summary>
        /// Employee controller class constructor
        /// </summary>
        /// <param name="employeeManager"></param>
        /// <param name="distributedCache"></param>
        public EmployeeController(EmployeeManager employeeManager, IDistributedCache distributedCache)
        {
            _employeeManager = employeeManager;
            _distributedCache = distributedCache;
            NLogger nLogger = new NLogger(_distributedCache);
        }

        /// <summary>
        /// To get the paged employee list
        /// </summary>
        /// <param name="dictionary">serializedObject</param>
        /// <returns>List</returns>
        [HttpPost]
        [Route("GetAllEmployees")]
        public List<eForms.Model.Master.EmployeeMain> GetAllEmployees([FromBody] Dictionary<string, string> dictionary)
        {
            List<eForms.Model.Master.EmployeeMain> Result = null;
            try
            {
                // Start logging needs API logging on for the tenant and tracing on for the current
                // user. A body without TenantCode throws KeyNotFoundException at this line, before
                // the manager is reached.
                if (NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), LoggingConstants.CALL_FROM_COMMON))
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    // A moduleId that is missing or null is logged as 0; otherwise the string is
                    // parsed as a 16-bit integer, so "7" logs 7 and a non-numeric value throws
                    // FormatException.
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + '.' + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, this.source, methodInput, "", "", "", "");
                }

                // Every key read by the indexer must be present, even when its value is null. Page
                // values are parsed as 32-bit integers, so {"PageNumber":"2","PageSize":"25"}
                // passes 2 and 25. A null value converts to 0, and text such as "two" throws
                // FormatException. Filter, Sorting, Company and ServiceCenterList are passed as
                // strings. The current user falls back to an empty string when absent or null.
                Result = _employeeManager.GetAllEmployees(Convert.ToString(dictionary["TenantCode"]), Convert.ToInt32(dictionary["PageNumber"]), Convert.ToInt32(dictionary["PageSize"]), Convert.ToString(dictionary["Filter"]), Convert.ToString(dictionary["Sorting"]), Convert.ToString(dictionary["Company"]), Convert.ToString(dictionary["ServiceCenterList"]), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty));

                // The switches are checked again after the manager returns, and the end entry is
                // written without the input.
                if (NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), LoggingConstants.CALL_FROM_COMMON))
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + '.' + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, this.source, "", "", "", "", "");

                return Result;
            }
            catch (Exception ex)
            {
                // Exception logging has its own tenant switch, independent of the start and end
                // switches.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    // The parameters are serialized only when the start step did not already do
                    // it.
                    if (methodInput == string.Empty)
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);

                    string errorDetails = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + '.' + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION,
                        this.source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), errorDetails);
                }
                // A bare rethrow keeps the original exception and stack trace for the caller once
                // logging is done.
                throw;
            }
        }

        /// <summary>
        /// To get employee codes by prefix and company
        /// </summary>
        /// <param name="dictionary">serializedObject</param>
        /// <returns>List</returns>
        [HttpPost]
        [Route("GetEmpCode")]
        public List<eForms.Model.Master.EmployeeDetails> GetEmpCode([FromBody] Dictionary<string, string> dictionary)
        {
            List<eForms.Model.Master.EmployeeDetails> Result = null;
            try
            {
                if (NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), LoggingConstants.CALL_FROM_COMMON))
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + '.' + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, this.source, methodInput, "", "", "", "");
                }

                // Prefix and CompName are required keys, and their string values are passed as
                // they are. TenantCode is passed as the tenant, and currentUser falls back to an
                // empty string. A missing Prefix or CompName throws KeyNotFoundException, which
                // goes to the exception path below.
                Result = _employeeManager.GetEmpCode(Convert.ToString(dictionary["TenantCode"]), Convert.ToString(dictionary["Prefix"]), Convert.ToString(dictionary["CompName"]), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty));

                if (NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), LoggingConstants.CALL_FROM_COMMON))
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + '.' + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, this.source, "", "", "", "", "");

                // The manager's list is returned as is; the Produces attribute declares it as
                // JSON.
                return Result;
            }
            catch (Exception ex)
            {
                // Same exception handling as the other actions; only the reflected name,
                // "EmployeeController.GetEmpCode", differs.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);

                    string errorDetails = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + '.' + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION,
                        this.source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), errorDetails);
                }
                throw;
            }
        }

        /// <summary>
        /// To get the shift list
        /// </summary>
        /// <param name="dictionary">serializedObject</param>
        /// <returns>List</returns>
        [HttpPost]
        [Route("GetShifts")]
        public List<eForms.Model.Master.Shifts> GetShifts([FromBody] Dictionary<string, string> dictionary)
        {
            List<eForms.Model.Master.Shifts> Result = null;
            try
            {
                if (NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), LoggingConstants.CALL_FROM_COMMON))
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + '.' + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, this.source, methodInput, "", "", "", "");
                }

                // Unlike the other two actions, this one passes the whole dictionary to the
                // manager, so the manager picks which keys it reads.
                Result = _employeeManager.GetShifts(dictionary);

                if (NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), LoggingConstants.CALL_FROM_COMMON))
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + '.' + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, this.source, "", "", "", "", "");

                // The list returned by the manager goes to the client as is.
                return Result;
            }
            catch (Exception ex)
            {
                // The exception entry is written only when exception logging is on for the tenant.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);

                    string errorDetails = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails((dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0), dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), MethodBase.GetCurrentMethod().DeclaringType.Name + '.' + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION,
                        this.source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), errorDetails);
                }
                // The exception is rethrown after logging, so the caller gets the manager's
                // failure and not a default value.
                throw;
            }
        }
    }
}
