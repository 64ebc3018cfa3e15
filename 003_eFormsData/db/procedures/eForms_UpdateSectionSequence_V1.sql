-- Moves a section to a position (FormCreationManager.UpdateSectionSequence, one call per section). Returns the section.
CREATE PROCEDURE dbo.eForms_UpdateSectionSequence_V1
    @QuestionCategoryId INT,
    @Sequence INT,
    @ModifiedBy NVARCHAR(256)
AS
BEGIN
    UPDATE dbo.MstQuestionCategory
    SET Sequence = @Sequence, ModifiedOn = GETUTCDATE(), ModifiedBy = @ModifiedBy
    WHERE QuestionCategoryId = @QuestionCategoryId AND IsDelete = 0;
    SELECT QuestionCategoryId, Sequence FROM dbo.MstQuestionCategory WHERE QuestionCategoryId = @QuestionCategoryId AND IsDelete = 0;
END
