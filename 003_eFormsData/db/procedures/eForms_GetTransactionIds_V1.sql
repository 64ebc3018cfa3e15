-- The submitted transactions (BackgroundWorker.SaveJsonDataToSQLRecords flattens each into one record per question).
CREATE PROCEDURE dbo.eForms_GetTransactionIds_V1
AS
BEGIN
    SELECT TransactionId
    FROM dbo.TrnTemplateTransaction
    WHERE IsDelete = 0 AND IsSubmitted = 1
    ORDER BY TransactionId;
END
