-- The active modules (HomeManager.GetModule: form list filter, form settings).
CREATE PROCEDURE dbo.eForms_GetModule_V1
AS
BEGIN
    SELECT ModuleId, ModuleName
    FROM dbo.MstModule
    WHERE IsActive = 1
    ORDER BY ModuleId;
END
