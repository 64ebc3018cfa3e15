-- The dynamic data sources for an answer type in a module (FormCreationManager.GetDynamicDataSource).
CREATE PROCEDURE dbo.eForms_GetDynamicDataSourceName_V1
    @AnswerTypeId INT,
    @ModuleId INT = 0
AS
BEGIN
    SELECT DynamicDataSourceMasterId AS DynamicDataSourceMasterID, DynamicDataSourceMasterName
    FROM dbo.MstDynamicDataSourceMaster
    WHERE CONCAT(N',', AnswerTypeIds, N',') LIKE CONCAT(N'%,', @AnswerTypeId, N',%') AND (ModuleId = 0 OR ModuleId = @ModuleId)
    ORDER BY DynamicDataSourceMasterName;
END
