-- A file of a transaction that has been handed on to the document store: queued for eTools or uploaded to the IDM
-- server (TransactionManager.GetIDMFileUploadStatus). No row while it has not.
CREATE PROCEDURE dbo.eForms_GetIDMFileUploadStatus_V1
    @TransactionId INT,
    @FileName NVARCHAR(256),
    @FileType NVARCHAR(256)
AS
BEGIN
    SELECT FileId
    FROM dbo.TrnFileUploadDetails
    WHERE TransactionId = @TransactionId AND FileName = @FileName AND FileType = @FileType AND IsDelete = 0
      AND (eToolsId > 0 OR ISNULL(IDM_PID, N'') <> N'');
END
