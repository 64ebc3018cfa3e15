-- The product categories of a company's units, for form design (HomeManager.GetProductCategory); @SearchCriteria matches any part of the
-- code or name.
CREATE PROCEDURE dbo.eForms_GetProductCategory_V1
    @Company NVARCHAR(50) = NULL,
    @SearchCriteria NVARCHAR(256) = NULL
AS
BEGIN
    SELECT DISTINCT ProductCategory AS ProductCategoryId, ProductCategoryDesc AS ProductCategoryDesc
    FROM dbo.ErpUnit
    WHERE ProductCategory IS NOT NULL AND (@Company IS NULL OR @Company = N'' OR Company = @Company)
      AND (@SearchCriteria IS NULL OR @SearchCriteria = N'' OR ProductCategory LIKE CONCAT(N'%', @SearchCriteria, N'%') OR ProductCategoryDesc LIKE CONCAT(N'%', @SearchCriteria, N'%'))
    ORDER BY ProductCategory;
END
