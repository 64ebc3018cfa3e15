-- The interface texts of one culture (AppConfigManager.GetConfigLocalizeValues, LocalizationManager and
-- LanguageManager.GetLocalization).
CREATE PROCEDURE dbo.eForms_GetLocalizationList_V1
    @Culture NVARCHAR(256)
AS
BEGIN
    SELECT ResourceKey, ResourceValue
    FROM dbo.MstLocalization
    WHERE CultureCode = @Culture
    ORDER BY ResourceKey;
END
