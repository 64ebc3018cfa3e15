/*
 * Action filter that checks the session for the "eFormsUser" entry before an action runs. When the
 * entry is missing, it sends the user back to the login page, marked as session-expired. AJAX
 * requests get a 401 whose body is the login URL, while normal requests get a redirect to
 * Login/Index. When TempData still holds the user name and customer code, it also posts a
 * "sessionclosed" record to the user service.
 */
using eForms.Model.Master;
using eForms.Web.Models;
using Humanizer;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Options;
using Microsoft.Net.Http.Headers;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Security.Claims;
using System.Text;

namespace eForms.Web.Common
{
    public class SessionTimeoutAttribute : IActionFilter
    {
        private readonly IOptions<MyConfiguration> _config;

        public SessionTimeoutAttribute(IOptions<MyConfiguration> config)
        {
            _config = config;
        }
        public void OnActionExecuted(ActionExecutedContext context)
        {
        }

        public void OnActionExecuting(ActionExecutingContext filterContext)
        {

            // Only a missing user entry triggers handling. Otherwise Result stays unset and the
            // action runs normally.
            if (filterContext.HttpContext.Session.GetString("eFormsUser") == null)
            {
                // The cast requires the controller to derive from Controller. Reading TempData
                // through the indexer also marks the value for removal at the end of the request.
                var customer_code = ((Controller)filterContext.Controller).TempData["urlCustomerCode"] != null ? ((Controller)filterContext.Controller).TempData["urlCustomerCode"].ToString() : string.Empty;
                string vdPath = _config.Value.VdPath;

                if (filterContext.HttpContext.Request.Headers != null
                    && filterContext.HttpContext.Request.Headers["X-Requested-With"] == "XMLHttpRequest")
                {
                    // For example, VdPath "/app" and customer code "abc" give status 401 with the
                    // body "/app/Login/Index?customer_code=abc&sessionExpired=true". An empty
                    // customer code leaves the parameter blank.
                    filterContext.Result = new ContentResult()
                    {
                        StatusCode = 401,
                        Content = vdPath + "/Login/Index?customer_code=" + customer_code + "&sessionExpired=true"
                    };
                }
                else
                {
                    // area is set to an empty string so the redirect targets the Login controller
                    // outside any area, even when the current action belongs to one.
                    filterContext.Result = new RedirectToActionResult("Index", "Login", new { area = "", customer_code = customer_code, sessionExpired = "true", message = ""});
                }
                var userName = Convert.ToString(((Controller)filterContext.Controller).TempData["UserName"]);
                // The session-closed record is sent only when both values are present. The
                // redirect or 401 result is set either way.
                if (!string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(customer_code))
                {
                    this.UpdateSessionDetails(userName, customer_code);
                }
                return;
            }
        }


        /// <summary>
        /// Posts to ServiceUrl's api/User/InsertUserSessionData/ without an Authorization header. A
        /// failed status is ignored, and only exceptions from the request itself propagate to the
        /// filter.
        /// </summary>
        public void UpdateSessionDetails(string UserName, string TenentCode)
        {
            try
            {
                var src = _config.Value.ServiceUrl;

                UserSessionDetails sessionDetails = new UserSessionDetails
                {
                    Reason = "sessionclosed",
                    UserName = UserName,
                    TenantCode = TenentCode
                };
                string Content = JsonConvert.SerializeObject(sessionDetails);
                var contentData = new StringContent(Content, Encoding.UTF8, "application/json");

                using (var handler = new HttpClientHandler())
                {
                    using (var httpClient = new HttpClient(handler))
                    {
                        httpClient.BaseAddress = new Uri(src);
                        httpClient.DefaultRequestHeaders.Clear();

                        HttpResponseMessage response = httpClient.PostAsync("api/User/InsertUserSessionData/", contentData).Result;

                        if (response.IsSuccessStatusCode)
                        {
                            string resp = response.Content.ReadAsStringAsync().Result;
                        }
                    }
                }
            }

            catch (Exception)
            {
                throw;
            }
        }

       
      
    }
}
