/*
 * Holds one document record. It carries file name, path and attribute text, an upload flag and
 * upload times, and transaction, job and PId values. It also holds status and message text,
 * acknowledgement state, an attempt count, and tenant, user, company and module context.
 */
namespace eForms.Model.FormEngine;

/// <summary>
///     Represents a document details.
/// </summary>
public class DocumentDetails
{
    public int DocumentID { get; set; }
    public string FileName { get; set; }
    public string FilePath { get; set; }
    public string FileAttributeObj { get; set; }
    public bool IsUploaded { get; set; }
    public string TransactionNo { get; set; }
    public DateTime CreatedDate { get; set; }
    public string ApplicationName { get; set; }
    public string Status { get; set; }
    public string Message { get; set; }
    public string TenantCode { get; set; }
    public string OtherId { get; set; }
    public string UserName { get; set; }
    public string UserId { get; set; }
    /// <summary>
    /// StartDatetime, AckDatetime and UploadDateTime are nullable, so an unset time is null;
    /// CreatedDate is not nullable and defaults to DateTime.MinValue.
    /// </summary>
    public DateTime? StartDatetime { get; set; }
    public bool SentAck { get; set; }
    public DateTime? AckDatetime { get; set; }
    public int Attempt { get; set; }
    public string PId { get; set; }
    public string JobId { get; set; }
    public string Company { get; set; }
    public DateTime? UploadDateTime { get; set; }
    public string DocSource { get; set; }
    public string currentUser { get; set; }
    public int ModuleId { get; set; }
}
