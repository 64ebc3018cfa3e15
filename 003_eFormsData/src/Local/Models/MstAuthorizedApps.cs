using System;

namespace eForms.Data.Local.Models
{
    /// <summary>
    /// A client application allowed to call the API, with the user it acts as.
    /// </summary>
    public class MstAuthorizedApps
    {
        public int Id { get; set; }
        public string ClientName { get; set; }
        public int ModuleId { get; set; }
        public string Description { get; set; }
        public string ClientId { get; set; }
        public string ClientSecretKey { get; set; }
        public int UserId { get; set; }
        public bool IsDelete { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    }
}
