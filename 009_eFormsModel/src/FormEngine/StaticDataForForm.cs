/*
 * Pairs a string key with a value typed as object, so any value can be stored and callers must
 * cast it when reading.
 */
#nullable enable

namespace eForms.Model.FormEngine
{
    public class StaticDataForForm
    {
        public string? key { get; set; }
        public object? value { get; set; }
    }
}
