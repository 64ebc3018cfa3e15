-- The sections of a form in their order (FormCreationManager.GetQuestionCategoryByTemplateId); the second result set
-- names the section that holds the signature question (answer type 16).
CREATE PROCEDURE dbo.eForms_GetQueCatByTemplateId_V1
    @TemplateId INT
AS
BEGIN
    SELECT QuestionCategoryId, QuestionCategoryName, Sequence
    FROM dbo.MstQuestionCategory
    WHERE TemplateId = @TemplateId AND IsDelete = 0
    ORDER BY Sequence, QuestionCategoryId;
    SELECT TOP 1 q.QuestionCategoryId AS SignatureSectionId
    FROM dbo.MstQuestion q
    JOIN dbo.MstQuestionAnswerMapping a ON a.QuestionId = q.QuestionId AND a.IsDelete = 0
    WHERE q.TemplateId = @TemplateId AND q.IsDelete = 0 AND a.AnswerTypeId = 16;
END
