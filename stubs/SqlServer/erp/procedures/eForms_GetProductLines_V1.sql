-- The product lines of a company's units, for form design (HomeManager.GetProductLine); @SearchCriteria matches any part of the
-- code or name.
CREATE PROCEDURE dbo.eForms_GetProductLines_V1
    @Company NVARCHAR(50) = NULL,
    @SearchCriteria NVARCHAR(256) = NULL
AS
BEGIN
    SELECT DISTINCT ProductLine AS ProductLine, ProductLineDesc AS Description
    FROM dbo.ErpUnit
    WHERE ProductLine IS NOT NULL AND (@Company IS NULL OR @Company = N'' OR Company = @Company)
      AND (@SearchCriteria IS NULL OR @SearchCriteria = N'' OR ProductLine LIKE CONCAT(N'%', @SearchCriteria, N'%') OR ProductLineDesc LIKE CONCAT(N'%', @SearchCriteria, N'%'))
    ORDER BY ProductLine;
END
