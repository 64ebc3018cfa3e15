/*
 * Records one leave period for an employee, identified by company, service center and employee
 * code, running from LeaveFrom to LeaveTo, with creation and modification audit fields.
 */
using System;

namespace eForms.Model.Master
{
    public class EmployeeLeave
    {
        public int EmployeeLeaveId { get; set; }
        public string Company { get; set; }
        public string ServiceCenter { get; set; }
        public string EmployeeCode { get; set; }
        public DateTime LeaveFrom { get; set; }
        public DateTime LeaveTo { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    }
}
