/*
 * Names one report panel and ties it to a report layout by id.
 */
namespace eForms.Model.FormEngine
{
    public class ReportPanels
    {
        public int ReportPanelId { get; set; }

        public int ReportLayoutId { get; set; }

        public string ReportPanelName { get; set; }
    }
}
