/*
 * Reads and updates users, their company and service-center assignments, and notification setups
 * and templates through the shared _context. Methods that take a tenant code call SetContext first
 * and then query, while the rest run against whichever context _context holds when they are
 * called. Updates look a row up by key, copy the chosen fields onto it and call SaveChanges. Most
 * deletes are soft: they set IsDelete, plus DeletedDate parsed from a string.
 * DeleteCompServiceCenterDetailsOfUser is the exception and removes its rows.
 */
using eForms.Data.Local.Models;
using eForms.Model.Common;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace eForms.Data.Local
{
    public partial class LocalRepository
    {
        /// <summary>
        /// Unlike DeleteUser, this removes the user's company and service-center rows instead of
        /// flagging them. When the user has no rows, RemoveRange gets an empty list and SaveChanges
        /// writes nothing.
        /// </summary>
        public void DeleteCompServiceCenterDetailsOfUser(int userId, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                List<MstCompanyAndServiceCenterDetail> mstCompanyAndServiceCenterDetails =
                  _context.MstCompanyAndServiceCenterDetail.Where(x => x.UserId == userId).ToList();

                _context.Set<MstCompanyAndServiceCenterDetail>().RemoveRange(mstCompanyAndServiceCenterDetails);
                _context.SaveChanges();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Reads the keys "TenantCode", "UserId" and "NewPassword". A missing key throws
        /// KeyNotFoundException, and a non-numeric UserId throws FormatException in
        /// Convert.ToInt32. The new value is stored exactly as passed in.
        /// </summary>
        public void UpdateNewPassword(Dictionary<string, string> dictionary)
        {
            try
            {
                SetContext(Convert.ToString(dictionary["TenantCode"]));
                MstUser mstUser;
                int userId = Convert.ToInt32(dictionary["UserId"]);

                mstUser = _context.Set<MstUser>().Find(userId);

                // An unknown user id changes nothing, and SaveChanges then runs with no pending
                // writes.
                if (mstUser != null)
                {
                    mstUser.Password = dictionary["NewPassword"];
                }

                _context.SaveChanges();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Convert.ToDateTime runs only when the user exists. An unparsable deleteDate then throws
        /// FormatException before any save.
        /// </summary>
        public void DeleteUser(int id, string tenantCode, string deleteDate)
        {
            try
            {
                SetContext(tenantCode);
                MstUser mstUser;

                mstUser = _context.Set<MstUser>().Find(id);

                if (mstUser != null)
                {
                    mstUser.IsDelete = true;
                    mstUser.DeletedDate = Convert.ToDateTime(deleteDate);
                }

                // The user flag is saved on its own, before the detail rows are touched. If the
                // second SaveChanges fails, the user stays flagged while the detail rows do not.
                _context.SaveChanges();

                // The detail rows are flagged even when no user matched id. Only IsDelete is set
                // on them, and their DeletedDate is left unchanged.
                foreach (var item in _context.MstCompanyAndServiceCenterDetail.Where(x => x.UserId == id).Select(c => c).ToList())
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
        /// Returns null when no EmployeeCode matches. If codes repeat, the row returned is not
        /// fixed, because no order is given.
        /// </summary>
        public MstUser GetUserDeviceDetails(string empCode, string tenantCode)
        {
            SetContext(tenantCode);
            return _context.Set<MstUser>().FirstOrDefault(p => p.EmployeeCode == empCode);
        }

        public int GetUserCount(string tenantCode)
        {
            SetContext(tenantCode);
            // Rows with UserId 0 or below are excluded from the count, along with inactive and
            // deleted users.
            return _context.Set<MstUser>().Where(p => p.IsActive == true && p.IsDelete == false && p.UserId > 0).Count();
        }

        /// <summary>
        /// Selects the passed tenant with SetContext before reading the user's active service
        /// centers.
        /// </summary>
        public List<ServiceCenter> GetServiceCentersByUser(int userId, string company, string tenantCode)
        {
            SetContext(tenantCode);
            // Distinct applies to the four projected fields. For example, two rows that differ
            // only in a column not projected come back as one ServiceCenter.
            return _context.Set<MstCompanyAndServiceCenterDetail>().Where(p => p.UserId == userId && p.Company == company && p.IsDelete == false)
            .Select(m => new ServiceCenter
            {
                Company = m.Company,
                ServCntr = m.ServiceCenter,
                DefaultServiceCenter = m.DefaultServiceCenter,
                DefaultCompany = m.DefaultCompany
            }).Distinct().ToList();
        }

        public List<ServiceCenter> GetServiceCentersByUserWithBannerDtls(int userId, string company, string tenantCode)
        {
            SetContext(tenantCode);
            // Uses the same filter and projection as GetServiceCentersByUser, and then fills in
            // BannerPath for each result.
            var modelData = _context.MstCompanyAndServiceCenterDetail.Where(x => x.Company == company && x.IsDelete == false && x.UserId == userId)
            .Select(y => new ServiceCenter
            {
                Company = y.Company,
                ServCntr = y.ServiceCenter,
                DefaultServiceCenter = y.DefaultServiceCenter,
                DefaultCompany = y.DefaultCompany,

            }).Distinct().ToList();

            // Runs one extra banner query per service center, so three results mean three lookups.
            // BannerPath stays null when no undeleted banner configuration matches that company
            // and service center. With several matches, an unordered first one is taken.
            foreach (var SC in modelData)
            {
                SC.BannerPath = _context.MstReportBannerConfiguration
                                .Where(x => x.IsDelete == false && x.ServiceCenter == SC.ServCntr
                                                                && x.Company == SC.Company)
                                .Select(y => y.BannerPath).FirstOrDefault();
            }
            return modelData;
        }

        /// <summary>
        /// This overload has no SetContext, unlike the tenant-aware one. It also keeps rows with
        /// IsDelete true and returns entity objects with only Company, ServiceCenter and
        /// DefaultServiceCenter filled.
        /// </summary>
        public List<MstCompanyAndServiceCenterDetail> GetServiceCentersByUser(int userId, string company)
        {
            return _context.Set<MstCompanyAndServiceCenterDetail>().Where(p => p.UserId == userId && p.Company == company)
            .Select(m => new MstCompanyAndServiceCenterDetail
            {
                Company = m.Company,
                ServiceCenter = m.ServiceCenter,
                DefaultServiceCenter = m.DefaultServiceCenter
            }).Distinct().ToList();
        }

        /// <summary>
        /// The notification lookups below take no tenant code and read from the current _context.
        /// Each returns only rows whose IsDelete is false, or an empty list.
        /// </summary>
        public List<TrnNotifSetup> GetNotifSetup(int functionalId, short moduleId)
        {
            return _context.Set<TrnNotifSetup>().Where(p => p.FunctionalPointId == functionalId && p.ModuleId == moduleId && p.IsDelete == false).ToList();
        }

        public List<TrnNotifSetupAdvanced> GetNotifSetupAdv(int notifSetupId)
        {
            return _context.Set<TrnNotifSetupAdvanced>().Where(p => p.NotifSetupId == notifSetupId && p.IsDelete == false).ToList();
        }

        public List<TrnNotifTemplateSetup> GetNotifTemplateSetupByFP(int functionalId, short moduleId)
        {
            return _context.Set<TrnNotifTemplateSetup>().Where(p => p.FunctionalPointId == functionalId && p.ModuleId == moduleId && p.IsDelete == false).ToList();
        }

        /// <summary>
        /// Filters on TemplateSetupId instead of functional point and module. It still returns a
        /// list, which is empty when the id is unknown or deleted.
        /// </summary>
        public List<TrnNotifTemplateSetup> GetNotifTemplateSetupByFP(int templateSetupId)
        {
            return _context.Set<TrnNotifTemplateSetup>().Where(p => p.TemplateSetupId == templateSetupId && p.IsDelete == false).ToList();
        }

        /// <summary>
        /// Only the e-mail and SMS recipient fields and the audit fields are copied, so all other
        /// columns keep their stored values. When no row matches NotifSetUpId, it returns null
        /// without saving.
        /// </summary>
        public TrnNotifSetup UpdateNotifSetUp(NotificationSetUp tempSetUp)
        {
            try
            {
                SetContext(tempSetUp.TenantCode);
                var trnNotifSetup = _context.TrnNotifSetup.FirstOrDefault(r => r.NotifSetupId == tempSetUp.NotifSetUpId);

                if (trnNotifSetup != null)
                {
                    trnNotifSetup.EmailGenTo = tempSetUp.EmailGenTo;
                    trnNotifSetup.EmailGenCc = tempSetUp.EmailGenCc;
                    trnNotifSetup.SmsgenTo = tempSetUp.SMSGenTo;
                    trnNotifSetup.SmsgenCc = tempSetUp.SMSGenCc;
                    trnNotifSetup.ModifiedBy = tempSetUp.ModifiedBy;
                    trnNotifSetup.ModifiedOn = tempSetUp.ModifiedOn;
                    _context.SaveChanges();
                }
                return trnNotifSetup;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public TrnNotifSetupAdvanced UpdateNotifAdvSetUp(TrnNotifSetupAdvanced trnNotifAdv, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);

                // This null check comes after SetContext has already switched the tenant, so a
                // null input still leaves _context on tenantCode.
                if (trnNotifAdv == null)
                {
                    return null;
                }

                // Matches on NotifSetupAdvId. Because NotifSetupId is copied too, an update can
                // move the advanced row under a different setup. It returns null and saves nothing
                // when no row matches.
                var trnNotifSetupAdv = _context.TrnNotifSetupAdvanced.FirstOrDefault(r => r.NotifSetupAdvId == trnNotifAdv.NotifSetupAdvId);

                if (trnNotifSetupAdv != null)
                {
                    trnNotifSetupAdv.NotifSetupId = trnNotifAdv.NotifSetupId;
                    trnNotifSetupAdv.SendToId = trnNotifAdv.SendToId;
                    trnNotifSetupAdv.Email = trnNotifAdv.Email;
                    trnNotifSetupAdv.EmailTime = trnNotifAdv.EmailTime;
                    trnNotifSetupAdv.EmailIsSum = trnNotifAdv.EmailIsSum;
                    trnNotifSetupAdv.Sms = trnNotifAdv.Sms;
                    trnNotifSetupAdv.Smstime = trnNotifAdv.Smstime;
                    trnNotifSetupAdv.SmsisSum = trnNotifAdv.SmsisSum;
                    trnNotifSetupAdv.Push = trnNotifAdv.Push;
                    trnNotifSetupAdv.PushTime = trnNotifAdv.PushTime;
                    trnNotifSetupAdv.PushIsSum = trnNotifAdv.PushIsSum;
                    trnNotifSetupAdv.ModifiedBy = trnNotifAdv.ModifiedBy;
                    trnNotifSetupAdv.ModifiedOn = trnNotifAdv.ModifiedOn;
                    _context.SaveChanges();
                }
                return trnNotifSetupAdv;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Finds the setup by primary key and flags it. The advanced rows under the setup are not
        /// flagged here; DeleteNotifAdvSetUp handles those.
        /// </summary>
        public void DeleteNotifSetUp(int id, string tenantCode, string deleteDate)
        {
            try
            {
                SetContext(tenantCode);
                TrnNotifSetup trnNotifSetup;

                trnNotifSetup = _context.Set<TrnNotifSetup>().Find(id);

                if (trnNotifSetup != null)
                {
                    trnNotifSetup.IsDelete = true;
                    trnNotifSetup.DeletedDate = Convert.ToDateTime(deleteDate);
                }

                _context.SaveChanges();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Here id is a NotifSetupId, so every advanced row under that setup is flagged. Rows
        /// already deleted match as well and get their DeletedDate overwritten.
        /// </summary>
        public void DeleteNotifAdvSetUp(int id, string tenantCode, string deleteDate)
        {
            try
            {
                SetContext(tenantCode);
                List<TrnNotifSetupAdvanced> trnNotifSetupAdv = _context.TrnNotifSetupAdvanced.Where(r => r.NotifSetupId == id).ToList();
                if (trnNotifSetupAdv.Count() > 0)
                {
                    // SaveChanges runs once per row, so a failure midway leaves the earlier rows
                    // saved. A bad deleteDate throws on the first row, before anything is saved.
                    for (int i = 0; i < trnNotifSetupAdv.Count(); i++)
                    {
                        trnNotifSetupAdv[i].IsDelete = true;
                        trnNotifSetupAdv[i].DeletedDate = Convert.ToDateTime(deleteDate);
                        _context.SaveChanges();
                    }

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the first undeleted setup that matches module, functional point, company,
        /// service center and the default flag, or null. No SetContext is called.
        /// </summary>
        public TrnNotifSetup CheckNotifTempExists(short moduleId, int funcPtId, string company, string serviceCen, bool isDefault)
        {
            return _context.Set<TrnNotifSetup>().FirstOrDefault(p => p.ModuleId == moduleId && p.FunctionalPointId == funcPtId && p.Company == company && p.IsDefault == isDefault && p.ServiceCenter == serviceCen && p.IsDelete == false);
        }
        #region Template Setup

        /*Below method is to fetch template attributes data*/
        public List<TemplateAttribute> GetTemplateAttributes(int functPtId, string type, bool isSumarrized)
        {
            // Has no IsDelete filter and no SetContext. Returns only the value and text pairs for
            // the functional point, type and summarized flag.
            return _context.Set<MstNotifTemplateAttribute>().Where(m => m.FunctionalPointId == functPtId && m.Type == type && m.IsSummarized == isSumarrized)
               .Select(m => new TemplateAttribute
               {
                   AttributeValue = m.AttributeValue,
                   AttributeText = m.AttributeText
               }).ToList();
        }

        #endregion

        public List<MstModule> GetModules()
        {
            try
            {
                // AsEnumerable loads every MstModule row first, so Where, Distinct and OrderBy run
                // in memory and not in the database. Distinct uses MstModule's own equality, and
                // the result is sorted by ModuleId ascending.
                return _context.Set<MstModule>().AsEnumerable().Where(x => x.IsActive == true).Select(m => new MstModule
                {
                    ModuleId = m.ModuleId,
                    ModuleName = m.ModuleName

                }).Distinct().OrderBy(x => x.ModuleId).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public List<MstActivityTypes> GetAllActivities()
        {
            try
            {
                // Filters on IsEnable in memory after loading every activity type, and returns the
                // full entities.
                return _context.Set<MstActivityTypes>().AsEnumerable().Where(p => p.IsEnable == true).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public List<MstNotifFunctionalPoint> GetActions(int moduleId)
        {
            // Returns id and description pairs for the module, with no IsDelete filter and no
            // SetContext.
            return _context.Set<MstNotifFunctionalPoint>().Where(p => p.ModuleId == moduleId)
                .Select(m => new MstNotifFunctionalPoint
                {
                    FunctionalPointId = m.FunctionalPointId,
                    FunctionalPointDescription = m.FunctionalPointDescription
                }).Distinct().ToList();
        }

        public List<MstNotifSendTo> GetSendToList()
        {
            // Returns every send-to entry, with no filtering.
            return _context.Set<MstNotifSendTo>()
                .Select(m => new MstNotifSendTo
                {
                    SendToId = m.SendToId,
                    SendToName = m.SendToName
                }).Distinct().ToList();
        }

        /// <summary>
        /// The stored Type is lowercased, but type is compared as passed. For example, "email" can
        /// match a stored "Email", but a passed "Email" never matches anything.
        /// </summary>
        public TrnNotifTemplateSetup CheckNotifTempExists(short moduleId, int funcPtId, string company, string serviceCen, bool isDefault,
            bool isSummarized, string lang, short sendTo, string type)
        {
            return _context.Set<TrnNotifTemplateSetup>()
               .FirstOrDefault(p => p.ModuleId == moduleId && p.FunctionalPointId == funcPtId &&
               p.Company == company && p.ServiceCenter == serviceCen && p.IsDefault == isDefault &&
               p.IsSummarized == isSummarized && p.Culture == lang && p.SendToId == sendTo && p.Type.ToLower() == type && p.IsDelete == false);
        }

        /// <summary>
        /// Finds the template by primary key and flags it. An unparsable deleteDate throws before
        /// the save only when the row exists.
        /// </summary>
        public void DeleteTemplateSetUp(int id, string tenantCode, string deleteDate)
        {
            try
            {
                SetContext(tenantCode);
                TrnNotifTemplateSetup trnNotifTempSetUp;

                trnNotifTempSetUp = _context.Set<TrnNotifTemplateSetup>().Find(id);

                if (trnNotifTempSetUp != null)
                {
                    trnNotifTempSetUp.IsDelete = true;
                    trnNotifTempSetUp.DeletedDate = Convert.ToDateTime(deleteDate);
                }

                _context.SaveChanges();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The new instance is replaced at once by the query result, so null comes back when no
        /// template matches TemplateSetUpId. Only IsActive, Subject, Body (taken from TemplateBody)
        /// and the audit fields change.
        /// </summary>
        public TrnNotifTemplateSetup UpdateTemplateSetUp(TemplateSetUp tempSetUp)
        {
            try
            {
                SetContext(tempSetUp.TenantCode);
                TrnNotifTemplateSetup templateSetUp = new TrnNotifTemplateSetup();
                templateSetUp = _context.TrnNotifTemplateSetup.FirstOrDefault(r => r.TemplateSetupId == tempSetUp.TemplateSetUpId);

                if (templateSetUp != null)
                {
                    templateSetUp.IsActive = tempSetUp.IsActive;
                    templateSetUp.Subject = tempSetUp.Subject;
                    templateSetUp.Body = tempSetUp.TemplateBody;
                    templateSetUp.ModifiedOn = tempSetUp.ModifiedOn;
                    templateSetUp.ModifiedBy = tempSetUp.ModifiedBy;
                    _context.SaveChanges();
                }
                return templateSetUp;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns each country's id, name and dialing code, with Distinct applied to those three
        /// fields.
        /// </summary>
        public List<MstCountry> GetCountryList()
        {
            return _context.Set<MstCountry>()
                .Select(m => new MstCountry
                {
                    CountryId = m.CountryId,
                    CountryName = m.CountryName,
                    DialingCode = m.DialingCode,

                }).Distinct().ToList();
        }
        /// <summary>
        /// Returns the first app with this client name and module, or null. It reads from the
        /// current _context.
        /// </summary>
        public MstAuthorizedApps CheckAuthAppsExists(string clientName, int moduleId)
        {
            return _context.Set<MstAuthorizedApps>()
             .FirstOrDefault(p => p.ModuleId == moduleId && p.ClientName == clientName);
        }
    }
}
