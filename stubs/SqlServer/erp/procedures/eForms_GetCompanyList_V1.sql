-- The companies of the ERP (CommonManager.GetCompanyList, ComServCentrManager.GetDefaultCompSerCenterUser).
CREATE PROCEDURE dbo.eForms_GetCompanyList_V1
AS
BEGIN
    SELECT Company
    FROM dbo.ErpCompany
    ORDER BY Company;
END
