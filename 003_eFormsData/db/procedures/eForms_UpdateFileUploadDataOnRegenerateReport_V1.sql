-- Records a regenerated report of a transaction (DocumentManager.UpdateFileUploadDataOnRegenerateReport): the report of
-- that name, else the transaction's latest report, takes the new name and file (a transaction with no report gets one);
-- @FileId and @IDM_PID give it back, so that the document on the server is replaced.
CREATE PROCEDURE dbo.eForms_UpdateFileUploadDataOnRegenerateReport_V1
    @TransactionId INT,
    @FileName NVARCHAR(256),
    @StagingFileUrl NVARCHAR(MAX) = NULL,
    @UserId NVARCHAR(256) = NULL,
    @FileId INT = NULL OUTPUT,
    @IDM_PID VARCHAR(256) = NULL OUTPUT,
    @FileSize FLOAT = NULL
AS
BEGIN
    SET @FileId = ISNULL((SELECT MAX(f.FileId) FROM dbo.TrnFileUploadDetails f WHERE f.TransactionId = @TransactionId AND f.FileName = @FileName AND f.FileType = N'Report' AND f.IsDelete = 0),
                         (SELECT MAX(f.FileId) FROM dbo.TrnFileUploadDetails f WHERE f.TransactionId = @TransactionId AND f.FileType = N'Report' AND f.IsDelete = 0));
    UPDATE dbo.TrnFileUploadDetails
    SET FileName = @FileName, FileStagingPath = @StagingFileUrl, FileSize = @FileSize, ModifiedBy = @UserId, ModifiedOn = GETUTCDATE()
    WHERE FileId = @FileId;
    INSERT INTO dbo.TrnFileUploadDetails (TransactionId, FileName, FileStagingPath, FileType, QuestionId, AnswerId, IDMUploadStatus, CreatedBy,
        CreatedOn, IsDelete, eToolsId, Height, Width, FileSize)
    SELECT t.TransactionId, @FileName, @StagingFileUrl, N'Report', 0, 0, 0, @UserId, GETUTCDATE(), 0, 0, 0, 0, @FileSize
    FROM dbo.TrnTemplateTransaction t
    WHERE t.TransactionId = @TransactionId AND t.IsDelete = 0 AND @FileId IS NULL;
    SET @FileId = (SELECT MAX(f.FileId) FROM dbo.TrnFileUploadDetails f WHERE f.TransactionId = @TransactionId AND f.FileName = @FileName AND f.FileType = N'Report' AND f.IsDelete = 0);
    SET @IDM_PID = (SELECT f.IDM_PID FROM dbo.TrnFileUploadDetails f WHERE f.FileId = @FileId);
END
