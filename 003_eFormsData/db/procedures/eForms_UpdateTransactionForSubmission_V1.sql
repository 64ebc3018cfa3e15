-- A transaction whose reports are made (TransactionManager.GenerateReport, MergeChunks): submitted for good, with the
-- names of its reports ("#$!" between two).
CREATE PROCEDURE dbo.eForms_UpdateTransactionForSubmission_V1
    @TransactionId INT,
    @ReportName NVARCHAR(MAX)
AS
BEGIN
    UPDATE dbo.TrnTemplateTransaction
    SET ReportName = @ReportName, IsSubmitted = 1, IsFinalSubmitted = 1, ModifiedOn = GETUTCDATE()
    WHERE TransactionId = @TransactionId AND IsDelete = 0;
END
