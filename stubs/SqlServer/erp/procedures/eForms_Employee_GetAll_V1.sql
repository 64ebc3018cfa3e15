-- One page of the employees of a company's service centres (EmployeeManager.GetAllEmployees). @ServCntrList is a
-- list of quoted codes such as 'WH1','WH2' (NULL, empty or '': every service centre). @SearchCriteria matches any
-- part of the code or name. @Sorting is "<column> <asc|desc>" (EmployeeCode, EmployeeName, ServiceCenter);
-- by name by default. @PageIndex is 1-based; without @PageSize every row comes back.
CREATE PROCEDURE dbo.eForms_Employee_GetAll_V1
    @Company NVARCHAR(50),
    @ServCntrList NVARCHAR(MAX) = NULL,
    @SearchCriteria NVARCHAR(256) = NULL,
    @PageIndex INT = 1,
    @PageSize INT = 0,
    @Sorting NVARCHAR(128) = NULL
AS
BEGIN
    SELECT EmpCode AS EmployeeCode, EmpName AS EmployeeName, ServCntr AS ServiceCenter, CAST(COUNT(*) OVER () AS INT) AS TotalCount
    FROM dbo.ErpEmployee
    WHERE Company = @Company
      AND (@ServCntrList IS NULL OR @ServCntrList IN (N'', N'''''') OR CHARINDEX(CONCAT(N'''', ServCntr, N''''), @ServCntrList) > 0)
      AND (@SearchCriteria IS NULL OR @SearchCriteria = N''
           OR EmpCode LIKE CONCAT(N'%', @SearchCriteria, N'%') OR EmpName LIKE CONCAT(N'%', @SearchCriteria, N'%'))
    ORDER BY
        CASE @Sorting WHEN N'EmployeeCode asc' THEN EmpCode WHEN N'EmployeeName asc' THEN EmpName WHEN N'ServiceCenter asc' THEN ServCntr END ASC,
        CASE @Sorting WHEN N'EmployeeCode desc' THEN EmpCode WHEN N'EmployeeName desc' THEN EmpName WHEN N'ServiceCenter desc' THEN ServCntr END DESC,
        EmpName, EmpCode
    OFFSET (CASE WHEN @PageIndex > 1 AND @PageSize > 0 THEN (@PageIndex - 1) * @PageSize ELSE 0 END) ROWS
    FETCH NEXT (CASE WHEN @PageSize > 0 THEN @PageSize ELSE 2147483647 END) ROWS ONLY;
END
