/*
 * Holds one IDM search query together with its result: IDMReadQuery records the query text, the
 * download flag and who ran it, and Response lists one DownloadedDocumentDetails entry per
 * document returned.
 */
using System;
using System.Collections.Generic;

namespace eForms.Model.FormEngine
{
    public class IDMReadQuery
    {
        public int QueryID { get; set; }
        public string SearchQueryString { get; set; }
        public bool NeedToDownload { get; set; }
        public string TransactionNo { get; set; }
        public DateTime CreatedDate { get; set; }
        public string ApplicationName { get; set; }
        /// <summary>
        /// Nullable, so a query may carry no error text.
        /// </summary>
        public string? ErrorMessage { get; set; }
        public string? UserName { get; set; }
        /// <summary>
        /// No initializer, so Response is null until a caller fills it.
        /// </summary>
        public List<DownloadedDocumentDetails> Response { get; set; }

    }
    public class DownloadedDocumentDetails
    {
        public int FileID { get; set; }
        public string FileName { get; set; }
        public string IDMlink { get; set; }
        public string PId { get; set; }
        public string PhysicalPath { get; set; }
        public string PublicLink { get; set; }

    }
}
