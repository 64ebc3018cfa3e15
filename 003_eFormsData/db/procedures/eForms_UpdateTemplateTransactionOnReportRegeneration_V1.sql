-- A transaction whose reports are made again (TransactionManager.ReGenerateReport): its form, additional information,
-- report name and service order; a non-empty @QuestionText keeps @AnswerText under that key as well.
CREATE PROCEDURE dbo.eForms_UpdateTemplateTransactionOnReportRegeneration_V1
    @TransactionId INT,
    @TemplateJson NVARCHAR(MAX),
    @AdditionalInfo NVARCHAR(MAX),
    @ReportName NVARCHAR(MAX),
    @ServiceOrder NVARCHAR(256) = NULL,
    @QuestionText NVARCHAR(256) = NULL,
    @AnswerText NVARCHAR(MAX) = NULL,
    @ModifiedBy NVARCHAR(256) = NULL
AS
BEGIN
    UPDATE dbo.TrnTemplateTransaction
    SET TemplateJson = @TemplateJson, AdditionalInfo = @AdditionalInfo, ReportName = @ReportName, ModifiedBy = @ModifiedBy, ModifiedOn = GETUTCDATE()
    WHERE TransactionId = @TransactionId AND IsDelete = 0;
    DELETE FROM dbo.TrnTemplateAnswers
    WHERE TransactionId = @TransactionId AND (QuestionText = N'SONumber' OR (ISNULL(@QuestionText, N'') <> N'' AND QuestionText = @QuestionText));
    INSERT INTO dbo.TrnTemplateAnswers (TransactionId, QuestionText, AnswerText, ModifiedOn, ModifiedBy)
    SELECT t.TransactionId, N'SONumber', ISNULL(@ServiceOrder, N''), GETUTCDATE(), @ModifiedBy
    FROM dbo.TrnTemplateTransaction t WHERE t.TransactionId = @TransactionId AND t.IsDelete = 0;
    INSERT INTO dbo.TrnTemplateAnswers (TransactionId, QuestionText, AnswerText, ModifiedOn, ModifiedBy)
    SELECT t.TransactionId, @QuestionText, @AnswerText, GETUTCDATE(), @ModifiedBy
    FROM dbo.TrnTemplateTransaction t WHERE t.TransactionId = @TransactionId AND t.IsDelete = 0 AND ISNULL(@QuestionText, N'') <> N'';
END
