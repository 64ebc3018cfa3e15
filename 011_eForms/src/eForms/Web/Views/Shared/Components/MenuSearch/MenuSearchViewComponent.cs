/*
 * Takes the menus and the role's right lines from UserCacheManager and keeps an entry only if all
 * the conditions in the Where clause hold. A null searchText becomes an empty string, which every
 * non-null description contains, so a null search lists every viewable page.
 */
using eForms.Web.Common;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Distributed;
using System;
using System.Linq;

namespace eForms.Web.Views.Shared.Components.MenuSearch
{
    /// <summary>
    /// The menu entries with a page (not the "#" of a menu group) whose text contains the search text and that the user's role may view.
    /// </summary>
    public class MenuSearchViewComponent : ViewComponent
    {
        private readonly UserCacheManager _userCacheManager;

        public MenuSearchViewComponent(IHttpContextAccessor httpContextAccessor, IDistributedCache distributedCache)
        {
            _userCacheManager = new UserCacheManager(httpContextAccessor, distributedCache);
        }

        public IViewComponentResult Invoke(string searchText)
        {
            try
            {
                var roleAuthLines = _userCacheManager.GetUserAccessDetails(string.Empty);
                var menus = _userCacheManager.GetMenus()
                    .Where(m => !string.IsNullOrEmpty(m.Url) && m.Url != "#" && m.MenuDescription != null
                                && m.MenuDescription.Contains(searchText ?? string.Empty, StringComparison.OrdinalIgnoreCase)
                                && roleAuthLines.Any(r => r.RoleMenuCode.Trim() == m.MenuCode.Trim() && r.View))
                    .ToList();
                return View(menus);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
