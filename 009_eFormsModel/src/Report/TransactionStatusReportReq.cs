using System;

namespace eForms.Model.Report
{
    /// <summary>
    /// Report filter for transaction status over a date range.
    /// </summary>
    public  class TransactionStatusReportReq
    {
        /// <summary>
        ///  tenant code
        /// </summary>
        public string TenantCode { get; set; }

        /// <summary>
        /// current user
        /// </summary>
        public string CurrentUser { get; set; }

        /// <summary>
        /// module Id
        /// </summary>
        public string ModuleId { get; set; }

        /// <summary>
        /// start Date
        /// </summary>
        public DateTime StartDate { get; set; }

        /// <summary>
        /// end Date
        /// </summary>
        public DateTime EndDate { get; set; }
    }
}
