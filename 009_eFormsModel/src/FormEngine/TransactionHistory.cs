/*
 * Summarizes one past transaction: id, dates, submission state as an int plus a final-submitted
 * flag, user, template and activity details, checksum, report names and download URLs, extra info,
 * session and rental contract number.
 */
using System;
using System.Collections.Generic;
using eForms.Model.Common;

#nullable enable

namespace eForms.Model.FormEngine
{
    public class TransactionHistory
    {
        /// <summary>
        /// transactionId and templateId are strings here, while TemplateTransactionInfo and
        /// TemplateInfo hold them as ints, so moving values between them needs conversion.
        /// </summary>
        public string? transactionId { get; set; }
        public DateTime lastModifiedDate { get; set; }
        public int isSubmitted { get; set; }
        public string? userId { get; set; }
        public string? userName { get; set; }
        public string[]? reportName { get; set; }
        public string? templateId { get; set; }
        public string? templateName { get; set; }
        public Dictionary<string, object>? additionalInfo { get; set; } 
        public string? activityId { get; set; }
        public string? activityName { get; set; }
        public string? activityNo { get; set; }
        public string? transactionChecksum { get; set; }
        public List<DownloadUrl>? reportList { get; set; }
        public string? IDMSession { get; set; }
        public string? rentalContractNo { get; set; }
        public DateTime creationDate { get; set; }
        public bool isFinalSubmitted { get; set; }
    }
}
