/*
 * Reports a boolean Status for the file whose id is FileId.
 */
namespace eForms.Model.FormEngine;

public class ChunkResults
{
    public int FileId { get; set; }
    public bool Status { get; set; }
}
