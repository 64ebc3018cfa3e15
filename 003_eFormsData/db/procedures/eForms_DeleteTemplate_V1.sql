-- Deletes a form (HomeManager.DeleteTemplate): the form is marked deleted and inactive; one row for a form that
-- was not deleted yet, none otherwise.
CREATE PROCEDURE dbo.eForms_DeleteTemplate_V1
    @TemplateId INT
AS
BEGIN
    UPDATE dbo.MstTemplateMaster
    SET IsDelete = 1, IsActive = 0, ModifiedOn = GETUTCDATE()
    WHERE TemplateId = @TemplateId AND IsDelete = 0;
END
