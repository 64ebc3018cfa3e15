/*
 * Describes one question as sent to a form, with its options, selected answers and properties. It
 * refers to itself through additionalAnswers, repeaterQuestions and, via Option.dependantQuestion,
 * nested questions, so a form is a tree.
 */
using System.Collections.Generic;

namespace eForms.Model.FormEngine
{
    public class QuestionInfo
    {
        public int questionId { get; set; }
        public string questionNumber { get; set; }
        public string questionText { get; set; }
        public List<QuestionInfo>? additionalAnswers { get; set; }

        /// <summary>
        /// answerTypeId is a string here but an int in Question, so mapping between the two
        /// converts.
        /// </summary>
        public string answerTypeId { get; set; }
        public string answerType { get; set; }
        public string comment { get; set; }
        public int questionSequence { get; set; }
        public List<Option> options { get; set; }
        public List<SelectedOption> selectedOption { get; set; }
        public Dictionary<string, string> properties { get; set; }
        public int parentQuestion { get; set; }
        public int parentAnswer { get; set; }
        public int AnswerFormatting { get; set; }
        public bool IsRepeater { get; set; }
        public bool IsSignLayoutVisible { get; set; }
        public int RepeaterParent { get; set; }
        public List<QuestionInfo> repeaterQuestions { get; set; }
        public string? Hyperlink { get; set; }
    }
}
