/*
 * Holds language settings: culture and localization lists, select lists for ERP languages, map
 * languages and language columns, and chosen codes with a description.
 */
using eForms.Model.Common;

using Microsoft.AspNetCore.Mvc.Rendering;

namespace eForms.Model.Master;

public class MultiLanguage
{
    /// <summary>
    /// All five lists start empty, so they can be enumerated without null checks unless a caller
    /// later assigns null.
    /// </summary>
    public MultiLanguage()
    {
        Cultures = new List<Culture>();
        ERPLanguageList = new List<SelectListItem>();
        GMapLanguageList = new List<SelectListItem>();
        LangColumns = new List<SelectListItem>();
        Locals = new List<Localization>();
    }

    public List<Culture> Cultures { get; set; }
    public List<SelectListItem> ERPLanguageList { get; set; }
    public List<SelectListItem> GMapLanguageList { get; set; }
    public List<SelectListItem> LangColumns { get; set; }
    public List<Localization> Locals { get; set; }

    public string ERPLanguageCode { get; set; }

    public string GmapLanguageCOde { get; set; }

    public string LanguageCode { get; set; }
    public string Description { get; set; }
}
