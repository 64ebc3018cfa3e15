-- Saves interface texts (LocalizationManager.Save and UpdateLangaugeKeys). @ResourceKeyList: keys joined by '|';
-- @ResourceValueList: per key (same order, joined by '|') its values joined by ',' in the order of the language
-- columns (eForms_GetLocalizationColumns_V1); @IsForMobileWebList: per key 0 or 1, joined by '|'; @DeleteKeyList:
-- keys joined by '|' whose texts go in every language. A changed text is updated, a new non-empty one inserted.
-- Returns the numbers of texts inserted, updated and deleted.
CREATE PROCEDURE dbo.eForms_SetLocalizationList_V1
    @ResourceKeyList NVARCHAR(MAX),
    @ResourceValueList NVARCHAR(MAX),
    @InsertedBy NVARCHAR(256),
    @IsForMobileWebList NVARCHAR(MAX) = N'',
    @DeleteKeyList NVARCHAR(MAX) = N''
AS
BEGIN
    DECLARE @Inserted INT = 0;
    DECLARE @Updated INT = 0;
    DECLARE @Deleted INT = 0;

    WITH c AS (SELECT CultureCode, ROW_NUMBER() OVER (ORDER BY CultureId) AS n FROM dbo.MstCulture),
         s (i, ResourceKey, Vals, Flag, KeyRest, ValRest, FlagRest) AS (
             SELECT 1,
                    CAST(SUBSTRING(kl, 1, CHARINDEX(N'|', kl) - 1) AS NVARCHAR(MAX)),
                    CAST(SUBSTRING(vl, 1, CHARINDEX(N'|', vl) - 1) AS NVARCHAR(MAX)),
                    CAST(SUBSTRING(fl, 1, CHARINDEX(N'|', fl) - 1) AS NVARCHAR(MAX)),
                    CAST(SUBSTRING(kl, CHARINDEX(N'|', kl) + 1, DATALENGTH(kl)) AS NVARCHAR(MAX)),
                    CAST(SUBSTRING(vl, CHARINDEX(N'|', vl) + 1, DATALENGTH(vl)) AS NVARCHAR(MAX)),
                    CAST(SUBSTRING(fl, CHARINDEX(N'|', fl) + 1, DATALENGTH(fl)) AS NVARCHAR(MAX))
             FROM (SELECT CONCAT(@ResourceKeyList, N'|') AS kl, CONCAT(@ResourceValueList, N'|') AS vl, CONCAT(@IsForMobileWebList, N'|') AS fl) a
             UNION ALL
             SELECT i + 1,
                    CAST(SUBSTRING(KeyRest, 1, CHARINDEX(N'|', CONCAT(KeyRest, N'|')) - 1) AS NVARCHAR(MAX)),
                    CAST(SUBSTRING(ValRest, 1, CHARINDEX(N'|', CONCAT(ValRest, N'|')) - 1) AS NVARCHAR(MAX)),
                    CAST(SUBSTRING(FlagRest, 1, CHARINDEX(N'|', CONCAT(FlagRest, N'|')) - 1) AS NVARCHAR(MAX)),
                    CAST(SUBSTRING(KeyRest, CHARINDEX(N'|', CONCAT(KeyRest, N'|')) + 1, DATALENGTH(KeyRest)) AS NVARCHAR(MAX)),
                    CAST(SUBSTRING(ValRest, CHARINDEX(N'|', CONCAT(ValRest, N'|')) + 1, DATALENGTH(ValRest)) AS NVARCHAR(MAX)),
                    CAST(SUBSTRING(FlagRest, CHARINDEX(N'|', CONCAT(FlagRest, N'|')) + 1, DATALENGTH(FlagRest)) AS NVARCHAR(MAX))
             FROM s
             WHERE KeyRest <> N''),
         t (i, j, Val, Rest) AS (
             SELECT i, 1,
                    CAST(SUBSTRING(Vals, 1, CHARINDEX(N',', CONCAT(Vals, N',')) - 1) AS NVARCHAR(MAX)),
                    CAST(SUBSTRING(Vals, CHARINDEX(N',', CONCAT(Vals, N',')) + 1, DATALENGTH(Vals)) AS NVARCHAR(MAX))
             FROM s
             UNION ALL
             SELECT i, j + 1,
                    CAST(SUBSTRING(Rest, 1, CHARINDEX(N',', CONCAT(Rest, N',')) - 1) AS NVARCHAR(MAX)),
                    CAST(SUBSTRING(Rest, CHARINDEX(N',', CONCAT(Rest, N',')) + 1, DATALENGTH(Rest)) AS NVARCHAR(MAX))
             FROM t
             WHERE Rest <> N''),
         x AS (SELECT s.ResourceKey, c.CultureCode, t.Val AS ResourceValue, CASE WHEN s.Flag = N'1' THEN 1 ELSE 0 END AS IsForMobileWeb
               FROM s JOIN t ON t.i = s.i JOIN c ON c.n = t.j
               WHERE s.ResourceKey <> N'')
    UPDATE dbo.MstLocalization
    SET ResourceValue = x.ResourceValue, IsForMobileWeb = x.IsForMobileWeb, ModifiedOn = GETUTCDATE(), ModifiedBy = @InsertedBy
    FROM x
    WHERE MstLocalization.ResourceKey = x.ResourceKey AND MstLocalization.CultureCode = x.CultureCode
      AND (ISNULL(MstLocalization.ResourceValue, N'') <> x.ResourceValue OR MstLocalization.IsForMobileWeb <> x.IsForMobileWeb);
    SET @Updated = @@ROWCOUNT;

    WITH c AS (SELECT CultureCode, ROW_NUMBER() OVER (ORDER BY CultureId) AS n FROM dbo.MstCulture),
         s (i, ResourceKey, Vals, Flag, KeyRest, ValRest, FlagRest) AS (
             SELECT 1,
                    CAST(SUBSTRING(kl, 1, CHARINDEX(N'|', kl) - 1) AS NVARCHAR(MAX)),
                    CAST(SUBSTRING(vl, 1, CHARINDEX(N'|', vl) - 1) AS NVARCHAR(MAX)),
                    CAST(SUBSTRING(fl, 1, CHARINDEX(N'|', fl) - 1) AS NVARCHAR(MAX)),
                    CAST(SUBSTRING(kl, CHARINDEX(N'|', kl) + 1, DATALENGTH(kl)) AS NVARCHAR(MAX)),
                    CAST(SUBSTRING(vl, CHARINDEX(N'|', vl) + 1, DATALENGTH(vl)) AS NVARCHAR(MAX)),
                    CAST(SUBSTRING(fl, CHARINDEX(N'|', fl) + 1, DATALENGTH(fl)) AS NVARCHAR(MAX))
             FROM (SELECT CONCAT(@ResourceKeyList, N'|') AS kl, CONCAT(@ResourceValueList, N'|') AS vl, CONCAT(@IsForMobileWebList, N'|') AS fl) a
             UNION ALL
             SELECT i + 1,
                    CAST(SUBSTRING(KeyRest, 1, CHARINDEX(N'|', CONCAT(KeyRest, N'|')) - 1) AS NVARCHAR(MAX)),
                    CAST(SUBSTRING(ValRest, 1, CHARINDEX(N'|', CONCAT(ValRest, N'|')) - 1) AS NVARCHAR(MAX)),
                    CAST(SUBSTRING(FlagRest, 1, CHARINDEX(N'|', CONCAT(FlagRest, N'|')) - 1) AS NVARCHAR(MAX)),
                    CAST(SUBSTRING(KeyRest, CHARINDEX(N'|', CONCAT(KeyRest, N'|')) + 1, DATALENGTH(KeyRest)) AS NVARCHAR(MAX)),
                    CAST(SUBSTRING(ValRest, CHARINDEX(N'|', CONCAT(ValRest, N'|')) + 1, DATALENGTH(ValRest)) AS NVARCHAR(MAX)),
                    CAST(SUBSTRING(FlagRest, CHARINDEX(N'|', CONCAT(FlagRest, N'|')) + 1, DATALENGTH(FlagRest)) AS NVARCHAR(MAX))
             FROM s
             WHERE KeyRest <> N''),
         t (i, j, Val, Rest) AS (
             SELECT i, 1,
                    CAST(SUBSTRING(Vals, 1, CHARINDEX(N',', CONCAT(Vals, N',')) - 1) AS NVARCHAR(MAX)),
                    CAST(SUBSTRING(Vals, CHARINDEX(N',', CONCAT(Vals, N',')) + 1, DATALENGTH(Vals)) AS NVARCHAR(MAX))
             FROM s
             UNION ALL
             SELECT i, j + 1,
                    CAST(SUBSTRING(Rest, 1, CHARINDEX(N',', CONCAT(Rest, N',')) - 1) AS NVARCHAR(MAX)),
                    CAST(SUBSTRING(Rest, CHARINDEX(N',', CONCAT(Rest, N',')) + 1, DATALENGTH(Rest)) AS NVARCHAR(MAX))
             FROM t
             WHERE Rest <> N''),
         x AS (SELECT s.ResourceKey, c.CultureCode, t.Val AS ResourceValue, CASE WHEN s.Flag = N'1' THEN 1 ELSE 0 END AS IsForMobileWeb
               FROM s JOIN t ON t.i = s.i JOIN c ON c.n = t.j
               WHERE s.ResourceKey <> N'')
    INSERT INTO dbo.MstLocalization (ResourceKey, CultureCode, ResourceValue, IsForMobileWeb, CreatedOn, CreatedBy)
    SELECT x.ResourceKey, x.CultureCode, x.ResourceValue, x.IsForMobileWeb, GETUTCDATE(), @InsertedBy
    FROM x
    WHERE x.ResourceValue <> N''
      AND NOT EXISTS (SELECT 1 FROM dbo.MstLocalization l WHERE l.ResourceKey = x.ResourceKey AND l.CultureCode = x.CultureCode);
    SET @Inserted = @@ROWCOUNT;

    DELETE FROM dbo.MstLocalization
    WHERE @DeleteKeyList <> N''
      AND CHARINDEX(CONCAT(N'|', ResourceKey, N'|'), CONCAT(N'|', @DeleteKeyList, N'|')) > 0;
    SET @Deleted = @@ROWCOUNT;

    SELECT @Inserted AS [inserted], @Updated AS [updated], @Deleted AS [deleted];
END
