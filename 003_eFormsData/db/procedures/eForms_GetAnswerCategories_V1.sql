-- Where the answers of an answer type come from (FormCreationManager.GetAnswerCategories): own answers, a static or a
-- dynamic data source.
CREATE PROCEDURE dbo.eForms_GetAnswerCategories_V1
    @AnswerTypeId INT
AS
BEGIN
    SELECT AnswerCategoryId AS AnswerCategoryID, AnswerCategoryName
    FROM dbo.MstAnswerCategory
    WHERE AnswerTypeId = @AnswerTypeId
    ORDER BY AnswerCategoryId;
END
