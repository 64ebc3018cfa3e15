/*
 * Maps one autopopulate field name to a single string holding answer type ids.
 */
namespace eForms.Model.FormEngine;

public class DynamicDataSourceFieldMap
{
    public int DynamicSourceFiledMappingId { get; set; }
    public string AutopopulateFiledName { get; set; }
    public string AnswerTypeIds { get; set; }
}
