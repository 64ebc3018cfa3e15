/*
 * Describes one employee assignment on a service order line: employee code, order number, SOS
 * number, line number, start and end dates, status, customer name and priority.
 */
using eForms.Model.Common;
using System;

namespace eForms.Model.Transaction
{
    public class EmpAssignmentBase
    {
        public string EmpCode { get; set; }
        public string SONo { get; set; }
        public int SOSNo { get; set; }
        public int LineNo { get; set; }
        public DateTime SDate { get; set; }
        public DateTime EDate { get; set; }
        public string SOSStatus { get; set; }
        public string CustName { get; set; }
        public int Priority { get; set; }
    }
}
