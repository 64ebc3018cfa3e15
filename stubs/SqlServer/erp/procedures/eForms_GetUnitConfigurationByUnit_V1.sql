-- The configuration of a unit (TransactionManager.GetUnitConfigurationData and the linked units of
-- GetDynamicTemplateData): the unit itself, as this ERP links no units to it.
CREATE PROCEDURE dbo.eForms_GetUnitConfigurationByUnit_V1
    @Company NVARCHAR(50),
    @UnitNo NVARCHAR(50)
AS
BEGIN
    SELECT UnitNo, SerialNo, Description, PhysicalStatus, FleetStatus AS Status, N'' AS RFIDNumber
    FROM dbo.ErpUnit
    WHERE Company = @Company AND UnitNo = @UnitNo;
END
