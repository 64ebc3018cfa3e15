/*
 * Carries the filter values for a template search, one property per filter, plus a page index.
 */
namespace eForms.Model.FormEngine
{
    public class SearchTemplate
    {
        public string company { get; set; }
        public string serviceCenter { get; set; }
        /// <summary>
        /// Every filter, moduleId included, is a string; only pageIndex is an int, so it starts at
        /// 0 while every filter starts as null.
        /// </summary>
        public string moduleId { get; set; }
        public string jobCode { get; set; }
        public string serviceType { get; set; }
        public string segmentType { get; set; }
        public string checkListId { get; set; }
        public string productCategory { get; set; }
        public string manufacturer { get; set; }
        public string activityId { get; set; }
        /// <summary>
        /// languauge is spelled this way, and serializers matching by name need the same spelling.
        /// </summary>
        public string languauge { get; set; }
        public string modelCode { get; set; }
        public string businessPartnerId { get; set; }
        public string tenantCode { get; set; }
        public string productLine { get; set; }
        public string unitNo { get; set; }
        public string lineOfBusiness { get; set; }
        public string currentUser { get; set; }
        public int pageIndex { get; set; }
    }
}
