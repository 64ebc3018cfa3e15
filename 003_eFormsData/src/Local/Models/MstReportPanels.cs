using System;

namespace eForms.Data.Local.Models
{
    /// <summary>
    /// A panel of a report layout.
    /// </summary>
    public class MstReportPanels
    {
        public int ReportPanelId { get; set; }
        public string ReportPanelName { get; set; }
        public int? ReportLayoutId { get; set; }
    }
}
