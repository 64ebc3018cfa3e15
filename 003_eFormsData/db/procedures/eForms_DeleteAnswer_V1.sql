-- Deletes an answer of a question (FormCreationManager.DeleteAnswer); the questions it showed stay, no longer
-- dependent.
CREATE PROCEDURE dbo.eForms_DeleteAnswer_V1
    @AnswerId INT
AS
BEGIN
    UPDATE dbo.MstQuestion
    SET ParentQuestion = 0, ParentAnswer = 0, ModifiedOn = GETUTCDATE()
    WHERE ParentAnswer = @AnswerId AND IsDelete = 0;
    UPDATE dbo.MstQuestionAnswerMapping
    SET IsDelete = 1, ModifiedOn = GETUTCDATE()
    WHERE AnswerId = @AnswerId AND IsDelete = 0;
END
