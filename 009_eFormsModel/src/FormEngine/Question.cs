/*
 * Holds one question of a form template with its display and validation settings. Answers hang off
 * listAnswers and child questions off listChildQuestion, so a template's questions form a tree of
 * Question objects. The Allow and Mandate flags and the Minimum and Maximum counts are separate
 * fields for each media kind, and nothing in this type checks that a minimum stays at or below its
 * maximum or that a mandated item is also allowed.
 */
using System;
using System.Collections.Generic;

namespace eForms.Model.FormEngine
{
    public class Question
    {
        public int TemplateId { get; set; }
        public int QuestionId { get; set; }
        public string QuestionText { get; set; }
        public int QuestionCategoryId { get; set; }
        public bool AllowComment { get; set; }
        public bool AllowPhoto { get; set; }
        public bool AllowVideo { get; set; }

        public bool AllowDocument { get; set; }

        public bool MandateComment { get; set; }
        public bool MandatePhoto { get; set; }
        public bool MandateVideo { get; set; }

        public bool MandateDocument { get; set; }
        public bool MandateAnswer { get; set; }
        public int MinimumImages { get; set; }
        public int MaximumImages { get; set; }
        public int MinimumVideos { get; set; }
        public int MaximumVideos { get; set; }

        public int MinimumDocs { get; set; }
        public int MaximumDocs { get; set; }
        public int Sequence { get; set; }
        public bool IsPrint { get; set; }
        public bool IsReadOnly { get; set; }

        public bool MandateSign { get; set; }
        public bool MandateSignName { get; set; }
        /// <summary>
        /// ParentQuestion and ParentAnswer hold ids as ints and are 0 until set.
        /// </summary>
        public int ParentQuestion { get; set; }
        public int ParentAnswer { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
        public string? TenantCode { get; set; }
        public int AnsFormatting { get; set; }
        public IEnumerable<Answer> listAnswers { get; set; }
        public int AnswerTypeId { get; set; }
        public int SourcePos { get; set; }
        public int TargetPos { get; set; }
        public IEnumerable<Question> listChildQuestion { get; set; }
        /// <summary>
        /// listToDelete and listToDeleteAns are int lists held beside the live collections; both
        /// are null until assigned.
        /// </summary>
        public List<int> listToDelete { get; set; }
        public List<int> listToDeleteAns { get; set; }
        public string? ChildQuestion { get; set; }
        public string? AllChildQuestion { get; set; }
        public string? MaxSizeDuration { get; set; }
        public string? FileTypes { get; set; }
        public bool IsParent { get; set; }
        public bool IsRepeater { get; set; }
        public int RepeaterParent { get; set; }
        public bool IsLoaded { get; set; }
        public bool HiddenOnForm { get; set; }
        public bool HiddenOnReport { get; set; }
        /// <summary>
        /// MaxCharAnsTextBox is a string, not an int, so any numeric limit must be parsed by the
        /// reader.
        /// </summary>
        public string MaxCharAnsTextBox { get; set; }
        public string? CtrlHrefLink { get; set; }
        public string currentUser { get; set; }

        public bool IsSignLayoutVisible { get; set; }
        public int SearchId { get; set; }
    }
}
