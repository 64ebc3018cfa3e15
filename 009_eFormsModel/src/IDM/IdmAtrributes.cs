/*
 * Pairs an attribute type with an attribute value, both strings.
 */
namespace eForms.Model.IDM;

public class IdmAtrributes
{
    public string AttributeType { get; set; }
    public string AttributeValue { get; set; }
}
