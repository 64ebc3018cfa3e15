/*
 * Reads and writes the tenant's master data through the shared Entity Framework context
 * `_context`: application settings and their groups, users and password-reset stamps, company and
 * service-center assignments, roles and their rights, report layouts and banners, form mappings,
 * DRASAVEL folders and Azure AD setups. Most methods take a tenant code and call `SetContext`
 * before touching `_context`, so that their queries and saves reach that tenant's data. Methods
 * without a tenant parameter run against whichever tenant the context was last set to, so a caller
 * must have set it first. Several methods take a dictionary instead of parameters and read fixed
 * keys from it. Any database or conversion error goes straight back to the caller.
 */
using eForms.Data.Local.Models;
using eForms.Model.Common;
using eForms.Model.FormEngine;
using eForms.Model.Master;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace eForms.Data.Local
{
    /// <summary>
    /// Application settings, users, roles, company and service center look-ups, report layouts and
    /// the other queries the managers call on the repository.
    /// </summary>
    public partial class LocalRepository
    {
        #region Application Configuration

        /// <summary>
        /// Returns null when the tenant has no setting with this key.
        /// </summary>
        public MstApplicationConfiguration GetAppSettingByKey(string key, string tenantCode)
        {
            // The bare `throw` in the catch rethrows with the original stack trace, so the caller
            // sees the Entity Framework or conversion exception unchanged; the same pattern recurs
            // in every method below.
            try
            {
                // Switching the context first matters, because the lookup below otherwise reads
                // whichever tenant the context pointed at before.
                SetContext(tenantCode);
                // Keys are not forced unique here, so with two rows for one key this returns
                // whichever row the database yields first.
                return _context.MstApplicationConfiguration.FirstOrDefault(x => x.Key == key);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public MstApplicationConfiguration GetAppConfigDetails(string key, string tenantCode)
        {
            // Delegates unchanged, so the null-when-missing rule of `GetAppSettingByKey` holds
            // here too.
            return GetAppSettingByKey(key, tenantCode);
        }

        public List<MstApplicationConfiguration> GetAllAppConfigDetails(string tenantCode)
        {
            // Hands the current context to a `GenericRepository` built over it; the tenant
            // handling is left to that call, since no `SetContext` happens here.
            return new GenericRepository<MstApplicationConfiguration>(_context).GetAllAppConfigDetails(tenantCode);
        }

        /// <summary>
        /// The group is matched without regard to case, so "drasavel" finds the DRASAVEL settings.
        /// </summary>
        public List<MstApplicationConfiguration> GetAppConfigByGroup(string groupType, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // Lowering both sides makes the comparison ignore case whatever the column
                // collation is; Entity Framework turns the `ToLower` calls into SQL.
                return _context.MstApplicationConfiguration.Where(x => x.GroupType.ToLower() == groupType.ToLower()).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void AddNewSettings(List<ApplicationConfiguration> appConfigs, string tenantCode, string createdBy)
        {
            try
            {
                // Every setting is stamped with the given creator and the current UTC time,
                // whatever the incoming objects carry for those fields.
                SetContext(tenantCode);
                foreach (var appConfig in appConfigs)
                {
                    // Entities are only queued here; nothing reaches the database until the single
                    // `SaveChanges` after the loop.
                    _context.Set<MstApplicationConfiguration>().Add(new MstApplicationConfiguration
                    {
                        Module = appConfig.Module,
                        Company = appConfig.Company,
                        Key = appConfig.Key,
                        Value = appConfig.Value,
                        ControlType = appConfig.ControlType,
                        Description = appConfig.Description,
                        GroupType = appConfig.GroupType,
                        OrderSequence = appConfig.OrderSequence,
                        IsEETSettings = appConfig.IsEETSettings,
                        IsVisible = appConfig.IsVisible,
                        IsEditable = appConfig.IsEditable,
                        DefaultValue = appConfig.DefaultValue,
                        CreatedBy = createdBy,
                        CreatedOn = DateTime.UtcNow
                    });
                }
                // One save writes all queued settings together; with an empty list it writes
                // nothing.
                _context.SaveChanges();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The settings of the group stay; they are only taken out of the group.
        /// </summary>
        public void DeleteGroup(string groupName, string modifiedBy, string tenantCode, string currentUser)
        {
            try
            {
                // `currentUser` is not used; the audit name comes from `modifiedBy`.
                SetContext(tenantCode);
                // The rows are materialized with `ToList` before being changed, so the loop works
                // on tracked entities and not on an open query.
                foreach (var appConfig in _context.MstApplicationConfiguration.Where(x => x.GroupType == groupName).ToList())
                {
                    // Setting the group to null leaves the setting in place; only its grouping is
                    // cleared, so it no longer appears under `GetAppConfigByGroup` for this name.
                    appConfig.GroupType = null;
                    appConfig.ModifiedBy = modifiedBy;
                    appConfig.ModifiedOn = DateTime.UtcNow;
                }
                // If no setting had this group, no entity is changed and the save writes nothing.
                _context.SaveChanges();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void UpdateGroupName(string groupName, string newName, string modifiedBy, string tenantCode, string currentUser)
        {
            try
            {
                SetContext(tenantCode);
                // Every setting in the old group moves to the new name in one save. If `newName`
                // is already a group, the two groups merge.
                foreach (var appConfig in _context.MstApplicationConfiguration.Where(x => x.GroupType == groupName).ToList())
                {
                    appConfig.GroupType = newName;
                    appConfig.ModifiedBy = modifiedBy;
                    appConfig.ModifiedOn = DateTime.UtcNow;
                }
                // Like `DeleteGroup`, this save writes nothing when the group had no settings.
                _context.SaveChanges();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Every entry of the dictionary whose name is a setting key sets that setting's value.
        /// Returns the user's company and service center row when "UserId" is given, else null.
        /// </summary>
        public MstCompanyAndServiceCenterDetail UpdateAppSettings(Dictionary<string, object> dictionary)
        {
            try
            {
                // `TenantCode` is required; without it the indexer throws `KeyNotFoundException`
                // before anything is changed.
                SetContext(Convert.ToString(dictionary["TenantCode"]));
                // With no `CreatedBy` entry, the changed settings get a null `ModifiedBy`.
                string modifiedBy = dictionary.ContainsKey("CreatedBy") ? Convert.ToString(dictionary["CreatedBy"]) : null;
                // Every dictionary key is a candidate, including the control keys `TenantCode`,
                // `CreatedBy` and `UserId`, so a setting with one of those names would be
                // overwritten too. For example, `{TenantCode: T1, SessionTimeout: 30}` sets the
                // value of setting `SessionTimeout` to `"30"`.
                List<string> keys = dictionary.Keys.ToList();
                foreach (var appConfig in _context.MstApplicationConfiguration.Where(x => keys.Contains(x.Key)).ToList())
                {
                    // Values are stored as text. `Convert.ToString` turns a boxed number into its
                    // string and a null value into an empty string.
                    appConfig.Value = Convert.ToString(dictionary[appConfig.Key]);
                    appConfig.ModifiedBy = modifiedBy;
                    appConfig.ModifiedOn = DateTime.UtcNow;
                }
                // All matched settings are saved at once, before the user lookup, so they stay
                // saved even if the `UserId` conversion below throws.
                _context.SaveChanges();

                if (!dictionary.ContainsKey("UserId"))
                {
                    return null;
                }
                // Going through `ToString` first accepts both a boxed int and numeric text, such
                // as `"12"` becoming 12; non-numeric text throws `FormatException`.
                int userId = Convert.ToInt32(Convert.ToString(dictionary["UserId"]));
                // No ordering is applied, so for a user with several live assignment rows this is
                // whichever row comes first from the database.
                return _context.MstCompanyAndServiceCenterDetail.FirstOrDefault(x => x.UserId == userId && x.IsDelete == false);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region User

        /// <summary>
        /// The user name is matched without regard to case, as at sign-in.
        /// </summary>
        public List<MstUser> GetUserByUserName(string userName, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // A list is returned because several stored names can match once case is ignored;
                // it is empty when none do.
                return _context.MstUser.Where(p => p.UserName.ToLower() == userName.ToLower()).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Note: the lookup does not check `IsDelete` or `IsActive`.
        /// </summary>
        public MstUser GetUserByUserId(int userId, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // `Find` looks first at entities the context already tracks and only then queries
                // by primary key; it gives null when no user has that id.
                return _context.Set<MstUser>().Find(userId);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Users not deleted whose name starts with the prefix.
        /// </summary>
        public List<MstUser> GetUserNameByPrefix(string prefix)
        {
            try
            {
                // No tenant is set here, so the prefix match runs on the context's current tenant;
                // deleted users are left out, but inactive ones are not.
                return _context.MstUser.Where(p => p.UserName.StartsWith(prefix) && p.IsDelete == false).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public MstRole GetRoleOnlyById(int roleId, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // Returns null when no role has the id; deleted roles are still returned.
                return _context.Set<MstRole>().FirstOrDefault(p => p.RoleId == roleId);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The user's company and service center rows that are not deleted.
        /// </summary>
        public List<MstCompanyAndServiceCenterDetail> GetComServByUser(int userId, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // Deleted assignment rows are left out; an empty list means the user has no live
                // company or service center.
                return _context.MstCompanyAndServiceCenterDetail.Where(x => x.UserId == userId && x.IsDelete == false).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public MstCompanyAndServiceCenterDetail UpdateCompServiceCenterDetails(MstCompanyAndServiceCenterDetail compSerDetails, string tenantCode)
        {
            // Delegates to a `GenericRepository` over the same context; the update itself is done
            // there.
            return new GenericRepository<MstCompanyAndServiceCenterDetail>(_context).UpdateCompServiceCenterDetails(compSerDetails, tenantCode);
        }

        public MstUser UpdateUserDetails(MstUser userDetails, string tenantCode)
        {
            // Same delegation as above, for the user row.
            return new GenericRepository<MstUser>(_context).UpdateUserDetails(userDetails, tenantCode);
        }

        /// <summary>
        /// Stamps, in UTC, when the forgot-password link was sent; ValidateResetPasswordLink
        /// measures the link's age from it.
        /// </summary>
        public void UpdateForgotPwdLinkDate(string userName, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // Every user whose name matches, ignoring case, gets the same stamp, so the names
                // that `ValidateResetPasswordLink` checks all carry it.
                foreach (var user in _context.MstUser.Where(p => p.UserName.ToLower() == userName.ToLower()).ToList())
                {
                    user.ForgotPwdLinkDate = DateTime.UtcNow;
                }
                // If no user matches, nothing is stamped and the save writes nothing.
                _context.SaveChanges();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// True while the last forgot-password link of the user is younger than linkExpHrs hours.
        /// </summary>
        public bool ValidateResetPasswordLink(string userName, string linkExpHrs, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // Only the first user that matches ignoring case is checked, unlike the update,
                // which stamps all of them.
                var user = _context.MstUser.FirstOrDefault(p => p.UserName.ToLower() == userName.ToLower());
                // `linkExpHrs` is parsed as a double in the current culture. With `"24"` and a
                // stamp at 10:00 UTC, the link is valid up to and including 10:00 UTC the next
                // day. A user never stamped, or not found, gives false; non-numeric hours throw
                // `FormatException`.
                return user != null && user.ForgotPwdLinkDate != null
                    && user.ForgotPwdLinkDate.Value.AddHours(Convert.ToDouble(linkExpHrs)) >= DateTime.UtcNow;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public List<MstCSSIxberiaDistributor> GetIxberiaDistributors()
        {
            try
            {
                // Reads the whole table of the current tenant, with no filter or ordering.
                return _context.Set<MstCSSIxberiaDistributor>().ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public List<MstCulture> GetCulture()
        {
            try
            {
                // Same as above: every culture row, in database order.
                return _context.Set<MstCulture>().ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region Company and Service Center

        /// <summary>
        /// The companies of the user, each with the user's default company; userId 0 gives every
        /// company that any user has.
        /// </summary>
        public List<Company> GetCompanyByUser(int userId, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // The base query keeps only live assignment rows; both branches below build on it.
                var query = _context.MstCompanyAndServiceCenterDetail.Where(x => x.IsDelete == false);
                if (userId == 0)
                {
                    // For user 0 only the distinct company codes are returned; `DefaultCompany`
                    // keeps its default value, since it differs between users.
                    return query.Select(x => x.Company).Distinct().Select(x => new Company { CompanyId = x }).ToList();
                }
                // `Distinct` works on the projected pair of company and default flag. Two
                // service-center rows under company `C1`, both marked default, give one entry; if
                // the flag differs between those rows, `C1` appears twice.
                return query.Where(x => x.UserId == userId)
                    .Select(x => new Company { CompanyId = x.Company, DefaultCompany = x.DefaultCompany }).Distinct().ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// No `SetContext` call here: it relies on the tenant already set, and returns the same
        /// rows as `GetComServByUser`.
        /// </summary>
        public List<MstCompanyAndServiceCenterDetail> GetServiceCenterList(int userId)
        {
            try
            {
                return _context.MstCompanyAndServiceCenterDetail.Where(x => x.UserId == userId && x.IsDelete == false).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The company and service center rows of the user; the rows of user 0 are the tenant's
        /// default companies.
        /// </summary>
        public List<ComServCentr> GetDefaultCompSerCenterUser(int userId, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // Deleted rows are left out; the entity's `CompanyAndServiceCenterDetailId` is
                // exposed as `ComServCentrDtlId`.
                return _context.MstCompanyAndServiceCenterDetail.Where(x => x.UserId == userId && x.IsDelete == false)
                    .Select(x => new ComServCentr
                    {
                        ComServCentrDtlId = x.CompanyAndServiceCenterDetailId,
                        UserId = x.UserId,
                        Company = x.Company,
                        ServiceCenter = x.ServiceCenter,
                        DefaultCompany = x.DefaultCompany,
                        DefaultServiceCenter = x.DefaultServiceCenter,
                        CreatedOn = x.CreatedOn,
                        CreatedBy = x.CreatedBy,
                        ModifiedOn = x.ModifiedOn,
                        ModifiedBy = x.ModifiedBy
                    }).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region Role

        /// <summary>
        /// The role menus a new role can be given rights on, with every right unset.
        /// </summary>
        public IList Add(string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // Only the menu fields are copied. `View`, `New`, `Edit`, `Delete` and `Authorize`
                // stay at their defaults, giving the blank rights grid for a new role.
                return _context.Set<MstRoleMenu>().Select(m => new RoleAuthorization
                {
                    RoleMenuId = m.RoleMenuId,
                    RoleMenuCode = m.RoleMenuCode,
                    RoleMenuDescription = m.RoleMenuDescription,
                    ParentId = m.ParentId
                }).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The dictionary carries a Role: "TenantCode", "RoleName", "RoleDescription", "lstRoleAuth"
        /// (the rights, as a list of RoleAuthorization) and "currentUser". Returns the new RoleId.
        /// </summary>
        public int InsertRole(Dictionary<string, object> dictionary)
        {
            try
            {
                // `TenantCode`, `RoleName`, `RoleDescription` and `lstRoleAuth` are required keys;
                // a missing one throws `KeyNotFoundException`.
                SetContext(Convert.ToString(dictionary["TenantCode"]));
                string currentUser = dictionary.ContainsKey("currentUser") ? Convert.ToString(dictionary["currentUser"]) : null;
                // A new role always starts active, not deleted and not a system role, whatever the
                // caller sends.
                MstRole role = new MstRole
                {
                    RoleName = Convert.ToString(dictionary["RoleName"]),
                    RoleDescription = Convert.ToString(dictionary["RoleDescription"]),
                    IsActive = true,
                    IsDelete = false,
                    IsSysRole = false,
                    CreatedBy = currentUser,
                    CreatedOn = DateTime.UtcNow
                };
                _context.Set<MstRole>().Add(role);
                // The role is saved on its own first, so that the database assigns `RoleId` before
                // the rights rows below refer to it.
                _context.SaveChanges();

                // `lstRoleAuth` is turned to text and parsed as JSON, so the entry must be a JSON
                // array string (or an object whose `ToString` yields one).
                foreach (var roleAuth in JsonConvert.DeserializeObject<List<RoleAuthorization>>(Convert.ToString(dictionary["lstRoleAuth"])))
                {
                    _context.Set<MstRoleAuthorization>().Add(new MstRoleAuthorization
                    {
                        RoleId = role.RoleId,
                        RoleMenuId = roleAuth.RoleMenuId,
                        View = roleAuth.View,
                        New = roleAuth.New,
                        Edit = roleAuth.Edit,
                        Delete = roleAuth.Delete,
                        Authorize = roleAuth.Authorize,
                        CreatedBy = currentUser,
                        CreatedOn = DateTime.UtcNow
                    });
                }
                // A second save writes all the rights rows together.
                _context.SaveChanges();
                // Reads back the id the database generated in the first save.
                return role.RoleId;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Same dictionary as InsertRole plus "RoleId". Rights on a role menu the role had no row
        /// for are added. Returns the RoleId, or 0 when no role has it.
        /// </summary>
        public int UpdateRole(Dictionary<string, object> dictionary)
        {
            try
            {
                SetContext(Convert.ToString(dictionary["TenantCode"]));
                string currentUser = dictionary.ContainsKey("currentUser") ? Convert.ToString(dictionary["currentUser"]) : null;
                // Accepts the id as a boxed int or numeric text; a non-numeric value throws
                // `FormatException`.
                int roleId = Convert.ToInt32(Convert.ToString(dictionary["RoleId"]));
                // `Find` gives null for an unknown id, which is turned into the 0 result.
                MstRole role = _context.Set<MstRole>().Find(roleId);
                if (role == null)
                {
                    return 0;
                }
                // Name and description are overwritten; the active, deleted and system flags are
                // left as they are.
                role.RoleName = Convert.ToString(dictionary["RoleName"]);
                role.RoleDescription = Convert.ToString(dictionary["RoleDescription"]);
                role.ModifiedBy = currentUser;
                role.ModifiedOn = DateTime.UtcNow;

                // The role's existing rights are loaded once and matched by `RoleMenuId` in
                // memory, not queried per menu.
                List<MstRoleAuthorization> existing = _context.Set<MstRoleAuthorization>().Where(x => x.RoleId == roleId).ToList();
                // Rows for menus absent from the incoming list are kept unchanged. For example,
                // with existing rows for menus 5 and 6 and a list of 5 and 7, menu 5 is updated, 7
                // is added and 6 is untouched.
                foreach (var roleAuth in JsonConvert.DeserializeObject<List<RoleAuthorization>>(Convert.ToString(dictionary["lstRoleAuth"])))
                {
                    MstRoleAuthorization mstRoleAuth = existing.FirstOrDefault(x => x.RoleMenuId == roleAuth.RoleMenuId);
                    // A menu the role had no row for gets a new row carrying creator stamps; an
                    // existing row gets modifier stamps instead.
                    if (mstRoleAuth == null)
                    {
                        mstRoleAuth = new MstRoleAuthorization { RoleId = roleId, RoleMenuId = roleAuth.RoleMenuId, CreatedBy = currentUser, CreatedOn = DateTime.UtcNow };
                        _context.Set<MstRoleAuthorization>().Add(mstRoleAuth);
                    }
                    else
                    {
                        mstRoleAuth.ModifiedBy = currentUser;
                        mstRoleAuth.ModifiedOn = DateTime.UtcNow;
                    }
                    // The five rights are copied the same way for new and existing rows, so the
                    // incoming list fully decides each listed menu's rights.
                    mstRoleAuth.View = roleAuth.View;
                    mstRoleAuth.New = roleAuth.New;
                    mstRoleAuth.Edit = roleAuth.Edit;
                    mstRoleAuth.Delete = roleAuth.Delete;
                    mstRoleAuth.Authorize = roleAuth.Authorize;
                }
                // Role changes and all rights rows are written in one save.
                _context.SaveChanges();
                return roleId;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The users, not deleted, that hold the role.
        /// </summary>
        public List<MstUser> RoleMapped(int roleId)
        {
            try
            {
                // Inactive users still count as holding the role; only deleted ones are left out.
                // No tenant is set here.
                return _context.MstUser.Where(x => x.RoleId == roleId && x.IsDelete == false).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Soft delete: the role row stays, flagged, with the deletion time as its ModifiedOn.
        /// </summary>
        public void DeleteRole(int roleId, DateTime deletedOn, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // An unknown id leaves nothing to flag, and the save below then writes nothing.
                MstRole role = _context.Set<MstRole>().Find(roleId);
                if (role != null)
                {
                    role.IsDelete = true;
                    // The stamp comes from the caller's `deletedOn`, not from the clock, and
                    // `ModifiedBy` is not changed.
                    role.ModifiedOn = deletedOn;
                }
                // Flagging keeps the row, so `RoleMapped` and existing user `RoleId` values still
                // point at it.
                _context.SaveChanges();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Roles not deleted that have this name, compared without regard to case.
        /// </summary>
        public List<MstRole> CheckDuplicateRole(string roleName)
        {
            try
            {
                // Deleted roles are ignored, so a deleted role's name can be reused; no tenant is
                // set here.
                return _context.Set<MstRole>().Where(x => x.RoleName.ToLower() == roleName.ToLower() && x.IsDelete == false).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The rights that follow when the action of a role menu is checked ("true") or unchecked.
        /// </summary>
        public List<RoleDependentValues> GetDependantValues(string action, string roleMenuId, string tenantCode, string chk)
        {
            try
            {
                SetContext(tenantCode);
                // `Convert.ToBoolean` accepts `"true"` or `"false"` in any case; a null string
                // gives false and other text throws `FormatException`.
                bool isChecked = Convert.ToBoolean(chk);
                // Returns the dependency rows for that menu and action whose `DependentEnable`
                // flag equals the check state, so checking and unchecking can pull in different
                // rows.
                return _context.Set<RoleDependentValues>()
                    .Where(x => x.RoleMenuId == roleMenuId && x.ActionName == action && x.DependentEnable == isChecked).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region Report Layout

        /// <summary>
        /// The sections of the template that are not deleted, in their order.
        /// </summary>
        public IList GetSection(int templateId, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // Rows are sorted by `Sequence` before projecting to an anonymous id-and-name
                // shape, which reaches callers only through the untyped `IList`.
                return _context.Set<MstQuestionCategory>().Where(x => x.TemplateId == templateId && x.IsDelete == false).OrderBy(x => x.Sequence)
                    .Select(x => new { QuestionCategoryId = x.QuestionCategoryId, QuestionCategoryName = x.QuestionCategoryName }).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public IList GetTempReportConfig(int reportId)
        {
            try
            {
                // Returns the live layout configuration rows of the report, in database order,
                // from the current tenant.
                return _context.MstReportLayoutConfiguration.Where(x => x.TemplateReportId == reportId && x.IsDelete == false).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The reports of the template that are not deleted, with the template's name and publish
        /// flag and the layout's name. Expects "tenantCode" and "templateId".
        /// </summary>
        public ListTemplateReport GetReportLayoutList(Dictionary<string, string> dictionary)
        {
            try
            {
                // Keys here are lower camel case, unlike `TenantCode` in the other dictionary
                // methods; a missing `tenantCode` or `templateId` throws `KeyNotFoundException`.
                SetContext(dictionary["tenantCode"]);
                // `Convert.ToInt32` parses the id text; non-numeric text throws `FormatException`.
                int templateId = Convert.ToInt32(dictionary["templateId"]);
                // The template join is an inner join, so a report whose template row is missing is
                // left out. The layout join is a left join (`DefaultIfEmpty`), so a report with no
                // matching layout is still listed, with a null `ReportLayoutName`.
                var reports = (from r in _context.MstTemplateReport
                               join t in _context.MstTemplateMaster on r.TemplateId equals t.TemplateId
                               join l in _context.Set<MstReportLayout>() on r.ReportLayoutId equals l.ReportLayoutId into layouts
                               from l in layouts.DefaultIfEmpty()
                               where r.TemplateId == templateId && r.IsDelete == false
                               select new TemplateReport
                               {
                                   // `CreatedOn` falls back to `DateTime.MinValue` when the stored
                                   // date is null, and every row is tagged with the request's
                                   // tenant code.
                                   TemplateReportId = r.TemplateReportId,
                                   TemplateId = r.TemplateId,
                                   TemplateName = t.TemplateName,
                                   ReportLayoutId = r.ReportLayoutId,
                                   ReportLayoutName = l.ReportLayoutName,
                                   TemplateReportName = r.TemplateReportName,
                                   Orientation = r.Orientation,
                                   ReportPath = r.ReportPath,
                                   BannerPath = r.BannerPath,
                                   CreatedBy = r.CreatedBy,
                                   CreatedOn = r.CreatedOn ?? DateTime.MinValue,
                                   IsPublish = t.IsPublish,
                                   RestrictEdit = r.RestrictEdit,
                                   TenantCode = dictionary["tenantCode"]
                               }).ToList();
                // Both list properties are set to the same list object, so a change made through
                // one is seen through the other.
                return new ListTemplateReport
                {
                    TenantCode = dictionary["tenantCode"],
                    TemplateId = templateId,
                    lstTemplateReport = reports,
                    lstTempReport = reports
                };
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Soft-deletes the report and its panel configuration; returns the template's remaining
        /// reports.
        /// </summary>
        public IList DeleteReportLayout(int templateReportId, int templateId)
        {
            try
            {
                // Matching on both ids means a report id belonging to another template finds
                // nothing and changes nothing.
                MstTemplateReport report = _context.MstTemplateReport.FirstOrDefault(x => x.TemplateReportId == templateReportId && x.TemplateId == templateId);
                if (report != null)
                {
                    report.IsDelete = true;
                    // Only live configuration rows are flagged; rows already deleted keep their
                    // state.
                    foreach (var config in _context.MstReportLayoutConfiguration.Where(x => x.TemplateReportId == templateReportId && x.IsDelete == false).ToList())
                    {
                        config.IsDelete = true;
                    }
                }
                // Report and configuration flags are saved together. The method sets no tenant and
                // uses the context's current one.
                _context.SaveChanges();
                // The returned id-and-name list no longer contains the deleted report; it is empty
                // once the template has no live reports.
                return _context.MstTemplateReport.Where(x => x.TemplateId == templateId && x.IsDelete == false)
                    .Select(x => new { TemplateReportId = x.TemplateReportId, TemplateReportName = x.TemplateReportName }).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public IList<MstTemplateReport> GetTemplateReport(int templateId)
        {
            try
            {
                // Uses the context's current tenant; the result is in database order.
                return _context.MstTemplateReport.Where(x => x.TemplateId == templateId && x.IsDelete == false).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The id of the copy of a report that a template copy made: the newest report with the
        /// same name and layout in a later template. 0 when there is none.
        /// </summary>
        public int GetNewReportID(int templateReportId)
        {
            try
            {
                // The search is anchored on the original report's own row, which `Find` loads by
                // primary key; an unknown id gives 0.
                MstTemplateReport report = _context.Set<MstTemplateReport>().Find(templateReportId);
                if (report == null)
                {
                    return 0;
                }
                // Report 40 of template 3, named `Summary` on layout 2, copied into template 9 as
                // report 57, gives 57. If it was copied again into template 12 as report 63, the
                // higher id, 63, wins. With no match, `FirstOrDefault` on an int gives 0.
                return _context.MstTemplateReport
                    .Where(x => x.TemplateReportId > report.TemplateReportId && x.TemplateId > report.TemplateId && x.IsDelete == false
                        && x.TemplateReportName == report.TemplateReportName && x.ReportLayoutId == report.ReportLayoutId)
                    .OrderByDescending(x => x.TemplateReportId).Select(x => x.TemplateReportId).FirstOrDefault();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Stores the banner and its saved path on the report; returns the report's id and path.
        /// </summary>
        public IList UploadBanner(TemplateReport templateReport)
        {
            try
            {
                // The tenant comes from the report object itself, not from a separate parameter.
                SetContext(templateReport.TenantCode);
                // The banner bytes and path are saved only when the report exists.
                MstTemplateReport report = _context.MstTemplateReport.FirstOrDefault(x => x.TemplateReportId == templateReport.TemplateReportId);
                if (report != null)
                {
                    report.Banner = templateReport.Banner;
                    report.BannerPath = templateReport.BannerPath;
                    _context.SaveChanges();
                }
                // The read-back runs in every case, so an unknown id gives an empty list rather
                // than null.
                return _context.MstTemplateReport.Where(x => x.TemplateReportId == templateReport.TemplateReportId)
                    .Select(x => new { TemplateReportId = x.TemplateReportId, BannerPath = x.BannerPath }).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public byte[] GetServiceCenterBanner(string company, string serviceCenter, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // Banners are looked up per company and service center, not per report; null when
                // no live row matches.
                return _context.MstReportBannerConfiguration.Where(x => x.Company == company && x.ServiceCenter == serviceCenter && x.IsDelete == false)
                    .Select(x => x.Banner).FirstOrDefault();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Sets whether the report may no longer be edited; false when there is no such report.
        /// </summary>
        public bool RestrictReport(int templateReportId, bool state, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // An unknown id gives false before anything is saved.
                MstTemplateReport report = _context.MstTemplateReport.FirstOrDefault(x => x.TemplateReportId == templateReportId);
                if (report == null)
                {
                    return false;
                }
                // `state` true blocks editing and false allows it again; `IsReportRestricted`
                // reads back the same flag.
                report.RestrictEdit = state;
                _context.SaveChanges();
                return true;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public bool IsReportRestricted(int templateReportId, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // A missing report reads as false, because `FirstOrDefault` on a bool yields
                // false.
                return _context.MstTemplateReport.Where(x => x.TemplateReportId == templateReportId).Select(x => x.RestrictEdit).FirstOrDefault();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public int getReportLayoutCount(int templateId)
        {
            try
            {
                // Counts only live reports of the template in the current tenant.
                return _context.MstTemplateReport.Count(x => x.TemplateId == templateId && x.IsDelete == false);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public bool isTemplatePublished(int templateId)
        {
            try
            {
                // A missing template reads as not published, since `FirstOrDefault` on a bool
                // yields false.
                return _context.MstTemplateMaster.Where(x => x.TemplateId == templateId).Select(x => x.IsPublish).FirstOrDefault();
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region Forms and Files

        /// <summary>
        /// The companies, service centers, modules, activities and languages the template is
        /// offered for.
        /// </summary>
        public List<MstTemplateActivityMappings> getFormActivities(int templateId)
        {
            try
            {
                // Returns every mapping row of the template with no deleted filter, in database
                // order.
                return _context.Set<MstTemplateActivityMappings>().Where(x => x.TemplateId == templateId).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The DRASAVEL folder for the company, module, activity and file type ("Report" for
        /// reports); the file type is matched without regard to case. Null when none is set.
        /// </summary>
        public MstDRASAVELDetails GetDRASAVELDetailsByCompModuleActType(string company, string moduleId, string activityTypeId, string fileType, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // `Convert.ToInt32` turns a null id string into 0 and throws `FormatException` on
                // non-numeric text.
                int module = Convert.ToInt32(moduleId);
                int activityType = Convert.ToInt32(activityTypeId);
                // Company, module and activity must match exactly, while the file type ignores
                // case. If several rows match, the first one from the database is used.
                return _context.Set<MstDRASAVELDetails>().FirstOrDefault(x => x.Company == company && x.ModuleId == module
                    && x.ActivityTypeId == activityType && x.FileType.ToLower() == fileType.ToLower());
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region Azure

        /// <summary>
        /// The Azure AD setup of one service, found by its name (for example "SMTPService").
        /// </summary>
        public AzureConfiguration GetAzureADSetupByServiceID(string tenantCode, string serviceID)
        {
            try
            {
                SetContext(tenantCode);
                // The left join keeps a service that has no `MstAzureConfiguration` row, with the
                // application fields left null; an unknown service name gives null.
                return (from c in _context.MstAzureServiceConfiguration
                        join b in _context.MstAzureConfiguration
                        on c.ServiceId equals b.ServiceId into fl
                        from f in fl.DefaultIfEmpty()
                        where c.ServiceName == serviceID
                        select new AzureConfiguration
                        {
                            // `ServiceID` and `TenantID` come from the service row; the
                            // application, secret, client and callback fields come from the joined
                            // configuration row.
                            ServiceID = c.ServiceId,
                            ApplicationName = f.ApplicationName,
                            ServiceName = c.ServiceName,
                            TenantName = c.TenantName,
                            PrimaryDomain = c.PrimaryDomain,
                            AzureID = f.AzureId,
                            InstanceURL = f.InstanceUrl,
                            DomainName = f.DomainName,
                            ClientSecretID = f.ClientSecretId,
                            ClientSecretValue = f.ClientSecreatValue,
                            CallbackPath = f.CallbackPath,
                            SignedOutCallbackPath = f.SignedOutCallbackPath,
                            TenantID = c.TenantId,
                            ClientID = f.ClientId,
                            iOSRedirectURI = f.iOSRedirectURI,
                            AndroidRequest = f.AndroidRequest,
                        }).FirstOrDefault();
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion
    }
}
