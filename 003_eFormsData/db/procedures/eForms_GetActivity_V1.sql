-- The activity types of one module by their activity number (CommonManager.GetActivityName).
CREATE PROCEDURE dbo.eForms_GetActivity_V1
    @ModuleId INT
AS
BEGIN
    SELECT ActivityNo, ActivityTypeName
    FROM dbo.MstActivityTypes
    WHERE ModuleId = @ModuleId;
END
