using eForms.Model.FormEngine;
using Microsoft.AspNetCore.Mvc;

namespace eForms.Web.Views.Shared.Components.QuestionTypes_WebClient
{
    /// <summary>
    /// One question of a form in the web client (view compiled in AspNetCoreGeneratedDocument); the view
    /// invokes this component again for each nested question.
    /// </summary>
    public class QuestionTypes_WebClientViewComponent : ViewComponent
    {
        public IViewComponentResult Invoke(QuestionInfo question)
        {
            return View(question);
        }
    }
}
