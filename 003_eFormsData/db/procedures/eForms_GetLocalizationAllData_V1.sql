-- Every interface text with its values in all languages (LocalizationManager.GetLocals): ResourceValues holds one
-- value per culture in the order of eForms_GetLocalizationColumns_V1, joined by '|' ('' where a culture has none).
CREATE PROCEDURE dbo.eForms_GetLocalizationAllData_V1
AS
BEGIN
    WITH c AS (SELECT CultureCode, ROW_NUMBER() OVER (ORDER BY CultureId) AS n FROM dbo.MstCulture),
         k AS (SELECT ResourceKey, MAX(IsForMobileWeb) AS IsForMobileWeb FROM dbo.MstLocalization GROUP BY ResourceKey),
         kv AS (SELECT k.ResourceKey, c.n, CAST(ISNULL(l.ResourceValue, N'') AS NVARCHAR(MAX)) AS ResourceValue
                FROM k CROSS JOIN c
                LEFT JOIN dbo.MstLocalization l ON l.ResourceKey = k.ResourceKey AND l.CultureCode = c.CultureCode),
         v (ResourceKey, n, ResourceValues) AS (
             SELECT ResourceKey, n, ResourceValue FROM kv WHERE n = 1
             UNION ALL
             SELECT v.ResourceKey, kv.n, CAST(CONCAT(v.ResourceValues, N'|', kv.ResourceValue) AS NVARCHAR(MAX))
             FROM v JOIN kv ON kv.ResourceKey = v.ResourceKey AND kv.n = v.n + 1)
    SELECT k.ResourceKey, v.ResourceValues, k.IsForMobileWeb
    FROM k JOIN v ON v.ResourceKey = k.ResourceKey
    WHERE v.n = (SELECT COUNT(*) FROM c)
    ORDER BY k.ResourceKey;
END
