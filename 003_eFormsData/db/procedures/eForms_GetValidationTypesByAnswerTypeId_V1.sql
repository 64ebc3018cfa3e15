-- The validations an answer type offers (FormCreationManager.GetValidationByAnswerType).
CREATE PROCEDURE dbo.eForms_GetValidationTypesByAnswerTypeId_V1
    @AnswerTypeId INT
AS
BEGIN
    SELECT v.ValidationTypeId, v.ValidationName
    FROM dbo.MstValidationType v
    JOIN dbo.MstAnswerType a ON CONCAT(N',', REPLACE(a.ValidationTypeId, N' ', N''), N',') LIKE CONCAT(N'%,', v.ValidationTypeId, N',%')
    WHERE a.AnswerTypeId = @AnswerTypeId
    ORDER BY v.ValidationTypeId;
END
