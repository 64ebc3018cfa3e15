-- The equipment offices of a company's service centre (the EquipmentOffices field of the UnitInformation data source,
-- TransactionManager.GetDynamicTemplateData).
CREATE PROCEDURE dbo.eForms_GetEquipmentOffice_V1
    @Company NVARCHAR(50),
    @ServCntr NVARCHAR(50)
AS
BEGIN
    SELECT EquipmentOffice AS EquipmentOfficeCode, EquipmentOfficeDesc
    FROM dbo.ErpEquipmentOffice
    WHERE Company = @Company AND ServCntr = @ServCntr
    ORDER BY EquipmentOffice;
END
