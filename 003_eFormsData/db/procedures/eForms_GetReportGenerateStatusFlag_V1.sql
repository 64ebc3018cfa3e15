-- Whether the report of a transaction has been made from its uploaded files (TransactionManager.GetReportGeneratedFlag):
-- ReportUploadStatus 0 not yet, 1 made.
CREATE PROCEDURE dbo.eForms_GetReportGenerateStatusFlag_V1
    @TransactionId INT
AS
BEGIN
    SELECT ReportUploadStatus
    FROM dbo.TrnTemplateTransaction
    WHERE TransactionId = @TransactionId AND IsDelete = 0;
END
