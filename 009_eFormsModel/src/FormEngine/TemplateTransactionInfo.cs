/*
 * Describes one form transaction: its id, company, service center, activity type, user, submission
 * and status integers, module, checksum and report name, and the TemplateInfo it fills. It also
 * holds a string dictionary of extra info, tenant, offline modified date, date, time zone and time
 * format strings, and a session string.
 */
using System;
using System.Collections.Generic;

#nullable enable

namespace eForms.Model.FormEngine
{
    public class TemplateTransactionInfo
    {
        public int transactionId { get; set; }
        public int company { get; set; }
        public string? serviceCenter { get; set; }
        public string? serviceCenterCode { get; set; }
        public string? ActivityTypeId { get; set; }
        public string? userId { get; set; }
        public int isSubmitted { get; set; }
        public int moduleId { get; set; }
        public string? transactionChecksum { get; set; }
        public string? reportName { get; set; }
        public TemplateInfo? templateInfo { get; set; }
        /// <summary>
        /// additionalInfo maps strings to strings here, while TransactionHistory keeps it as string
        /// to object.
        /// </summary>
        public Dictionary<string, string>? additionalInfo { get; set; }
        public string? tenantCode { get; set; }

        /// <summary>
        /// This date is nullable, unlike most dates in these models, so it may be absent.
        /// </summary>
        public DateTime? offlineModifiedDate { get; set; }
        public string? trnDateFormat { get; set; }
        public string? trnTimeZone { get; set; }
        public string? trnTimeFormat { get; set; }
        public string? IDMSession { get; set; }
        public string? currentUser { get; set; }
        public int status { get; set; }
    }
}
