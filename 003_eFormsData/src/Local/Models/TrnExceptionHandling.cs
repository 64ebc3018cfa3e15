/*
 * Plain settable properties with no logic; the message, stack trace, exception type, request data
 * and procedure name are free strings, and ErrorId is an int that defaults to 0.
 */
using System;

namespace eForms.Data.Local.Models
{
    /// <summary>
    /// An exception logged to the tenant database.
    /// </summary>
    public class TrnExceptionHandling
    {
        public int ExceptionHandlingId { get; set; }
        public int ErrorId { get; set; }
        public string Referrer { get; set; }
        public string Source { get; set; }
        public string Message { get; set; }
        public string StackTrace { get; set; }
        public string ExceptionType { get; set; }
        public string RequestData { get; set; }
        public string ProcedureName { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
    }
}
