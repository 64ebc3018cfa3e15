-- Publishes (or withdraws) a form version (HomeManager.UpdateMstTemplate). Publishing makes this version the active
-- one of its template code; the other versions of the code become inactive. Returns the TemplateId (none for a form
-- that does not exist).
CREATE PROCEDURE dbo.eForms_UpdateMstTemplate_V1
    @TemplateId INT,
    @TemplateCode NVARCHAR(256),
    @IsPublish BIT,
    @PublishDate DATETIME2 = NULL,
    @ModifiedBy NVARCHAR(256)
AS
BEGIN
    UPDATE dbo.MstTemplateMaster
    SET TemplateCode = ISNULL(NULLIF(@TemplateCode, N''), TemplateCode), IsPublish = @IsPublish,
        PublishDate = CASE WHEN @IsPublish = 1 THEN GETUTCDATE() END,
        IsActive = CASE WHEN @IsPublish = 1 THEN 1 ELSE IsActive END, ModifiedOn = GETUTCDATE(), ModifiedBy = @ModifiedBy
    WHERE TemplateId = @TemplateId AND IsDelete = 0;
    UPDATE dbo.MstTemplateMaster
    SET IsActive = 0
    WHERE @IsPublish = 1 AND TemplateId <> @TemplateId
      AND TemplateCode = (SELECT t.TemplateCode FROM dbo.MstTemplateMaster t WHERE t.TemplateId = @TemplateId AND t.IsDelete = 0);
    SELECT TemplateId FROM dbo.MstTemplateMaster WHERE TemplateId = @TemplateId AND IsDelete = 0;
END
