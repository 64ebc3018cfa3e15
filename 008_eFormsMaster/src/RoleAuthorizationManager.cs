/*
 * Builds the list of permissions attached to one role by combining role authorization rows with
 * their menu entries and with the role itself, using three injected repositories.
 * GetRoleAuthorizations reads the tenant, the role id and the current user from a string
 * dictionary. It joins the three sources and turns each match into a RoleAuthorization model
 * holding the permission flags, the role text and the menu data. Start and end log entries depend
 * on the tenant and user logging checks, and exception entries depend on the tenant check alone.
 */
namespace eForms.Master
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Microsoft.Extensions.Caching.Distributed;
    using eForms.Data.Common;
    using eForms.Data.Local;
    using eForms.Data.Local.Models;
    using eForms.Logging;
    using eForms.Model.Master;

    public class RoleAuthorizationManager
    {
        /// <summary>
        /// Source of the per-role permission flags, filtered by RoleId.
        /// </summary>
        private GenericRepository<MstRoleAuthorization> _repoRoleAuth;

        /// <summary>
        /// Menu entries, matched to authorizations by RoleMenuId.
        /// </summary>
        private GenericRepository<MstRoleMenu> _roleMenu;

        /// <summary>
        /// Roles, read with an IsActive filter so inactive roles drop out of the result.
        /// </summary>
        private GenericRepository<MstRole> _role;
        private readonly IDistributedCache _distributedCache;

        private bool addNLog;
        private string methodInput = string.Empty;
        private string source = "BAL";

        public RoleAuthorizationManager(GenericRepository<MstRoleAuthorization> repoRoleAuth, GenericRepository<MstRoleMenu> roleMenu, GenericRepository<MstRole> role, IDistributedCache distributedCache)
        {
            try
            {
                this._repoRoleAuth = repoRoleAuth;
                this._roleMenu = roleMenu;
                this._role = role;
                this._distributedCache = distributedCache;
                NLogger nLogger = new NLogger(this._distributedCache);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Get all Role Authorization
        /// </summary>
        /// <returns>List of Role Authorization</returns>
        public List<RoleAuthorization> GetRoleAuthorizations(Dictionary<string, string> dictionary)
        {
            try
            {
                // TenantCode must be present or the indexer throws before logging. A missing or
                // null currentUser becomes an empty string in the logging calls.
                bool logStatus = NLogger.CheckEnableNLog(dictionary["TenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (logStatus)
                {
                    this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, string.Concat(MethodBase.GetCurrentMethod().DeclaringType.Name, ".", MethodBase.GetCurrentMethod().Name), LoggingConstants.MSG_METHOD_START, this.source, this.methodInput, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                List<RoleAuthorization> roleAuthorizations = new List<RoleAuthorization>();
                // RoleId is parsed with Convert.ToInt32 inside the filter, so a missing key or a
                // non-numeric value throws when the filter runs. Both joins are inner joins. An
                // authorization whose RoleMenuId matches no menu row is dropped, and so is any row
                // whose role is inactive, which gives an empty list rather than an error. For
                // example, role 5 with three authorizations, one pointing at an absent menu, gives
                // two results when role 5 is active and none when it is not.
                var data = (from x in _repoRoleAuth.GetWithFilter(dictionary["TenantCode"], x => x.RoleId == Convert.ToInt32(dictionary["RoleId"])).Join(_roleMenu.GetWithFilter(dictionary["TenantCode"], null), rauth => rauth.RoleMenuId, rmenu => rmenu.RoleMenuId, (rAuth, rMenu) => new { roleAuth = rAuth, roleMenu = rMenu }).ToList().Join(_role.GetWithFilter(dictionary["TenantCode"], x => x.IsActive == true), rauth => rauth.roleAuth.RoleId, r => r.RoleId, (rauth, r) => new { roleAuth = rauth.roleAuth, roleMenu = rauth.roleMenu, role = r })
                            select new RoleAuthorization
                            {
                                // The role name and description come from the role row, the menu
                                // code, description and ParentId from the menu row, and everything
                                // else from the authorization row.
                                RoleAuthorizationId = x.roleAuth.RoleAuthorizationId,
                                RoleId = x.roleAuth.RoleId,
                                RoleMenuId = x.roleAuth.RoleMenuId,
                                RoleName = x.role.RoleName,
                                RoleDescription = x.role.RoleDescription,
                                View = x.roleAuth.View,
                                New = x.roleAuth.New,
                                Edit = x.roleAuth.Edit,
                                Delete = x.roleAuth.Delete,
                                Authorize = x.roleAuth.Authorize,
                                CreatedOn = x.roleAuth.CreatedOn,
                                CreatedBy = x.roleAuth.CreatedBy,
                                ModifiedOn = x.roleAuth.ModifiedOn,
                                ModifiedBy = x.roleAuth.ModifiedBy,
                                RoleMenuCode = x.roleMenu.RoleMenuCode,
                                RoleMenuDescription = x.roleMenu.RoleMenuDescription,
                                ParentId = x.roleMenu.ParentId
                            }).ToList();
                if (logStatus)
                {
                    NLogger.AddLogDetails(0, dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, string.Concat(MethodBase.GetCurrentMethod().DeclaringType.Name, ".", MethodBase.GetCurrentMethod().Name), LoggingConstants.MSG_METHOD_END, source, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }
                return data;
            }
            catch (Exception ex)
            {
                // Exception logging depends only on the tenant switch, so it can run even when the
                // start entry was skipped.
                bool errorStatus = NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api");
                if (errorStatus)
                {
                    // If no start entry has filled the shared field yet, the parameters are
                    // captured here so the error entry still records the input.
                    if (this.methodInput == string.Empty)
                    {
                        this.methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), dictionary);
                    }
                    string serializedData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, string.Concat(MethodBase.GetCurrentMethod().DeclaringType.Name, ".", MethodBase.GetCurrentMethod().Name), LoggingConstants.MSG_METHOD_EXCEPTION, source, this.methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                // Rethrows the original exception, keeping its stack trace.
                throw;
            }
        }
    }
}
