using System;

namespace eForms.Data.Local.Models
{
    /// <summary>
    /// A company and service center a user may work in, with the user's default pair.
    /// </summary>
    public class MstCompanyAndServiceCenterDetail
    {
        public int CompanyAndServiceCenterDetailId { get; set; }
        public int UserId { get; set; }
        public string Company { get; set; }
        public string ServiceCenter { get; set; }
        public string DefaultCompany { get; set; }
        public string DefaultServiceCenter { get; set; }
        public bool IsDelete { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    }
}
