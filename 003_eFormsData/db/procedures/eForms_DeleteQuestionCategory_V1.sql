-- Deletes a section with its questions and their answers (FormCreationManager.DeleteQuestionCategory); no rows for
-- a section that is deleted already or does not exist.
CREATE PROCEDURE dbo.eForms_DeleteQuestionCategory_V1
    @QuestionCategoryId INT
AS
BEGIN
    UPDATE dbo.MstQuestionAnswerMapping
    SET IsDelete = 1, ModifiedOn = GETUTCDATE()
    WHERE IsDelete = 0 AND QuestionId IN (SELECT q.QuestionId FROM dbo.MstQuestion q WHERE q.QuestionCategoryId = @QuestionCategoryId AND q.IsDelete = 0);
    UPDATE dbo.MstQuestion
    SET IsDelete = 1, ModifiedOn = GETUTCDATE()
    WHERE QuestionCategoryId = @QuestionCategoryId AND IsDelete = 0;
    UPDATE dbo.MstQuestionCategory
    SET IsDelete = 1, ModifiedOn = GETUTCDATE()
    WHERE QuestionCategoryId = @QuestionCategoryId AND IsDelete = 0;
END
