/*
 * Carries plain data linking a form template to an activity for a given module, company, service
 * center and language, plus a wrapper holding a list of such links.
 */
using System.Collections.Generic;

namespace eForms.Model.FormEngine
{
    public class TemplateActivityMappingListTest
    {
        /// <summary>
        /// Nullable and not initialized, so it is null until a caller assigns a list.
        /// </summary>
        public List<TemplateActivityMappingTest>? lstTempActList { get; set; }
    }

    public class TemplateActivityMappingTest
    {
        public int MappingCode { get; set; }
        /// <summary>
        /// The null! initializer only quiets nullable warnings; the property still starts as null
        /// until it is set.
        /// </summary>
        public string ModuleId { get; set; } = null!;
        public string Company { get; set; } = null!;
        public string ServiceCenter { get; set; } = null!;
        public int TemplateId { get; set; }
        public string ActivityId { get; set; } = null!;
        public string? TemplateFilterName { get; set; }
        public string? MappingValue { get; set; }
        public int LanguageCode { get; set; }
    }
}
