-- The service centres of a company (CommonManager.GetServiceCenterList). @ServCntrList is a list of quoted codes
-- such as 'WH1','WH2' (empty or NULL: every centre of the company); @ModuleId is passed by every caller and does
-- not narrow the list.
CREATE PROCEDURE dbo.eForms_GetServiceCenterByCompany_V1
    @Company NVARCHAR(50),
    @ServCntrList NVARCHAR(MAX),
    @ModuleId INT = 0
AS
BEGIN
    SELECT ServCntr, ServCntrDesc
    FROM dbo.ErpServiceCenter
    WHERE Company = @Company
      AND (@ServCntrList IS NULL OR @ServCntrList = N'' OR CHARINDEX(CONCAT(N'''', ServCntr, N''''), @ServCntrList) > 0)
    ORDER BY ServCntr;
END
