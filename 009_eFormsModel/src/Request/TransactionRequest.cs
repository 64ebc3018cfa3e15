using System.Collections.Generic;

namespace eForms.Model.Request
{
    /// <summary>
    /// Filter for fetching transactions by service order, segments and units.
    /// </summary>
    public class TransactionRequest
    {
        /// <summary>
        /// moduleId
        /// </summary>
        public string moduleId { get; set; }

        /// <summary>
        /// company
        /// </summary>
        public string company { get; set; }

        /// <summary>
        /// service order
        /// </summary>
        public string serviceOrder { get; set; }

        /// <summary>
        /// list of service segment
        /// </summary>
        public List<string> listServiceSegment { get; set; }

        /// <summary>
        /// list of Unit No
        /// </summary>
        public List<string> listUnitNo { get; set; }

        /// <summary>
        /// page index
        /// </summary>
        public string pageIndex { get; set; }

        /// <summary>
        /// user id
        /// </summary>
        public string userId { get; set; }

        /// <summary>
        /// transaction status
        /// </summary>
        public string transactionStatus { get; set; }

        /// <summary>
        /// tenant code
        /// </summary>
        public string tenantCode { get; set; }

        /// <summary>
        /// transaction Id
        /// </summary>
        public int transactionId { get; set; }

        /// <summary>
        /// Language
        /// </summary>
        public string LanguageCode { get; set; }

        /// <summary>
        /// Current User
        /// </summary>
        public string currentUser { get; set; }

        /// <summary>
        /// Show all transactions of SO-SOS for EED
        /// </summary>
        public bool showAllTrn { get; set; } = false;
    }
}
