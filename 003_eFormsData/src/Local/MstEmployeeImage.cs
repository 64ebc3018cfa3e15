/*
 * Holds one employee's image record, as bytes and/or a path, tied to company, service center and
 * employee code, with an active flag and creation and modification audit fields.
 */
using System;

namespace eForms.Data.Local
{
    public class MstEmployeeImage
    {
        public int EmpImageId { get; set; }
        public string? Company { get; set; }
        public string? ServiceCenter { get; set; }
        public string? EmployeeCode { get; set; }
        public byte[]? ImageData { get; set; }
        public string? ImagePath { get; set; }
        public bool IsActive { get; set; } 
        public DateTime? CreatedOn { get; set; }
        public string? CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string? ModifiedBy { get; set; }   
    }
}
