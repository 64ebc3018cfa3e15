/*
 * Carries a template being designed: tenant, template id and name, title text, the available
 * answer-type controls, a single question and a question list, property mappings, file types, and
 * creator, modifier and current-user fields.
 */
using System.Collections.Generic;

#nullable enable

namespace eForms.Model.FormEngine
{
    public class TemplateDesign
    {
        public string? TenantCode { get; set; }
        public int TemplateId { get; set; }
        /// <summary>
        /// TemplateDesc is an int here, while TemplateContent keeps its description as a string.
        /// </summary>
        public int TemplateDesc { get; set; }
        public string? TemplateName { get; set; }
        public string? TitleName { get; set; }
        public string? TitleDescription { get; set; }
        public IEnumerable<AnswerType>? listControls { get; set; }
        public Question? question { get; set; }
        public IEnumerable<Question>? listQuestion { get; set; }
        public string? CreatedBy { get; set; }
        public string? ModifiedBy { get; set; }
        public IEnumerable<PropertyMappings>? listPropertyMappings { get; set; }
        public IEnumerable<FileTypes>? listFileType { get; set; }
        public string? currentUser { get; set; }
    }
}
