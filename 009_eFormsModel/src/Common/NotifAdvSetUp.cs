/*
 * Holds one advanced notification row, linked to a setup through NotifSetupId, with a recipient
 * type. Email, SMS and push each get a target string, a time string and a summary flag. Email and
 * SMS also get generated To and Cc strings, and the row ends with audit fields and an enable flag.
 */
using System;

#nullable enable

namespace eForms.Model.Common
{
    public class NotifAdvSetUp
    {
        public int NotifSetupAdvId { get; set; }
        public int NotifSetupId { get; set; }
        public short SendToId { get; set; }
        public string? SendToName { get; set; }
        public string? Email { get; set; }

        /// <summary>
        /// Send times are kept as strings, so this class enforces no time format.
        /// </summary>
        public string? EmailTime { get; set; }
        public bool EmailIsSum { get; set; }
        public string? EmailGenTo { get; set; }
        public string? EmailGenCc { get; set; }

        public string? SMSGenTo { get; set; }
        public string? SMSGenCc { get; set; }

        public string? SMS { get; set; }
        public string? SMSTime { get; set; }
        public bool SMSIsSum { get; set; }


        public string? Push { get; set; }
        public string? PushTime { get; set; }
        public bool PushIsSum { get; set; }

        public DateTime CreatedOn { get; set; }
        public string? CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string? ModifiedBy { get; set; }
        public bool IsEnable { get; set; }
    }
}
