/*
 * Holds a saved transaction's identifiers, its filled TemplateInfo and extra info, with service
 * order, segment and unit filters and flags such as IsMigratedData, isFinalSubmitted and
 * showAllTrn.
 */
using System.Collections.Generic;

namespace eForms.Model.FormEngine
{
    public class PreviousTransactionInfo
    {
        public int templateId { get; set; }
        public int transactionId { get; set; }
        public int company { get; set; }
        public string serviceCenter { get; set; }
        public int moduleId { get; set; }
        /// <summary>
        /// ActivityTypeId is an int here but a string in MasterTemplateTransactionInfo, so mapping
        /// between them converts.
        /// </summary>
        public int ActivityTypeId { get; set; }
        /// <summary>
        /// isSubmitted is a nullable string, unlike the int of the same name in
        /// MasterTemplateTransactionInfo.
        /// </summary>
        public string? isSubmitted { get; set; }
        public string transactionChecksum { get; set; }
        public TemplateInfo templateInfo { get; set; }
        public Dictionary<string, string>? additionalInfo { get; set; }
        public string? serviceOrder { get; set; }
        public string? serviceSegment { get; set; }
        public string? unitNo { get; set; }
        public string? tenantCode { get; set; }
        public bool IsUserMeterAuthorized { get; set; }
        public string? currentUser { get; set; }
        public bool IsMigratedData { get; set; }
        public string? userId { get; set; }
        public bool isFinalSubmitted { get; set; }
        public bool showAllTrn { get; set; }
    }
}
