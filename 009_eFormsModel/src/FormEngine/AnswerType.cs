/*
 * Describes an answer type: name, description and icon path, validation, template and module ids,
 * tenant code, and flags for repeater and business-control types.
 */
namespace eForms.Model.FormEngine;

/// <summary>
///     Represents an answer type.
/// </summary>
public class AnswerType
{
    public int AnswerTypeId { get; set; }
    public string AnswerTypeName { get; set; }
    public string ValidationTypeId { get; set; }
    public string TenantCode { get; set; }
    public string IconPath { get; set; }
    public int TemplateId { get; set; }
    public bool IsRepeaterType { get; set; }
    public string AnswerTypeDesc { get; set; }
    public bool IsBusinessCtrl { get; set; }
    public int ModuleId { get; set; }
    public string currentUser { get; set; }
}
