-- The static data sources the answers of a form offer (TransactionManager.GetStaticTemplateData).
CREATE PROCEDURE dbo.eForms_GetStaticControlList_V1
    @TemplateId INT
AS
BEGIN
    SELECT DISTINCT a.StaticDataSourceName
    FROM dbo.MstQuestion q
    INNER JOIN dbo.MstQuestionAnswerMapping a ON a.QuestionId = q.QuestionId AND a.IsDelete = 0
    WHERE q.TemplateId = @TemplateId AND q.IsDelete = 0 AND a.StaticDataSourceName IS NOT NULL AND a.StaticDataSourceName <> N'';
END
