-- The manufacturers of a company's units, for form design (HomeManager.GetManufacturer); @SearchCriteria matches any part of the
-- code or name.
CREATE PROCEDURE dbo.eForms_GetManufacturer_V1
    @Company NVARCHAR(50) = NULL,
    @SearchCriteria NVARCHAR(256) = NULL
AS
BEGIN
    SELECT DISTINCT Manufacturer AS ManufacturerId, ManufacturerDesc AS ManufacturerName
    FROM dbo.ErpUnit
    WHERE Manufacturer IS NOT NULL AND (@Company IS NULL OR @Company = N'' OR Company = @Company)
      AND (@SearchCriteria IS NULL OR @SearchCriteria = N'' OR Manufacturer LIKE CONCAT(N'%', @SearchCriteria, N'%') OR ManufacturerDesc LIKE CONCAT(N'%', @SearchCriteria, N'%'))
    ORDER BY Manufacturer;
END
