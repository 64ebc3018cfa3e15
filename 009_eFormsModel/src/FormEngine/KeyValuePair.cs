/*
 * A mutable pair of a string Key and a string Value, each null until set.
 */
namespace eForms.Model.FormEngine
{
    public class KeyValuePair
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
