using System;

namespace eForms.Data.Local.Models
{
    /// <summary>
    /// The vendor that sends mail or SMS for a device type.
    /// </summary>
    public class MstVendorMapping
    {
        public int VendorMappingId { get; set; }
        public string DeviceType { get; set; }
        public string Vendor { get; set; }
    }
}
