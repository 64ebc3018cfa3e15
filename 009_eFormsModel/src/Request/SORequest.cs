/*
 * Paged, sorted and filtered query for service orders in a company and a service center list
 * string, with work progress, warranty expiry days, a days filter, a from date, a view name and
 * tenant code.
 */
using System;

namespace eForms.Model.Request
{
    public class SORequest
    {
        public string Company { get; set; }
        public string ServCntrlist { get; set; }
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public string SearchCriteria { get; set; }
        public string Sorting { get; set; }
        public int WorkProgress { get; set; }
        public int WarrantyExpDays { get; set; }
        public string Days { get; set; }
        public DateTime FromDate { get; set; }
        public string View { get; set; }
        public string TenantCode { get; set; }
        public string SortOrder { get; set; }
    }
}
