using eForms.Model.FormEngine;
using Microsoft.AspNetCore.Mvc;

namespace eForms.Web.Views.Shared.Components.QuestionTypes
{
    /// <summary>
    /// One question as the report layout designer shows it.
    /// </summary>
    public class QuestionTypesViewComponent : ViewComponent
    {
        public IViewComponentResult Invoke(QuestionInfo question)
        {
            return View(question);
        }
    }
}
