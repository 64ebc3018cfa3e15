-- The signatures a form asks for (TransactionManager.GetTemplateSignatureInfo): one per answer of its signature
-- questions (answer type 16); the answer names the signer's role, the question is shown with it.
CREATE PROCEDURE dbo.eForms_GetSignatureInfo_V1
    @TemplateId INT
AS
BEGIN
    SELECT a.AnswerText AS SignatureType, q.QuestionText AS DisplayName, q.QuestionId, a.AnswerId
    FROM dbo.MstQuestion q
    INNER JOIN dbo.MstQuestionAnswerMapping a ON a.QuestionId = q.QuestionId AND a.IsDelete = 0
    INNER JOIN dbo.MstQuestionCategory c ON c.QuestionCategoryId = q.QuestionCategoryId AND c.IsDelete = 0
    WHERE q.TemplateId = @TemplateId AND q.IsDelete = 0 AND a.AnswerTypeId = 16
    ORDER BY c.Sequence, q.Sequence, a.AnswerId;
END
