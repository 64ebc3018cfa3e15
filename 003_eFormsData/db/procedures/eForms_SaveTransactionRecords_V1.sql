-- One question of a submitted transaction with its (first) answer, as a flat record (TransactionManager.SaveTransactionRecords);
-- saving the same question of the same transaction again replaces the record. Returns the transaction id.
CREATE PROCEDURE dbo.eForms_SaveTransactionRecords_V1
    @QuestionId INT,
    @AnswerId NVARCHAR(256) = NULL,
    @QuestionText NVARCHAR(MAX) = NULL,
    @AnswerText NVARCHAR(MAX) = NULL,
    @TransactionId INT,
    @Company NVARCHAR(50) = NULL,
    @ServiceCenterCode NVARCHAR(256) = NULL,
    @ActivityTypeId INT = 0,
    @UserId NVARCHAR(256) = NULL,
    @ReportName NVARCHAR(MAX) = NULL,
    @ModuleId INT = 0
AS
BEGIN
    DELETE FROM dbo.TrnTransactionRecords WHERE TransactionId = @TransactionId AND QuestionId = @QuestionId;
    INSERT INTO dbo.TrnTransactionRecords (TransactionId, QuestionId, QuestionText, AnswerId, AnswerText, Company, ServiceCenterCode,
        ActivityTypeId, UserId, ReportName, ModuleId, CreatedOn)
    VALUES (@TransactionId, @QuestionId, @QuestionText, @AnswerId, @AnswerText, @Company, @ServiceCenterCode,
        @ActivityTypeId, @UserId, @ReportName, @ModuleId, GETUTCDATE());
    SELECT @TransactionId AS TransactionId;
END
