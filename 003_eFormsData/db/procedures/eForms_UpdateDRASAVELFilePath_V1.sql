-- Where a file of a transaction goes in the DRASAVEL archive (DocumentManager.UpdateDrasavelPath).
CREATE PROCEDURE dbo.eForms_UpdateDRASAVELFilePath_V1
    @TransactionId INT,
    @DRASAVELPath NVARCHAR(MAX),
    @FileName NVARCHAR(256)
AS
BEGIN
    UPDATE dbo.TrnFileUploadDetails
    SET DRASAVELPath = @DRASAVELPath
    WHERE TransactionId = @TransactionId AND FileName = @FileName AND IsDelete = 0;
END
