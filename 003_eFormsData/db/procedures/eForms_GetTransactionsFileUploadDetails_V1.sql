-- The upload status of the files of the transactions made from @StartDate to the end of @EndDate's day
-- (TransactionManager.GetTransactionUploadStatus): one row per file (a transaction without files once), with whether
-- the app announced it (APP), it was put together on the server (STAGING) and reached the IDM server, eTools or the
-- DRASAVEL archive job (IDM); Status Completed when both, Pending else. DuplicateSignature tells a signature type signed twice.
CREATE PROCEDURE dbo.eForms_GetTransactionsFileUploadDetails_V1
    @StartDate DATETIME2,
    @EndDate DATETIME2
AS
BEGIN
    SELECT t.TransactionId, t.CreatedOn AS TransactionDate, t.Company, ISNULL(NULLIF(t.UserName, N''), t.UserId) AS UserName,
           ISNULL((SELECT MAX(s.AnswerText) FROM dbo.TrnTemplateAnswers s WHERE s.TransactionId = t.TransactionId AND s.QuestionText = N'unitNo'), N'') AS UnitNo,
           ISNULL(a.ActivityTypeName, N'') AS Activity, ISNULL(f.FileName, N'') AS FileName,
           CASE WHEN f.FileId IS NULL THEN N'' WHEN ISNULL(f.FileStagingPath, N'') <> N'' AND (ISNULL(f.IDM_PID, N'') <> N'' OR f.eToolsId > 0 OR ISNULL(f.DRASAVELPath, N'') <> N'' OR f.IDMUploadStatus = 1) THEN N'Completed' ELSE N'Pending' END AS Status,
           CASE WHEN f.FileId IS NULL THEN N'No' ELSE N'Yes' END AS APP,
           CASE WHEN ISNULL(f.FileStagingPath, N'') <> N'' THEN N'Yes' ELSE N'No' END AS STAGING,
           CASE WHEN ISNULL(f.IDM_PID, N'') <> N'' OR f.eToolsId > 0 OR ISNULL(f.DRASAVELPath, N'') <> N'' OR f.IDMUploadStatus = 1 THEN N'Yes' ELSE N'No' END AS IDM,
           ISNULL(f.FileStagingPath, N'') AS FileStagingPath,
           CASE WHEN f.FileType = N'Signature' AND (SELECT COUNT(*) FROM dbo.TrnFileUploadDetails d WHERE d.TransactionId = f.TransactionId
                AND d.FileType = N'Signature' AND d.SignatureType = f.SignatureType AND d.IsDelete = 0) > 1 THEN N'Yes' ELSE N'No' END AS DuplicateSignature,
           m.TemplateName, CAST(f.FileSize AS NVARCHAR(50)) AS FileSize, ISNULL(t.TotalMediaDetails, N'') AS TotalMediaDetails,
           N'' AS EmailStatus
    FROM dbo.TrnTemplateTransaction t
    INNER JOIN dbo.MstTemplateMaster m ON m.TemplateId = t.TemplateId
    LEFT JOIN dbo.MstActivityTypes a ON a.ActivityTypeId = t.ActivityTypeId
    LEFT JOIN dbo.TrnFileUploadDetails f ON f.TransactionId = t.TransactionId AND f.IsDelete = 0
    WHERE t.IsDelete = 0 AND t.CreatedOn >= @StartDate AND t.CreatedOn < DATEADD(DAY, 1, CAST(@EndDate AS DATE))
    ORDER BY t.TransactionId DESC, f.FileId;
END
