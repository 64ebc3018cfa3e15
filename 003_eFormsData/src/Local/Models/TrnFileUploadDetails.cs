/*
 * Row shape for one uploaded file tied to a transaction, a question and an answer, carrying where
 * it is staged, capture metadata, upload state and deletion details. It has only auto-properties
 * and no behaviour. Most strings are marked nullable, so callers must expect null there.
 */
using System;

namespace eForms.Data.Local.Models
{
    public class TrnFileUploadDetails
    {
        public int FileId { get; set; }
        public int TransactionId { get; set; }
        public string? FileName { get; set; }
        public string? FileStagingPath { get; set; }
        public string? FileType { get; set; }
        public int QuestionId { get; set; }
        public int AnswerId { get; set; }
        public string? Caption { get; set; }
        /// <summary>
        /// Coordinates are kept as strings, not numbers, so they are stored as given and any
        /// numeric use must parse them first.
        /// </summary>
        public string? Latitude { get; set; }
        public string? Longitude { get; set; }
        public DateTime? CapturedDate { get; set; }
        public bool IDMUploadStatus { get; set; }
        public string? ThumbnailUrl { get; set; }
        public string? CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public string? ModifiedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public bool IsDelete { get; set; }
        public string? SignerName { get; set; }
        public string? SignatureType { get; set; }
        public int eToolsId { get; set; }
        /// <summary>
        /// IDM_PID is the one string here declared without "?", so under nullable checking it is
        /// expected to hold a value, unlike its neighbours.
        /// </summary>
        public string IDM_PID { get; set; }
        public DateTime? PIDDate { get; set; }
        /// <summary>
        /// Deletion is kept as data: IsDelete plus who, when and why, and a separate DeletedbyJob
        /// timestamp.
        /// </summary>
        public string? DeletedBy { get; set; }
        public DateTime? DeletedOn { get; set; }
        public DateTime? DeletedbyJob { get; set; }
        public string? DeleteComments { get; set; }

        /// <summary>
        /// Height and Width default to 0 when not set.
        /// </summary>
        public int Height { get; set; }
        public int Width { get; set; }
    }
}
