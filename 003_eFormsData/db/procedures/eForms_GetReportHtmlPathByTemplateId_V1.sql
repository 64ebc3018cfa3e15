-- The reports of a form whose HTML page has been generated (TransactionManager.GenerateReport, ReGenerateReport), with
-- the banner to print: the report's own, else the one of the transaction's company and service centre.
CREATE PROCEDURE dbo.eForms_GetReportHtmlPathByTemplateId_V1
    @TemplateId INT,
    @Company NVARCHAR(256) = NULL,
    @ServiceCenter NVARCHAR(256) = NULL
AS
BEGIN
    SELECT r.TemplateReportId, r.ReportLayoutId, r.TemplateReportName, r.ReportPath, ISNULL(r.Orientation, N'portrait') AS Orientation,
           CAST(CASE WHEN DATALENGTH(r.Banner) > 0 THEN r.BannerPath
                     ELSE (SELECT TOP 1 s.BannerPath FROM dbo.MstReportBannerConfiguration s
                           WHERE s.Company = @Company AND s.ServiceCenter = @ServiceCenter AND s.IsDelete = 0 AND DATALENGTH(s.Banner) > 0) END AS NVARCHAR(MAX)) AS BannerPath,
           CAST(CASE WHEN DATALENGTH(r.Banner) > 0 THEN r.Banner
                     ELSE (SELECT TOP 1 s.Banner FROM dbo.MstReportBannerConfiguration s
                           WHERE s.Company = @Company AND s.ServiceCenter = @ServiceCenter AND s.IsDelete = 0 AND DATALENGTH(s.Banner) > 0) END AS VARBINARY(MAX)) AS Banner
    FROM dbo.MstTemplateReport r
    WHERE r.TemplateId = @TemplateId AND r.IsDelete = 0 AND ISNULL(r.ReportPath, N'') <> N''
    ORDER BY r.TemplateReportId;
END
