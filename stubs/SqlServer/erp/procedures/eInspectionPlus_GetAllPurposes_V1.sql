-- eInspectionPlus: the purposes an inspection can have (the Purpose question of TransactionManager.GetTemplate).
CREATE PROCEDURE dbo.eInspectionPlus_GetAllPurposes_V1
AS
BEGIN
    SELECT PurposeID, Purpose FROM dbo.EipPurpose ORDER BY PurposeID;
END
