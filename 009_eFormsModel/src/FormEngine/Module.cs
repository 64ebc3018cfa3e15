/*
 * Identifies a module by numeric id and name, with the tenant and current user.
 */
namespace eForms.Model.FormEngine
{
    public class Module
    {
        public int ModuleId { get; set; }
        public string ModuleName { get; set; }
        public string currentUser { get; set; }
        public string TenantCode { get; set; }
    }
}
