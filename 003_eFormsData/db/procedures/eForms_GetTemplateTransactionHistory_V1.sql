-- One page (@PageIndex from 1) of the transactions of a module and company, newest first
-- (TransactionManager.GetTemplateTransactionHistory); an empty service order, segment or unit does not filter.
CREATE PROCEDURE dbo.eForms_GetTemplateTransactionHistory_V1
    @ModuleId INT = 0,
    @Company NVARCHAR(50) = NULL,
    @ServiceOrder NVARCHAR(256) = NULL,
    @ServiceSegment NVARCHAR(256) = NULL,
    @UnitNo NVARCHAR(256) = NULL,
    @PageSize INT = 10,
    @PageIndex INT = 1
AS
BEGIN
    SELECT x.TransactionId, x.ModifiedOn, CAST(x.IsSubmitted AS INT) AS IsSubmitted, x.UserId, x.UserName, x.ReportName, x.TemplateName, x.TotalRecords
    FROM (
        SELECT t.TransactionId, t.ModifiedOn, CAST(t.IsSubmitted AS INT) AS IsSubmitted, t.UserId, ISNULL(NULLIF(t.UserName, N''), t.UserId) AS UserName,
               ISNULL(t.ReportName, N'') AS ReportName, m.TemplateName, COUNT(*) OVER () AS TotalRecords,
               ROW_NUMBER() OVER (ORDER BY t.ModifiedOn DESC, t.TransactionId DESC) AS RowNo
        FROM dbo.TrnTemplateTransaction t
        INNER JOIN dbo.MstTemplateMaster m ON m.TemplateId = t.TemplateId
        WHERE t.IsDelete = 0 AND t.ModuleId = @ModuleId AND t.Company = @Company
          AND (ISNULL(@ServiceOrder, N'') = N'' OR EXISTS (SELECT 1 FROM dbo.TrnTemplateAnswers a WHERE a.TransactionId = t.TransactionId AND a.QuestionText = N'SONumber' AND a.AnswerText = @ServiceOrder))
          AND (ISNULL(@ServiceSegment, N'') = N'' OR EXISTS (SELECT 1 FROM dbo.TrnTemplateAnswers a WHERE a.TransactionId = t.TransactionId AND a.QuestionText = N'SOSNumber' AND a.AnswerText = @ServiceSegment))
          AND (ISNULL(@UnitNo, N'') = N'' OR EXISTS (SELECT 1 FROM dbo.TrnTemplateAnswers a WHERE a.TransactionId = t.TransactionId AND a.QuestionText = N'unitNo' AND a.AnswerText = @UnitNo))
    ) x
    WHERE ISNULL(@PageSize, 0) <= 0 OR (x.RowNo > (ISNULL(@PageIndex, 1) - 1) * @PageSize AND x.RowNo <= ISNULL(@PageIndex, 1) * @PageSize)
    ORDER BY x.RowNo;
END
