-- The photos and documents uploaded with a transaction, which its report shows (DocumentManager.CreatePDF).
CREATE PROCEDURE dbo.eForms_GetPictureDetails_V1
    @TransactionId INT
AS
BEGIN
    SELECT FileId, FileStagingPath, FileName, Caption, FileType, Height, Width
    FROM dbo.TrnFileUploadDetails
    WHERE TransactionId = @TransactionId AND IsDelete = 0 AND FileType IN (N'Image', N'Document')
    ORDER BY QuestionId, FileId;
END
