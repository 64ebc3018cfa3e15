-- The page orientation of a report (ReportLayoutManager.GetOrientation).
CREATE PROCEDURE dbo.eForms_GetOrientation_V1
    @TemplateReportId INT
AS
BEGIN
    SELECT Orientation FROM dbo.MstTemplateReport WHERE TemplateReportId = @TemplateReportId AND IsDelete = 0;
END
