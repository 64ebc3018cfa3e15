/*
 * Holds one inspection configuration setting as a key/value pair with description, group name,
 * tenant code, enum data text, an EET settings flag and an order sequence, plus audit fields.
 */
using System;

namespace eForms.Model.Master
{
    public class InspApplicationConfiguration
    {
        public int ConfigurationId { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
        public string Description { get; set; }
        public string GroupName { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
        public string TenantCode { get; set; }
        public string EnumData { get; set; }
        public bool IsEETSettings { get; set; }
        public int OrderSequence { get; set; }
    }
}
