-- Where a file of a transaction was put together from its chunks (TransactionManager.UpdateStagingFilePath), with the
-- size of a photo and the file's size in MB; returns the file's id and its document id on the IDM server.
CREATE PROCEDURE dbo.eForms_UpdateStagingFilePath_V1
    @TransactionId INT,
    @FilePath NVARCHAR(MAX),
    @FileName NVARCHAR(256),
    @FileHeight FLOAT = 0,
    @FileWidth FLOAT = 0,
    @FileSize FLOAT = 0
AS
BEGIN
    UPDATE dbo.TrnFileUploadDetails
    SET FileStagingPath = @FilePath, Height = CAST(ISNULL(@FileHeight, 0) AS INT), Width = CAST(ISNULL(@FileWidth, 0) AS INT), FileSize = @FileSize,
        ModifiedOn = GETUTCDATE()
    WHERE TransactionId = @TransactionId AND FileName = @FileName AND IsDelete = 0;
    SELECT FileId, ISNULL(IDM_PID, N'') AS IDM_PID
    FROM dbo.TrnFileUploadDetails
    WHERE TransactionId = @TransactionId AND FileName = @FileName AND IsDelete = 0;
END
