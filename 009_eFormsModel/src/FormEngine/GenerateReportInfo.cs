/*
 * Carries the identifiers needed to build a report for one transaction: unit, serial, service
 * order, segment and rental contract numbers, plus tenant, session and user context.
 */
namespace eForms.Model.FormEngine
{
    public class GenerateReportInfo
    {
        public int TransactionId { get; set; }
        public string UnitNo { get; set; }
        public string? SerialNo { get; set; }
        public string? ServiceOrderNo { get; set; }
        public string? SegmentNo { get; set; }
        public string? RentalContractNo { get; set; }
        public int moduleId { get; set; }
        public string? FileName { get; set; }
        public string? tenantCode { get; set; }
        public string positionNo { get; set; }
        public string sequenceNo { get; set; }
        public string IDMSession { get; set; }
        /// <summary>
        /// IsSerialNoCheckIn is a nullable string, not a bool, so it passes through as text.
        /// </summary>
        public string? IsSerialNoCheckIn { get; set; }
        public string currentUser { get; set; }
        public string ServiceCenter { get; set; }
    }
}
