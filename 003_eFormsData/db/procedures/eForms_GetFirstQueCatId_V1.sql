-- The first section of a form (HomeManager.GetFirstSectionId), where the designer opens.
CREATE PROCEDURE dbo.eForms_GetFirstQueCatId_V1
    @TemplateId INT
AS
BEGIN
    SELECT TOP 1 QuestionCategoryId
    FROM dbo.MstQuestionCategory
    WHERE TemplateId = @TemplateId AND IsDelete = 0
    ORDER BY Sequence, QuestionCategoryId;
END
