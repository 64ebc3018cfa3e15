-- The signatures of a transaction (PictureManager.GetSignaturesByTransaction).
CREATE PROCEDURE dbo.eForms_GetSinatureByTransaction_V1
    @TransactionId INT
AS
BEGIN
    SELECT TemplateSignatureId, SignerName, SignatureType, SignatureUrl, SignatureDate, QuestionId, AnswerId
    FROM dbo.TrnTemplateSignature
    WHERE TransactionId = @TransactionId
    ORDER BY TemplateSignatureId;
END
