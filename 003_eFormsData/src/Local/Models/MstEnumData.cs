using System;

namespace eForms.Data.Local.Models
{
    /// <summary>
    /// One option of a list setting; Key names the setting the option belongs to.
    /// </summary>
    public class MstEnumData
    {
        public int EnumDataId { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
        public string DisplayValue { get; set; }
        public int? StepValue { get; set; }
        public int? StartRange { get; set; }
        public int? EndRange { get; set; }
        public int DisplayOrder { get; set; }
        public bool IsActive { get; set; }
        public bool IsMultiple { get; set; }
    }
}
