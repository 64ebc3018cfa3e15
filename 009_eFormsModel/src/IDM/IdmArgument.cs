/*
 * Holds one search argument of key, operator, value and logical type; @operator escapes the C#
 * keyword.
 */
namespace eForms.Model.IDM;

public class IdmArgument
{
    public string key { get; set; }
    public string @operator { get; set; }
    public string value { get; set; }
    public string logicalType { get; set; }
}
