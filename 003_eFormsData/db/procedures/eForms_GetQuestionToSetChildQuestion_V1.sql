-- The questions of a section that can be made children of @ParentQuestion (FormCreationManager.getQuestionsToSetChild):
-- every question of the section but the parent itself, its ancestors and the rows of row-column questions, with the
-- parent question and answer each one depends on now.
CREATE PROCEDURE dbo.eForms_GetQuestionToSetChildQuestion_V1
    @TemplateId INT,
    @QuestionCategoryId INT,
    @ParentQuestion INT
AS
BEGIN
    SELECT q.QuestionId AS questionId, q.QuestionText AS questionText, ISNULL(q.ParentQuestion, 0) AS ParentQuestion,
           ISNULL(q.ParentAnswer, 0) AS ParentAnswer
    FROM dbo.MstQuestion q
    WHERE q.TemplateId = @TemplateId AND q.QuestionCategoryId = @QuestionCategoryId AND q.IsDelete = 0 AND q.QuestionId <> @ParentQuestion
      AND NOT (ISNULL(q.ParentQuestion, 0) <> 0 AND ISNULL(q.ParentAnswer, 0) = 0)
      AND q.QuestionId <> (SELECT ISNULL(MAX(p.ParentQuestion), 0) FROM dbo.MstQuestion p WHERE p.QuestionId = @ParentQuestion)
    ORDER BY q.Sequence, q.QuestionId;
END
