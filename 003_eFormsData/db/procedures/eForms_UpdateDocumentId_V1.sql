-- The id under which the eTools or DRASAVEL job queue took a file of a transaction (TransactionManager.UpdateDocumentId).
CREATE PROCEDURE dbo.eForms_UpdateDocumentId_V1
    @TransactionId INT,
    @FileName NVARCHAR(256),
    @eToolsId INT
AS
BEGIN
    UPDATE dbo.TrnFileUploadDetails
    SET eToolsId = ISNULL(@eToolsId, 0), ModifiedOn = GETUTCDATE()
    WHERE TransactionId = @TransactionId AND FileName = @FileName AND IsDelete = 0;
    SELECT ReportUploadStatus
    FROM dbo.TrnTemplateTransaction
    WHERE TransactionId = @TransactionId;
END
