/*
 * Describes one uploaded file tied to a transaction: its ids, name, staging path and type,
 * signature name and type, caption, thumbnail and link, the question and answer it belongs to,
 * capture position and date, and an integer eToolsId.
 */
#nullable enable

namespace eForms.Model.Common
{
    public class FileUploadDetails
    {
        public string? TransactionId { get; set; }
        public string? FileId { get; set; }
        public string? FileName { get; set; }
        public string? FileStagingPath { get; set; }
        public string? FileType { get; set; }
        public string? SignName { get; set; }
        public string? SignType { get; set; }
        public string? Caption { get; set; }
        public string? ThumbnailUrl { get; set; }
        public string? FileLink { get; set; }
        public string? QuestionId { get; set; }
        public string? AnswerId { get; set; }
        /// <summary>
        /// Longitude, latitude and capture date are strings, so this class enforces no numeric or
        /// date format.
        /// </summary>
        public string? Longitude { get; set; }
        public string? Latitude { get; set; }
        public string? CapturedDate { get; set; }
        public int eToolsId { get; set; }
    }
}
