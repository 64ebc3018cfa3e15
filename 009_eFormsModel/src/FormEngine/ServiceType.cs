namespace eForms.Model.FormEngine
{
    /// <summary>
    /// Service type task type
    /// </summary>
    public class ServiceType
    {
        /// <summary>
        /// Service type lookup row.
        /// </summary>
        public string ServiceTypeId { get; set; }
        public string ServiceTypeName { get; set; }
    }
}
