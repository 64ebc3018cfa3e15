/*
 * Message template row for notifications, selected by module, functional point, culture, company,
 * service center, type and recipient. It holds the subject and body text plus summary, active and
 * delete flags and audit fields, with no behaviour of its own.
 */
using System;

namespace eForms.Data.Local.Models
{
    public class TrnNotifTemplateSetup
    {
        public int TemplateSetupId { get; set; }
        public short ModuleId { get; set; }
        public int FunctionalPointId { get; set; }
        public bool IsDefault { get; set; }
        public string Culture { get; set; }
        public string Company { get; set; }
        public string ServiceCenter { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// SendToId is a short, the same type used in TrnNotifSetupAdvanced.
        /// </summary>
        public short SendToId { get; set; }
        public bool IsSummarized { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public bool IsDelete { get; set; }
        /// <summary>
        /// IsActive and IsDelete are separate flags, so a template can be inactive without being
        /// deleted.
        /// </summary>
        public bool IsActive { get; set; }
        public DateTime? DeletedDate { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    }
}
