/*
 * Links a template to a report layout and names the resulting report. The banner is kept both as
 * raw bytes and as a path and URL, next to the report path and URL, an orientation string, publish
 * and edit-restriction flags, tenant, audit fields and current user.
 */
using System;

#nullable enable

namespace eForms.Model.FormEngine
{
    public class TemplateReport
    {
        public int TemplateReportId { get; set; }
        public int TemplateId { get; set; }
        public string? TemplateName { get; set; }
        public int ReportLayoutId { get; set; }
        public string? ReportLayoutName { get; set; }
        /// <summary>
        /// Nothing in this class keeps these bytes in step with BannerPath or BannerUrl.
        /// </summary>
        public byte[]? Banner { get; set; }
        public string? CreatedBy { get; set; }
        public string? ModifiedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string? TenantCode { get; set; }
        public string? TemplateReportName { get; set; }
        public string? ReportPath { get; set; }
        public string? BannerPath { get; set; }
        public string? ReportUrl { get; set; }
        public string? BannerUrl { get; set; }
        public string? Orientation { get; set; }
        public bool IsPublish { get; set; }
        public bool RestrictEdit { get; set; }
        public string? currentUser { get; set; }
    }
}
