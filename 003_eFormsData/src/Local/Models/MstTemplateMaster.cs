/*
 * Plain settable properties with no logic; IsPublish is a bool that defaults to false.
 */
using System;

namespace eForms.Data.Local.Models
{
    /// <summary>
    /// A form template.
    /// </summary>
    public class MstTemplateMaster
    {
        public int TemplateId { get; set; }
        public string TemplateName { get; set; }
        public bool IsPublish { get; set; }
    }
}
