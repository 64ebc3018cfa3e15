-- The answers of a form that are filled from a dynamic data source when it is opened
-- (TransactionManager.GetDynamicTemplateData): the source and the field of each.
CREATE PROCEDURE dbo.eForms_GetDynamicControlList_V1
    @TemplateId INT
AS
BEGIN
    SELECT DISTINCT a.AnswerTypeId, ISNULL(a.AutopopulateFiledName, N'') AS FieldName, d.DynamicDataSourceMasterName AS DataSourceName
    FROM dbo.MstQuestion q
    INNER JOIN dbo.MstQuestionAnswerMapping a ON a.QuestionId = q.QuestionId AND a.IsDelete = 0
    INNER JOIN dbo.MstDynamicDataSourceMaster d ON d.DynamicDataSourceMasterId = a.DynamicDataSourceId
    WHERE q.TemplateId = @TemplateId AND q.IsDelete = 0;
END
