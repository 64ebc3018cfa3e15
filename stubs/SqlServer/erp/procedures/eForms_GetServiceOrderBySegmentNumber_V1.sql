-- The unit of a service order segment (TransactionManager.GetServiceOrderDetailsByNumber).
CREATE PROCEDURE dbo.eForms_GetServiceOrderBySegmentNumber_V1
    @ServiceOrder NVARCHAR(50),
    @ServiceSegment NVARCHAR(20),
    @Company NVARCHAR(50)
AS
BEGIN
    SELECT s.ServiceOrder, s.SegmentNo, s.UnitNo AS UnitNumber, u.SerialNo AS SerialNumber, u.Model
    FROM dbo.ErpServiceOrder s
    LEFT JOIN dbo.ErpUnit u ON u.Company = s.Company AND u.UnitNo = s.UnitNo
    WHERE s.Company = @Company AND s.ServiceOrder = @ServiceOrder AND s.SegmentNo = @ServiceSegment;
END
