/*
 * Stores a distributor's identifier, password, service and callback URLs, a deletion flag and
 * creation and modification audit fields.
 */
using System;

namespace eForms.Model.Master
{
    public class CSSIxberiaDistributor
    {
        public int IxberiaDistributorId { get; set; }
        public string Distributor { get; set; }
        public string DistributorId { get; set; }
        public string DistributorPassword { get; set; }
        public string Cssurl { get; set; }
        public string CallbackUrl { get; set; }
        /// <summary>
        /// A flag on the record rather than removal of the object itself.
        /// </summary>
        public bool IsDeleted { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    }
}
