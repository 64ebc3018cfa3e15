/*
 * Page model for a template list: the templates, SelectListItem module choices, a Pager holding
 * the page window, and the module id string, page number, search text and company values.
 */
using System.Collections.Generic;
using eForms.Model.Common;
using Microsoft.AspNetCore.Mvc.Rendering;

#nullable enable

namespace eForms.Model.FormEngine
{
    public class TemplateInfoList
    {

        public List<TemplateInfo>? ListTemplateInfo { get; set; }

        public List<SelectListItem>? listModules { get; set; }

        public Pager? Pager { get; set; }

        public string? ModuleId { get; set; }

        public int Page { get; set; }

        public string? searchFilter { get; set; }

        public string? Company { get; set; }
    }
}
