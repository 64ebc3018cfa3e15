using System;

namespace eForms.Data.Local.Models
{
    /// <summary>
    /// The message shown for an error code.
    /// </summary>
    public class MstCustomError
    {
        public int ErrorId { get; set; }
        public int ErrorCode { get; set; }
        public string ErrorDescription { get; set; }
        public string SystemErrorCode { get; set; }
    }
}
