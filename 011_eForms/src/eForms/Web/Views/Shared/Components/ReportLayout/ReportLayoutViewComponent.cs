using Microsoft.AspNetCore.Mvc;

namespace eForms.Web.Views.Shared.Components.ReportLayout
{
    /// <summary>
    /// The panels of one report layout (the layout id is the model) for the report layout designer.
    /// </summary>
    public class ReportLayoutViewComponent : ViewComponent
    {
        public IViewComponentResult Invoke(string layoutId)
        {
            return View("Default", layoutId);
        }
    }
}
