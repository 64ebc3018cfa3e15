/*
 * Carries one uploaded chunk of a file with its ids, name, user and delete flag.
 */
namespace eForms.Model.FormEngine;

public class FilesUserData
{
    public int TransactionId { get; set; }
    public string chunkData { get; set; }
    public string FileName { get; set; }
    public int FileId { get; set; }
    public string ChunkName { get; set; }
    public string TenantCode { get; set; }
    public string ModifiedBy { get; set; }
    public int UserId { get; set; }
    public bool IsDelete { get; set; }
    /// <summary>
    /// QuestionId and AnswerId are strings here but ints in FileDetails, so copying between the two
    /// needs parsing.
    /// </summary>
    public string QuestionId { get; set; }
    public string AnswerId { get; set; }
    public string AnnotationText { get; set; }
    public string Caption { get; set; }
}
