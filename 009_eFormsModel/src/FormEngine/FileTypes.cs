/*
 * Describes one file type record: a numeric id, a name, a description and a category string.
 */
namespace eForms.Model.FormEngine
{
    public class FileTypes
    {
        public int FileTypeId { get; set; }
        public string FileTypeName { get; set; }
        public string FileTypeDesc { get; set; }
        public string FileTypeCategory { get; set; }
    }
}
