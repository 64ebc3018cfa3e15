/*
 * Links a user to a company and a service center, and also carries that user's default company and
 * default service center, with audit fields for creation and last change.
 */
using System;

namespace eForms.Model.Master
{
    public class ComServCentr
    {
        /// <summary>
        /// company com servicecentre Id
        /// </summary>
        public int ComServCentrDtlId { get; set; }
        public int UserId { get; set; }
        public string Company { get; set; }
        public string ServiceCenter { get; set; }
        public string DefaultCompany { get; set; }
        public string DefaultServiceCenter { get; set; }

        /// <summary>
        /// audit properties
        /// </summary>
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        /// <summary>
        /// Null when no modification time has been set.
        /// </summary>
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    }
}
