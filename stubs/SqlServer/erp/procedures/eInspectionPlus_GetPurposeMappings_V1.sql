-- eInspectionPlus: per company, the purpose an ERP equipment transaction stands for (the Purpose data source of
-- TransactionManager.GetDynamicTemplateData).
CREATE PROCEDURE dbo.eInspectionPlus_GetPurposeMappings_V1
    @Company NVARCHAR(50)
AS
BEGIN
    SELECT ERPPurpose, Purpose FROM dbo.EipPurposeMapping WHERE Company = @Company ORDER BY ERPPurpose;
END
