/*
 * Carries one tenant's settings: a code and description, a connection string for each separate
 * database, the owner and provider names for the local and extended databases, and a license key.
 * It only stores values: every member is a string with no default, so anything not assigned stays
 * null.
 */
namespace eForms.Model.Common
{
    public class TenantData
    {
        public string TenantCode { get; set; }
        public string TenantDesc { get; set; }
        public string LocalDbConnString { get; set; }
        public string ExtendDbConnString { get; set; }
        public string ServiceTechDbConnString { get; set; }
        public string eServicePlusConnString { get; set; }
        public string ERPConnString { get; set; }
        public string eServiceTechConnString { get; set; }
        public string eSchedulerConnString { get; set; }
        public string eServiceJobConnString { get; set; }
        public string HangFireConnString { get; set; }
        public string BramevanAuditConnString { get; set; }
        public string eFormsConnString { get; set; }
        public string eInspectionConnString { get; set; }
        public string ExtendDbOwner { get; set; }
        public string LocalDbOwner { get; set; }
        public string LicenseKey { get; set; }
        public string LocalDbProvider { get; set; }
        public string ExtendDbProvider { get; set; }

        public string eInspectionPlusConnString { get; set; }
        
        public string eFormsNLogConnString { get; set; }
    }
}
