-- The module/activity mappings of one form (HomeManager.GetTemplateActivityDetails,
-- FormCreationManager.CheckSOConfiguration).
CREATE PROCEDURE dbo.eForms_GetTemplateActivityDetails_V1
    @TemplateId INT
AS
BEGIN
    SELECT m.MappingId, m.ModuleID AS ModuleId, m.Company, m.TemplateId, m.ServiceCenter, m.ActivityId, a.ActivityTypeName,
           m.TemplateFilterName, m.MappingValue, m.LanguageCode, m.CreatedOn, m.CreatedBy, m.ModifiedOn, m.ModifiedBy
    FROM dbo.MstTemplateActivityMappings m
    LEFT JOIN dbo.MstActivityTypes a ON a.ActivityTypeId = m.ActivityId
    WHERE m.TemplateId = @TemplateId
    ORDER BY m.MappingId;
END
