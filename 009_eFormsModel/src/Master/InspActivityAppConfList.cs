/*
 * Bundles inspection configuration settings, functional points and service order authorizations
 * into one object. ServiceOrder, declared alongside, records whether a company's activity, given
 * by name and number, is authorized.
 */
using System.Collections.Generic;

namespace eForms.Model.Master
{
    public class InspActivityAppConfList
    {
        public List<InspApplicationConfiguration> ApplicationConfigurations { get; set; }

        public List<FunctionalPoint> FunctionalPoints { get; set; }

        public List<ServiceOrder> SOAuthorization { get; set; }
    }

    /// <summary>
    /// Holds one authorization row; SOAuthorization carries a list of these.
    /// </summary>
    public class ServiceOrder
    {
        /// <summary>
        /// Company
        /// </summary>
        public string Company { get; set; }

        /// <summary>
        /// Activity Name
        /// </summary>
        public string ActivityName { get; set; }

        /// <summary>
        ///  Activity Number
        /// </summary>
        public int ActivityNo { get; set; }

        /// <summary>
        /// Is Authorized
        /// </summary>
        public bool IsAuthorized { get; set; }
    }
}
