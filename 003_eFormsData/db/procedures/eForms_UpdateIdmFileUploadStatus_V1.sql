-- eTools reports that it uploaded a queued file to the IDM server (TransactionManager.AcknowledgeIDMFileUploadStatus):
-- the file @FileId gets its queue id, document id and upload time, and its transaction, like UpdateIdmPID, its first
-- document id; returns the file and its transaction.
CREATE PROCEDURE dbo.eForms_UpdateIdmFileUploadStatus_V1
    @FileId INT,
    @eToolsId INT = 0,
    @IDM_PID NVARCHAR(256) = NULL,
    @PIDDate DATETIME2 = NULL
AS
BEGIN
    UPDATE dbo.TrnFileUploadDetails
    SET eToolsId = CASE WHEN ISNULL(@eToolsId, 0) > 0 THEN @eToolsId ELSE eToolsId END, IDM_PID = @IDM_PID,
        PIDDate = ISNULL(@PIDDate, GETUTCDATE()), IDMUploadStatus = 1, ModifiedOn = GETUTCDATE()
    WHERE FileId = @FileId AND IsDelete = 0;
    UPDATE dbo.TrnTemplateTransaction
    SET IDM_PID = @IDM_PID
    WHERE TransactionId = (SELECT f.TransactionId FROM dbo.TrnFileUploadDetails f WHERE f.FileId = @FileId) AND ISNULL(IDM_PID, N'') = N''
      AND ISNULL(@IDM_PID, N'') <> N'';
    SELECT FileId, TransactionId
    FROM dbo.TrnFileUploadDetails
    WHERE FileId = @FileId AND IsDelete = 0;
END
