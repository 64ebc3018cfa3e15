/*
 * Reads the tenant's active menu records through the repository passed to the constructor and
 * turns them into Menu models sorted by SortOrder. The repository is stored once in objMenu, and
 * every GetMenus call on the same instance shares it.
 */
using eForms.Data.Local;
using eForms.Data.Local.Models;
using eForms.Model.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace eForms.Common
{
    /// <summary>
    /// Provides methods for handling menu selections.
    /// </summary>
    public class MenuManager
    {
        private GenericRepository<MstMenu> objMenu;

        public MenuManager(GenericRepository<MstMenu> repoMenu)
        {
            try
            {
                this.objMenu = repoMenu;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Get Menu Details for a tenant.
        /// </summary>
        /// <param name="tenantCode">tenantcCode.</param>
        /// <returns>List of Menu.</returns>
        public List<Menu> GetMenus(string tenantCode)
        {
            try
            {
                var menus = new List<Menu>();

                // The predicate keeps only records whose IsActive is true, so every Menu built
                // below has IsActive true. The tenant code is handed to the repository along with
                // it.
                var activeMenus = this.objMenu.Get(tenantCode,null,out int recordCount, t => t.IsActive);
                IEnumerable<MstMenu> lst = activeMenus.AsQueryable();
                if (lst != null)
                {
                    // Sorting happens here, after filtering, so the list comes back in ascending
                    // SortOrder whatever order the repository yields. Each record is then copied
                    // field by field into a new Menu, so callers receive Menu models rather than
                    // MstMenu entities.
                    foreach (var item in lst.OrderBy(x=>x.SortOrder))
                    {
                        Menu objMenu = new Menu();
                        objMenu.MenuId = item.MenuId;
                        objMenu.MenuCode = item.MenuCode;
                        objMenu.MenuDescription = item.MenuDescription;
                        objMenu.ParentId = item.ParentId;
                        objMenu.SortOrder = item.SortOrder;
                        objMenu.Url = item.Url;
                        objMenu.ImageUrl = item.ImageUrl;
                        objMenu.ModuleId = item.ModuleId;
                        objMenu.IsActive = item.IsActive;
                        objMenu.IsDefaultPage = item.IsDefaultPage;
                        objMenu.IsDefaultSelected = item.IsDefaultSelected;
                        menus.Add(objMenu);
                    }
                }
                return menus;
            }
            catch(Exception)
            {
                throw;
            }
        }
    }
}
