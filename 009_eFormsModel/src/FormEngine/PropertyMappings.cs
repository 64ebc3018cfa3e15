/*
 * Maps a named property to a control id and a property id.
 */
namespace eForms.Model.FormEngine
{
    public class PropertyMappings
    {
        public int PropMappingId { get; set; }
        public string PropertyName { get; set; }
        public int ControlId { get; set; }
        public int PropId { get; set; }
        /// <summary>
        /// Both flags start false; the explicit initializers match the bool default.
        /// </summary>
        public bool VisibilityStatus { get; set; } = false;

        public bool IsQuestionProp { get; set; } = false;
    }
}
