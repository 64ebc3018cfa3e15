-- The child questions of a question (FormCreationManager.GetQueAnsByQueId, displayChildQuesions): the rows of a
-- row-column question and the questions shown by one of its answers.
CREATE PROCEDURE dbo.eForms_GetChildQueByParQueId_V1
    @QuestionId INT
AS
BEGIN
    SELECT QuestionId, QuestionText, ISNULL(ParentAnswer, 0) AS ParentAnswer
    FROM dbo.MstQuestion
    WHERE ParentQuestion = @QuestionId AND IsDelete = 0
    ORDER BY Sequence, QuestionId;
END
