-- A new form together with its module/activity mappings (HomeManager.InsertTemplateAndTemplateActivities): as
-- eForms_InsertNewTemplate, then one mapping row per row of @tblTemplateActivityMappings. Returns the new TemplateId.
CREATE PROCEDURE dbo.eForms_InsertTemplateAndTemplateActivities_V1
    @TemplateName NVARCHAR(256),
    @TemplateDesc NVARCHAR(MAX),
    @CreatedBy NVARCHAR(256),
    @CreatedOn DATETIME2 = NULL,
    @tblTemplateActivityMappings dbo.TemplateActivityMappingType READONLY
AS
BEGIN
    INSERT INTO dbo.MstTemplateMaster (TemplateName, TemplateDesc, Version, IsActive, IsPublish, IsDelete, CreatedOn, CreatedBy)
    VALUES (@TemplateName, @TemplateDesc, 1, 1, 0, 0, GETUTCDATE(), @CreatedBy);
    DECLARE @TemplateId INT = SCOPE_IDENTITY();
    UPDATE dbo.MstTemplateMaster SET TemplateCode = CONCAT(N'FRM', @TemplateId) WHERE TemplateId = @TemplateId;
    INSERT INTO dbo.MstQuestionCategory (TemplateId, QuestionCategoryName, Sequence, Parent, IsDelete, CreatedOn, CreatedBy)
    VALUES (@TemplateId, N'Section 1', 1, 0, 0, GETUTCDATE(), @CreatedBy);
    INSERT INTO dbo.MstTemplateActivityMappings (TemplateId, ModuleID, Company, ServiceCenter, ActivityId, LanguageCode, MappingValue,
        TemplateFilterName, CreatedOn, CreatedBy)
    SELECT @TemplateId, m.ModuleId, m.Company, m.ServiceCenter, m.ActivityId, m.LanguageCode, m.MappingValue, m.TemplateFilterName,
        GETUTCDATE(), @CreatedBy
    FROM @tblTemplateActivityMappings m;
    SELECT @TemplateId AS TemplateId;
END
