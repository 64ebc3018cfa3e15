-- The equipment offices of a company (CommonManager.GetEquipOfficeList). @EquipOfficeList is a list of quoted
-- codes such as 'EO1','EO2' (empty or NULL: every office of the company).
CREATE PROCEDURE dbo.eForms_GetEquipOfficeByCompany_V1
    @Company NVARCHAR(50),
    @EquipOfficeList NVARCHAR(MAX) = NULL
AS
BEGIN
    SELECT EquipmentOffice, EquipmentOfficeDesc
    FROM dbo.ErpEquipmentOffice
    WHERE Company = @Company
      AND (@EquipOfficeList IS NULL OR @EquipOfficeList = N'' OR CHARINDEX(CONCAT(N'''', EquipmentOffice, N''''), @EquipOfficeList) > 0)
    ORDER BY EquipmentOffice;
END
