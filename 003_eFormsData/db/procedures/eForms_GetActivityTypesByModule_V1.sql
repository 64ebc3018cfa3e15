-- The enabled activity types of one module (HomeManager.GetActivityTypes).
CREATE PROCEDURE dbo.eForms_GetActivityTypesByModule_V1
    @ModuleId INT
AS
BEGIN
    SELECT ActivityTypeId, ActivityTypeName
    FROM dbo.MstActivityTypes
    WHERE ModuleId = @ModuleId AND IsEnable = 1
    ORDER BY ActivityNo, ActivityTypeId;
END
