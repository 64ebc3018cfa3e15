/*
 * Notification setup row for one module and functional point, scoped by company and service
 * center, with the To and Cc targets for email and SMS. It is a plain data holder with soft-delete
 * and audit fields.
 */
using System;

namespace eForms.Data.Local.Models
{
    public class TrnNotifSetup
    {
        /// <summary>
        /// NotifSetupId is the value that TrnNotifSetupAdvanced also carries under the same name
        /// and type.
        /// </summary>
        public int NotifSetupId { get; set; }
        /// <summary>
        /// ModuleId is a short here, so values must fit in 16 bits.
        /// </summary>
        public short ModuleId { get; set; }
        public int FunctionalPointId { get; set; }
        public bool IsDefault { get; set; }
        public string Company { get; set; }
        public string ServiceCenter { get; set; }
        public string EmailGenTo { get; set; }
        public string EmailGenCc { get; set; }
        public string SmsgenTo { get; set; }
        public string SmsgenCc { get; set; }
        public bool IsDelete { get; set; }
        public DateTime? DeletedDate { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    }
}
