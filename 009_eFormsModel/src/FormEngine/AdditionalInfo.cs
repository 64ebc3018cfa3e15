/*
 * Pairs a string key with a value of any type, held as object.
 */
namespace eForms.Model.FormEngine
{

    public class AdditionalInfo
    {
        public string key { get; set; }
        public object value { get; set; }
    }
}
