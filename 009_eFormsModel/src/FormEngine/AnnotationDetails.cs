/*
 * Pairs an annotation detail id with comments and points, all kept as strings.
 */
namespace eForms.Model.FormEngine;

public class AnnotationDetails
{
    public string AnnotationsDetailId { get; set; }
    public string Comments { get; set; }
    public string Points { get; set; }
}
