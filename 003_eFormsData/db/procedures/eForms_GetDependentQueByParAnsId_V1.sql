-- The questions shown when an answer is chosen (FormCreationManager.GetDependentQueByParAnsId).
CREATE PROCEDURE dbo.eForms_GetDependentQueByParAnsId_V1
    @AnswerId INT
AS
BEGIN
    SELECT QuestionId, QuestionText
    FROM dbo.MstQuestion
    WHERE ParentAnswer = @AnswerId AND IsDelete = 0
    ORDER BY Sequence, QuestionId;
END
