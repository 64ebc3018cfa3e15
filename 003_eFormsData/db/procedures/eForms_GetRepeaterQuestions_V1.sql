-- The questions of a repeater question, in their order: the column heads of the repeater on the report
-- (DocumentManager.getRepeaterQuestions).
CREATE PROCEDURE dbo.eForms_GetRepeaterQuestions_V1
    @QuestionId INT
AS
BEGIN
    SELECT QuestionId, QuestionText
    FROM dbo.MstQuestion
    WHERE RepeaterParent = @QuestionId AND IsDelete = 0
    ORDER BY Sequence, QuestionId;
END
