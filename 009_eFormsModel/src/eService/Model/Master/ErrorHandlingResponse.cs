/*
 * Extends ErrorHandlingRequest with a pager, the previous sort column, a total count and the list
 * of NLogs entries to show.
 */
using eForms.Model.Common;
using eForms.Model.Master;
using System.Collections.Generic;

namespace eService.Model.Master
{
    public class ErrorHandlingResponse : ErrorHandlingRequest
    {
        public Pager Pager { get; set; }
        public string PrevSortBy { get; set; }
        public int TotalCount { get; set; }
        public List<eForms.Model.Master.NLogs> Nlogs { get; set; }
    }
}
