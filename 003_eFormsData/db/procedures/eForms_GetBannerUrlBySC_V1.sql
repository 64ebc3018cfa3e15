-- The report banner of a service centre (TransactionManager.GetOfflineTemplateData).
CREATE PROCEDURE dbo.eForms_GetBannerUrlBySC_V1
    @Company NVARCHAR(256),
    @ServiceCenter NVARCHAR(256)
AS
BEGIN
    SELECT BannerPath
    FROM dbo.MstReportBannerConfiguration
    WHERE Company = @Company AND ServiceCenter = @ServiceCenter AND IsDelete = 0;
END
