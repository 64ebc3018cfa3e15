-- The customers of a company, for form design (HomeManager.GetCustomersList); @SearchCriteria matches any part of
-- the customer code or name.
CREATE PROCEDURE dbo.eForms_GetCustomersList_V1
    @Company NVARCHAR(50) = NULL,
    @SearchCriteria NVARCHAR(256) = NULL
AS
BEGIN
    SELECT CustomerCode AS BusinessPartnerId, CustomerName AS BusinessPartner
    FROM dbo.ErpCustomer
    WHERE (@Company IS NULL OR @Company = N'' OR Company = @Company) AND (@SearchCriteria IS NULL OR @SearchCriteria = N'' OR CustomerCode LIKE CONCAT(N'%', @SearchCriteria, N'%') OR CustomerName LIKE CONCAT(N'%', @SearchCriteria, N'%'))
    ORDER BY CustomerCode;
END
