-- The unit numbers of a company, for form design (HomeManager.GetUnit); @SearchCriteria matches any part of the
-- unit number or description.
CREATE PROCEDURE dbo.eForms_GetUnitNumber_V1
    @Company NVARCHAR(50) = NULL,
    @SearchCriteria NVARCHAR(256) = NULL
AS
BEGIN
    SELECT UnitNo AS UNITNO
    FROM dbo.ErpUnit
    WHERE (@Company IS NULL OR @Company = N'' OR Company = @Company) AND (@SearchCriteria IS NULL OR @SearchCriteria = N'' OR UnitNo LIKE CONCAT(N'%', @SearchCriteria, N'%') OR Description LIKE CONCAT(N'%', @SearchCriteria, N'%'))
    ORDER BY UnitNo;
END
