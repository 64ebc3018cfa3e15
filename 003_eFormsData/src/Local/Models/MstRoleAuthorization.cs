/*
 * Plain settable properties with no logic; View, New, Edit, Delete and Authorize are separate
 * bools, so a new object grants none of them until each is set to true.
 */
using System;

namespace eForms.Data.Local.Models
{
    /// <summary>
    /// What one role may do on one role menu.
    /// </summary>
    public class MstRoleAuthorization
    {
        public int RoleAuthorizationId { get; set; }
        public int RoleId { get; set; }
        public int RoleMenuId { get; set; }
        public bool View { get; set; }
        public bool New { get; set; }
        public bool Edit { get; set; }
        public bool Delete { get; set; }
        public bool Authorize { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    }
}
