/*
 * Carries the identifiers used to look up files for one transaction: unit, service order, segment
 * and rental contract numbers, file type, tenant, session and user.
 */
namespace eForms.Model.FormEngine
{
    public class SearchRequest
    {
        public int TransactionId { get; set; }
        public string UnitNo { get; set; }
        public string ServiceOrderNo { get; set; }
        public string SegmentNo { get; set; }
        public string RentalContractNo { get; set; }
        public int moduleId { get; set; }
        public string FileType { get; set; }
        public string tenantCode { get; set; }
        public string IDMSession { get; set; }
        public string currentUser { get; set; }
    }
}
