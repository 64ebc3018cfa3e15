using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using eForms.Data.Local.Models;
using eForms.Model;
using eForms.Model.Master;
using System.Data.Sql;
using System.Data.SqlClient;
using Newtonsoft.Json;
namespace eForms.Data.Local
{
    public partial class LocalRepository
    {
        public MstAuthorizedApps UpdateAuthorizedApps(AuthorizedApps authApps)
        {
            try
            {
                SetContext(authApps.TenantCode);
                // Each call first points the shared _context at the tenant's database through
                // SetContext, so every query below runs against that tenant only.
                var exAuthApps = _context.MstAuthorizedApps.FirstOrDefault(r => r.Id == authApps.Id);
                // When no row has this Id, nothing is saved and null is returned to the caller.
                if (exAuthApps != null)
                {
                    exAuthApps.Description = authApps.Description;
                    exAuthApps.ClientId = authApps.ClientId;
                    exAuthApps.ClientSecretKey = authApps.ClientSecretKey;
                    exAuthApps.UserId = authApps.UserId;
                    exAuthApps.ModifiedBy = authApps.ModifiedBy;
                    exAuthApps.ModifiedOn = authApps.ModifiedOn;
                    this._context.SaveChanges();
                }

                return exAuthApps;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void DeleteAuthApps(int id, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // Find looks the row up by primary key, so an unknown id gives null and the row is
                // left alone.
                var exApp = _context.Set<MstAuthorizedApps>().Find(id);
                if (exApp != null)
                {
                    // Deletion is soft: the row stays and only IsDelete is set, which queries such
                    // as GetAuthrizedUser filter on.
                    exApp.IsDelete = true;
                }
                // SaveChanges still runs when nothing was found; with no tracked changes it writes
                // nothing.
                this._context.SaveChanges();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public IEnumerable<MstUser> GetAuthrizedUser(string clientId, string clientSecretKey, string tenantCode)
        {
            SetContext(tenantCode);
            var exdata = new List<MstUser>(); 
            // A user is returned only when an app row matches both client id and secret and
            // neither the app nor the user is soft-deleted.
            var reData = from c in _context.MstUser
                         join b in _context.MstAuthorizedApps on c.UserId equals b.UserId
                         where (b.ClientId == clientId && b.ClientSecretKey == clientSecretKey
                         && b.IsDelete == false && c.IsDelete == false)
                         select new
                         {
                             c.UserId,
                             c.UserName,
                             c.Password,
                             c.Email

                         };
            // The anonymous projection is copied into MstUser by serializing to JSON and back, so
            // only UserId, UserName, Password and Email are filled and other MstUser members keep
            // their defaults.
            return JsonConvert.DeserializeObject<List<MstUser>>(JsonConvert.SerializeObject(reData));

        }

        public string GetRoleName(int roleId, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);

                // If no role has this id, FirstOrDefault yields null and reading RoleName throws.
                return _context.Set<MstRole>().FirstOrDefault(p => p.RoleId == roleId).RoleName;
            }
            catch (Exception)
            {
                throw;
            }

        }

        public int InsertSessionData(TrnSessionLog trnSessionLog, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // An empty Reason marks an open session; these three reasons close the first open
                // row found for the user by setting its Reason and end time.
                if(trnSessionLog.Reason == "logout" || trnSessionLog.Reason == "sessionkilled" || trnSessionLog.Reason == "sessionclosed")
                {
                    var data = _context.TrnSessionLog.FirstOrDefault(b => b.UserName == trnSessionLog.UserName
                    && b.Reason == ""
                    );

                    if (data != null)
                    {
                        data.Reason = trnSessionLog.Reason;
                        // For "sessionclosed" the logout IP and host on the open row are left as
                        // they were.
                        if (trnSessionLog.Reason != "sessionclosed")
                        {
                            data.LogoutIpaddress = trnSessionLog.LogoutIpaddress;                           
                            data.LogoutHostName = trnSessionLog.LogoutHostName;
                        }
                        data.LoginEndTime = trnSessionLog.LoginEndTime;
                    }
                }
                // An empty reason starts a new session and "sessionkilled" also does so after
                // closing the old one; the new row gets empty logout fields and a null end time so
                // that it reads as open. Any other reason adds nothing.
                if(trnSessionLog.Reason == "" || trnSessionLog.Reason == "sessionkilled")
                {  
                    trnSessionLog.Reason = "";
                    trnSessionLog.LogoutIpaddress = "";                       
                    trnSessionLog.LogoutHostName = "";
                    trnSessionLog.LoginEndTime = null;
                    _context.Set<TrnSessionLog>().Add(trnSessionLog);
                }
                // One SaveChanges writes both the closed row and the new row together.
                this._context.SaveChanges();
            }
            catch (Exception)
            {
                throw;
            }
            // The result is 1 whenever no exception was thrown, whatever branch ran.
            return 1;
        }
        public int CheckLoginExist(string userName, string tenantCode)
        {
            int i = 0;
            try
            {
                SetContext(tenantCode);
                // A row with an empty Reason is an open session left by InsertSessionData, so the
                // result is 1 while the user has one and 0 otherwise.
                var data = _context.TrnSessionLog.FirstOrDefault(b => b.UserName == userName
                    && b.Reason == ""
                    );
                if (data != null)
                {
                    i = 1;
                }
            }
            catch (Exception)
            {

                throw;
            }
            return i;
        }

        public List<User> GetEmpImg(string tenantCode, string employeeCode)
        {
            SetContext(tenantCode);
            // Only active images of the employee are read, each mapped to a User that carries just
            // the image path and data.
            var data  = _context.Set<MstEmployeeImage>()
                .Where(p => p.EmployeeCode == employeeCode && p.IsActive == true)
                .Select(m => new User
                {
                    UserImgPath = m.ImagePath,
                    UserImgData = m.ImageData
                }).ToList();
            return data;
        }
    }
}
