-- The header of a form's report (DocumentManager.CreatePDF): its name, code and description.
CREATE PROCEDURE dbo.eForms_GetTemplateHeaderInfo_V1
    @TemplateId INT
AS
BEGIN
    SELECT TemplateId, TemplateCode, TemplateName, TemplateDesc, TemplateName AS TemplateBanner
    FROM dbo.MstTemplateMaster
    WHERE TemplateId = @TemplateId;
END
