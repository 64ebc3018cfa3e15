-- Whether the questions of a form's report with this layout are numbered (ReportLayoutManager.IsReportNumbering,
-- DocumentManager.IsReportNumbering).
CREATE PROCEDURE dbo.eForms_GetTemplateReportNumberingFlag_V1
    @TemplateId INT,
    @ReportLayoutId INT
AS
BEGIN
    SELECT ReportNumbering
    FROM dbo.MstTemplateReport
    WHERE TemplateId = @TemplateId AND ReportLayoutId = @ReportLayoutId AND IsDelete = 0
    ORDER BY TemplateReportId;
END
