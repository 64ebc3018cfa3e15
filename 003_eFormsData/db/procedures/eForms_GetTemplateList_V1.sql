-- One page of the forms (HomeManager.GetTemplateList), newest first. @PageIndex is 1-based; a @PageSize of 0 or
-- less gives every form. @SearchByFilter matches any part of the name, code or description; @ModuleId keeps the
-- forms mapped to the module; @Company keeps the forms mapped to the company and the forms not mapped yet.
-- ActivityId/ActivityTypeName: the first mapping's activity; ActiveTransactionCount: the form's transactions not submitted yet.
-- The second result set holds the number of matches.
CREATE PROCEDURE dbo.eForms_GetTemplateList_V1
    @PageIndex INT = 1,
    @PageSize INT = 0,
    @SearchByFilter NVARCHAR(256) = NULL,
    @ModuleId INT = NULL,
    @Company NVARCHAR(256) = NULL
AS
BEGIN
    SELECT x.TemplateId, x.TemplateName, x.TemplateCode, x.TemplateDesc, x.CreatedOn, x.CreatedBy, x.ModifiedBy, x.ModifiedOn,
           x.Version, x.IsActive, x.IsPublish, x.Total, x.ReportCount, x.PublishDate, x.ActiveTransactionCount, x.ActivityId,
           ISNULL((SELECT a.ActivityTypeName FROM dbo.MstActivityTypes a WHERE a.ActivityTypeId = x.ActivityId), N'') AS ActivityTypeName
    FROM (
        SELECT t.TemplateId, t.TemplateName, t.TemplateCode, t.TemplateDesc, t.CreatedOn, t.CreatedBy, t.ModifiedBy, t.ModifiedOn,
               t.Version, t.IsActive, t.IsPublish, t.PublishDate,
               COUNT(*) OVER () AS Total,
               (SELECT COUNT(*) FROM dbo.MstTemplateReport r WHERE r.TemplateId = t.TemplateId AND r.IsDelete = 0) AS ReportCount,
               (SELECT COUNT(*) FROM dbo.TrnTemplateTransaction tr WHERE tr.TemplateId = t.TemplateId AND tr.IsDelete = 0 AND tr.IsSubmitted = 0) AS ActiveTransactionCount,
               ISNULL((SELECT MIN(m.ActivityId) FROM dbo.MstTemplateActivityMappings m WHERE m.TemplateId = t.TemplateId), 0) AS ActivityId,
               ROW_NUMBER() OVER (ORDER BY t.TemplateId DESC) AS RowNo
        FROM dbo.MstTemplateMaster t
        WHERE t.IsDelete = 0
          AND (@SearchByFilter IS NULL OR @SearchByFilter = N'' OR t.TemplateName LIKE CONCAT(N'%', @SearchByFilter, N'%')
               OR t.TemplateCode LIKE CONCAT(N'%', @SearchByFilter, N'%') OR t.TemplateDesc LIKE CONCAT(N'%', @SearchByFilter, N'%'))
          AND (@ModuleId IS NULL OR @ModuleId = 0
               OR EXISTS (SELECT 1 FROM dbo.MstTemplateActivityMappings m WHERE m.TemplateId = t.TemplateId AND m.ModuleID = @ModuleId))
          AND (@Company IS NULL OR @Company = N''
               OR NOT EXISTS (SELECT 1 FROM dbo.MstTemplateActivityMappings m WHERE m.TemplateId = t.TemplateId)
               OR EXISTS (SELECT 1 FROM dbo.MstTemplateActivityMappings m WHERE m.TemplateId = t.TemplateId AND m.Company = @Company))
    ) x
    WHERE @PageSize IS NULL OR @PageSize <= 0
       OR (x.RowNo > (ISNULL(@PageIndex, 1) - 1) * @PageSize AND x.RowNo <= ISNULL(@PageIndex, 1) * @PageSize)
    ORDER BY x.RowNo;

    SELECT COUNT(*) AS TotalCount
    FROM dbo.MstTemplateMaster t
    WHERE t.IsDelete = 0
      AND (@SearchByFilter IS NULL OR @SearchByFilter = N'' OR t.TemplateName LIKE CONCAT(N'%', @SearchByFilter, N'%')
           OR t.TemplateCode LIKE CONCAT(N'%', @SearchByFilter, N'%') OR t.TemplateDesc LIKE CONCAT(N'%', @SearchByFilter, N'%'))
      AND (@ModuleId IS NULL OR @ModuleId = 0
           OR EXISTS (SELECT 1 FROM dbo.MstTemplateActivityMappings m WHERE m.TemplateId = t.TemplateId AND m.ModuleID = @ModuleId))
      AND (@Company IS NULL OR @Company = N''
           OR NOT EXISTS (SELECT 1 FROM dbo.MstTemplateActivityMappings m WHERE m.TemplateId = t.TemplateId)
           OR EXISTS (SELECT 1 FROM dbo.MstTemplateActivityMappings m WHERE m.TemplateId = t.TemplateId AND m.Company = @Company));
END
