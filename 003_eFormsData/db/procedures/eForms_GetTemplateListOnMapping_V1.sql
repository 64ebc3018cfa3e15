-- The published forms a field user can fill in (TransactionManager.GetTemplateList): mapped to the module, company,
-- service centre (or to none), activity (all when @ActivityTypeId is empty or 0) and language (or to none), whose
-- mapping value matches @FilterValue ("<checklist>*<job code>*...": the parts the caller knows, "All" where it does
-- not; "All" in a mapping value matches any part; an empty mapping value matches every filter). @PageIndex 0 gives
-- every form, otherwise one page of @PageSize. When no form is mapped in the language, the second result set counts
-- those mapped in en-US and the third says so.
CREATE PROCEDURE dbo.eForms_GetTemplateListOnMapping_V1
    @FilterName NVARCHAR(256) = NULL,
    @FilterValue NVARCHAR(MAX) = NULL,
    @ModuleId INT,
    @ActivityTypeId NVARCHAR(20) = NULL,
    @Company NVARCHAR(50) = NULL,
    @ServiceCenter NVARCHAR(256) = NULL,
    @Language NVARCHAR(20) = NULL,
    @PageIndex INT = 0,
    @PageSize INT = 50
AS
BEGIN
    SELECT y.TemplateId, y.TemplateName, y.TemplateDesc, y.ActivityId, y.ActivityName, y.ActivityNo, y.TotalRecords
    FROM (
        SELECT x.TemplateId, x.TemplateName, x.TemplateDesc, x.ActivityId, x.ActivityName, x.ActivityNo, COUNT(*) OVER () AS TotalRecords,
               ROW_NUMBER() OVER (ORDER BY x.TemplateName, x.TemplateId, x.ActivityId) AS RowNo
        FROM (
            SELECT DISTINCT t.TemplateId, t.TemplateName, t.TemplateDesc, m.ActivityId, a.ActivityTypeName AS ActivityName, a.ActivityNo
            FROM dbo.MstTemplateMaster t
            INNER JOIN dbo.MstTemplateActivityMappings m ON m.TemplateId = t.TemplateId
            INNER JOIN dbo.MstActivityTypes a ON a.ActivityTypeId = m.ActivityId
            WHERE t.IsDelete = 0 AND t.IsPublish = 1 AND t.IsActive = 1 AND m.ModuleID = @ModuleId AND m.Company = @Company
              AND (ISNULL(m.ServiceCenter, N'') = N'' OR ISNULL(@ServiceCenter, N'') = N'' OR m.ServiceCenter = @ServiceCenter)
              AND (ISNULL(@ActivityTypeId, N'') IN (N'', N'0') OR m.ActivityId = CAST(@ActivityTypeId AS INT))
              AND (ISNULL(m.LanguageCode, N'') = N'' OR ISNULL(@Language, N'') = N'' OR m.LanguageCode = @Language)
              AND (ISNULL(m.MappingValue, N'') = N'' OR ISNULL(@FilterValue, N'') LIKE REPLACE(m.MappingValue, N'All', N'%'))
        ) x
    ) y
    WHERE ISNULL(@PageIndex, 0) <= 0 OR (y.RowNo > (@PageIndex - 1) * @PageSize AND y.RowNo <= @PageIndex * @PageSize)
    ORDER BY y.RowNo;

    SELECT COUNT(DISTINCT t.TemplateId) AS TotalFormsWithDefaultLang
    FROM dbo.MstTemplateMaster t
    INNER JOIN dbo.MstTemplateActivityMappings m ON m.TemplateId = t.TemplateId
    WHERE t.IsDelete = 0 AND t.IsPublish = 1 AND t.IsActive = 1 AND m.ModuleID = @ModuleId AND m.Company = @Company
      AND ISNULL(@Language, N'') NOT IN (N'', N'en-US') AND m.LanguageCode = N'en-US'
      AND (ISNULL(m.ServiceCenter, N'') = N'' OR ISNULL(@ServiceCenter, N'') = N'' OR m.ServiceCenter = @ServiceCenter)
      AND (ISNULL(@ActivityTypeId, N'') IN (N'', N'0') OR m.ActivityId = CAST(@ActivityTypeId AS INT))
      AND (ISNULL(m.MappingValue, N'') = N'' OR ISNULL(@FilterValue, N'') LIKE REPLACE(m.MappingValue, N'All', N'%'));

    SELECT CONCAT(N'No form is available in ', @Language, N'; the forms of this activity are available in en-US.') AS ErrorMsg;
END
