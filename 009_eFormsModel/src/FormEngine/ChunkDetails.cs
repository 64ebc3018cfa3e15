/*
 * Carries one chunk of an uploaded file together with the transaction, question and answer it
 * belongs to, plus flags that report upload and save progress.
 */
using System.ComponentModel;

namespace eForms.Model.FormEngine
{
    public class ChunkDetails
    {
        public int TransactionId { get; set; }

        public int QuestionId { get; set; }

        public int AnswerId { get; set; }

        public string? ChunkData { get; set; }

        public string? FileName { get; set; }

        public string? ChunkName { get; set; }

        public string? tenantCode { get; set; }

        public string? IDM_PID { get; set; }

        public int fileId { get; set; }

        public bool isFileUploadComplete { get; set; }

        public bool isCurrentChunckSaved { get; set; }

        /// <summary>
        /// DefaultValue only records metadata for serializers and designers; the property itself
        /// still starts at the CLR default, 0 here and false for isSales.
        /// </summary>
        [DefaultValue(0)] public int isSubmitEvent { get; set; }

        [DefaultValue(false)] public bool isSales { get; set; }

        public string? currentUser { get; set; }

        public int ModuleId { get; set; }

        public string? FileLink { get; set; }

        public bool isWebRequest { get; set; }
    }
}
