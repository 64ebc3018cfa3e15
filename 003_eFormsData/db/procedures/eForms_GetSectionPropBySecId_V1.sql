-- One section's properties (FormCreationManager.GetSectionPropBySecId).
CREATE PROCEDURE dbo.eForms_GetSectionPropBySecId_V1
    @QuestionCategoryId INT
AS
BEGIN
    SELECT QuestionCategoryId, QuestionCategoryName, QuestionCategoryDesc
    FROM dbo.MstQuestionCategory
    WHERE QuestionCategoryId = @QuestionCategoryId AND IsDelete = 0;
END
