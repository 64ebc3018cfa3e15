-- The files of a transaction with their captions, places and signers (TransactionManager.GetUploadedFilesByTransactionId,
-- GetUploadedMediaFilesByTransactionId).
CREATE PROCEDURE dbo.eForms_GetUploadedFilesByTransactionId_V1
    @TransactionId INT
AS
BEGIN
    SELECT TransactionId, FileId, FileName, FileType, FileStagingPath, SignerName, SignatureType, Caption, QuestionId, AnswerId,
           Longitude, Latitude, CapturedDate, eToolsId
    FROM dbo.TrnFileUploadDetails
    WHERE TransactionId = @TransactionId AND IsDelete = 0
    ORDER BY FileId;
END
