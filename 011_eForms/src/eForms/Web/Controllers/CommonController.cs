/*
 * Serves shared page pieces and lookups for the web UI. ChangeComp switches company by rendering
 * either the EquipmentOffice or the ServiceCenter view component. GetServiceCenter fetches service
 * centers from the API through RestClient and wraps the call in NLogger start, end and exception
 * entries when tracing is enabled. CheckUserSessionExpired reports the session user name, and
 * LoadMenuSearchComponent renders MenuSearch. The logging fields belong to each controller
 * instance, but the IHttpContextAccessor sits in a static field that every construction
 * overwrites.
 */
using eForms.Logging;
using eForms.Model;
using eForms.Model.Common;
using eForms.Web.Common;
using eForms.Web.Models;
using Microsoft.AspNetCore.Diagnostics;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace eForms.Web.Controllers
{
    public class CommonController : Controller
    {
        /// <summary>
        /// Static, so each new controller instance replaces it for every instance. GetServiceCenter
        /// passes it to RestClient.
        /// </summary>
        private static IHttpContextAccessor _httpContextAccessor;
        bool addNLog = false;

        /// <summary>
        /// The GetServiceCenter parameters with the same names hide these fields, so its logging,
        /// including the catch block, uses the values passed in.
        /// </summary>
        string tenantCode = string.Empty;
        string currentUser = string.Empty;
        /// <summary>
        /// Filled only when start logging ran; the catch block checks for empty so the parameters
        /// are serialized once at most.
        /// </summary>
        string methodInput = string.Empty;
        string source = "Web";

        public CommonController(IHttpContextAccessor httpContextAccessor)
        {
            _httpContextAccessor = httpContextAccessor;
        }
        public IActionResult Index()
        {
            return View();
        }


        /// <summary>
        /// moduleId defaults to WO, and a null or empty userId becomes "0". EO renders
        /// EquipmentOffice without a ModuleId; any other module renders ServiceCenter and passes
        /// moduleId.
        /// </summary>
        public IActionResult ChangeComp(string company, string callFrom, string userId, int moduleId = (int)Model.Common.MenuModule.WO)
        {
            string currentUser = userId != null && userId != string.Empty ? userId : "0";
            if (moduleId == (int)Model.Common.MenuModule.EO)
                return ViewComponent("EquipmentOffice", new { Company = company, CallFrom = callFrom, userId = currentUser });
            else
                return ViewComponent("ServiceCenter", new { Company = company, CallFrom = callFrom, userId = currentUser, ModuleId = moduleId });
        }
        public List<ServiceCenter> GetServiceCenter(string tenantCode, string company, string listServiceCenter, string currentUser)
        {
            try
            {
                // Tracing needs both checks to pass: logging enabled for the tenant on "api", and
                // user tracing enabled for this user.
                addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_EFORMS);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodInfo.GetCurrentMethod(), tenantCode, company, listServiceCenter);
                    NLogger.AddLogDetails(0, tenantCode, currentUser, System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START,source, methodInput);
                }

                List<ServiceCenter> serviceCenter = new List<ServiceCenter>();
                // An empty company or tenant returns an empty list with no service call. Null
                // values are not equal to string.Empty, so they still reach the call.
                if (company != string.Empty && tenantCode != string.Empty)
                {
                    //call service
                    var details = new Dictionary<string, string>
                    {
                        { "TenantCode", tenantCode},
                        { "Company", company},
                        { "currentUser", currentUser},
                        { "ServiceCenterList", listServiceCenter}
                    };

                    string jsonData = JsonConvert.SerializeObject(details);
                    RestClient restClient = new RestClient(_httpContextAccessor);
                    string getServiceCenterlist = restClient.MakeRequestPost(jsonData, "api/Common/getServiceCenterList/", 100);
                    // A JSON "null" body deserializes to null, which is returned as is.
                    serviceCenter = JsonConvert.DeserializeObject<List<ServiceCenter>>(getServiceCenterlist);

                }

                if (addNLog)
                {
                    NLogger.AddLogDetails(0, tenantCode, currentUser, System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }

                return serviceCenter;

            }
            catch (Exception ex)
            {
                // Exception logging has its own tenant check, separate from user tracing, so
                // failures can be logged even when start and end entries were not. The bare throw
                // keeps the original stack.
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodInfo.GetCurrentMethod(), tenantCode, company, listServiceCenter);
                    }
                    string exceptionData = NLogger.GetSerializedData(ex, currentUser);
                    NLogger.AddLogDetails(0, tenantCode, currentUser, System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput,"", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), exceptionData);
                }
                throw;
            }
        }

        public IActionResult CheckUserSessionExpired()
        {
            // Returns JSON null when the session has no user name (login keeps it as "eFormsUserName"),
            // which callers can take to mean the session has ended.
            return Json(HttpContext.Session.GetString("eFormsUserName"));
        }

        [HttpPost]
        public IActionResult LoadMenuSearchComponent(string searchText)
        {
            return ViewComponent("MenuSearch", searchText);
        }
    }
}
