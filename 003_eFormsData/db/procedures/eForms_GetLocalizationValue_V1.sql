-- The interface text of one key in one culture (LanguageManager.GetLocalizationForKey, e.g. the subject of the
-- passcode mail).
CREATE PROCEDURE dbo.eForms_GetLocalizationValue_V1
    @ResourceKey NVARCHAR(256),
    @Culture NVARCHAR(256)
AS
BEGIN
    SELECT ResourceKey, ResourceValue
    FROM dbo.MstLocalization
    WHERE ResourceKey = @ResourceKey AND CultureCode = @Culture;
END
