/*
 * Extends EmployeeMain with the employee's culture, email and two mobile numbers, and the code,
 * name, culture and email of the employee's foreman.
 */
using System;

namespace eForms.Model.Master
{
    public class EmployeeDetails : EmployeeMain
    {
        public string EmpCulture { get; set; }

        public string ForemanCode { get; set; }
        public string ForemanName { get; set; }
        public string ForemanCulture { get; set; }
        public string ForemanEmailId { get; set; }
        public string EmployeeEmail { get; set; }

        public int? NonServiceEmployee { get; set; }
        public String EmpMobile1 { get; set; }
        public String EmpMobile2 { get; set; }
    }
}
