/*
 * Same key/value shape as Property, kept as a separate type with no behavior.
 */
namespace eForms.Model.FormEngine
{

    public class Validation
    {
        public string key { get; set; }
        public object value { get; set; }
    }
}
