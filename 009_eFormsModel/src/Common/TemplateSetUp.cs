/*
 * Holds one template set-up record together with the option lists used to render its selection
 * drop-downs. The SelectListItem lists carry the choices on offer. The scalar properties hold the
 * chosen values, the template content, and the tenant and audit fields. No member does more than
 * store a value.
 */
using Microsoft.AspNetCore.Mvc.Rendering;

namespace eForms.Model.Common
{
    public class TemplateSetUp
    {
        /// <summary>
        /// Starts every list empty rather than null, so code can enumerate or add to them right
        /// after construction without a null check; a setter can still replace any list with null.
        /// </summary>
        public TemplateSetUp()
        {
            Companies     = new List<SelectListItem> ();
            ServiceCenters = new List<SelectListItem>();
            Modules       = new List<SelectListItem> ();
            Actions       = new List<SelectListItem> ();
            Types         = new List<SelectListItem> ();
            Languages     = new List<SelectListItem> ();
            SendToList    = new List<SelectListItem> ();
            TempAttrib    = new List<TemplateAttribute>();
        }
        public int TemplateSetUpId { get; set; }
        public List<SelectListItem> Companies { get; set; }
        public List<SelectListItem> ServiceCenters { get; set; }
        public List<SelectListItem> Modules { get; set; }
        public List<SelectListItem> Actions { get; set; }
        public List<SelectListItem> Types { get; set; }
        public List<SelectListItem> Languages { get; set; }
        public List<SelectListItem> SendToList { get; set; }
        public List<TemplateAttribute> TempAttrib { get; set; }
        public string Company { get; set; }
        public string ServiceCenter { get; set; }
        public short ModuleId { get; set; }
        public string ModuleName { get; set; }
        public int ActionId { get; set; }
        public string ActionName { get; set; }
        public string Type { get; set; }
        public string LanguageCode { get; set; }
        public bool IsDefault { get; set; }
        public bool IsSummarized { get; set; }
        public short SendToId { get; set; }
        public string SendToName { get; set; }
        /// <summary>
        /// Only the properties marked with ? are declared as allowed to hold null; the non-nullable
        /// strings have no initializer, so they too stay null until assigned.
        /// </summary>
        public string? Subject { get; set; }
        public string? TemplateBody { get; set; }
        public string TenantCode { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string? ModifiedBy { get; set; }
        public int TotalCount { get; set; }
        public bool ChkDuplicateRecord { get; set; }
        public int UserId { get; set; }
        public bool IsActive { get; set; }
        public string? FunctionalPointMapping { get; set; }

    }
}
