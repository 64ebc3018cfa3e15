using System;

namespace eForms.Data.Local.Models
{
    /// <summary>
    /// A point in a module's flow that can send a notification.
    /// </summary>
    public class MstNotifFunctionalPoint
    {
        public int FunctionalPointId { get; set; }
        public string FunctionalPointDescription { get; set; }
        public int ModuleId { get; set; }
    }
}
