/*
 * Captures one logged exception: its referrer, source, message, stack trace and type, the
 * procedure name and request data involved, an ErrorId and system error code, and the tenant,
 * module and current user, with audit fields.
 */
using System;

namespace eForms.Model.Master
{
    public class ExceptionHandling
    {
        public int ExceptionHandlingId { get; set; }
        public int ErrorId { get; set; }
        public string Referrer { get; set; }
        public string Source { get; set; }
        public string Message { get; set; }
        public string StackTrace { get; set; }
        public string ExceptionType { get; set; }
        public string ProcedureName { get; set; }
        public string RequestData { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
        public string SystemErrorCode { get; set; }
        public string TenantCode { get; set; }
        public int ModuleId { get; set; }
        public string CurrentUser { get; set; }
    }
}
