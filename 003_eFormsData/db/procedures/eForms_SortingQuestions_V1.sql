-- Moves a question from position @SourcePos to @TargetPos among the questions of its section that share its parent
-- (FormCreationManager.UpdateQuestionSequence); the questions in between move up or down by one.
CREATE PROCEDURE dbo.eForms_SortingQuestions_V1
    @QuestionId INT,
    @SourcePos INT,
    @TargetPos INT,
    @ModifiedBy NVARCHAR(256)
AS
BEGIN
    DECLARE @QuestionCategoryId INT = (SELECT QuestionCategoryId FROM dbo.MstQuestion WHERE QuestionId = @QuestionId AND IsDelete = 0);
    DECLARE @ParentQuestion INT = (SELECT ISNULL(ParentQuestion, 0) FROM dbo.MstQuestion WHERE QuestionId = @QuestionId AND IsDelete = 0);
    UPDATE dbo.MstQuestion
    SET Sequence = Sequence - 1, ModifiedOn = GETUTCDATE(), ModifiedBy = @ModifiedBy
    WHERE QuestionCategoryId = @QuestionCategoryId AND ISNULL(ParentQuestion, 0) = @ParentQuestion AND IsDelete = 0
      AND QuestionId <> @QuestionId AND @SourcePos < @TargetPos AND Sequence > @SourcePos AND Sequence <= @TargetPos;
    UPDATE dbo.MstQuestion
    SET Sequence = Sequence + 1, ModifiedOn = GETUTCDATE(), ModifiedBy = @ModifiedBy
    WHERE QuestionCategoryId = @QuestionCategoryId AND ISNULL(ParentQuestion, 0) = @ParentQuestion AND IsDelete = 0
      AND QuestionId <> @QuestionId AND @SourcePos > @TargetPos AND Sequence >= @TargetPos AND Sequence < @SourcePos;
    UPDATE dbo.MstQuestion
    SET Sequence = @TargetPos, ModifiedOn = GETUTCDATE(), ModifiedBy = @ModifiedBy
    WHERE QuestionId = @QuestionId AND IsDelete = 0;
END
