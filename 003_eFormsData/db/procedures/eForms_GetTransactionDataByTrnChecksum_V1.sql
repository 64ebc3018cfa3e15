-- One transaction found by its checksum, which comes as @TransactionId (TransactionManager.GetTransactionDataByTrnChecksum).
CREATE PROCEDURE dbo.eForms_GetTransactionDataByTrnChecksum_V1
    @TransactionId NVARCHAR(256)
AS
BEGIN
    SELECT t.TemplateJson, t.AdditionalInfo, t.TransactionId, t.Company, t.ServiceCenterCode, t.ActivityTypeId, t.UserId, t.ReportName,
           t.ModuleId, ISNULL(a.ActivityTypeName, N'') AS ActivityTypeName, t.TotalFileCount, t.TotalOfflineReportCount, t.IDMSession, ISNULL(NULLIF(t.UserName, N''), t.UserId) AS UserName
    FROM dbo.TrnTemplateTransaction t
    LEFT JOIN dbo.MstActivityTypes a ON a.ActivityTypeId = t.ActivityTypeId
    WHERE t.TransactionChecksum = @TransactionId AND ISNULL(@TransactionId, N'') <> N'' AND t.IsDelete = 0;
END
