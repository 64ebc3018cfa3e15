-- The files of one type of a transaction (all of them for 'all'), or the one file @FileId (DocumentManager.GetDRASAVELFilePath).
CREATE PROCEDURE dbo.eForms_GetFilePath_V1
    @TransactionId INT,
    @FileType NVARCHAR(256),
    @FileId INT = 0
AS
BEGIN
    SELECT FileId, FileName, FileStagingPath, DRASAVELPath
    FROM dbo.TrnFileUploadDetails
    WHERE TransactionId = @TransactionId AND (FileType = @FileType OR @FileType = N'all') AND IsDelete = 0 AND (ISNULL(@FileId, 0) = 0 OR FileId = @FileId)
    ORDER BY FileId;
END
