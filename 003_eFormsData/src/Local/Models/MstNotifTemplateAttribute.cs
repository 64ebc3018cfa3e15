using System;

namespace eForms.Data.Local.Models
{
    /// <summary>
    /// A placeholder that notification templates of a functional point may use.
    /// </summary>
    public class MstNotifTemplateAttribute
    {
        public int TemplateAttributeId { get; set; }
        public int FunctionalPointId { get; set; }
        public string Type { get; set; }
        public bool IsSummarized { get; set; }
        public string AttributeValue { get; set; }
        public string AttributeText { get; set; }
    }
}
