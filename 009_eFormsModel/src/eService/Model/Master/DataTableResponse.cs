using System.Collections.Generic;

namespace eService.Model.Master
{
    /// <summary>
    /// One page of log rows for a data table: the rows and the record counts.
    /// </summary>
    public class DataTableResponse
    {
        public List<eForms.Model.Master.NLogs> data { get; set; }
        public int recordsFiltered { get; set; }
        public int recordsTotal { get; set; }
    }
}
