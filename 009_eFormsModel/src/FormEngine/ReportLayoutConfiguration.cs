/*
 * Holds the same placement ids as ReportLayout, without names, tenant or user fields.
 */
namespace eForms.Model.FormEngine
{
    public class ReportLayoutConfiguration
    {
        public int ReportConfigurationId { get; set; }
        public int TemplateId { get; set; }
        public int ReportLayoutId { get; set; }
        public int ReportPanelId { get; set; }
        public int QuestionCategoryId { get; set; }
        public int QuestionCategorySequence { get; set; }
        public string QuestionIdList { get; set; }
        /// <summary>
        /// Starts false; the initializer matches the bool default.
        /// </summary>
        public bool IsAnsSame { get; set; } = false;
        public int TemplateReportId { get; set; }

    }
}
