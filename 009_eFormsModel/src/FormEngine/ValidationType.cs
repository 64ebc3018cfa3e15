/*
 * Names one validation type by id within a tenant, with audit fields. Both CreatedOn and
 * ModifiedOn are non-nullable and read DateTime.MinValue when unset.
 */
using System;

#nullable enable

namespace eForms.Model.FormEngine
{
    public class ValidationType
    {
        public int ValidationTypeId { get; set; }
        public string? ValidationName { get; set; }
        public string? CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public string? ModifiedBy { get; set; }
        public DateTime ModifiedOn { get; set; }
        public string? TenantCode { get; set; }
    }
}
