-- One employee of a company with the foreman (EmployeeManager.GetEmployeeDetails).
CREATE PROCEDURE dbo.eForms_GetEmployeeDetails_V1
    @Company NVARCHAR(50),
    @EmpCode NVARCHAR(50)
AS
BEGIN
    SELECT e.EmpName, e.EmpEmailId, e.NonSerEmp, e.EmpCulture, e.ForemanCode, f.EmpName AS ForemanName,
           f.EmpCulture AS ForemanCulture, f.EmpEmailId AS ForemanEmailId, e.EmpMobile1, e.EmpMobile2
    FROM dbo.ErpEmployee e
    LEFT JOIN dbo.ErpEmployee f ON f.Company = e.Company AND f.EmpCode = e.ForemanCode
    WHERE e.Company = @Company
      AND e.EmpCode = @EmpCode;
END
