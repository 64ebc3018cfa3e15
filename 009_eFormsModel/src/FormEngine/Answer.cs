/*
 * Describes one answer, keyed by AnswerId and linked to a question and an answer type. For
 * comments, photos, videos and documents it carries Allow and Mandate flags, and for the media
 * kinds also minimum and maximum counts. It also holds data-source links, an autopopulate field
 * name, audit fields and the tenant code.
 */
namespace eForms.Model.FormEngine;

/// <summary>
///     Represents an answer.
/// </summary>
public class Answer
{
    public int AnswerId { get; set; }
    public int QuestionId { get; set; }
    public int AnswerTypeId { get; set; }
    /// <summary>
    /// AnswerCode is nullable, so an answer can have no code; check HasValue before reading Value.
    /// </summary>
    public int? AnswerCode { get; set; }
    public string AnswerText { get; set; }
    public bool AllowComment { get; set; }
    public bool AllowPhoto { get; set; }
    /// <summary>
    /// Nothing in this class keeps MinimumImages at or below MaximumImages or ties either one to
    /// AllowPhoto.
    /// </summary>
    public int MinimumImages { get; set; }
    public int MaximumImages { get; set; }
    public bool MandateComment { get; set; }
    public bool MandatePhoto { get; set; }
    public int DynamicDataSourceId { get; set; }
    public string StaticDataSourceName { get; set; }
    public string AutoPopulateFieldName { get; set; }
    public DateTime CreatedOn { get; set; }
    public string CreatedBy { get; set; }
    public DateTime ModifiedOn { get; set; }
    public string ModifiedBy { get; set; }
    public string TenantCode { get; set; }
    public string AnswersChildQuestion { get; set; }
    public bool AllowVideo { get; set; }
    public int MinimumVideos { get; set; }
    public int MaximumVideos { get; set; }
    public bool MandateVideo { get; set; }
    public bool AllowDocument { get; set; }
    public int MinimumDocument { get; set; }
    public int MaximumDocument { get; set; }
    public bool MandateDocument { get; set; }
    public bool IsSignLayoutVisible { get; set; }
    public bool MandateSOSegment { get; set; }
    public string ParamVal { get; set; }
}
