/*
 * Groups QuestionInfo entries under one category with its id, name, order and parent.
 */
using System.Collections.Generic;

namespace eForms.Model.FormEngine
{
    public class QuestionCategoryInfo
    {
        public List<QuestionInfo> questionInfo { get; set; }
        public int questionCategoryId { get; set; }
        public string questionCategoryName { get; set; }
        public int questionCategorySequence { get; set; }
        /// <summary>
        /// Typed object, so its runtime type is set by whoever fills it.
        /// </summary>
        public object questionCategoryParent { get; set; }
    }
}
