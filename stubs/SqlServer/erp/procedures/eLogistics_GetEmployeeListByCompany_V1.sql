-- eLogistics: the employees of a company (the Employee field of the UserInformation data source,
-- TransactionManager.GetDynamicTemplateData). Its employees are the ERP's (one store holds both).
CREATE PROCEDURE dbo.eLogistics_GetEmployeeListByCompany_V1
    @Company NVARCHAR(50)
AS
BEGIN
    SELECT EmpCode AS EmployeeId, EmpName AS EmployeeName FROM dbo.ErpEmployee WHERE Company = @Company ORDER BY EmpName;
END
