-- Whether every file of a transaction has arrived, and, when the tenant keeps its documents on the IDM server, is
-- there (TransactionManager.CheckAllFilesUploaded): IsUploaded 1 or 0.
CREATE PROCEDURE dbo.eForms_CheckAllFilesUploaded_V1
    @TransactionId INT
AS
BEGIN
    SELECT CASE WHEN EXISTS (SELECT 1 FROM dbo.TrnFileUploadDetails f
                             WHERE f.TransactionId = @TransactionId AND f.IsDelete = 0
                               AND (ISNULL(f.FileStagingPath, N'') = N''
                                    OR (ISNULL(f.IDM_PID, N'') = N'' AND EXISTS (SELECT 1 FROM dbo.MstApplicationConfiguration c
                                                                                WHERE c.[Key] = N'IDMEnabled' AND LOWER(c.Value) = N'true'))))
                THEN 0 ELSE 1 END AS IsUploaded;
END
