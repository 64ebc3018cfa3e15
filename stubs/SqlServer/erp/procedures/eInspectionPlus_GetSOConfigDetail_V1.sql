-- eInspectionPlus: the enabled company/activity pairs whose forms create service orders
-- (FormCreationManager.CheckSOConfiguration, which looks its form's pairs up in the keys). @SOActivity is the list
-- the caller asks about; every enabled pair is given.
CREATE PROCEDURE dbo.eInspectionPlus_GetSOConfigDetail_V1
    @SOActivity NVARCHAR(MAX) = NULL
AS
BEGIN
    SELECT [Key], Value
    FROM dbo.EipSOConfiguration
    WHERE Value = N'true'
    ORDER BY [Key];
END
