/*
 * Pairs a system error code string with a numeric error code and a description, identified by
 * ErrorId and carrying audit fields.
 */
using System;

namespace eForms.Model.Master
{
    public class CustomError
    {
        public int ErrorId { get; set; }
        public string SystemErrorCode { get; set; }
        public int ErrorCode { get; set; }
        public string ErrorDescription { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    }
}
