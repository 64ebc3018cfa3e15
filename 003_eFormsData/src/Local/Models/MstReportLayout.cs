using System;

namespace eForms.Data.Local.Models
{
    /// <summary>
    /// A report layout that template reports are built on.
    /// </summary>
    public class MstReportLayout
    {
        public int ReportLayoutId { get; set; }
        public string ReportLayoutName { get; set; }
    }
}
