/*
 * Pairs a template's name, description and question category name with an enumerable of Question
 * items, which may be null.
 */
using System.Collections.Generic;

#nullable enable

namespace eForms.Model.FormEngine
{
    public class TemplateContent
    {
        public string? TemplateName { get; set; }
        public string? TemplateDesc { get; set; }
        public string? QuestionCategoryName { get; set; }
        public IEnumerable<Question>? lstQuestion { get; set; }
    }
}
