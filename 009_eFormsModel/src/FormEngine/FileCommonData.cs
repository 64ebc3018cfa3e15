/*
 * Groups a transaction's file list with its counts, tenant and request context.
 */
using System.ComponentModel;

namespace eForms.Model.FormEngine;

public class FileCommonData
{
    public int TransactionId { get; set; }
    public string tenantCode { get; set; }
    public int TotalFileCount { get; set; }
    public int TotalOfflineReportCount { get; set; }
    public List<FileDetails> lstFileDetails { get; set; }
    /// <summary>
    /// DefaultValue(0) does not set the value itself; the int already starts at 0, and the
    /// attribute only informs tools that read it.
    /// </summary>
    [DefaultValue(0)] public int isSubmitEvent { get; set; }
    public string SONumber { get; set; }
    public string IsSerialNoCheckIn { get; set; }
    public string currentUser { get; set; }
    public int ModuleId { get; set; }
    public bool isWebRequest { get; set; }
}
