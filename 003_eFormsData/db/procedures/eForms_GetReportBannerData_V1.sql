-- The banner printed at the top of a report (DocumentManager.PreviewHtmlPdf): the report's own banner, else the
-- banner of the user's default service center. No row when there is neither.
CREATE PROCEDURE dbo.eForms_GetReportBannerData_V1
    @TemplateReportId INT,
    @UserId INT
AS
BEGIN
    SELECT TOP 1 b.Banner
    FROM (SELECT r.Banner, 1 AS Preference
          FROM dbo.MstTemplateReport r
          WHERE r.TemplateReportId = @TemplateReportId AND DATALENGTH(r.Banner) > 0
          UNION ALL
          SELECT s.Banner, 2 AS Preference
          FROM dbo.MstCompanyAndServiceCenterDetail d
          JOIN dbo.MstReportBannerConfiguration s ON s.Company = d.DefaultCompany AND s.ServiceCenter = d.DefaultServiceCenter
          WHERE d.UserId = @UserId AND d.IsDelete = 0 AND s.IsDelete = 0 AND DATALENGTH(s.Banner) > 0) b
    ORDER BY b.Preference;
END
