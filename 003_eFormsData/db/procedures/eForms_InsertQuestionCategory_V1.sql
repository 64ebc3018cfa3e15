-- Adds a section to a form (FormCreationManager.InsertQuestionCategory); a @Sequence of 0 puts it last. Returns the
-- section, or no row for a form that does not exist.
CREATE PROCEDURE dbo.eForms_InsertQuestionCategory_V1
    @QuestionCategoryName NVARCHAR(256),
    @Sequence INT = 0,
    @Parent INT = 0,
    @CreatedBy NVARCHAR(256),
    @TemplateId INT
AS
BEGIN
    INSERT INTO dbo.MstQuestionCategory (TemplateId, QuestionCategoryName, Sequence, Parent, IsDelete, CreatedOn, CreatedBy)
    SELECT t.TemplateId, @QuestionCategoryName,
        CASE WHEN ISNULL(@Sequence, 0) > 0 THEN @Sequence
             ELSE (SELECT ISNULL(MAX(c.Sequence), 0) + 1 FROM dbo.MstQuestionCategory c WHERE c.TemplateId = t.TemplateId AND c.IsDelete = 0) END,
        ISNULL(@Parent, 0), 0, GETUTCDATE(), @CreatedBy
    FROM dbo.MstTemplateMaster t
    WHERE t.TemplateId = @TemplateId AND t.IsDelete = 0;
    DECLARE @QuestionCategoryId INT = CASE WHEN @@ROWCOUNT > 0 THEN SCOPE_IDENTITY() ELSE 0 END;
    SELECT QuestionCategoryId AS QuestionCategoryID, QuestionCategoryName, Sequence, Parent
    FROM dbo.MstQuestionCategory
    WHERE QuestionCategoryId = @QuestionCategoryId;
END
