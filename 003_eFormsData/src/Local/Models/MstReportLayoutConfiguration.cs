/*
 * Plain settable properties with no logic; it ties a template, a template report, a layout, a
 * panel and a section together by int ids.
 */
using System;

namespace eForms.Data.Local.Models
{
    /// <summary>
    /// Which section and questions go into which panel of a template report.
    /// </summary>
    public class MstReportLayoutConfiguration
    {
        public int ReportConfigurationId { get; set; }
        public int TemplateId { get; set; }
        public int TemplateReportId { get; set; }
        public int ReportLayoutId { get; set; }
        public int ReportPanelId { get; set; }
        public int QuestionCategoryId { get; set; }
        public int QuestionCategorySequence { get; set; }
        /// <summary>
        /// QuestionIdList is held as one string rather than a collection, so whatever list it
        /// carries has to be parsed by its reader.
        /// </summary>
        public string QuestionIdList { get; set; }
        public bool IsAnsSame { get; set; }
        public bool IsDelete { get; set; }
        public DateTime? CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    }
}
