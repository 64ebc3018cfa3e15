-- The static data sources an answer can offer (FormCreationManager.GetStaticDataSource).
CREATE PROCEDURE dbo.eForms_GetStaticDataSourceName_V1
AS
BEGIN
    SELECT DataSourceName FROM dbo.MstStaticDataSource WHERE IsActive = 1 ORDER BY DataSourceName;
END
