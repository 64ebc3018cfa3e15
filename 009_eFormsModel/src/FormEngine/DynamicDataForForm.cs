namespace eForms.Model.FormEngine;

/// <summary>
///     Represents a dynamic data for  form.
/// </summary>
public class DynamicDataForForm
{
    /// <summary>
    /// value is an object, so callers must cast or inspect it.
    /// </summary>
    public string key { get; set; }
    public object value { get; set; }
}
