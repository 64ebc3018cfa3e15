/*
 * Plain settable properties with no logic; a banner can be held as raw bytes in Banner or as a
 * path string in BannerPath, independently of each other.
 */
using System;

namespace eForms.Data.Local.Models
{
    /// <summary>
    /// A report layout of a form template, with its banner.
    /// </summary>
    public class MstTemplateReport
    {
        public int TemplateReportId { get; set; }
        public int TemplateId { get; set; }
        public int ReportLayoutId { get; set; }
        public bool ReportNumbering { get; set; }
        public string TemplateReportName { get; set; }
        public string Orientation { get; set; }
        public byte[] Banner { get; set; }
        public string BannerPath { get; set; }
        public string ReportPath { get; set; }
        public bool RestrictEdit { get; set; }
        public bool IsDelete { get; set; }
        /// <summary>
        /// CreatedOn is nullable here, so a row may carry no creation time.
        /// </summary>
        public DateTime? CreatedOn { get; set; }
        public string CreatedBy { get; set; }
    }
}
