-- The interface texts of one language changed since @LastSyncDate (all of them when it is empty), for the devices
-- that keep a copy (LocalizationManager.GetLocalizationData reads the text from the LanguageCode column).
CREATE PROCEDURE dbo.eForms_GetLocalizationByLanguageCode_V1
    @LanguageCode NVARCHAR(256),
    @LastSyncDate NVARCHAR(50) = NULL
AS
BEGIN
    SELECT ResourceKey, ResourceValue AS LanguageCode, CreatedOn, ISNULL(ModifiedOn, CreatedOn) AS ModifiedOn
    FROM dbo.MstLocalization
    WHERE CultureCode = @LanguageCode
      AND (@LastSyncDate IS NULL OR @LastSyncDate = N'' OR ISNULL(ModifiedOn, CreatedOn) > CAST(@LastSyncDate AS DATETIME2))
    ORDER BY ResourceKey;
END
