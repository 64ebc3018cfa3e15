-- Renames a form (FormCreationManager.UpdateTemplateName and UpdateFormName); an empty name keeps the old one.
-- Returns the form's name, or no row for a form that does not exist.
CREATE PROCEDURE dbo.eForms_UpdateTemplateName_V1
    @TemplateId INT,
    @TemplateName NVARCHAR(256),
    @ModifiedBy NVARCHAR(256)
AS
BEGIN
    UPDATE dbo.MstTemplateMaster
    SET TemplateName = ISNULL(NULLIF(LTRIM(RTRIM(@TemplateName)), N''), TemplateName), ModifiedOn = GETUTCDATE(), ModifiedBy = @ModifiedBy
    WHERE TemplateId = @TemplateId AND IsDelete = 0;
    SELECT TemplateName FROM dbo.MstTemplateMaster WHERE TemplateId = @TemplateId AND IsDelete = 0;
END
