-- One transaction with its counts of uploaded files and of reports uploaded as files (FileType 'Report')
-- (TransactionManager.GetTransactionDataByTrnId).
CREATE PROCEDURE dbo.eForms_GetTransactionDataByTrnId_V1
    @TransactionId INT
AS
BEGIN
    SELECT t.TemplateJson, t.AdditionalInfo, t.TransactionId, t.Company, t.ServiceCenterCode, t.ActivityTypeId, t.UserId, t.ReportName,
           t.ModuleId, ISNULL(a.ActivityTypeName, N'') AS ActivityTypeName,
           (SELECT COUNT(*) FROM dbo.TrnFileUploadDetails f WHERE f.TransactionId = t.TransactionId AND f.IsDelete = 0) AS TotalFileCount,
           (SELECT COUNT(*) FROM dbo.TrnFileUploadDetails f WHERE f.TransactionId = t.TransactionId AND f.IsDelete = 0 AND f.FileType = N'Report') AS TotalOfflineReportCount,
           t.IDMSession, ISNULL(NULLIF(t.UserName, N''), t.UserId) AS UserName
    FROM dbo.TrnTemplateTransaction t
    LEFT JOIN dbo.MstActivityTypes a ON a.ActivityTypeId = t.ActivityTypeId
    WHERE t.TransactionId = @TransactionId AND t.IsDelete = 0;
END
