/*
 * Builds an Entity Framework Core LocalDbContext for one tenant. The tenant code is looked up
 * through TenantHelper.Instance to get that tenant's eFormsConnString, which configures a SQL
 * Server options builder for the context.
 */
using eForms.Data.Local.Models;
using eForms.Model.Common;
using Microsoft.EntityFrameworkCore;

namespace eForms.Data.Common
{
    public class ConnectionSetting
    {
        public void SetConnection(string tenantCode)
        {
            
            TenantData tenantData = new TenantData();        
            string constring = TenantHelper.Instance.GetTenantData(tenantCode).eFormsConnString;            
            var o = new DbContextOptionsBuilder<LocalDbContext>();
            o.UseSqlServer(constring);
            var x = new LocalDbContext(o.Options);
        }

        /// <summary>
        /// Returns a new context on each call, so the caller owns it and must dispose it.
        /// </summary>
        public LocalDbContext SetContext(string tenantCode)
        {
            TenantData tenantData = new TenantData();
            string constring = TenantHelper.Instance.GetTenantData(tenantCode).eFormsConnString;            
            var o = new DbContextOptionsBuilder<LocalDbContext>();
            o.UseSqlServer(constring);
            return new LocalDbContext(o.Options);
        }
    }
}
