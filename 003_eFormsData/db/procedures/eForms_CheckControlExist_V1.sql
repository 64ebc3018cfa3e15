-- The questions of a form that use an answer type (FormCreationManager.CheckControlExist: a form holds one signature).
CREATE PROCEDURE dbo.eForms_CheckControlExist_V1
    @AnswerTypeId INT,
    @TemplateId INT
AS
BEGIN
    SELECT DISTINCT q.QuestionId
    FROM dbo.MstQuestion q
    JOIN dbo.MstQuestionAnswerMapping a ON a.QuestionId = q.QuestionId AND a.IsDelete = 0
    WHERE q.TemplateId = @TemplateId AND q.IsDelete = 0 AND a.AnswerTypeId = @AnswerTypeId;
END
