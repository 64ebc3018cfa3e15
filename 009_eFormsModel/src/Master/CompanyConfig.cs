/*
 * Stores per-company shift settings, a shift type and a whole number of shift hours, alongside
 * creation and modification audit fields.
 */
using System;

namespace eForms.Model.Master
{
    public class CompanyConfig
    {
        public int CompanyId { get; set; }
        public string Company { get; set; }
        public string EmployeeShiftType { get; set; }
        public int EmployeeShiftHrs { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    }
}
