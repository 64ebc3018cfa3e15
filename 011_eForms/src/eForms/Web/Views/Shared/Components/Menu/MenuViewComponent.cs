using eForms.Web.Common;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Distributed;
using System;

namespace eForms.Web.Views.Shared.Components.Menu
{
    /// <summary>
    /// The side menu of the signed-in user: the tenant's menus and, in ViewData["roleAuthLines"], the
    /// role's rights that decide which entries show. Renders nothing without a session user.
    /// </summary>
    public class MenuViewComponent : ViewComponent
    {
        private readonly UserCacheManager _userCacheManager;

        public MenuViewComponent(IHttpContextAccessor httpContextAccessor, IDistributedCache distributedCache)
        {
            _userCacheManager = new UserCacheManager(httpContextAccessor, distributedCache);
        }

        public IViewComponentResult Invoke()
        {
            try
            {
                if (HttpContext.Session.GetString("eFormsUser") == null)
                {
                    return Content(string.Empty);
                }
                ViewData["roleAuthLines"] = _userCacheManager.GetUserAccessDetails(string.Empty);
                return View(_userCacheManager.GetMenus());
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
