/*
 * Holds one question's data as settable properties: id, text, answer type, sequence, options,
 * selected options and key/value properties, with no behavior.
 */
namespace eForms.Model.FormEngine
{
    using System.Collections.Generic;

    public class AdditionalAnswer
    {
        public int questionId { get; set; }
        public string questionText { get; set; }
        /// <summary>
        /// The list properties start as null until assigned, and these elements are typed as
        /// object.
        /// </summary>
        public List<object> additionalAnswers { get; set; }
        public string answerType { get; set; }
        public object comment { get; set; }
        public int questionSequence { get; set; }
        public List<Option> options { get; set; }
        public List<SelectedOption> selectedOption { get; set; }
        public List<Property> properties { get; set; }
    }
}
