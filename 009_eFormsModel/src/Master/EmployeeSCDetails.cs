using eForms.Model.Common;
using System.Collections.Generic;

namespace eForms.Model.Master
{
    /// <summary>
    /// A user mapped to a company and service center, with every company and service center the
    /// user is mapped to.
    /// </summary>
    public class EmployeeSCDetails
    {
        public int UserId { get; set; }
        public string UserName { get; set; }
        public string EmployeeCode { get; set; }
        public string EmailId { get; set; }
        public string Company { get; set; }
        public string ServiceCenter { get; set; }
        public List<ServiceCenter> MappedDetails { get; set; }
    }
}
