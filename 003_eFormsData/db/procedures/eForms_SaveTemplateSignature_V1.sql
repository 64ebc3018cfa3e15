-- Keeps a signature of a transaction (PictureManager.SaveSignatureInfoInDB): signing again for the same role and
-- question replaces the signature.
CREATE PROCEDURE dbo.eForms_SaveTemplateSignature_V1
    @TransactionId INT,
    @Company NVARCHAR(50) = NULL,
    @SignatureType NVARCHAR(256) = NULL,
    @SignerName NVARCHAR(256) = NULL,
    @SignatureUrl NVARCHAR(MAX) = NULL,
    @SignatureDate DATETIME2 = NULL,
    @QuestionId INT = 0,
    @AnswerId INT = 0,
    @CreatedBy NVARCHAR(256) = NULL,
    @CreatedOn DATETIME2 = NULL
AS
BEGIN
    DELETE FROM dbo.TrnTemplateSignature
    WHERE TransactionId = @TransactionId AND ISNULL(SignatureType, N'') = ISNULL(@SignatureType, N'')
      AND QuestionId = ISNULL(@QuestionId, 0) AND AnswerId = ISNULL(@AnswerId, 0);
    INSERT INTO dbo.TrnTemplateSignature (TransactionId, Company, SignatureType, SignerName, SignatureUrl, SignatureDate, QuestionId, AnswerId, CreatedOn, CreatedBy)
    SELECT t.TransactionId, @Company, @SignatureType, @SignerName, @SignatureUrl, @SignatureDate, ISNULL(@QuestionId, 0), ISNULL(@AnswerId, 0),
           ISNULL(@CreatedOn, GETUTCDATE()), @CreatedBy
    FROM dbo.TrnTemplateTransaction t
    WHERE t.TransactionId = @TransactionId AND t.IsDelete = 0;
END
