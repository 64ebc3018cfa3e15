/*
 * Holds one activity type: numeric id, name, number, module id and URL, plus a Selected flag.
 */
namespace eForms.Model.FormEngine;

/// <summary>
///     Represents an activity type.
/// </summary>
public class ActivityType
{
    public int ActivityTypeId { get; set; }

    public string ActivityTypeName { get; set; }
    public string ActivityNo { get; set; }
    public string ModuleId { get; set; }
    public bool Selected { get; set; }

    public string URL { get; set; }
}
