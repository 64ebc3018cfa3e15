-- The models of a company's units, for form design (HomeManager.GetModelList); @SearchCriteria matches any part of the
-- code or name.
CREATE PROCEDURE dbo.eForms_GetModelsList_V1
    @Company NVARCHAR(50) = NULL,
    @SearchCriteria NVARCHAR(256) = NULL
AS
BEGIN
    SELECT DISTINCT Model AS ModelCode, ModelDescription AS ModelName
    FROM dbo.ErpUnit
    WHERE Model IS NOT NULL AND (@Company IS NULL OR @Company = N'' OR Company = @Company)
      AND (@SearchCriteria IS NULL OR @SearchCriteria = N'' OR Model LIKE CONCAT(N'%', @SearchCriteria, N'%') OR ModelDescription LIKE CONCAT(N'%', @SearchCriteria, N'%'))
    ORDER BY Model;
END
