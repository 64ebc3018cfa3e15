/*
 * Per-recipient detail for a notification setup, linked through NotifSetupId, giving for email,
 * SMS and push each a target, a send time and whether messages are summarized. Only
 * auto-properties are present.
 */
using System;

namespace eForms.Data.Local.Models
{
    public class TrnNotifSetupAdvanced
    {
        public int NotifSetupAdvId { get; set; }
        public int NotifSetupId { get; set; }
        public short SendToId { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Send times are stored as strings, so any schedule logic must parse them.
        /// </summary>
        public string EmailTime { get; set; }
        public bool EmailIsSum { get; set; }
        public string Sms { get; set; }
        public string Smstime { get; set; }
        public bool SmsisSum { get; set; }
        public string Push { get; set; }
        public string PushTime { get; set; }
        public bool PushIsSum { get; set; }
        /// <summary>
        /// IsDelete and DeletedDate mark removal without any logic here.
        /// </summary>
        public bool IsDelete { get; set; }
        public DateTime? DeletedDate { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    }
}
