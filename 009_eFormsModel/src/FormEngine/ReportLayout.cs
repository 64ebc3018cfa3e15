/*
 * Places one question category of a template into a report panel and layout, with the ids of the
 * questions shown.
 */
using System.Collections.Generic;

namespace eForms.Model.FormEngine
{
    public class ReportLayout
    {
        public int ReportConfigurationId { get; set; }
        public int ReportLayoutId { get; set; }
        public string ReportLayoutName { get; set; }
        public string? ReportIconPath { get; set; }
        public string TenantCode { get; set; }
        public int TemplateId { get; set; }
        public int ReportPanelId { get; set; }
        public int QuestionCategoryId { get; set; }
        public int QuestionCategorySequence { get; set; }
        /// <summary>
        /// QuestionIdList is a single string, not a list, so question ids arrive packed in text and
        /// must be split by the reader.
        /// </summary>
        public string QuestionIdList { get; set; }
        public int TemplateReportId { get; set; }
        public bool IsAnsSame { get; set; }
        /// <summary>
        /// A collection of QuestionCategory objects despite its singular name.
        /// </summary>
        public IEnumerable<QuestionCategory> QuestionCategory { get; set; }
        public bool ReportNumbering { get; set; }
        public string Orient { get; set; }
        public string? currentUser { get; set; }
        public int ModuleId { get; set; }
    }
}
