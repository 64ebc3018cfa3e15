/*
 * Pairs a string key with an object value; nothing enforces unique keys.
 */
namespace eForms.Model.FormEngine
{

    public class Property
    {
        public string key { get; set; }
        public object value { get; set; }
    }
}
