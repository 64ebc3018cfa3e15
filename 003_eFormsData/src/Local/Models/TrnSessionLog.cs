/*
 * Session log row: login and logout IP addresses and host names, start and end times, browser
 * details, user name and a reason.
 */
using System;

namespace eForms.Data.Local.Models
{
    public class TrnSessionLog
    {

        public int LogId { get; set; }
        public string LoginIpaddress { get; set; }
        public DateTime LoginStartTime { get; set; }
        /// <summary>
        /// LoginEndTime is nullable, so a session without an end time has null here.
        /// </summary>
        public DateTime? LoginEndTime { get; set; }
        /// <summary>
        /// CookieHash is stored as an int, not the cookie itself.
        /// </summary>
        public int CookieHash { get; set; }
        public string Reason { get; set; }
        public string LoginHostName { get; set; }
        public string BrowserDetails { get; set; }
        public string UserName { get; set; }
        public string LogoutIpaddress { get; set; }
        public string LogoutHostName { get; set; }
    }
}
