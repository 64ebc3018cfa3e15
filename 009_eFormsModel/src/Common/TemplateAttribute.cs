/*
 * Records one attribute value and its display text, of a given type, for a functional point. It
 * also has a summarized flag and audit fields, where ModifiedOn is nullable and CreatedOn is not.
 */
using System;

#nullable enable

namespace eForms.Model.Common
{
    public class TemplateAttribute
    {
        public int TemplateAttributeId { get; set; }
        public int FunctionalPointId { get; set; }
        public string? Type { get; set; }
        public bool IsSummarized { get; set; }
        public string? AttributeValue { get; set; }
        public string? AttributeText { get; set; }
        public DateTime CreatedOn { get; set; }
        public string? CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string? ModifiedBy { get; set; }

    }
}
