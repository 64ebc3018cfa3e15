-- Stores the banner of a company's service center (ReportLayoutManager.InsertReportBannerConfiguration): replaces the
-- service center's banner, or adds one.
CREATE PROCEDURE dbo.eForms_InserReportBannerConfiguration_V1
    @Company NVARCHAR(256),
    @ServiceCenter NVARCHAR(256),
    @Banner VARBINARY(MAX),
    @BannerPath NVARCHAR(MAX),
    @BannerChecksum NVARCHAR(MAX) = NULL,
    @CreatedBy NVARCHAR(256) = NULL
AS
BEGIN
    UPDATE dbo.MstReportBannerConfiguration
    SET Banner = @Banner, BannerPath = @BannerPath
    WHERE Company = @Company AND ServiceCenter = @ServiceCenter AND IsDelete = 0;
    INSERT INTO dbo.MstReportBannerConfiguration (Company, ServiceCenter, Banner, BannerPath, IsDelete)
    SELECT @Company, @ServiceCenter, @Banner, @BannerPath, 0
    WHERE NOT EXISTS (SELECT 1 FROM dbo.MstReportBannerConfiguration b
                      WHERE b.Company = @Company AND b.ServiceCenter = @ServiceCenter AND b.IsDelete = 0);
END
