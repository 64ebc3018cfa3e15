/*
 * Describes one photo attached to a form answer: its identity, URL, caption, annotation details
 * and size, and the question and answer it belongs to.
 */
using System.Collections.Generic;

namespace eForms.Model.FormEngine
{
    public class PictureInfo
    {
        public string PhotoId { get; set; }
        public string? PhotoName { get; set; }
        public string PhotoURL { get; set; }
        public string PhotoCaption { get; set; }
        public List<AnnotationDetails> lstAnnotationDetails { get; set; }
        public string PhotoQuestion { get; set; }
        /// <summary>
        /// Question and answer ids appear twice, as strings in PhotoQuestionId and PhotoAnswerId
        /// and as ints in QuestionId and AnswerId; nothing here keeps the pairs in step.
        /// </summary>
        public string PhotoQuestionId { get; set; }
        public string PhotoAnswer { get; set; }
        public string PhotoAnswerId { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }
        public string FileType { get; set; }
        public int QuestionId { get; set; }
        public int AnswerId { get; set; }
    }
}
