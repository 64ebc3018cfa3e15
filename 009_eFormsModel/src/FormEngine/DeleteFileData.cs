/*
 * Groups a delete request: a comment, the owning transaction, tenant and user, and a list of
 * FileId and FileName pairs naming the files to remove.
 */
using System.Collections.Generic;

namespace eForms.Model.FormEngine
{
    public class DeleteFileData
    {
        public string? DeleteComment { get; set; }
        public int TransactionId { get; set; }
        public string? TenantCode { get; set; }
        public int UserId { get; set; }
        /// <summary>
        /// No initializer, so the list is null until a caller assigns one.
        /// </summary>
        public List<DeleteFilesList> DeleteFilesList { get; set; }
        public string currentUser { get; set; }
        public int ModuleId { get; set; }
    }
    public class DeleteFilesList
    {
        public int FileId { get; set; }
        public string FileName { get; set; }
    }
}
