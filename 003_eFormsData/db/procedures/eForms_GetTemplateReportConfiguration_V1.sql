-- The sections of a report in their order on the report, each with the panel it is printed in and the report's
-- layout and orientation (ReportLayoutManager.GenerateReportHtml, GenerateTemplateHtml and PreviewReport; each row
-- is then filled by eForms_GetTemplateSectionConfiguration). No row for a report without sections.
CREATE PROCEDURE dbo.eForms_GetTemplateReportConfiguration_V1
    @TemplateId INT,
    @TemplateReportId INT
AS
BEGIN
    SELECT r.TemplateReportId, r.ReportLayoutId, r.Orientation, r.ReportNumbering, c.ReportPanelId, p.ReportPanelName,
           c.QuestionCategoryId, c.QuestionCategorySequence, c.QuestionIdList, c.IsAnsSame
    FROM dbo.MstTemplateReport r
    JOIN dbo.MstReportLayoutConfiguration c ON c.TemplateReportId = r.TemplateReportId AND c.IsDelete = 0
    JOIN dbo.MstReportPanels p ON p.ReportPanelId = c.ReportPanelId
    WHERE r.TemplateReportId = @TemplateReportId AND r.TemplateId = @TemplateId AND r.IsDelete = 0
    ORDER BY c.QuestionCategorySequence, c.ReportConfigurationId;
END
