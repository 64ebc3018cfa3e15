-- Records a file of a transaction (DocumentManager.SaveFileUploadReportCommonData for reports,
-- TransactionManager.SaveFileUploadCommonData for uploads): a file of the same name and type is updated, another one
-- added. Non-zero counts of the files and offline reports the device will upload, and the media details, are kept with
-- the transaction. Returns the file's id; none when the transaction does not exist.
CREATE PROCEDURE dbo.eForms_SaveFileUploadDetails_V1
    @TransactionId INT,
    @FileName NVARCHAR(256),
    @FileType NVARCHAR(256),
    @StagingFileUrl NVARCHAR(MAX) = NULL,
    @QuestionId INT = 0,
    @AnswerId INT = 0,
    @Caption NVARCHAR(MAX) = NULL,
    @Latitude NVARCHAR(256) = NULL,
    @Longitude NVARCHAR(256) = NULL,
    @CapturedDate DATETIME2 = NULL,
    @CreatedBy NVARCHAR(256) = NULL,
    @SignerName NVARCHAR(256) = NULL,
    @SignatureType NVARCHAR(256) = NULL,
    @TotalFileCount INT = 0,
    @TotalOfflineReportCount INT = 0,
    @TotalMediaDetails NVARCHAR(MAX) = NULL,
    @FileSize FLOAT = NULL
AS
BEGIN
    UPDATE dbo.TrnTemplateTransaction
    SET TotalFileCount = CASE WHEN ISNULL(@TotalFileCount, 0) > 0 THEN @TotalFileCount ELSE TotalFileCount END,
        TotalOfflineReportCount = CASE WHEN ISNULL(@TotalOfflineReportCount, 0) > 0 THEN @TotalOfflineReportCount ELSE TotalOfflineReportCount END,
        TotalMediaDetails = ISNULL(@TotalMediaDetails, TotalMediaDetails)
    WHERE TransactionId = @TransactionId AND IsDelete = 0;
    UPDATE dbo.TrnFileUploadDetails
    SET FileStagingPath = @StagingFileUrl, QuestionId = ISNULL(@QuestionId, 0), AnswerId = ISNULL(@AnswerId, 0), Caption = @Caption,
        Latitude = @Latitude, Longitude = @Longitude, CapturedDate = @CapturedDate, SignerName = @SignerName, SignatureType = @SignatureType,
        FileSize = @FileSize, ModifiedBy = @CreatedBy, ModifiedOn = GETUTCDATE()
    WHERE TransactionId = @TransactionId AND FileName = @FileName AND FileType = @FileType AND IsDelete = 0;
    INSERT INTO dbo.TrnFileUploadDetails (TransactionId, FileName, FileStagingPath, FileType, QuestionId, AnswerId, Caption, Latitude, Longitude,
        CapturedDate, IDMUploadStatus, CreatedBy, CreatedOn, IsDelete, SignerName, SignatureType, eToolsId, Height, Width, FileSize)
    SELECT t.TransactionId, @FileName, @StagingFileUrl, @FileType, ISNULL(@QuestionId, 0), ISNULL(@AnswerId, 0), @Caption, @Latitude, @Longitude,
        @CapturedDate, 0, @CreatedBy, GETUTCDATE(), 0, @SignerName, @SignatureType, 0, 0, 0, @FileSize
    FROM dbo.TrnTemplateTransaction t
    WHERE t.TransactionId = @TransactionId AND t.IsDelete = 0
      AND NOT EXISTS (SELECT 1 FROM dbo.TrnFileUploadDetails f WHERE f.TransactionId = @TransactionId AND f.FileName = @FileName AND f.FileType = @FileType AND f.IsDelete = 0);
    SELECT MAX(FileId) AS FileId
    FROM dbo.TrnFileUploadDetails
    WHERE TransactionId = @TransactionId AND FileName = @FileName AND FileType = @FileType AND IsDelete = 0;
END
