-- The keys and values of one static data source, in order (TransactionManager.GetStaticTemplateData).
CREATE PROCEDURE dbo.eForms_GetStaticKeyValueByDataSourceName_V1
    @StaticField NVARCHAR(256)
AS
BEGIN
    SELECT v.[Key], v.Value
    FROM dbo.MstStaticDataSourceValue v
    INNER JOIN dbo.MstStaticDataSource s ON s.StaticDataSourceId = v.StaticDataSourceId
    WHERE s.DataSourceName = @StaticField AND s.IsActive = 1
    ORDER BY v.Sequence, v.StaticDataSourceValueId;
END
