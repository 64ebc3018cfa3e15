/*
 * Common request for paged master-data lists: page index and size, search text, sort column and
 * order, plus tenant, company, role, an optional super-admin flag, current user and module.
 */
using System;

namespace eForms.Model.Master
{
    public class MasterRequest
    {
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public string SearchCriteria { get; set; }
        public string Sorting { get; set; }
        public string SortOrder { get; set; }
        public string TenantCode { get; set; }
        public string Company { get; set; }
        public string RoleId { get; set; }
        public Boolean? IsSuperAdmin { get; set; }
        public string currentUser { get; set; }
        public int ModuleId { get; set; }
    }
}
