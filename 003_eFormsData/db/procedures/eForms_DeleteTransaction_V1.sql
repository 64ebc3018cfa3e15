-- Deletes a transaction and its files (TransactionManager.DeleteTransaction); the rows are kept, marked deleted.
CREATE PROCEDURE dbo.eForms_DeleteTransaction_V1
    @TransactionId INT
AS
BEGIN
    UPDATE dbo.TrnFileUploadDetails
    SET IsDelete = 1, DeletedOn = GETUTCDATE()
    WHERE TransactionId = @TransactionId AND IsDelete = 0;
    UPDATE dbo.TrnTemplateTransaction
    SET IsDelete = 1, ModifiedOn = GETUTCDATE()
    WHERE TransactionId = @TransactionId;
END
