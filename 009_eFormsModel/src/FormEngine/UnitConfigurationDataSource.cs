/*
 * Describes one unit for a data source: unit and serial numbers, description, status, physical
 * status and RFID number, all as nullable strings.
 */
#nullable enable

namespace eForms.Model.FormEngine
{
    public class UnitConfigurationDataSource
    {
        public string? UnitNumber { get; set; }
        public string? SerialNumber { get; set; }
        public string? Description { get; set; }
        public string? Status { get; set; }
        public string? PhysicalStatus { get; set; }
        public string? RFIDNumber { get; set; }
    }
}
