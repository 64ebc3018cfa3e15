/*
 * Describes one linked unit by unit and serial number, with an IsMissing flag and an optional
 * comment.
 */
namespace eForms.Model.FormEngine
{
    public class LinkedIds
    {
        public string? UnitNo { get; set; }
        public string? Description { get; set; }
        public string? SerialNo { get; set; }
        public bool IsMissing { get; set; }
        public string? Comment { get; set; }
    }
}
