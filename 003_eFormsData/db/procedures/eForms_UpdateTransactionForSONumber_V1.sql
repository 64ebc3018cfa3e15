-- The service order a transaction was done for, given after it was saved (TransactionManager.SaveFileUploadCommonData):
-- its additional information and its SONumber item.
CREATE PROCEDURE dbo.eForms_UpdateTransactionForSONumber_V1
    @TransactionId INT,
    @ServiceOrder NVARCHAR(256),
    @AdditionalInfo NVARCHAR(MAX)
AS
BEGIN
    UPDATE dbo.TrnTemplateTransaction
    SET AdditionalInfo = @AdditionalInfo, ModifiedOn = GETUTCDATE()
    WHERE TransactionId = @TransactionId AND IsDelete = 0;
    DELETE FROM dbo.TrnTemplateAnswers WHERE TransactionId = @TransactionId AND QuestionText = N'SONumber';
    INSERT INTO dbo.TrnTemplateAnswers (TransactionId, QuestionText, AnswerText, ModifiedOn)
    SELECT t.TransactionId, N'SONumber', @ServiceOrder, GETUTCDATE()
    FROM dbo.TrnTemplateTransaction t
    WHERE t.TransactionId = @TransactionId AND t.IsDelete = 0;
END
