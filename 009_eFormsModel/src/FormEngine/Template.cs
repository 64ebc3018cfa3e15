/*
 * Describes a template with its id, name, description and activity id, name and number. Each row
 * can also carry a total record count and a response message.
 */
#nullable enable

namespace eForms.Model.FormEngine
{
    public class Template
    {
        public int TemplateId { get; set; }
        public string? TemplateName { get; set; }
        public string? TemplateDescription { get; set; }
        public string? ActivityId { get; set; }
        public string? ActivityName { get; set; }
        public string? ActivityNo { get; set; }
        public int TotalRecords { get; set; }
        public string? ResponseMessage { get; set; }
    }
}
