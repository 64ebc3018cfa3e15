/*
 * Bundles a template report's ReportLayout entries with its name, orientation, tenant and audit
 * fields.
 */
using System;
using System.Collections.Generic;

namespace eForms.Model.FormEngine
{
    public class ReportLayoutList
    {
        public List<ReportLayout> lstRptActList { get; set; }
        public string TemplateReportName { get; set; }
        public string TenantCode { get; set; }
        /// <summary>
        /// CreatedOn and ModifiedOn are nullable, so either date may be absent as null.
        /// </summary>
        public DateTime? CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        /// <summary>
        /// Named Orientation here but Orient in ReportLayout.
        /// </summary>
        public string Orientation { get; set; }

        public int TemplateReportId { get; set; }
        public string? currentUser { get; set; }
        public int ModuleId { get; set; }
    }
}
