/*
 * Maps a template to an activity within a tenant, module, company and service center, with a
 * filter name, mapping value, language code and audit fields. TemplateActivityMappingList groups a
 * nullable list of such mappings under one template name, tenant, module and current user, and has
 * its own audit stamps.
 */
using System;
using System.Collections.Generic;

#nullable enable

namespace eForms.Model.FormEngine
{
    public class TemplateActivityMapping
    {
        public string? TenantCode { get; set; }
        public int MappingId { get; set; }
        public int ModuleId { get; set; }
        public string? Company { get; set; }
        public int TemplateId { get; set; }
        public string? ServiceCenter { get; set; }
        public int ActivityId { get; set; }
        public string? TemplateFilterName { get; set; }
        public string? MappingValue { get; set; }
        public string? LanguageCode { get; set; }
        public DateTime CreatedOn { get; set; }
        public string? CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string? ModifiedBy { get; set; }
    }
    public class TemplateActivityMappingList
    {
        public List<TemplateActivityMapping>? lstTempActList { get; set; }
        public string? TemplateName { get; set; }
        public string? TenantCode { get; set; }
        public DateTime CreatedOn { get; set; }
        public string? CreatedBy { get; set; }
        /// <summary>
        /// Unlike in TemplateActivityMapping, ModifiedOn here is non-nullable, so an unset value
        /// reads as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime ModifiedOn { get; set; }
        public string? ModifiedBy { get; set; }
        public string? currentUser { get; set; }
        public int ModuleId { get; set; }
    }
}
