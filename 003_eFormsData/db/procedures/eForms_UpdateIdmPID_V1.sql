-- A file of a transaction uploaded straight to the IDM server (TransactionManager.UpdateIdmPIDInFileTransaction); the
-- transaction's first document on the server also marks the transaction as kept there (DownloadReport).
CREATE PROCEDURE dbo.eForms_UpdateIdmPID_V1
    @TransactionId INT,
    @FileId INT,
    @IDM_PID NVARCHAR(256)
AS
BEGIN
    UPDATE dbo.TrnFileUploadDetails
    SET IDM_PID = @IDM_PID, PIDDate = GETUTCDATE(), IDMUploadStatus = 1, ModifiedOn = GETUTCDATE()
    WHERE TransactionId = @TransactionId AND FileId = @FileId;
    UPDATE dbo.TrnTemplateTransaction
    SET IDM_PID = @IDM_PID
    WHERE TransactionId = @TransactionId AND ISNULL(IDM_PID, N'') = N'' AND ISNULL(@IDM_PID, N'') <> N'';
END
