using System;

namespace eForms.Data.Local.Models
{
    /// <summary>
    /// A screen or function that role rights are granted on.
    /// </summary>
    public class MstRoleMenu
    {
        public int RoleMenuId { get; set; }
        public string RoleMenuCode { get; set; }
        public string RoleMenuDescription { get; set; }
        public int ParentId { get; set; }
    }
}
