using System;

namespace eForms.Data.Local.Models
{
    /// <summary>
    /// A company, service center, module, activity and language that a form template is offered for.
    /// </summary>
    public class MstTemplateActivityMappings
    {
        public int MappingId { get; set; }
        public int TemplateId { get; set; }
        public int ModuleID { get; set; }
        public string Company { get; set; }
        public string ServiceCenter { get; set; }
        public int ActivityId { get; set; }
        public string LanguageCode { get; set; }
        public string MappingValue { get; set; }
        public string TemplateFilterName { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
    }
}
