-- The date and status of service orders (TransactionManager.GetTransactionsByUserOrEquip); @ServiceOrder is one
-- order or a list of quoted orders ('SO-1','SO-2').
CREATE PROCEDURE dbo.eForms_GetServiceOrderDetails_V1
    @ServiceOrder NVARCHAR(MAX),
    @Company NVARCHAR(50)
AS
BEGIN
    SELECT DISTINCT s.ServiceOrder AS ServiceOrderNo, s.CreatedOn, s.Status AS ServiceOrderStatus
    FROM dbo.ErpServiceOrder s
    WHERE s.Company = @Company AND CONCAT(N',', REPLACE(@ServiceOrder, N'''', N''), N',') LIKE CONCAT(N'%,', s.ServiceOrder, N',%')
    ORDER BY s.ServiceOrder;
END
