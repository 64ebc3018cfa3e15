namespace eForms.Data.Common
{
    /// <summary>
    /// Tenant lookup that hands the tenant's data on as JSON text, the form that
    /// DBHelper(string, DatabaseType) takes.
    /// </summary>
    public interface ITenantHelper
    {
        string GetTenantData(string tenantCode);
    }
}
