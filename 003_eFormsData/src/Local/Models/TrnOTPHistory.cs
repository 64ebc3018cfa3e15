/*
 * History row for one generated OTP, linked to a user detail record and stamped with creator and
 * time.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace eForms.Data.Local.Models
{
    public class TrnOTPHistory
    {
        /// <summary>
        /// The data-annotations Key attribute marks this property as the primary key.
        /// </summary>
        [Key]
        public int TrnOTPHistoryId { get; set; }
        public int OTPUserDetailId { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public string OTP { get; set; }
    }
}
