-- One role with every role menu and the rights the role holds on it (RoleManager.GetRoleById, the role's edit
-- screen). A menu the role has no rights row for comes with every right unset; every action can be granted.
CREATE PROCEDURE dbo.eForms_GetRoleById_V1
    @RoleId INT
AS
BEGIN
    SELECT r.RoleId, r.RoleName, r.RoleDescription, m.ParentId, m.RoleMenuId, m.RoleMenuCode, m.RoleMenuDescription,
           CAST(COALESCE(a.[View], 0) AS BIT) AS [View], CAST(COALESCE(a.New, 0) AS BIT) AS New,
           CAST(COALESCE(a.Edit, 0) AS BIT) AS Edit, CAST(COALESCE(a.[Delete], 0) AS BIT) AS [Delete],
           CAST(COALESCE(a.Authorize, 0) AS BIT) AS Authorize,
           CAST(1 AS BIT) AS EnableView, CAST(1 AS BIT) AS EnableNew, CAST(1 AS BIT) AS EnableEdit,
           CAST(1 AS BIT) AS EnableDelete, CAST(1 AS BIT) AS EnableAuthorize,
           CAST(COALESCE(r.IsSysRole, 0) AS BIT) AS IsSysRole
    FROM dbo.MstRole r
    CROSS JOIN dbo.MstRoleMenu m
    LEFT JOIN dbo.MstRoleAuthorization a ON a.RoleId = r.RoleId AND a.RoleMenuId = m.RoleMenuId
    WHERE r.RoleId = @RoleId
    ORDER BY m.ParentId, m.RoleMenuId;
END
