/*
 * Plain settable properties with no logic; EmployeeShiftType is free text, while EmployeeShiftHrs
 * is an int, so only whole numbers can be stored.
 */
using System;

namespace eForms.Data.Local.Models
{
    /// <summary>
    /// Shift settings of one company.
    /// </summary>
    public class MstCompanyConfiguration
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
