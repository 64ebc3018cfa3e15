/*
 * Request to insert an SOS assignment for an employee against a service order line and task,
 * spanning SDate to EDate, with an assigned duration.
 */
using System;

namespace eForms.Model.Request
{
    public class InsertSOSReq
    {
        public string Company { get; set; }
        public string ServCntr { get; set; }
        public DateTime SDate { get; set; }
        public DateTime EDate { get; set; }
        public string EmpCode { get; set; }
        public string SONo { get; set; }
        /// <summary>
        /// Nullable, so the request can be sent without an SOS number.
        /// </summary>
        public int? SOSNo { get; set; }
        public double AssigDuration { get; set; }
        public int LineNo { get; set; }
        public string TaskCode { get; set; }
        public string TenantCode { get; set; }
    }
}
