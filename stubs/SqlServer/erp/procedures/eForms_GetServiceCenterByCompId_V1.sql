-- The service centres of a company (HomeManager.GetServiceCenterList and GetUserServiceCenterList, the
-- ServiceCenters data source of TransactionManager.GetDynamicTemplateData). @IsHaulingOnly asks for the hauling
-- centres only; the ERP here keeps no hauling flag, so every centre is given.
CREATE PROCEDURE dbo.eForms_GetServiceCenterByCompId_V1
    @Company NVARCHAR(50),
    @IsHaulingOnly BIT = 0
AS
BEGIN
    SELECT ServCntr AS ServiceCenterId, ServCntrDesc AS ServiceCenterName
    FROM dbo.ErpServiceCenter
    WHERE Company = @Company
    ORDER BY ServCntr;
END
