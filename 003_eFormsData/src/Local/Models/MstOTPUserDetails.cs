using System;

namespace eForms.Data.Local.Models
{
    /// <summary>
    /// A user who signs in with a one-time password; Email and Phone are stored encrypted.
    /// </summary>
    public class MstOTPUserDetails
    {
        public int OTPUserDetailId { get; set; }
        public string UserName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public bool? IsActive { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    }
}
