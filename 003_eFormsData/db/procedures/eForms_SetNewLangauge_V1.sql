-- Adds a language (LocalizationManager.AddNewLangauge): a new culture, last in the order of the translation grid,
-- with the ERP's and Google Maps' codes of the language. Response 1: added; 2: the culture code exists already.
CREATE PROCEDURE dbo.eForms_SetNewLangauge_V1
    @ERPLanguageCode NVARCHAR(50),
    @GMAPLanguageCode NVARCHAR(50),
    @LanguageCode NVARCHAR(256),
    @Description NVARCHAR(256),
    @InsertedBy NVARCHAR(256)
AS
BEGIN
    DECLARE @Exists INT = (SELECT COUNT(*) FROM dbo.MstCulture WHERE CultureCode = @LanguageCode);

    INSERT INTO dbo.MstCulture (CultureId, CultureCode, CultureDesc, ERPLanguageCode, GMAPLanguageCode)
    SELECT (SELECT ISNULL(MAX(CultureId), 0) + 1 FROM dbo.MstCulture), @LanguageCode, @Description, @ERPLanguageCode, @GMAPLanguageCode
    WHERE @Exists = 0;

    SELECT CASE WHEN @Exists = 0 THEN 1 ELSE 2 END AS Response;
END
