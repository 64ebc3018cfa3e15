-- One page (@PageIndex from 1) of the transactions of a module and company, newest first
-- (TransactionManager.GetTransactionsByUserOrEquip): of the user (all users with @ShowAllTransaction), one
-- transaction when @TransactionId is given, by status (@TransactionStatus '0' in progress, '1' submitted, else all),
-- service order, segment and unit (a segment or unit may be a list: '10,20'). Empty filters do not filter.
CREATE PROCEDURE dbo.eForms_GetTransactionByUserOrEquip_V1
    @ModuleId INT = 0,
    @Company NVARCHAR(50) = NULL,
    @ServiceOrder NVARCHAR(256) = NULL,
    @ServiceSegment NVARCHAR(MAX) = NULL,
    @UnitNo NVARCHAR(MAX) = NULL,
    @PageSize INT = 10,
    @PageIndex INT = 1,
    @UserId NVARCHAR(256) = NULL,
    @TransactionStatus NVARCHAR(20) = NULL,
    @TransactionId INT = 0,
    @ShowAllTransaction BIT = 0
AS
BEGIN
    SELECT x.TransactionId, x.ModifiedOn, x.CreatedOn, CAST(x.IsSubmitted AS INT) AS IsSubmitted, x.UserId, x.UserName, x.ReportName, x.TemplateId, x.TemplateName,
           x.AdditionalInfo, x.ActivityTypeId, x.ActivityTypeName, x.ActivityNo, x.TransactionChecksum, x.IDMSession, x.isFinalSubmitted,
           x.TotalRecords
    FROM (
        SELECT t.TransactionId, t.ModifiedOn, t.CreatedOn, CAST(t.IsSubmitted AS INT) AS IsSubmitted, t.UserId,
               ISNULL(NULLIF(t.UserName, N''), t.UserId) AS UserName, ISNULL(t.ReportName, N'') AS ReportName, t.TemplateId, m.TemplateName,
               t.AdditionalInfo, t.ActivityTypeId, ISNULL(a.ActivityTypeName, N'') AS ActivityTypeName, ISNULL(a.ActivityNo, 0) AS ActivityNo,
               t.TransactionChecksum, t.IDMSession, t.IsFinalSubmitted AS isFinalSubmitted, COUNT(*) OVER () AS TotalRecords,
               ROW_NUMBER() OVER (ORDER BY t.ModifiedOn DESC, t.TransactionId DESC) AS RowNo
        FROM dbo.TrnTemplateTransaction t
        INNER JOIN dbo.MstTemplateMaster m ON m.TemplateId = t.TemplateId
        LEFT JOIN dbo.MstActivityTypes a ON a.ActivityTypeId = t.ActivityTypeId
        WHERE t.IsDelete = 0 AND t.ModuleId = @ModuleId AND t.Company = @Company
          AND (ISNULL(@TransactionId, 0) = 0 OR t.TransactionId = @TransactionId)
          AND (ISNULL(@ShowAllTransaction, 0) = 1 OR ISNULL(@UserId, N'') = N'' OR t.UserId = @UserId)
          AND (ISNULL(@TransactionStatus, N'') NOT IN (N'0', N'1') OR CAST(t.IsSubmitted AS INT) = CAST(@TransactionStatus AS INT))
          AND (ISNULL(@ServiceOrder, N'') = N'' OR EXISTS (SELECT 1 FROM dbo.TrnTemplateAnswers s WHERE s.TransactionId = t.TransactionId AND s.QuestionText = N'SONumber' AND s.AnswerText = @ServiceOrder))
          AND (REPLACE(ISNULL(@ServiceSegment, N''), N'''', N'') = N'' OR EXISTS (SELECT 1 FROM dbo.TrnTemplateAnswers s WHERE s.TransactionId = t.TransactionId
               AND s.QuestionText = N'SOSNumber' AND CONCAT(N',', REPLACE(@ServiceSegment, N'''', N''), N',') LIKE CONCAT(N'%,', s.AnswerText, N',%')))
          AND (REPLACE(ISNULL(@UnitNo, N''), N'''', N'') = N'' OR EXISTS (SELECT 1 FROM dbo.TrnTemplateAnswers s WHERE s.TransactionId = t.TransactionId
               AND s.QuestionText = N'unitNo' AND CONCAT(N',', REPLACE(@UnitNo, N'''', N''), N',') LIKE CONCAT(N'%,', s.AnswerText, N',%')))
    ) x
    WHERE ISNULL(@PageSize, 0) <= 0 OR (x.RowNo > (ISNULL(@PageIndex, 1) - 1) * @PageSize AND x.RowNo <= ISNULL(@PageIndex, 1) * @PageSize)
    ORDER BY x.RowNo;
END
