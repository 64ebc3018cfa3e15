-- The employees of a company whose code starts with @EmpCode (EmployeeManager.GetEmpCode).
CREATE PROCEDURE dbo.eForms_GetEmpCodes_V1
    @Company NVARCHAR(50),
    @EmpCode NVARCHAR(50) = NULL
AS
BEGIN
    SELECT EmpCode, EmpName, EmpEmailId AS EmpMail, NonSerEmp
    FROM dbo.ErpEmployee
    WHERE Company = @Company
      AND (@EmpCode IS NULL OR EmpCode LIKE CONCAT(@EmpCode, N'%'))
    ORDER BY EmpCode;
END
