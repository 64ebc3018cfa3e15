/*
 * Holds one company's id, default company, tenant code, name and module id, alongside a search
 * text, a selected flag and the current user, as plain settable properties with no logic.
 */
using Microsoft.AspNetCore.Mvc.Rendering;

#nullable enable

namespace eForms.Model.Common
{
    public class Company
    {
        public string? CompanyId { get; set; }
        public string? DefaultCompany { get; set; }
        public string? TenantCode { get; set; }
        public string? SearchCriteria { get; set; }
        public string? CompanyName { get; set; }
        public bool isSelected { get; set; }
        public string? currentUser { get; set; }
        public int ModuleId { get; set; }
    }
}
