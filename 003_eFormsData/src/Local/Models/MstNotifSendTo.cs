using System;

namespace eForms.Data.Local.Models
{
    /// <summary>
    /// A group of notification recipients.
    /// </summary>
    public class MstNotifSendTo
    {
        public short SendToId { get; set; }
        public string SendToName { get; set; }
    }
}
