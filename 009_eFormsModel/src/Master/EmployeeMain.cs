/*
 * Employee code, name and service center, the base that EmployeeDetails extends, plus a TotalCount
 * value.
 */
namespace eForms.Model.Master
{
    public class EmployeeMain
    {
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public string ServiceCenter { get; set; }
        public int TotalCount { get; set; }
    }
}
