namespace eForms.Model.Request
{
    /// <summary>
    /// Search criteria for fetching templates for offline use, matched against service order, unit
    /// and equipment details.
    /// </summary>
    public  class SearchTemplateOffline
    {
        /// <summary>
        /// comapny
        /// </summary>
        public string company { get; set; }

        /// <summary>
        /// service center
        /// </summary>
        public string serviceCenter { get; set; }

        /// <summary>
        /// module id
        /// </summary>
        public string moduleId { get; set; }

        /// <summary>
        /// activity id
        /// </summary>
        public string activityId { get; set; }

        /// <summary>
        /// language
        /// </summary>
        public string languauge { get; set; }

        /// <summary>
        /// tenant code
        /// </summary>
        public string tenantCode { get; set; }

        /// <summary>
        /// service order
        /// </summary>
        public string serviceOrder { get; set; }

        /// <summary>
        /// service Segment
        /// </summary>
        public string serviceSegment { get; set; }

        /// <summary>
        /// unit No
        /// </summary>
        public string unitNo { get; set; }

        /// <summary>
        /// checkList Id
        /// </summary>
        public string checkListId { get; set; }

        /// <summary>
        /// job code for inspection module
        /// </summary>
        public string jobCode { get; set; }

        /// <summary>
        /// The fields below carry no comments; each narrows the template search by one more
        /// attribute.
        /// </summary>
        public string serviceType { get; set; }
        public string segmentType { get; set; }
        public string businessPartnerId { get; set; }
        public string productCategory { get; set; }
        public string manufacturer { get; set; }
        public string modelCode { get; set; }
        public string rentalContractNo { get; set; }
        public string rentalPositionNo { get; set; }
        /// <summary>
        /// Starts with a capital letter, unlike its neighbours, so its serialized name differs in
        /// case.
        /// </summary>
        public string EquipmentType { get; set; }
        public string productLine { get; set; }
        public string lineOfBusiness { get; set; }
        public string currentUser { get; set; }
        /// <summary>
        /// Numeric page index, unlike the string page index on the transaction requests.
        /// </summary>
        public int pageIndex { get; set; }
    }
}
