/*
 * Carries one form transaction: its identifiers, company and service center, submission state, the
 * TemplateInfo being filled in, attached file details, and optional date, time and location
 * context.
 */
using System;
using System.Collections.Generic;

namespace eForms.Model.FormEngine
{
    public class MasterTemplateTransactionInfo
    {
        public int transactionId { get; set; }
        public int company { get; set; }
        public string serviceCenter { get; set; }

        public string serviceCenterCode { get; set; }
        public string ActivityTypeId { get; set; }
        public string userId { get; set; }
        /// <summary>
        /// isSubmitted is an int, while PreviousTransactionInfo holds the same name as a nullable
        /// string, so values need conversion between the two.
        /// </summary>
        public int isSubmitted { get; set; }
        public int moduleId { get; set; }
        public string transactionChecksum { get; set; }
        public string reportName { get; set; }
        public TemplateInfo templateInfo { get; set; }
        /// <summary>
        /// Optional extra string pairs; the dictionary may be null, so readers check before lookup.
        /// </summary>
        public Dictionary<string, string>? additionalInfo { get; set; }
        public string? tenantCode { get; set; }
        /// <summary>
        /// Nullable, so a transaction with no offline modification time carries null.
        /// </summary>
        public DateTime? offlineModifiedDate { get; set; }
        public string? trnDateFormat { get; set; }
        public string? trnTimeZone { get; set; }
        public string? trnTimeFormat { get; set; }
        public string IDMSession { get; set; }
        public string currentUser { get; set; }
        public string? activityNo { get; set; }
        public string customerId { get; set; }
        public string oldUnitNo { get; set; }
        public string modelCode { get; set; }
        /// <summary>
        /// Latitude and longitude are strings, so no numeric range is enforced here.
        /// </summary>
        public string latitude { get; set; }
        public string longitude { get; set; }
        public int isSOExist { get; set; }
        public List<FileDetails>? fileDetails { get; set; }
    }
}
