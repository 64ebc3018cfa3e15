using System;

namespace eForms.Data.Local.Models
{
    /// <summary>
    /// A role that users are given; its rights are the MstRoleAuthorization rows.
    /// </summary>
    public class MstRole
    {
        public int RoleId { get; set; }
        public string RoleName { get; set; }
        public string RoleDescription { get; set; }
        public bool IsActive { get; set; }
        public bool IsDelete { get; set; }
        public bool? IsSysRole { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    }
}
