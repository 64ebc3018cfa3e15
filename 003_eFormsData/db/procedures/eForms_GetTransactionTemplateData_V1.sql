-- One transaction with its form, activity and formats (TransactionManager.GetTransactionInfo: reports, the web
-- client continuing a form).
CREATE PROCEDURE dbo.eForms_GetTransactionTemplateData_V1
    @TransactionId INT
AS
BEGIN
    SELECT t.TransactionId, t.TemplateJson, t.AdditionalInfo, t.TemplateId, m.TemplateName, t.ModuleId, t.Company, t.ServiceCenter,
           t.ServiceCenterCode, t.ActivityTypeId, ISNULL(a.ActivityTypeName, N'') AS ActivityTypeName, t.UserId, t.UserName, t.ReportName,
           t.IDM_PID, t.IDMSession, t.trnDateFormat, t.trnTimeFormat, t.trnTimeZone, CAST(t.IsSubmitted AS INT) AS IsSubmitted,
           t.IsFinalSubmitted, t.TransactionChecksum, t.CreatedOn, t.ModifiedOn
    FROM dbo.TrnTemplateTransaction t
    LEFT JOIN dbo.MstTemplateMaster m ON m.TemplateId = t.TemplateId
    LEFT JOIN dbo.MstActivityTypes a ON a.ActivityTypeId = t.ActivityTypeId
    WHERE t.TransactionId = @TransactionId AND t.IsDelete = 0;
END
