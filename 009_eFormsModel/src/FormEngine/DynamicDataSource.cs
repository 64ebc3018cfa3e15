namespace eForms.Model.FormEngine;

/// <summary>
///     Represents a dynamic data source.
/// </summary>
public class DynamicDataSource
{
    public int DynamicDataSourceMasterId { get; set; }
    public string DynamicDataSourceMasterName { get; set; }
    public string AutopopulateFiledName { get; set; }
}
