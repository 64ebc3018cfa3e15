-- The files of a transaction (TransactionManager.GetFileType, DeleteTransaction, GetFileIdByName): the one named
-- @FileName, or all of them when @FileName is empty.
CREATE PROCEDURE dbo.eForms_GetFileUploadDetails_V1
    @TransactionId INT,
    @FileName NVARCHAR(256) = NULL
AS
BEGIN
    SELECT FileId, FileName, FileType, FileStagingPath, SignerName, SignatureType, CapturedDate, IDM_PID, eToolsId, IDMUploadStatus,
           DRASAVELPath, ISNULL(ModifiedOn, CreatedOn) AS FileUploadedDate, AnswerId, QuestionId, Caption
    FROM dbo.TrnFileUploadDetails
    WHERE TransactionId = @TransactionId AND IsDelete = 0 AND (ISNULL(@FileName, N'') = N'' OR FileName = @FileName)
    ORDER BY FileId;
END
