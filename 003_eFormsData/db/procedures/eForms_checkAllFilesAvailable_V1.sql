-- Whether all the files a device announced for a transaction are there (TransactionManager.checkAllFilesAvailable):
-- Status 1 when as many files as its TotalFileCount have been put together, else 0.
CREATE PROCEDURE dbo.eForms_checkAllFilesAvailable_V1
    @TransactionId INT
AS
BEGIN
    SELECT CASE WHEN (SELECT COUNT(*) FROM dbo.TrnFileUploadDetails f
                      WHERE f.TransactionId = t.TransactionId AND f.IsDelete = 0 AND ISNULL(f.FileStagingPath, N'') <> N'' AND f.FileType <> N'Report') >= t.TotalFileCount
                THEN 1 ELSE 0 END AS Status
    FROM dbo.TrnTemplateTransaction t
    WHERE t.TransactionId = @TransactionId AND t.IsDelete = 0;
END
