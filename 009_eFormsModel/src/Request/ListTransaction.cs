using System.Collections.Generic;

namespace eForms.Model.Request
{
    /// <summary>
    /// One service order with the segments and unit to list transactions for.
    /// </summary>
    public  class ListTransaction
    {
        /// <summary>
        /// service order
        /// </summary>
        public string ServiceOrder { get; set; }

        /// <summary>
        /// list of service segments
        /// </summary>
        public List<string> ListServiceSegment { get; set; }

        /// <summary>
        /// Unit No
        /// </summary>
        public string UnitNo { get; set; }
    }
}
