using System;

namespace eForms.Data.Local.Models
{
    /// <summary>
    /// Which recipient groups a notification functional point can be sent to.
    /// </summary>
    public class MstFunctionalPointMapping
    {
        public int FunctionalPointMappingId { get; set; }
        public int FunctionalPointId { get; set; }
        public short SendToId { get; set; }
    }
}
