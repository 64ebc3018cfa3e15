-- One unit of the fleet (TransactionManager.SaveTransactionData, GetEquipmentDetailsByUnitNo and the UnitInformation
-- data source of GetDynamicTemplateData, which reads the column its field names). CUSTOMERUNIT is the customer's own
-- number for the machine, which this ERP does not keep.
CREATE PROCEDURE dbo.eForms_GetEquipmentDetails_V1
    @Company NVARCHAR(50),
    @UnitNo NVARCHAR(50)
AS
BEGIN
    SELECT u.UnitNo, u.SerialNo, u.SerialNo AS SerialNumber, u.Description, u.EquipmentType, u.Model, u.ModelDescription,
           u.ProductCategory, u.ProductLine, u.Manufacturer, u.PhysicalStatus, u.FleetStatus, u.ServCntr, u.EquipmentOffice, u.Location,
           ISNULL(u.CustomerCode, N'') AS CUSTOMERCODE, ISNULL(c.CustomerName, N'') AS CustomerName, N'' AS CUSTOMERUNIT
    FROM dbo.ErpUnit u
    LEFT JOIN dbo.ErpCustomer c ON c.Company = u.Company AND c.CustomerCode = u.CustomerCode
    WHERE u.Company = @Company AND u.UnitNo = @UnitNo;
END
