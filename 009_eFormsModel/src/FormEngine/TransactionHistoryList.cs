/*
 * Wraps a nullable list of TransactionHistory rows with a total transaction count and int size
 * totals for reports, images, videos, documents and data.
 */
using System.Collections.Generic;

#nullable enable

namespace eForms.Model.FormEngine
{
    public class TransactionHistoryList
    {
        public List<TransactionHistory>? transactionHistory { get; set; }

        public int totalTransaction { get; set; }

        public int totalReportSize { get; set; }

        public int totalImagesSize { get; set; }

        public int totalVideosSize { get; set; }

        public int totalDocumentsSize { get; set; }

        public int totalDataSize { get; set; }

    }
}
