/*
 * Plain settable properties with no logic; the scope, culture, company and service center are
 * strings, while the notification type and functional point are int ids.
 */
using System;

namespace eForms.Data.Local.Models
{
    /// <summary>
    /// A notification text for a functional point, culture and company or service center.
    /// </summary>
    public class MstNotificationTemplate
    {
        public int NotificationTemplateId { get; set; }
        public string NotificationTemplateScope { get; set; }
        public int NotificationTypeId { get; set; }
        public int FunctionalPointId { get; set; }
        public string Culture { get; set; }
        public string Company { get; set; }
        public string ServiceCenter { get; set; }
        public string Cc { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        /// <summary>
        /// Send is a plain bool, so it defaults to false when an object is created without setting
        /// it.
        /// </summary>
        public bool Send { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    }
}
