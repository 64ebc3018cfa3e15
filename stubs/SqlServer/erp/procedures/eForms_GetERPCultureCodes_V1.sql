-- The languages the ERP knows for a company (LocalizationManager.GetLocalMasterData).
CREATE PROCEDURE dbo.eForms_GetERPCultureCodes_V1
    @Company NVARCHAR(50)
AS
BEGIN
    SELECT LanguageName, LanguageCode
    FROM dbo.ErpLanguage
    WHERE Company = @Company
    ORDER BY LanguageName;
END
