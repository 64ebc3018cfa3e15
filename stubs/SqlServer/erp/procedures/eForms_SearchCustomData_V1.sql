-- Auto-complete of a question's search field (TransactionManager.GetAutoFieldData): up to @PageSize rows of the
-- search field's table (@TableCode) that start with @Prefix (or whose description contains it), each as one "data"
-- column holding the field's columns (@Columns, in MstSearchField.ColumnCodes order) joined with "<|>". The ERP and
-- the tenant's eForms database each have a procedure of this name; the stand-in keeps both in one store, so this one
-- answers both: the ERP's units (UNIT) and customers (CUSTOMER), and the eForms users (USER).
CREATE PROCEDURE dbo.eForms_SearchCustomData_V1
    @Prefix NVARCHAR(256) = NULL,
    @TableCode NVARCHAR(50),
    @Columns NVARCHAR(MAX) = NULL,
    @Company NVARCHAR(50) = NULL,
    @PageSize INT = 10
AS
BEGIN
    SELECT TOP (@PageSize) x.data
    FROM (
        SELECT CONCAT(u.UnitNo, N'<|>', u.Description) AS data, u.UnitNo AS SortKey
        FROM dbo.ErpUnit u
        WHERE @TableCode = N'UNIT' AND u.Company = @Company
          AND (u.UnitNo LIKE CONCAT(ISNULL(@Prefix, N''), N'%') OR u.Description LIKE CONCAT(N'%', ISNULL(@Prefix, N''), N'%'))
        UNION ALL
        SELECT CONCAT(c.CustomerCode, N'<|>', c.CustomerName), c.CustomerCode
        FROM dbo.ErpCustomer c
        WHERE @TableCode = N'CUSTOMER' AND c.Company = @Company
          AND (c.CustomerCode LIKE CONCAT(ISNULL(@Prefix, N''), N'%') OR c.CustomerName LIKE CONCAT(N'%', ISNULL(@Prefix, N''), N'%'))
        UNION ALL
        SELECT CONCAT(m.UserName, N'<|>', m.EmployeeName), m.UserName
        FROM dbo.MstUser m
        WHERE @TableCode = N'USER' AND m.IsDelete = 0
          AND (m.UserName LIKE CONCAT(ISNULL(@Prefix, N''), N'%') OR m.EmployeeName LIKE CONCAT(N'%', ISNULL(@Prefix, N''), N'%'))
    ) x
    ORDER BY x.SortKey;
END
