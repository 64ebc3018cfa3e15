-- The enabled activity types of one module (HomeManager.GetActivityTypes, TransactionManager.GetActivities).
CREATE PROCEDURE dbo.eForms_GetActivityTypesByModule_V1
    @ModuleId INT
AS
BEGIN
    SELECT ActivityTypeId, ActivityTypeName, ActivityNo, ModuleId
    FROM dbo.MstActivityTypes
    WHERE ModuleId = @ModuleId AND IsEnable = 1
    ORDER BY ActivityNo, ActivityTypeId;
END
