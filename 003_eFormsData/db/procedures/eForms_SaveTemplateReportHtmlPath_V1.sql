-- Records the file of a report's generated HTML page (ReportLayoutManager.SaveTemplateReportHtmlPath).
CREATE PROCEDURE dbo.eForms_SaveTemplateReportHtmlPath_V1
    @TemplateReportId INT,
    @ReportHtmlPath NVARCHAR(MAX),
    @ModifiedBy NVARCHAR(256),
    @ModifiedOn DATETIME2
AS
BEGIN
    UPDATE dbo.MstTemplateReport
    SET ReportPath = @ReportHtmlPath, ModifiedBy = @ModifiedBy, ModifiedOn = @ModifiedOn
    WHERE TemplateReportId = @TemplateReportId;
END
