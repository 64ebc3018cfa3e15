-- Renames a section (FormCreationManager.UpdateSectionName); an empty name keeps the old one, a NULL description
-- the old description. Returns the section's name and description.
CREATE PROCEDURE dbo.eForms_UpdateQuestionCategoryName_V1
    @QuestionCategoryId INT,
    @QuestionCategoryName NVARCHAR(256),
    @QuestionCategoryDesc NVARCHAR(MAX) = NULL,
    @ModifiedBy NVARCHAR(256)
AS
BEGIN
    UPDATE dbo.MstQuestionCategory
    SET QuestionCategoryName = ISNULL(NULLIF(LTRIM(RTRIM(@QuestionCategoryName)), N''), QuestionCategoryName),
        QuestionCategoryDesc = ISNULL(@QuestionCategoryDesc, QuestionCategoryDesc), ModifiedOn = GETUTCDATE(), ModifiedBy = @ModifiedBy
    WHERE QuestionCategoryId = @QuestionCategoryId AND IsDelete = 0;
    SELECT QuestionCategoryName, QuestionCategoryDesc FROM dbo.MstQuestionCategory WHERE QuestionCategoryId = @QuestionCategoryId AND IsDelete = 0;
END
