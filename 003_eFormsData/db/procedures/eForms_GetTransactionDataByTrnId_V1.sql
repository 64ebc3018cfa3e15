-- One transaction with the number of files and offline reports its device uploads
-- (TransactionManager.GetTransactionDataByTrnId).
CREATE PROCEDURE dbo.eForms_GetTransactionDataByTrnId_V1
    @TransactionId INT
AS
BEGIN
    SELECT t.TemplateJson, t.AdditionalInfo, t.TransactionId, t.Company, t.ServiceCenterCode, t.ActivityTypeId, t.UserId, t.ReportName,
           t.ModuleId, ISNULL(a.ActivityTypeName, N'') AS ActivityTypeName, t.TotalFileCount, t.TotalOfflineReportCount, t.IDMSession, ISNULL(NULLIF(t.UserName, N''), t.UserId) AS UserName
    FROM dbo.TrnTemplateTransaction t
    LEFT JOIN dbo.MstActivityTypes a ON a.ActivityTypeId = t.ActivityTypeId
    WHERE t.TransactionId = @TransactionId AND t.IsDelete = 0;
END
