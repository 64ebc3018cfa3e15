/*
 * Sends a request either to the signed-in user's start page or to the login page. Index reads the
 * user's menus through UserCacheManager and redirects, under the virtual directory, to the URL of
 * the first menu marked as default. Without a session user, or when no default menu has a URL, it
 * redirects to LoginController.Index.
 */
using eForms.Web.Common;
using eForms.Web.Models;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Options;
using System;
using System.Linq;

namespace eForms.Web.Controllers
{
    /// <summary>
    /// Home of a signed-in user: the page of the user's default menu; without a session, the login page.
    /// </summary>
    public class HomeController : Controller
    {
        private readonly IOptions<MyConfiguration> config;
        private IHttpContextAccessor httpContextAccessor;
        private UserCacheManager _userCacheManager;

        public HomeController(IOptions<MyConfiguration> config, IHttpContextAccessor _httpContextAccessor, IDistributedCache distributedCache)
        {
            this.config = config;
            httpContextAccessor = _httpContextAccessor;
            _userCacheManager = new UserCacheManager(httpContextAccessor, distributedCache);
        }

        public IActionResult Index()
        {
            try
            {
                if (HttpContext.Session.GetString("eFormsUser") != null)
                {
                    // FirstOrDefault gives null when no menu is marked default, and the request
                    // then falls through to the login redirect.
                    string defaultUrl = _userCacheManager.GetMenus().Where(x => x.IsDefault).Select(x => x.Url).FirstOrDefault();
                    if (!string.IsNullOrEmpty(defaultUrl))
                    {
                        // LocalRedirect throws for a URL that is not local, so VdPath followed by
                        // the menu URL must form a path on this site.
                        return LocalRedirect(config.Value.VdPath + defaultUrl);
                    }
                }
                // An area of "" leaves any current area. customer_code passes on the customer code
                // kept in TempData and is left out of the URL when there is none.
                return RedirectToAction("Index", "Login", new { area = "", customer_code = TempData["urlCustomerCode"]?.ToString() });
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
