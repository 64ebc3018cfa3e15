-- Sets the description of a section (FormCreationManager.UpdateSectionDesc). Returns it.
CREATE PROCEDURE dbo.eForms_UpdateQuestionCategoryDesc_V1
    @QuestionCategoryId INT,
    @QuestionCategoryDesc NVARCHAR(MAX),
    @ModifiedBy NVARCHAR(256)
AS
BEGIN
    UPDATE dbo.MstQuestionCategory
    SET QuestionCategoryDesc = @QuestionCategoryDesc, ModifiedOn = GETUTCDATE(), ModifiedBy = @ModifiedBy
    WHERE QuestionCategoryId = @QuestionCategoryId AND IsDelete = 0;
    SELECT QuestionCategoryDesc FROM dbo.MstQuestionCategory WHERE QuestionCategoryId = @QuestionCategoryId AND IsDelete = 0;
END
