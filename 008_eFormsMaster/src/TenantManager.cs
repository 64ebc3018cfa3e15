/*
 * Checks whether a tenant code is known by asking the shared TenantHelper instance for its data.
 */
using eForms.Data.Common;
using eForms.Model.Common;

namespace eForms.Master {
    public class TenantManager {
        public bool ValidateTenant(string tenantCode) {
            bool blnResult = false;
            TenantData tenantData = new TenantData();
            // Any non-null lookup result counts as valid; lookup exceptions propagate uncaught.
            if (TenantHelper.Instance.GetTenantData(tenantCode) != null) {
                blnResult = true;
            } else {
                blnResult = false;
            }
            return blnResult;
        }
    }
}
