-- The layouts of a form's reports (ReportLayoutManager.GetTemplateReportLayoutMapping), one row per layout.
CREATE PROCEDURE dbo.eForms_GetTemplateReportLayout_V1
    @TemplateId INT
AS
BEGIN
    SELECT DISTINCT r.ReportLayoutId, l.ReportLayoutName, r.TemplateId
    FROM dbo.MstTemplateReport r
    JOIN dbo.MstReportLayout l ON l.ReportLayoutId = r.ReportLayoutId
    WHERE r.TemplateId = @TemplateId AND r.IsDelete = 0
    ORDER BY r.ReportLayoutId;
END
