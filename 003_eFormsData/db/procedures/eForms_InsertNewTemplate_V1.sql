-- A new form (HomeManager.InsertNewTemplate): version 1 of a new template code (FRM<id>), unpublished, with a first
-- section to design in. Returns the new TemplateId.
CREATE PROCEDURE dbo.eForms_InsertNewTemplate_V1
    @TemplateName NVARCHAR(256),
    @TemplateDesc NVARCHAR(MAX),
    @CreatedBy NVARCHAR(256),
    @CreatedOn DATETIME2 = NULL
AS
BEGIN
    INSERT INTO dbo.MstTemplateMaster (TemplateName, TemplateDesc, Version, IsActive, IsPublish, IsDelete, CreatedOn, CreatedBy)
    VALUES (@TemplateName, @TemplateDesc, 1, 1, 0, 0, GETUTCDATE(), @CreatedBy);
    DECLARE @TemplateId INT = SCOPE_IDENTITY();
    UPDATE dbo.MstTemplateMaster SET TemplateCode = CONCAT(N'FRM', @TemplateId) WHERE TemplateId = @TemplateId;
    INSERT INTO dbo.MstQuestionCategory (TemplateId, QuestionCategoryName, Sequence, Parent, IsDelete, CreatedOn, CreatedBy)
    VALUES (@TemplateId, N'Section 1', 1, 0, 0, GETUTCDATE(), @CreatedBy);
    SELECT @TemplateId AS TemplateId;
END
