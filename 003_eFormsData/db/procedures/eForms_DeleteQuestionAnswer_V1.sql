-- Deletes a question with its answers and the rows of a row-column question (FormCreationManager.DeleteQuestionAnswer);
-- the questions shown by one of its answers stay, no longer dependent. No rows for a question deleted already.
CREATE PROCEDURE dbo.eForms_DeleteQuestionAnswer_V1
    @QuestionId INT
AS
BEGIN
    UPDATE dbo.MstQuestionAnswerMapping
    SET IsDelete = 1, ModifiedOn = GETUTCDATE()
    WHERE IsDelete = 0 AND QuestionId IN (SELECT q.QuestionId FROM dbo.MstQuestion q WHERE q.IsDelete = 0
        AND (q.QuestionId = @QuestionId OR (q.ParentQuestion = @QuestionId AND ISNULL(q.ParentAnswer, 0) = 0)));
    UPDATE dbo.MstQuestion
    SET ParentQuestion = 0, ParentAnswer = 0, ModifiedOn = GETUTCDATE()
    WHERE ParentQuestion = @QuestionId AND ParentAnswer <> 0 AND IsDelete = 0;
    UPDATE dbo.MstQuestion
    SET IsDelete = 1, ModifiedOn = GETUTCDATE()
    WHERE IsDelete = 0 AND (QuestionId = @QuestionId OR (ParentQuestion = @QuestionId AND ISNULL(ParentAnswer, 0) = 0));
END
