using System;

namespace eForms.Data.Local.Models
{
    /// <summary>
    /// An Ixberia distributor that users can be linked to.
    /// </summary>
    public class MstCSSIxberiaDistributor
    {
        public int IxberiaDistributorId { get; set; }
        public string Distributor { get; set; }
    }
}
