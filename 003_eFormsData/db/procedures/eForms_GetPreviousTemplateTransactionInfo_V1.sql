-- The latest transaction of a form for the same module, activity, company, service order, segment and unit
-- (TransactionManager.GetPreviousTransaction; the web client offers to continue or reuse it). The service order,
-- segment and unit are those kept with the transaction's additional information (SONumber, SOSNumber, unitNo).
CREATE PROCEDURE dbo.eForms_GetPreviousTemplateTransactionInfo_V1
    @TemplateId INT,
    @ModuleId INT = 0,
    @ActivityTypeId INT = 0,
    @Company NVARCHAR(50) = NULL,
    @ServiceOrder NVARCHAR(256) = NULL,
    @ServiceSegment NVARCHAR(256) = NULL,
    @UnitNo NVARCHAR(256) = NULL,
    @UserId NVARCHAR(256) = NULL
AS
BEGIN
    SELECT TOP 1 t.IsMigratedData, t.TemplateJson, t.TransactionId, t.TransactionChecksum, CAST(t.IsSubmitted AS INT) AS IsSubmitted,
           t.AdditionalInfo, t.ServiceCenterCode, t.IsFinalSubmitted
    FROM dbo.TrnTemplateTransaction t
    WHERE t.TemplateId = @TemplateId AND t.IsDelete = 0 AND t.ModuleId = ISNULL(@ModuleId, 0)
      AND t.ActivityTypeId = ISNULL(@ActivityTypeId, 0) AND ISNULL(t.Company, N'') = ISNULL(@Company, N'')
      AND ISNULL((SELECT a.AnswerText FROM dbo.TrnTemplateAnswers a WHERE a.TransactionId = t.TransactionId AND a.QuestionText = N'SONumber'), N'') = ISNULL(@ServiceOrder, N'')
      AND ISNULL((SELECT a.AnswerText FROM dbo.TrnTemplateAnswers a WHERE a.TransactionId = t.TransactionId AND a.QuestionText = N'SOSNumber'), N'') = ISNULL(@ServiceSegment, N'')
      AND ISNULL((SELECT a.AnswerText FROM dbo.TrnTemplateAnswers a WHERE a.TransactionId = t.TransactionId AND a.QuestionText = N'unitNo'), N'') = ISNULL(@UnitNo, N'')
    ORDER BY t.ModifiedOn DESC, t.TransactionId DESC;
END
