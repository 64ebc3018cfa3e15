using System;

namespace eForms.Data.Local.Models
{
    /// <summary>
    /// A module of the product (service, inspection, rental ...).
    /// </summary>
    public class MstModule
    {
        public int ModuleId { get; set; }
        public string ModuleName { get; set; }
        public bool IsActive { get; set; }
    }
}
