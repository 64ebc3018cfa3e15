-- One file of a transaction (TransactionManager.GetImageFileBlob).
CREATE PROCEDURE dbo.eForms_GetFileDetailsByFileId_V1
    @FileId INT,
    @TransactionId INT
AS
BEGIN
    SELECT FileId, FileName, FileType, FileStagingPath
    FROM dbo.TrnFileUploadDetails
    WHERE FileId = @FileId AND TransactionId = @TransactionId AND IsDelete = 0;
END
