/*
 * Gives tenant-scoped read and write access to the entity sets and a few named tables of
 * LocalDbContext. Each public method first calls SetContext, which builds a new context from the
 * tenant's connection string and stores it in the shared _context field, then queries or saves
 * through it. Read methods return IQueryable results without running them, so the database query
 * runs when the caller enumerates. Several methods work on MstUser,
 * MstCompanyAndServiceCenterDetail and MstApplicationConfiguration directly, whatever T is.
 */
using eForms.Data.Common;
using eForms.Data.Local.Models;
using eForms.Model.Common;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
namespace eForms.Data.Local
{
    /// <summary>
    /// Repository over the entity set of T, with the tenant chosen per call by a tenant code rather
    /// than fixed at construction.
    /// </summary>
    public class GenericRepository<T> where T : class
    {
        /// <summary>
        /// Replaced by every SetContext call, so one instance always works against the tenant of
        /// its most recent call.
        /// </summary>
        protected LocalDbContext _context;

        /// <summary>
        /// Receives the count from the shorter Get overloads, which throw the value away.
        /// </summary>
        private int totalCount;
        /// <summary>
        /// The injected context is used only until the first method call, because every public
        /// method replaces it through SetContext.
        /// </summary>
        public GenericRepository(LocalDbContext context)
        {
            try
            {
                this._context = context;
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// Looks up the tenant's eForms connection string through TenantHelper and builds a new SQL
        /// Server LocalDbContext from it, so nothing tracked by an earlier call carries over.
        /// </summary>
        private void SetContext(string tenantCode)
        {
            try
            {
                {
                    TenantData tenant = new TenantData();
                    var connectionString = TenantHelper.Instance.GetTenantData(tenantCode).eFormsConnString;
                    var optionsBuilder = new DbContextOptionsBuilder<LocalDbContext>();
                    optionsBuilder.UseSqlServer(connectionString);

                    LocalDbContext brivinexContext = new LocalDbContext(optionsBuilder.Options);
                    _context = brivinexContext;
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// Returns the DbSet itself, so filtering or enumeration by the caller runs against the
        /// context created for this call.
        /// </summary>
        public IEnumerable<T> GetAll(string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                return _context.Set<T>();
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        public IEnumerable<T> Get(string tenantCode)
        {
            return Get(tenantCode, null, out totalCount);
        }
        public IEnumerable<T> Get(string tenantCode, Expression<Func<T, bool>> filter = null)
        {
            return Get(tenantCode, null, out totalCount, filter);
        }
        /// <summary>
        /// Applies the filter, counts matching rows before paging, then sorts, skips and takes. For
        /// example pageNumber 3 and pageSize 20 with a sort gives Skip(40).Take(20). Without a sort
        /// expression, or with pageNumber 0, no skip is applied and a non-zero pageSize still
        /// limits the result to the first pageSize rows.
        /// </summary>
        public IEnumerable<T> Get(string tenantCode, SortExpression<T> sortExpressions, out int totalCount, Expression<Func<T, bool>> filter = null, int? pageNumber = null, int? pageSize = null)
        {
            SetContext(tenantCode);
            IQueryable<T> query = _context.Set<T>();
            if (filter != null)
            {
                query = query.Where(filter);
            }

            // Runs a separate COUNT query right away, so totalCount reflects the filter but not
            // the paging.
            totalCount = query.Count();
            if (sortExpressions != null && pageNumber != 0 && pageSize != 0)
            {
                IOrderedQueryable<T> orderedQuery = null;
                if (sortExpressions.SortDirection == ListSortDirection.Ascending)
                {
                    orderedQuery = query.OrderBy(sortExpressions.SortBy);
                }
                else
                {
                    orderedQuery = query.OrderByDescending(sortExpressions.SortBy);
                }


                // A null pageNumber here leaves the sorted query unused, because query is only
                // reassigned inside this branch.
                if (pageNumber != null)
                {
                    query = orderedQuery.Skip((pageNumber.Value - 1) * pageSize.Value);
                }
            }

            if (pageSize != null && pageSize != 0)
            {
                query = query.Take(pageSize.Value);
            }
            return query;
        }
        /// <summary>
        /// Same filtering as Get, but with no count, sort or paging; the query is returned
        /// unexecuted.
        /// </summary>
        public IEnumerable<T> GetWithFilter(string tenantCode, Expression<Func<T, bool>> filter = null)
        {
            SetContext(tenantCode);
            IQueryable<T> query = _context.Set<T>();
            if (filter != null)
            {
                query = query.Where(filter);
            }
            return query;
        }
        //To get count only
        public int GetCount(string tenantCode)
        {
            SetContext(tenantCode);
            IQueryable<T> query = _context.Set<T>();
            return query.Count();
        }
        /// <summary>
        /// Find looks up by primary key on a fresh context, so it queries the database and returns
        /// null when no row has that key.
        /// </summary>
        public T GetbyId(int id, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                return _context.Set<T>().Find(id);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        public T Insert(T t, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                _context.Set<T>().Add(t);
                // Once saved, keys generated by the database are written back onto t, so the
                // returned object carries its new id.
                _context.SaveChanges();
                return t;
            }
            catch (Exception ex)
            {
                throw;
            }
        }
      
        /// <summary>
        /// Looks up the configuration row by Key and overwrites only Value, ModifiedBy and
        /// ModifiedOn. It returns null when no row has that key or when appConfig is null.
        /// </summary>
        public MstApplicationConfiguration UpdateAppConfig(Model.Master.ApplicationConfiguration appConfig, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                if (appConfig == null)
                    return null;
                MstApplicationConfiguration appConf = _context.MstApplicationConfiguration.FirstOrDefault(b => b.Key == appConfig.Key);
               
                    if (appConf != null)
                    {
                        appConf.Value = appConfig.Value;
                        appConf.ModifiedBy = appConfig.ModifiedBy;
                        appConf.ModifiedOn = appConfig.ModifiedOn;
                        _context.SaveChanges();
                    }
                    return appConf;
                
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Loads the stored entity by id and copies the property values of t onto it with
        /// SetValues, so the caller's object itself is never attached. It returns null when t is
        /// null or no row has that id.
        /// </summary>
        public T Update(T t, int id, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                if (t == null)
                    return null;
                T exist = _context.Set<T>().Find(id);
                if (exist != null)
                {
                    _context.Entry(exist).CurrentValues.SetValues(t);
                    _context.SaveChanges();
                }
                return exist;
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        public void Delete(int id, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                T exist = _context.Set<T>().Find(id);
                _context.Set<T>().Remove(exist);
                _context.SaveChanges();
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        public List<MstApplicationConfiguration> GetAllAppConfigDetails(string tenantCode)
        {
            SetContext(tenantCode);
            return _context.MstApplicationConfiguration.Select(x => x).ToList();
        }

        /// <summary>
        /// Marks the user as deleted instead of removing the row, then marks every company and
        /// service center row with that UserId as deleted. The two SaveChanges calls run
        /// separately, so the user flag is already saved if the second step fails. The detail rows
        /// are flagged even when no user with that id exists.
        /// </summary>
        public void DeleteUser(int id, string tenantCode, string deleteDate)
        {
            try
            {
                SetContext(tenantCode);
                MstUser usr = _context.Set<MstUser>().Find(id);
                if (usr != null)
                {
                    usr.IsDelete = true;
                    // deleteDate is parsed by Convert.ToDateTime under the current culture, so its
                    // format has to match that culture or the call throws.
                    usr.DeletedDate = Convert.ToDateTime(deleteDate);
                };
                _context.SaveChanges();
                var ltsSerCentDetls = _context.MstCompanyAndServiceCenterDetail.Where(x => x.UserId == id).Select(c => c).ToList();
                foreach (var item in ltsSerCentDetls)
                {
                    if (item != null)
                    {
                        item.IsDelete = true;
                    }
                }
                _context.SaveChanges();
                
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Copies the fields of compSerDetails into a new entity and inserts it as a new row,
        /// without looking up any existing row. When CreatedBy is null, the modified values become
        /// the created values, and CreatedOn falls back to the current UTC time if ModifiedOn is
        /// also null.
        /// </summary>
        public MstCompanyAndServiceCenterDetail UpdateCompServiceCenterDetails(MstCompanyAndServiceCenterDetail compSerDetails, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                if (compSerDetails == null)
                    return null;
                var exist = new MstCompanyAndServiceCenterDetail();
                if (exist != null)
                {
                    exist.UserId = compSerDetails.UserId;
                    exist.Company = compSerDetails.Company;
                    exist.ServiceCenter = compSerDetails.ServiceCenter;
                    exist.DefaultCompany = compSerDetails.DefaultCompany;
                    exist.DefaultServiceCenter = compSerDetails.DefaultServiceCenter;
                    if(compSerDetails.CreatedBy != null)
                    {
                        exist.CreatedBy = compSerDetails.CreatedBy;
                        exist.CreatedOn = compSerDetails.CreatedOn;
                    }
                    else
                    {
                        exist.CreatedBy = compSerDetails.ModifiedBy;
                        exist.CreatedOn = compSerDetails.ModifiedOn ?? DateTime.UtcNow;
                    }
                    _context.Set<MstCompanyAndServiceCenterDetail>().Add(exist);
                    _context.SaveChanges();
                }
                return exist;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Finds the user by UserId and overwrites the listed profile fields. When IsActive is
        /// false, InActiveDate takes the ModifiedOn value. It returns null when the input is null
        /// or no user matches.
        /// </summary>
        public MstUser UpdateUserDetails(MstUser userDetails, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                if (userDetails == null)
                    return null;
                MstUser userDetl = _context.MstUser.FirstOrDefault(x => x.UserId == userDetails.UserId);
               
                    if (userDetl != null)
                    {
                        userDetl.UserName = userDetails.UserName;
                        userDetl.EmployeeCode = userDetails.EmployeeCode;
                        userDetl.RoleId = userDetails.RoleId;
                        userDetl.Culture = userDetails.Culture;
                        userDetl.Email = userDetails.Email;
                        userDetl.IsActive = userDetails.IsActive;
                        userDetl.LastActivityDate = userDetails.LastActivityDate;
                        userDetl.ModifiedOn = userDetails.ModifiedOn;
                        userDetl.ModifiedBy = userDetails.ModifiedBy;
                        if (userDetails.IsActive == false)
                        {
                            userDetl.InActiveDate = userDetails.ModifiedOn;
                        }
                        _context.SaveChanges();
                    }
                    return userDetl;
                
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Removes every company and service center row for the user. SaveChanges runs after each
        /// removal, so rows removed before a failure stay deleted.
        /// </summary>
        public void DeleteCompServiceCenterDetailsOfUser(int userId, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                List<MstCompanyAndServiceCenterDetail> resp = _context.MstCompanyAndServiceCenterDetail.Where(x => x.UserId == userId).ToList();
                if (resp != null)
                {
                    for (int i = 0; i < resp.Count(); i++)
                    {
                        _context.Set<MstCompanyAndServiceCenterDetail>().Remove(resp[i]);
                        _context.SaveChanges();
                    }
                }
                
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public List<T> UpdateRange(List<T> t, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // UpdateRange attaches every entity in the list as modified, so all of their
                // columns are written on save rather than only changed ones.
                _context.UpdateRange(t);
                _context.SaveChanges();
                return t;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
    /// <summary>
    /// Holds one key selector and a direction for the sorting step of the paged Get overload.
    /// </summary>
    public class SortExpression<T> where T : class
    {
        public SortExpression(Expression<Func<T, object>> sortBy, ListSortDirection sortDirection)
        {
            this.SortBy = sortBy;
            this.SortDirection = sortDirection;
        }
        /// <summary>
        /// The selector returns object, so a single type can carry keys of any property type.
        /// </summary>
        public Expression<Func<T, object>> SortBy { get; set; }
        public ListSortDirection SortDirection { get; set; }
    }

}
