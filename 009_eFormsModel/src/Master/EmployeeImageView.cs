/*
 * Carries one employee's code, name, company and service center with an optional photo, held both
 * as raw bytes and as a path, plus creator and modifier names and dates and a TotalCount value.
 */
namespace eForms.Model.Master
{
    /// <summary>
    /// An employee with the photo stored for them, if any.
    /// </summary>
    public class EmployeeImageView
    {
        public int ImageId { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public string Company { get; set; }
        public string ServiceCenter { get; set; }
        public byte[] Image { get; set; }
        public string ImagePath { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? CreatedOn { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public int TotalCount { get; set; }
    }
}
