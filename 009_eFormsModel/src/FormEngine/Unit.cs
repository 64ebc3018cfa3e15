/*
 * Holds a single unit number string under the property name UNITNO.
 */
#nullable enable

namespace eForms.Model.FormEngine
{
    public class Unit
    {
        public string? UNITNO { get; set; }
    }
}
