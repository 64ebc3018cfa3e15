-- The report layouts the report designer offers (ReportLayoutManager.GetAllReportLayout and GetReportData).
CREATE PROCEDURE dbo.eForms_GetAllTemplateReportLayout_V1
AS
BEGIN
    SELECT ReportLayoutId, ReportLayoutName, ReportIconPath
    FROM dbo.MstReportLayout
    ORDER BY ReportLayoutId;
END
