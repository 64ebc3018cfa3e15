/*
 * Manages user roles for a tenant: a paged, sorted and text-filtered role list, the per-menu
 * authorization rows of one role, inserts, updates, deletes and duplicate checks. The list goes
 * through the injected generic repository. The by-id read runs a stored procedure through
 * DBHelper. The other writes and lookups build a new LocalRepository from a tenant-specific
 * context on each call. Most methods share one NLogger pattern: start and end entries when logging
 * and user tracing are both on for the tenant, and an exception entry, when exception logging is
 * on, before the exception is rethrown. The methodInput field is shared by all methods of one
 * instance, so a value written by one call stays for later calls.
 */
namespace eForms.Master
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Data.Common;
    using System.Linq;
    using eForms.Data.Common;
    using eForms.Data.Local;
    using eForms.Logging;
    using eForms.Model.Master;
    using Microsoft.Extensions.Caching.Distributed;

    /// <summary>
    /// Access user role managemet
    /// </summary>
    public class RoleManager
    {
        /// <summary>
        /// Paged role repository used only by GetAllRole; every other method reaches the database
        /// through LocalRepository or DBHelper, so changes to this repository affect the list
        /// screen alone.
        /// </summary>
        private eForms.Data.Local.GenericRepository<eForms.Data.Local.Models.MstRole> _repoRole;
        /// <summary>
        /// Cache handed to NLogger when the manager is built; no method below reads it directly.
        /// </summary>
        private readonly IDistributedCache _distributedCache;
        /// <summary>
        /// Each method declares its own local addNLog, which hides this field, so the per-call
        /// logging decision is never stored here.
        /// </summary>
        private bool addNLog;

        /// <summary>
        /// Supplies the tenant context through SetContext(tenantCode) for every LocalRepository
        /// this class creates, one per call.
        /// </summary>
        private ConnectionSetting cs = new ConnectionSetting();

        /// <summary>
        /// Serialized parameters of a call, written into start and exception entries. It is an
        /// instance field, and the catch blocks rebuild it only while it is still empty, so an
        /// exception entry can carry parameters recorded by an earlier call on the same instance.
        /// </summary>
        private string methodInput = string.Empty;
        /// <summary>
        /// Source tag written with every log entry from this class.
        /// </summary>
        private string source = "BAL";

        /// <summary>
        /// Initializes a new instance of the <see cref="RoleManager"/> class.
        /// </summary>
        /// <param name="repoRole">rolePermission repository</param>
        /// <param name="distributedCache">distribued cache</param>
        public RoleManager(
            eForms.Data.Local.GenericRepository<eForms.Data.Local.Models.MstRole> repoRole, IDistributedCache distributedCache)
        {
            // Any exception here is rethrown unchanged with throw;, which keeps the original stack
            // trace.
            try
            {
                this._repoRole = repoRole;
                this._distributedCache = distributedCache;
                // The NLogger is built from the cache and not kept; the methods below call only
                // NLogger's static members.
                NLogger nlgr = new NLogger(this._distributedCache);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// retrieved all user role
        /// </summary>
        /// <param name="tenantCode">code of tenant</param>
        /// <param name="pageNumber">Current page number is requested</param>
        /// <param name="pageSize">page size</param>
        /// <param name="filter">filterstring value</param>
        /// <param name="sortBy">sortBy column name</param>
        /// <param name="sortOrder">sort order asc/desc</param>
        /// <param name="currentUser">current UserName</param>
        /// <param name="isSuperUser">bool flag</param>
        /// <returns>List of Role Modal</returns>
        public List<Model.Master.Role> GetAllRole(string tenantCode, int pageNumber, int pageSize, string filter, string sortBy, string sortOrder, string currentUser, bool isSuperUser)
        {
            // Returned as-is, so callers get an empty list rather than null when nothing matches.
            List<Model.Master.Role> role = new List<Model.Master.Role>();
            IEnumerable<eForms.Data.Local.Models.MstRole> result = new List<eForms.Data.Local.Models.MstRole>();
            try
            {
                // Per-call tracing needs both API logging enabled for the tenant and tracing
                // enabled for this user; a null user is checked, and later logged, as an empty
                // string.
                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser != null ? currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    // The logged parameters are pageNumber, pageSize, filter, sortBy, tenantCode
                    // and currentUser; sortOrder and isSuperUser are not recorded.
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), pageNumber, pageSize, filter, sortBy, tenantCode, currentUser);
                    // The method label is built by reflection as declaring type plus method name,
                    // so renaming the method changes what appears in the log.
                    NLogger.AddLogDetails(0, tenantCode, currentUser != null ? currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                // Default order is newest first by CreatedOn; it stays in force when sortBy is
                // null or names no known column, for example sortBy "status" still sorts by
                // CreatedOn descending.
                SortExpression<eForms.Data.Local.Models.MstRole> sortExpression = new SortExpression<eForms.Data.Local.Models.MstRole>(p => p.CreatedOn, ListSortDirection.Descending);
                if (sortBy == null)
                {
                    sortExpression = new SortExpression<eForms.Data.Local.Models.MstRole>(p => p.CreatedOn, ListSortDirection.Descending);
                }
                else if (sortBy.Trim().ToLower() == "rolename")
                {
                    // Column names and sortOrder are both trimmed and lower-cased, and any order
                    // other than "asc" means descending: sortBy " RoleName " with sortOrder "ASC"
                    // becomes "rolename" and "asc" and sorts by RoleName ascending, while
                    // sortOrder "up" sorts descending. sortOrder must be non-null whenever sortBy
                    // names a known column, because it is trimmed.
                    if (sortOrder.Trim().ToLower() == "asc")
                    {
                        sortExpression = new SortExpression<eForms.Data.Local.Models.MstRole>(p => p.RoleName, ListSortDirection.Ascending);
                    }
                    else
                    {
                        sortExpression = new SortExpression<eForms.Data.Local.Models.MstRole>(p => p.RoleName, ListSortDirection.Descending);
                    }
                }
                else if (sortBy.Trim().ToLower() == "roledescription")
                {
                    if (sortOrder.Trim().ToLower() == "asc")
                    {
                        sortExpression = new SortExpression<eForms.Data.Local.Models.MstRole>(p => p.RoleDescription, ListSortDirection.Ascending);
                    }
                    else
                    {
                        sortExpression = new SortExpression<eForms.Data.Local.Models.MstRole>(p => p.RoleDescription, ListSortDirection.Descending);
                    }
                }
                else if (sortBy.Trim().ToLower() == "createdon")
                {
                    if (sortOrder.Trim().ToLower() == "asc")
                    {
                        sortExpression = new SortExpression<eForms.Data.Local.Models.MstRole>(p => p.CreatedOn, ListSortDirection.Ascending);
                    }
                    else
                    {
                        sortExpression = new SortExpression<eForms.Data.Local.Models.MstRole>(p => p.CreatedOn, ListSortDirection.Descending);
                    }
                }
                else if (sortBy.ToLower() == "modifiedon")
                {
                    // This name is lower-cased but not trimmed, so " modifiedon" with a leading
                    // space matches no branch and the default CreatedOn descending order remains.
                    if (sortOrder.Trim().ToLower() == "asc")
                    {
                        sortExpression = new SortExpression<eForms.Data.Local.Models.MstRole>(p => p.ModifiedOn, ListSortDirection.Ascending);
                    }
                    else
                    {
                        sortExpression = new SortExpression<eForms.Data.Local.Models.MstRole>(p => p.ModifiedOn, ListSortDirection.Descending);
                    }
                }

                // Kept as an expression tree so the repository's query provider can apply it to
                // the query rather than to loaded rows.
                System.Linq.Expressions.Expression<Func<eForms.Data.Local.Models.MstRole, bool>> predicate;
                if (filter == null)
                {
                    // Without a filter, only rows not deleted and active qualify; non-super users
                    // also lose rows with RoleId 0 or below, which super users still see. Example:
                    // an active role with RoleId 0 is listed only when isSuperUser is true.
                    predicate = u => u.IsDelete == false && u.IsActive == true && (isSuperUser ? true : u.RoleId > 0);
                }
                else
                {
                    // With a filter the same status and RoleId rules apply, and the filter text
                    // must also occur as a substring of RoleName or RoleDescription.
                    predicate = u => (u.RoleName.Contains(filter) || u.RoleDescription.Contains(filter)) && (u.IsDelete == false && u.IsActive == true && (isSuperUser ? true : u.RoleId > 0));
                }

                // Filled by the repository through the out parameter.
                int totalRecords = 0;
                // The repository applies tenant, sort, predicate and paging together and hands
                // back one page of entities.
                result = _repoRole.Get(tenantCode, sortExpression, out totalRecords, predicate, pageNumber, pageSize);
                if (result != null && result.Count() > 0)
                {
                    foreach (var data in result)
                    {
                        // Each entity is copied into a Role model, and the same totalRecords value
                        // goes onto every item, so a caller can read the count from any element: a
                        // page of 10 with totalRecords 37 yields ten items each carrying 37.
                        Model.Master.Role rData = new eForms.Model.Master.Role()
                        {
                            RoleId = data.RoleId,
                            RoleName = data.RoleName,
                            RoleDescription = data.RoleDescription,
                            CreatedBy = data.CreatedBy,
                            CreatedOn = data.CreatedOn,
                            ModifiedBy = data.ModifiedBy,
                            ModifiedOn = data.ModifiedOn,
                            TotalCount = totalRecords,
                            IsSysRole = data.IsSysRole,
                        };

                        role.Add(rData);
                    }
                }

                // The end entry carries no input values, only the method label and source.
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, tenantCode, currentUser != null ? currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                // Reached only after a successful repository call; the list order follows the sort
                // expression passed above.
                return role;
            }
            catch (Exception ex)
            {
                // Exception logging has its own tenant check, separate from addNLog, so a failure
                // can be recorded even when start and end tracing is off.
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    // Parameters are serialized here only while methodInput is still empty, that
                    // is, when no start entry has filled it on this instance.
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), pageNumber, pageSize, filter, sortBy, tenantCode, currentUser);
                    }

                    // The exception itself is serialized alongside its message and stack trace,
                    // which are passed separately in the next call.
                    string serializedData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(0, tenantCode, currentUser != null ? currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }

                // throw; rethrows the original exception with its stack trace intact after
                // logging.
                throw;
            }
        }

        /// <summary>
        /// Edit Role
        /// </summary>
        /// <param name="roleId">Id of the role</param>
        /// <param name="tenantCode">code of tenant</param>
        /// <param name="currentUser">current UserName</param>
        /// <returns>List of Role Authorization Modal</returns>
        public System.Collections.IList Edit(int roleId, string tenantCode, string currentUser)
        {
            // Edit writes both its start and end entries before delegating, so in the log its end
            // appears ahead of GetRoleById's own entries; the returned list is exactly what
            // GetRoleById produces.
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser != null ? currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), roleId, tenantCode, currentUser);
                    NLogger.AddLogDetails(0, tenantCode, currentUser != null ? currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                if (addNLog)
                {
                    NLogger.AddLogDetails(0, tenantCode, currentUser != null ? currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                // A failure inside GetRoleById is caught, logged and rethrown there and then
                // caught and logged again here, so one error can produce two exception entries.
                return this.GetRoleById(roleId, tenantCode, currentUser);
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), roleId, tenantCode, currentUser);
                    }

                    string serializedData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(0, tenantCode, currentUser != null ? currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }

                throw;
            }
        }

        /// <summary>
        /// Role Authorization Get By Id
        /// </summary>
        /// <param name="roleId">Id of the role</param>
        /// <param name="tenantCode">code of tenant</param>
        /// <param name="currentUser">current UserName</param>
        /// <returns>Role authorization modal</returns>
        public System.Collections.IList GetRoleById(int roleId, string tenantCode, string currentUser)
        {
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser != null ? currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), roleId, tenantCode, currentUser);
                    NLogger.AddLogDetails(0, tenantCode, currentUser != null ? currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                // Stays empty when the procedure returns no table or no rows, so callers receive
                // an empty list, never null.
                List<RoleAuthorization> lstRoleAuthorization = new List<RoleAuthorization>();

                // The connection is built from the tenant's data through TenantHelper, not from
                // the injected repository, and DBHelper is set to SQL Server.
                var tenantDT = new TenantHelper().GetTenantData(tenantCode);
                var objDbHelper = new DBHelper(tenantDT, DBHelper.DatabaseType.SQLSERVER);

                List<DbParameter> parameterCollection = new List<DbParameter>();
                // The role id is the procedure's only parameter.
                parameterCollection.Add(objDbHelper.GetParameter(DBParameterLocal.RoleId, roleId));
                // The stored procedure named by DBPropertyLocal.GetRoleById is run, and the using
                // block disposes the DataSet once the rows are mapped.
                using (DataSet results = objDbHelper.GetDataSet(DBPropertyLocal.GetRoleById, parameterCollection, CommandType.StoredProcedure))
                {
                    // Only the first result table is read; any further result sets are ignored.
                    if (results != null && results.Tables.Count > 0 && results.Tables[0].Rows.Count > 0)
                    {
                        // One RoleAuthorization per row, so the role id, name, description and
                        // IsSysRole repeat on every menu row of the role. Field<int> and
                        // Field<bool> throw on DBNull, so the procedure must return non-null
                        // values in all integer and bit columns.
                        lstRoleAuthorization = results.Tables[0].AsEnumerable().Select(dataRow => new RoleAuthorization
                        {
                            RoleId = dataRow.Field<int>("RoleId"),
                            RoleName = dataRow.Field<string>("RoleName"),
                            RoleDescription = dataRow.Field<string>("RoleDescription"),
                            ParentId = dataRow.Field<int>("ParentId"),
                            RoleMenuId = dataRow.Field<int>("RoleMenuId"),
                            RoleMenuCode = dataRow.Field<string>("RoleMenuCode"),
                            RoleMenuDescription = dataRow.Field<string>("RoleMenuDescription"),
                            View = dataRow.Field<bool>("View"),
                            New = dataRow.Field<bool>("New"),
                            Edit = dataRow.Field<bool>("Edit"),
                            Delete = dataRow.Field<bool>("Delete"),
                            Authorize = dataRow.Field<bool>("Authorize"),
                            EnableView = dataRow.Field<bool>("EnableView"),
                            EnableNew = dataRow.Field<bool>("EnableNew"),
                            EnableEdit = dataRow.Field<bool>("EnableEdit"),
                            EnableDelete = dataRow.Field<bool>("EnableDelete"),
                            EnableAuthorize = dataRow.Field<bool>("EnableAuthorize"),
                            IsSysRole = dataRow.Field<bool>("IsSysRole"),
                        }).ToList();
                    }
                }

                if (addNLog)
                {
                    NLogger.AddLogDetails(0, tenantCode, currentUser != null ? currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                // The list is returned even when empty; a role id with no rows gives zero items.
                return lstRoleAuthorization;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), roleId, tenantCode, currentUser);
                    }

                    string serializedData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(0, tenantCode, currentUser != null ? currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }

                throw;
            }
        }

        /// <summary>
        /// Save Authorization Details
        /// </summary>
        /// <param name="dictionary">Dictionary of values</param>
        /// <returns>Integer</returns>
        public int Save(Dictionary<string, object> dictionary)
        {
            // TenantCode is read with the indexer, so a missing key throws KeyNotFoundException
            // before anything is logged; currentUser is optional and is logged as empty when
            // absent or null.
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    // The whole dictionary is serialized as the call's input.
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                string tenantCode = dictionary["TenantCode"].ToString();
                // A fresh LocalRepository is built for the tenant on each call.
                LocalRepository repo = new LocalRepository(cs.SetContext(tenantCode));
                // The end entry is written before InsertRole runs, so it appears even when the
                // insert then fails.
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, tenantCode, dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }

                // InsertRole receives the whole dictionary, so its keys must match what that
                // method reads; its integer result is returned unchanged.
                return repo.InsertRole(dictionary);
            }
            catch (Exception)
            {
                // This catch rethrows without writing an exception entry, so a failed insert
                // leaves only start and end entries.
                throw;
            }
        }

        /// <summary>
        /// Update Authorization Details
        /// </summary>
        /// <param name="dictionary">Dictionary of values</param>
        /// <returns>Integer</returns>
        public int Update(Dictionary<string, object> dictionary)
        {
            // Same key rules as Save: TenantCode is required, currentUser is optional.
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                string tenantCode = dictionary["TenantCode"].ToString();
                LocalRepository repo = new LocalRepository(cs.SetContext(tenantCode));
                // As in Save, the end entry precedes the repository call and appears even if the
                // update fails.
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                // UpdateRole receives the whole dictionary and its integer result is returned
                // unchanged.
                return repo.UpdateRole(dictionary);
            }
            catch (Exception ex)
            {
                // The exception check reads TenantCode from the dictionary again, just as the try
                // block did.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    }

                    string serializedData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }

                throw;
            }
        }

        /// <summary>
        /// Delete Role
        /// </summary>
        /// <param name="roleId">Roleid value</param>
        /// <param name="tenantCode">code of tenant</param>
        /// <param name="currentUser">current UserName</param>
        /// <returns>Boolean</returns>
        public bool Delete(int roleId, string tenantCode, string currentUser)
        {
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser != null ? currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), roleId, tenantCode, currentUser);
                    NLogger.AddLogDetails(0, tenantCode, currentUser != null ? currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                // A fresh LocalRepository is built for the tenant on each call.
                LocalRepository repo = new LocalRepository(cs.SetContext(tenantCode));
                // Any non-empty result from RoleMapped blocks the delete: the method returns
                // false, removes nothing and writes no end entry.
                var result = repo.RoleMapped(roleId);
                if (result != null && result.Count() > 0)
                {
                    return false;
                }

                // The delete time is taken in UTC and passed to DeleteRole with the role id and
                // tenant.
                var deletedOn = DateTime.UtcNow;

                repo.DeleteRole(roleId, deletedOn, tenantCode);

                if (addNLog)
                {
                    NLogger.AddLogDetails(0, tenantCode, currentUser != null ? currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                // true is returned only after DeleteRole finished without throwing.
                return true;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), roleId, tenantCode, currentUser);
                    }

                    string serializedData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(0, tenantCode, currentUser != null ? currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }

                throw;
            }
        }

        /// <summary>
        /// Get Role Dependant Values
        /// </summary>
        /// <param name="tenantCode">code of tenant</param>
        /// <param name="currentUser">current UserName</param>
        /// <returns>List of Object</returns>
        public System.Collections.IList Add(string tenantCode, string currentUser)
        {
            // Start and end entries are both written before any database work, then the list from
            // LocalRepository.Add for this tenant is returned unchanged.
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser != null ? currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), tenantCode, currentUser);
                    NLogger.AddLogDetails(0, tenantCode, currentUser != null ? currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                if (addNLog)
                {
                    NLogger.AddLogDetails(0, tenantCode, currentUser != null ? currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                // A fresh LocalRepository is built for the tenant, after the end entry has already
                // been logged.
                LocalRepository repo = new LocalRepository(cs.SetContext(tenantCode));

                return repo.Add(tenantCode);
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), tenantCode, currentUser);
                    }

                    string serializedData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(0, tenantCode, currentUser != null ? currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }

                throw;
            }
        }

        /// <summary>
        /// Get Role Dependant Values
        /// </summary>
        /// <param name="dictionary">Dictionary of string</param>
        /// <returns>List of Role Dependant Values Modal</returns>
        public List<RoleDependentValues> GetDependantValues(Dictionary<string, string> dictionary)
        {
            // No logging here. The keys TenantCode, Action, RoleMenuId and Chk are all required: a
            // missing key throws KeyNotFoundException and a null value throws on ToString.
            try
            {
                LocalRepository repo = new LocalRepository(cs.SetContext(dictionary["TenantCode"].ToString()));
                // The values go to the repository as strings in the order action, role menu id,
                // tenant, Chk; RoleMenuId is not parsed here.
                var results = repo.GetDependantValues(dictionary["Action"].ToString(), dictionary["RoleMenuId"].ToString(), dictionary["TenantCode"].ToString(), dictionary["Chk"].ToString());
                return results;
            }
            catch (Exception)
            {
                // Rethrown unchanged, with no exception entry written.
                throw;
            }
        }

        /// <summary>
        /// Check Duplicate Role
        /// </summary>
        /// <param name="dictionary">Dictionary of string</param>
        /// <returns>Boolean</returns>
        public bool CheckDuplicateRole(Dictionary<string, string> dictionary)
        {
            // TenantCode and Role are required keys; currentUser is optional and logged as empty
            // when absent or null.
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(dictionary["TenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                LocalRepository repo = new LocalRepository(cs.SetContext(dictionary["TenantCode"].ToString()));
                // The Role value is passed on without trimming or case change, so any matching
                // rules are those of the repository lookup.
                var result = repo.CheckDuplicateRole(dictionary["Role"].ToString());
                // The end entry is written before the result is judged, so it does not record
                // whether a duplicate was found.
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                // Any match counts as a duplicate: a non-empty result returns true, while null or
                // empty returns false.
                if (result != null && result.Count() > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Exception logging follows the same tenant check and parameter rules as the other
                // methods before the rethrow.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), dictionary);
                    }

                    string serializedData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"], dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }

                throw;
            }
        }
    }
}
