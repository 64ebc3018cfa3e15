-- Keeps one item of a transaction's additional information (TransactionManager.SaveTransactionData): the key as
-- QuestionText, the value as AnswerText; saving the same key again replaces it.
CREATE PROCEDURE dbo.eForms_SaveTemplateAnswers_V1
    @TransactionId INT,
    @QuestionText NVARCHAR(256),
    @AnswerText NVARCHAR(MAX) = NULL,
    @QuestionComments NVARCHAR(MAX) = NULL,
    @AnswerComments NVARCHAR(MAX) = NULL,
    @ModifiedBy NVARCHAR(256) = NULL,
    @ModifiedOn DATETIME2 = NULL
AS
BEGIN
    DELETE FROM dbo.TrnTemplateAnswers WHERE TransactionId = @TransactionId AND QuestionText = @QuestionText;
    INSERT INTO dbo.TrnTemplateAnswers (TransactionId, QuestionText, AnswerText, QuestionComments, AnswerComments, ModifiedOn, ModifiedBy)
    SELECT t.TransactionId, @QuestionText, @AnswerText, @QuestionComments, @AnswerComments, ISNULL(@ModifiedOn, GETUTCDATE()), @ModifiedBy
    FROM dbo.TrnTemplateTransaction t
    WHERE t.TransactionId = @TransactionId AND t.IsDelete = 0;
END
