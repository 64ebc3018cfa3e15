-- A document of a question that is already on the IDM server, kept with the transaction by its address
-- (TransactionManager.SaveIDMBHLFilePath): a file of the same name is updated, another one added. Returns its id; no row when the transaction does not exist.
CREATE PROCEDURE dbo.eForms_SaveIDMBHLFilePath_V1
    @TransactionId INT,
    @QuestionId INT = 0,
    @FileName NVARCHAR(256),
    @FileURL NVARCHAR(MAX),
    @FileType NVARCHAR(256)
AS
BEGIN
    UPDATE dbo.TrnFileUploadDetails
    SET FileStagingPath = @FileURL, FileType = @FileType, QuestionId = ISNULL(@QuestionId, 0), IDMUploadStatus = 1, ModifiedOn = GETUTCDATE()
    WHERE TransactionId = @TransactionId AND FileName = @FileName AND IsDelete = 0;
    INSERT INTO dbo.TrnFileUploadDetails (TransactionId, FileName, FileStagingPath, FileType, QuestionId, AnswerId, IDMUploadStatus, CreatedOn,
        IsDelete, eToolsId, Height, Width)
    SELECT t.TransactionId, @FileName, @FileURL, @FileType, ISNULL(@QuestionId, 0), 0, 1, GETUTCDATE(), 0, 0, 0, 0
    FROM dbo.TrnTemplateTransaction t
    WHERE t.TransactionId = @TransactionId AND t.IsDelete = 0
      AND NOT EXISTS (SELECT 1 FROM dbo.TrnFileUploadDetails f WHERE f.TransactionId = @TransactionId AND f.FileName = @FileName AND f.IsDelete = 0);
    SELECT TOP 1 FileId AS TrnFileId
    FROM dbo.TrnFileUploadDetails
    WHERE TransactionId = @TransactionId AND FileName = @FileName AND IsDelete = 0
    ORDER BY FileId DESC;
END
