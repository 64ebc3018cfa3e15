using System;

namespace eForms.Data.Local.Models
{
    /// <summary>
    /// The DRASAVEL archive folder for a company, module, activity and file type.
    /// </summary>
    public class MstDRASAVELDetails
    {
        public int DRASAVELDetailId { get; set; }
        public string Company { get; set; }
        public int ModuleId { get; set; }
        public int ActivityTypeId { get; set; }
        public string FileType { get; set; }
        public string DRASAVELPath { get; set; }
    }
}
