/*
 * Pairs an int segment type id with its name.
 */
namespace eForms.Model.FormEngine
{
    public class SegmentType
    {
        public int SegmentTypeId { get; set; }
        public string SegmentTypeName { get; set; }
    }
}
