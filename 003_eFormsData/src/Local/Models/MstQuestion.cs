/*
 * Plain settable properties with no logic.
 */
using System;

namespace eForms.Data.Local.Models
{
    /// <summary>
    /// A question of a form template.
    /// </summary>
    public class MstQuestion
    {
        public int QuestionId { get; set; }
        public int TemplateId { get; set; }
        public int QuestionCategoryId { get; set; }
        public string QuestionText { get; set; }
        public int Sequence { get; set; }
        public bool IsDelete { get; set; }
        /// <summary>
        /// AnsFormatting, IsRepeater, RepeaterParent, ParentQuestion and ParentAnswer are nullable,
        /// so a question can leave all of them without a value; IsDelete defaults to false.
        /// </summary>
        public int? AnsFormatting { get; set; }
        public bool? IsRepeater { get; set; }
        public int? RepeaterParent { get; set; }
        public int? ParentQuestion { get; set; }
        public int? ParentAnswer { get; set; }
    }
}
