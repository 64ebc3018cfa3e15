-- The controls of the designer (FormCreationManager.GetAllAnswerTypes): every active answer type; the business controls
-- only for a form mapped to their module.
CREATE PROCEDURE dbo.eForms_GetAllAnswerTypes_V1
    @TemplateId INT = 0
AS
BEGIN
    SELECT AnswerTypeId, AnswerType, ISNULL(ValidationTypeId, N'') AS ValidationTypeId, IconPath, IsRepeaterType, AnswerTypeDesc,
           IsBusinessCtrl, ModuleId
    FROM dbo.MstAnswerType
    WHERE IsActive = 1
      AND (IsBusinessCtrl = 0 OR ModuleId IN (SELECT m.ModuleID FROM dbo.MstTemplateActivityMappings m WHERE m.TemplateId = @TemplateId))
    ORDER BY Sequence, AnswerTypeId;
END
