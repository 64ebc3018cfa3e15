-- The customer of a service order (TransactionManager.GetCustomerInfoByServiceOrder and the CustomerInfo data source
-- of GetDynamicTemplateData, which reads the column its field names).
CREATE PROCEDURE dbo.eForms_GetCustomerInformationByWorkOrder_V1
    @ServiceOrder NVARCHAR(50),
    @Company NVARCHAR(50)
AS
BEGIN
    SELECT DISTINCT c.CustomerCode, c.CustomerName, CONCAT(a.Address, N', ', a.ZipCode, N' ', a.City) AS CustomerAddress, c.Phone
    FROM dbo.ErpServiceOrder s
    INNER JOIN dbo.ErpCustomer c ON c.Company = s.Company AND c.CustomerCode = s.CustomerCode
    LEFT JOIN dbo.ErpAddress a ON a.Company = c.Company AND a.AddressCode = c.AddressCode
    WHERE s.Company = @Company AND s.ServiceOrder = @ServiceOrder;
END
