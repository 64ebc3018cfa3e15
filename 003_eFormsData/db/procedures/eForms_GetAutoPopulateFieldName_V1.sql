-- The fields of a dynamic data source an answer of the answer type can be filled with
-- (FormCreationManager.GetAutoPopulateField).
CREATE PROCEDURE dbo.eForms_GetAutoPopulateFieldName_V1
    @DynamicDataSourceId INT,
    @AnswerTypeId INT,
    @ModuleId INT = 0
AS
BEGIN
    SELECT DynamicSourceFiledMappingId AS DynamicSourceFiledMappingID, AutopopulateFiledName, ISNULL(AnswerTypeIds, N'') AS AnswerTypeIds
    FROM dbo.MstDynamicSourceFieldMapping
    WHERE DynamicDataSourceMasterId = @DynamicDataSourceId
      AND (AnswerTypeIds IS NULL OR CONCAT(N',', AnswerTypeIds, N',') LIKE CONCAT(N'%,', @AnswerTypeId, N',%'))
      AND (ModuleId = 0 OR ModuleId = @ModuleId)
    ORDER BY DynamicSourceFiledMappingId;
END
