/*
 * Shows the dashboard page only to users with a session and otherwise sends them to the login page
 * for the tenant code held in TempData. Before Index runs, the UserRoleAuthorization filter checks
 * the "SubParentDashboard" menu code with "Authorize".
 */
using eForms.Web.Common;
using eForms.Web.Models;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using System;
using System.Text;

namespace eForms.Web.Controllers
{
    public class DashboardController : Controller
    {
        private readonly IOptions<MyConfiguration> config;
        private Areas.Admin.Controllers.AppConfigController configController;
        private IHttpContextAccessor httpContextAccessor;
        IDistributedCache _distributedCache;
        private const string _menuCode = "SubParentDashboard";
        private IWebHostEnvironment _hostingEnvironment;

        public DashboardController(IOptions<MyConfiguration> config, IHttpContextAccessor _httpContextAccessor, IDistributedCache distributedCache, IWebHostEnvironment environment)
        {
            this.config = config;
            httpContextAccessor = _httpContextAccessor;
            _distributedCache = distributedCache;
            _hostingEnvironment = environment;
            configController = new Areas.Admin.Controllers.AppConfigController(httpContextAccessor, _distributedCache);
        }

        [TypeFilter(typeof(UserRoleAuthorization), Arguments = new object[] { _menuCode, "Authorize" })]
        public IActionResult Index()
        {
            // The "eFormsUser" session key is null when no user has signed in during this session.
            var currentUser = HttpContext.Session.GetString("eFormsUser");
            if (currentUser != null)
            {
                return View();
            }
            // The empty area keeps the redirect out of any area. When TempData has no tenant code,
            // customer_code is null and is left out of the URL.
            return RedirectToAction("Index", "Login", new { area = "", customer_code = TempData["urlCustomerCode"]?.ToString() });
        }
    }
}
