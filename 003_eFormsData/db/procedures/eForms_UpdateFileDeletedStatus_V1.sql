-- The clean-up job removed the stored copy of a file (TransactionManager.AcknowledgeFileDeletedStatus): Status 1 when
-- the file is known, else 0.
CREATE PROCEDURE dbo.eForms_UpdateFileDeletedStatus_V1
    @FileId INT
AS
BEGIN
    UPDATE dbo.TrnFileUploadDetails
    SET DeletedbyJob = GETUTCDATE()
    WHERE FileId = @FileId;
    SELECT CASE WHEN EXISTS (SELECT 1 FROM dbo.TrnFileUploadDetails WHERE FileId = @FileId) THEN N'true' ELSE N'false' END AS Status;
END
