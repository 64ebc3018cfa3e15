namespace eForms.Model.Master
{
    /// <summary>
    /// Paging, sorting and search values for the error log browser.
    /// </summary>
    public class ErrorHandlingRequest
    {
        public string TenantCode { get; set; }
        public string CurrentUser { get; set; }
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public string SearchText { get; set; }
        public string Sorting { get; set; }
        public string SortOrder { get; set; }
    }
}
