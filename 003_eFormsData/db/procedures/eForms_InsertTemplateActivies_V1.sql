-- The form settings of a form (HomeManager.InsertTemplateActivies): the rows of @tblTemplateActivityMappings replace
-- the module/activity mappings of their form; a @TemplateName renames it. Returns the TemplateId (none for no rows).
CREATE PROCEDURE dbo.eForms_InsertTemplateActivies_V1
    @tblTemplateActivityMappings dbo.TemplateActivityMappingType READONLY,
    @TemplateName NVARCHAR(256),
    @CreatedBy NVARCHAR(256)
AS
BEGIN
    DELETE FROM dbo.MstTemplateActivityMappings
    WHERE TemplateId IN (SELECT m.TemplateId FROM @tblTemplateActivityMappings m);
    INSERT INTO dbo.MstTemplateActivityMappings (TemplateId, ModuleID, Company, ServiceCenter, ActivityId, LanguageCode, MappingValue,
        TemplateFilterName, CreatedOn, CreatedBy)
    SELECT m.TemplateId, m.ModuleId, m.Company, m.ServiceCenter, m.ActivityId, m.LanguageCode, m.MappingValue, m.TemplateFilterName,
        GETUTCDATE(), ISNULL(m.CreatedBy, @CreatedBy)
    FROM @tblTemplateActivityMappings m
    WHERE m.TemplateId IN (SELECT TemplateId FROM dbo.MstTemplateMaster WHERE IsDelete = 0);
    UPDATE dbo.MstTemplateMaster
    SET TemplateName = ISNULL(NULLIF(@TemplateName, N''), TemplateName), ModifiedOn = GETUTCDATE(), ModifiedBy = @CreatedBy
    WHERE TemplateId IN (SELECT m.TemplateId FROM @tblTemplateActivityMappings m) AND IsDelete = 0;
    SELECT TOP 1 TemplateId FROM dbo.MstTemplateMaster
    WHERE TemplateId IN (SELECT m.TemplateId FROM @tblTemplateActivityMappings m) AND IsDelete = 0;
END
