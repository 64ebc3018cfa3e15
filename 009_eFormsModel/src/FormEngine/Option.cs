/*
 * One selectable answer of a question; dependantQuestion nests QuestionInfo entries, so options
 * and questions can form a tree.
 */
using System.Collections.Generic;

namespace eForms.Model.FormEngine
{
    public class Option
    {
        public int answerId { get; set; }
        public string key { get; set; }
        public string value { get; set; }
        public string comment { get; set; }
        public List<QuestionInfo> dependantQuestion { get; set; }
        public Dictionary<string, string> validation { get; set; }
    }
}
