-- The service types of a company, for form design (HomeManager.GetServiceType); @SearchCriteria matches any part of the code
-- or name.
CREATE PROCEDURE dbo.eForms_GetServiceType_V1
    @Company NVARCHAR(50) = NULL,
    @SearchCriteria NVARCHAR(256) = NULL
AS
BEGIN
    SELECT Code AS ServiceTypeId, Description AS ServiceTypeName
    FROM dbo.ErpCodeList
    WHERE CodeType = N'SERVICETYPE' AND (@Company IS NULL OR @Company = N'' OR Company = @Company)
      AND (@SearchCriteria IS NULL OR @SearchCriteria = N'' OR Code LIKE CONCAT(N'%', @SearchCriteria, N'%') OR Description LIKE CONCAT(N'%', @SearchCriteria, N'%'))
    ORDER BY Code;
END
