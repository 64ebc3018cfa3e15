using System;

namespace eForms.Data.Local.Models
{
    /// <summary>
    /// A section of a form template.
    /// </summary>
    public class MstQuestionCategory
    {
        public int QuestionCategoryId { get; set; }
        public int TemplateId { get; set; }
        public string QuestionCategoryName { get; set; }
        public int Sequence { get; set; }
        public bool IsDelete { get; set; }
    }
}
