-- Maps a form's reports to layouts (ReportLayoutManager.SaveTemplateReportLayoutMapping): a row with the id of one of
-- the form's reports moves that report to the row's layout, a row without an id adds a report with that layout.
-- Returns the form's reports.
CREATE PROCEDURE dbo.eForms_SaveTemplateReportLayout_V1
    @TemplateId INT,
    @tblTemplateReport dbo.TemplateReportLayoutTableType READONLY
AS
BEGIN
    UPDATE dbo.MstTemplateReport
    SET ReportLayoutId = (SELECT MAX(t.ReportLayoutId) FROM @tblTemplateReport t WHERE t.TemplateReportId = MstTemplateReport.TemplateReportId),
        ModifiedOn = GETUTCDATE()
    WHERE TemplateId = @TemplateId AND IsDelete = 0
      AND TemplateReportId IN (SELECT t.TemplateReportId FROM @tblTemplateReport t WHERE t.ReportLayoutId IS NOT NULL);
    INSERT INTO dbo.MstTemplateReport (TemplateId, ReportLayoutId, ReportNumbering, RestrictEdit, IsDelete, CreatedOn)
    SELECT @TemplateId, t.ReportLayoutId, 0, 0, 0, GETUTCDATE()
    FROM @tblTemplateReport t
    WHERE ISNULL(t.TemplateReportId, 0) = 0 AND t.ReportLayoutId IS NOT NULL
      AND EXISTS (SELECT 1 FROM dbo.MstTemplateMaster m WHERE m.TemplateId = @TemplateId AND m.IsDelete = 0);
    SELECT TemplateReportId, TemplateId, ReportLayoutId
    FROM dbo.MstTemplateReport
    WHERE TemplateId = @TemplateId AND IsDelete = 0
    ORDER BY TemplateReportId;
END
