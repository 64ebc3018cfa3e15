-- One section of a form for the designer (FormCreationManager.GetTemplateData): the section's name, the form's
-- description, then the ids of the section's questions in their order (child questions included).
CREATE PROCEDURE dbo.eForms_GetQueIdByTempId_V1
    @TemplateId INT,
    @QuestionCategoryId INT
AS
BEGIN
    SELECT QuestionCategoryName FROM dbo.MstQuestionCategory
    WHERE QuestionCategoryId = @QuestionCategoryId AND TemplateId = @TemplateId AND IsDelete = 0;
    SELECT TemplateDesc FROM dbo.MstTemplateMaster WHERE TemplateId = @TemplateId AND IsDelete = 0;
    SELECT QuestionId FROM dbo.MstQuestion
    WHERE TemplateId = @TemplateId AND QuestionCategoryId = @QuestionCategoryId AND IsDelete = 0
    ORDER BY Sequence, QuestionId;
END
