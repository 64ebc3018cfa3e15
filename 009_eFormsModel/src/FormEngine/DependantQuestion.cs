/*
 * Carries the same nine properties as AdditionalAnswer, but the class is internal, so only this
 * assembly can use it.
 */
namespace eForms.Model.FormEngine
{
    using System.Collections.Generic;

    internal class DependantQuestion
    {
        public int questionId { get; set; }
        public string questionText { get; set; }
        public List<object> additionalAnswers { get; set; }
        public string answerType { get; set; }
        /// <summary>
        /// Typed as object rather than string, so any value can be stored here.
        /// </summary>
        public object comment { get; set; }
        public int questionSequence { get; set; }
        public List<Option> options { get; set; }
        public List<SelectedOption> selectedOption { get; set; }
        public List<Property> properties { get; set; }
    }
}
