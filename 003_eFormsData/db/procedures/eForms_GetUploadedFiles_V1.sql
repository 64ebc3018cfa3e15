-- The files of a module's transactions put together between @PriorDay and @StartDay days ago that the clean-up job
-- has not removed yet (TransactionManager.GetUploadedFiles; the job then acknowledges each one it removed).
CREATE PROCEDURE dbo.eForms_GetUploadedFiles_V1
    @PriorDay INT,
    @StartDay INT = 0,
    @ModuleId INT
AS
BEGIN
    SELECT f.TransactionId, f.FileId, f.FileName, f.FileStagingPath, f.FileType
    FROM dbo.TrnFileUploadDetails f
    INNER JOIN dbo.TrnTemplateTransaction t ON t.TransactionId = f.TransactionId
    WHERE t.ModuleId = @ModuleId AND f.IsDelete = 0 AND f.DeletedbyJob IS NULL AND ISNULL(f.FileStagingPath, N'') <> N''
      AND ISNULL(f.ModifiedOn, f.CreatedOn) >= DATEADD(DAY, -@PriorDay, GETUTCDATE())
      AND ISNULL(f.ModifiedOn, f.CreatedOn) <= DATEADD(DAY, -ISNULL(@StartDay, 0), GETUTCDATE())
    ORDER BY f.TransactionId, f.FileId;
END
