-- Sets the description of a form (FormCreationManager.UpdateTemplateDesc). Returns it, or no row for a form that
-- does not exist.
CREATE PROCEDURE dbo.eForms_UpdateTemplateDesc_V1
    @TemplateId INT,
    @TemplateDesc NVARCHAR(MAX),
    @ModifiedBy NVARCHAR(256)
AS
BEGIN
    UPDATE dbo.MstTemplateMaster
    SET TemplateDesc = @TemplateDesc, ModifiedOn = GETUTCDATE(), ModifiedBy = @ModifiedBy
    WHERE TemplateId = @TemplateId AND IsDelete = 0;
    SELECT TemplateDesc FROM dbo.MstTemplateMaster WHERE TemplateId = @TemplateId AND IsDelete = 0;
END
