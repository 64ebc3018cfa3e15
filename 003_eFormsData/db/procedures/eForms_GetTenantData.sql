-- The tenant's settings and connection strings, from the central database (TenantHelper.GetTenantDataFromDB).
CREATE PROCEDURE dbo.eForms_GetTenantData
    @TenantCode NVARCHAR(256)
AS
BEGIN
    SET NOCOUNT ON;

    SELECT TenantCode, TenantDesc, eServicePlusConnString, ERPConnString, eSchedulerConnString, eServiceTechConnString,
           eServiceJobConnString, HangFireConnString, BramevanAuditConnString, eFormsConnString, eInspectionConnString,
           ExtendDbOwner, LocalDbOwner, LocalDbProvider, ExtendDbProvider, LicenseKey, eInspectionPlusConnString,
           eFormsNLogConnString
    FROM dbo.MstTenant
    WHERE TenantCode = @TenantCode;
END
