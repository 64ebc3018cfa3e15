/*
 * Bundles a template's report entries for one tenant and module, with a deletion flag.
 */
using System.Collections.Generic;

namespace eForms.Model.FormEngine
{
   public  class ListTemplateReport
    {
        public string TenantCode { get; set; }
        public int TemplateId { get; set; }
        /// <summary>
        /// Two collections of the same element type, an IEnumerable and a List, set independently
        /// of each other.
        /// </summary>
        public IEnumerable<TemplateReport> lstTemplateReport { get; set; }
        public List<TemplateReport> lstTempReport { get; set; }
        public bool isdeleted { get; set; }
        public int ModuleId { get; set; }
        public string? currentUser { get; set; }
    }
}
