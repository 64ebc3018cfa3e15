-- The shifts of an employee at a company's service centre (EmployeeManager.GetShifts); an empty @EmpCode gives the
-- shifts of every employee of the service centre.
CREATE PROCEDURE dbo.eForms_Shift_GetAll_V1
    @Company NVARCHAR(50),
    @ServCntr NVARCHAR(50),
    @EmpCode NVARCHAR(50) = NULL
AS
BEGIN
    SELECT DISTINCT ShiftID, ServCntr AS ServiceCenter
    FROM dbo.ErpEmployeeShift
    WHERE Company = @Company
      AND ServCntr = @ServCntr
      AND (@EmpCode IS NULL OR @EmpCode = N'' OR EmpCode = @EmpCode)
    ORDER BY ShiftID;
END
