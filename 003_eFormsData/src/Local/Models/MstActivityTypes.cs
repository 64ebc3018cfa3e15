using System;

namespace eForms.Data.Local.Models
{
    /// <summary>
    /// An activity of a module that forms are mapped to, with its DRASAVEL archive path.
    /// </summary>
    public class MstActivityTypes
    {
        public int ActivityTypeId { get; set; }
        public string ActivityTypeName { get; set; }
        public int ActivityNo { get; set; }
        public int ModuleId { get; set; }
        public bool IsEnable { get; set; }
        public string DRASAVELPath { get; set; }
    }
}
