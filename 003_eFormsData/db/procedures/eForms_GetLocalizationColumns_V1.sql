-- The language columns of the translation grid (LocalizationManager.GetColumns): one per culture, in the order of
-- MstCulture, the order in which eForms_GetLocalizationAllData_V1 joins the values and eForms_SetLocalizationList_V1
-- reads them.
CREATE PROCEDURE dbo.eForms_GetLocalizationColumns_V1
AS
BEGIN
    SELECT CultureCode AS COLUMN_NAME
    FROM dbo.MstCulture
    ORDER BY CultureId;
END
