using System;

namespace eForms.Data.Local.Models
{
    /// <summary>
    /// An answer of a question, with its answer type.
    /// </summary>
    public class MstQuestionAnswerMapping
    {
        public int AnswerId { get; set; }
        public int QuestionId { get; set; }
        public string AnswerText { get; set; }
        public int AnswerTypeId { get; set; }
        public bool IsDelete { get; set; }
    }
}
