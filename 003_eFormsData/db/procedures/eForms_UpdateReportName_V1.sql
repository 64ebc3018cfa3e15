-- Renames a report of a form (ReportLayoutManager.UpdateReportName); an empty name keeps the old one. Returns the
-- report's name, or no row for a report that does not exist.
CREATE PROCEDURE dbo.eForms_UpdateReportName_V1
    @TemplateReportId INT,
    @ReportName NVARCHAR(256),
    @ModifiedBy NVARCHAR(256)
AS
BEGIN
    UPDATE dbo.MstTemplateReport
    SET TemplateReportName = ISNULL(NULLIF(LTRIM(RTRIM(@ReportName)), N''), TemplateReportName), ModifiedOn = GETUTCDATE(), ModifiedBy = @ModifiedBy
    WHERE TemplateReportId = @TemplateReportId AND IsDelete = 0;
    SELECT TemplateReportName FROM dbo.MstTemplateReport WHERE TemplateReportId = @TemplateReportId AND IsDelete = 0;
END
