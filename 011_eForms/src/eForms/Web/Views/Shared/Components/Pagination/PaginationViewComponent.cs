using eForms.Model.Common;
using Microsoft.AspNetCore.Mvc;

namespace eForms.Web.Views.Shared.Components.Pagination
{
    /// <summary>
    /// The paging bar of a list (view compiled in AspNetCoreGeneratedDocument); its links come from
    /// Pager.PageURL and TempData["qstr"], which DecryptQueryStringAttribute sets.
    /// </summary>
    public class PaginationViewComponent : ViewComponent
    {
        public IViewComponentResult Invoke(Pager pager)
        {
            return View(pager);
        }
    }
}
