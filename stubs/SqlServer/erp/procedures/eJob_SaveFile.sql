-- eServiceJob: queues a file for the document jobs (DrasavelManager.SendFileToEServiceJob, IdmManager.SendFileToEServiceJob)
-- and returns its DocumentID.
CREATE PROCEDURE dbo.eJob_SaveFile
    @FileName NVARCHAR(256),
    @FilePath NVARCHAR(MAX),
    @FileAttributeObj NVARCHAR(MAX) = NULL,
    @ApplicationName NVARCHAR(100) = NULL,
    @CreatedDate DATETIME2 = NULL,
    @TenantCode NVARCHAR(50) = NULL,
    @OtherId INT = 0,
    @TransactionNo NVARCHAR(50) = NULL,
    @DRASAVELPath NVARCHAR(MAX) = NULL
AS
BEGIN
    INSERT INTO dbo.EjFile (FileName, FilePath, FileAttributeObj, ApplicationName, CreatedDate, TenantCode, OtherId, TransactionNo, DRASAVELPath)
    VALUES (@FileName, @FilePath, @FileAttributeObj, @ApplicationName, ISNULL(@CreatedDate, GETUTCDATE()), @TenantCode, ISNULL(@OtherId, 0), @TransactionNo, @DRASAVELPath);
    SELECT CAST(SCOPE_IDENTITY() AS INT) AS DocumentID;
END
