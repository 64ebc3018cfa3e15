-- Marks the report of a transaction as made (1) or not (0) (TransactionManager.UpdateReportGeneratedFlag).
CREATE PROCEDURE dbo.eForms_UpdateReportGenerateStatus_V1
    @TransactionId INT,
    @ReportGenerateStatus INT
AS
BEGIN
    UPDATE dbo.TrnTemplateTransaction
    SET ReportUploadStatus = @ReportGenerateStatus, ModifiedOn = GETUTCDATE()
    WHERE TransactionId = @TransactionId AND IsDelete = 0;
    SELECT ReportUploadStatus
    FROM dbo.TrnTemplateTransaction
    WHERE TransactionId = @TransactionId;
END
