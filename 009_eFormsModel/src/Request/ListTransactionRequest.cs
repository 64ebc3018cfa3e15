using System.Collections.Generic;

namespace eForms.Model.Request
{
    /// <summary>
    /// Filter for listing transactions across several service orders.
    /// </summary>
    public  class ListTransactionRequest
    {
        /// <summary>
        /// module id
        /// </summary>
        public string ModuleId { get; set; }

        /// <summary>
        /// Company
        /// </summary>
        public string Company { get; set; }

        /// <summary>
        /// page index
        /// </summary>
        public string PageIndex { get; set; }

        /// <summary>
        /// userId
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// tenant code
        /// </summary>
        public string TenantCode { get; set; }

        /// <summary>
        /// transaction status
        /// </summary>
        public string TransactionStatus { get; set; }

        /// <summary>
        /// list of transactions
        /// </summary>
        public List<ListTransaction> ListTransactions { get; set; }

        /// <summary>
        /// Language
        /// </summary>
        public string LanguageCode { get; set; }

        /// <summary>
        /// Current User
        /// </summary>
        public string currentUser { get; set; }
    }
}
