/*
 * Reads and writes the tenant's data for form-engine reports and for users who sign in by one-time
 * password. Most methods first call SetContext with the tenant code and then run an Entity
 * Framework query or save through the shared _context. A few methods skip that call and use
 * _context as it already stands, so which database they hit depends on earlier calls. Email and
 * phone values of OTP users are stored in encrypted form, and insert, update and delete all find
 * rows by encrypting the plain email first. Each catch block rethrows the exception unchanged.
 */
using eForms.Data.Local.Models;
using eForms.Model.FormEngine;
using eForms.Model.Master;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;

namespace eForms.Data.Local
{
    public partial class LocalRepository
    {

        #region FormEngine

        #region Cover
        /// <summary>
        /// Builds a download entry for each live file of the given type that belongs to any of the
        /// listed transactions. Ids are matched as strings, so each entry in transactionIDs must
        /// look the way TransactionId.ToString() prints it.
        /// </summary>
        public List<DownloadUrl> GetFilesPath(List<string> transactionIDs, string fileType,
            string APIUrl, string tenantCode, string callFrom = "")
        {
            SetContext(tenantCode);
            return _context.Set<TrnFileUploadDetails>()
                .Where(p => transactionIDs.Contains(p.TransactionId.ToString()) && p.FileType == fileType && p.IsDelete == false)
                .Select(m => new DownloadUrl()
                {
                    fileurl = APIUrl + m.FileStagingPath + "&tenantCode=" + tenantCode + "&callFrom=" + callFrom,
                    filename = m.FileName,
                    reportName = m.FileName,
                    transactionId = m.TransactionId.ToString(),
                    thumbnailUrl = m.ThumbnailUrl
                })
                .ToList();
        }
        #endregion

        #region Fact Finder

        /// <summary>
        /// Does not call SetContext, so it queries _context as it stands. It returns null when no
        /// report with that id exists or the report is soft-deleted.
        /// </summary>
        public MstTemplateReport GetReportSettings(int reportId)
        {
            try
            {
                return _context.Set<MstTemplateReport>().Where(x => x.TemplateReportId == reportId && x.IsDelete == false).FirstOrDefault();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public List<MstQuestion> GetQuestionsBySection(int tempId, int queCategoryId, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // Returns the template's live questions in one category, ordered by Sequence.
                return _context.Set<MstQuestion>()
                    .Where(p => p.TemplateId == tempId && p.QuestionCategoryId == queCategoryId && p.IsDelete == false).OrderBy(z => z.Sequence).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public List<MstQuestion> GetQuestions(int tempId, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // Live questions only, with no ordering. GetAllQuestions below also returns
                // soft-deleted rows.
                return _context.Set<MstQuestion>()
                    .Where(p => p.TemplateId == tempId && p.IsDelete == false)
                    .ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public List<MstQuestion> GetAllQuestions(int tempId, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // Applies no IsDelete filter, so soft-deleted questions come back too.
                return _context.Set<MstQuestion>()
                    .Where(p => p.TemplateId == tempId).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public List<MstQuestionAnswerMapping> GetAnswerByQuestion(int queId, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // Returns every live answer mapping for one question, or an empty list when there
                // are none.
                return _context.Set<MstQuestionAnswerMapping>()
                    .Where(p => p.QuestionId == queId && p.IsDelete == false).ToList();
            }
            catch (Exception)
            {

                throw;
            }
        }
        public List<MstReportPanels> GetPanelsByLayoutId(int layoutId, string tenantCode)
        {

            try
            {
                SetContext(tenantCode);
                // Applies no IsDelete filter, so every panel row with that layout id is returned.
                return _context.Set<MstReportPanels>()
                    .Where(p => p.ReportLayoutId == layoutId).ToList();
            }
            catch (Exception)
            {

                throw;
            }

        }

        #endregion

        #endregion

        #region Master

        /// <summary>
        /// Compares email with the stored column as given. Because UpdateOTPUsers stores encrypted
        /// emails, a match needs the caller to pass the value in the same form. Inactive users are
        /// left out.
        /// </summary>
        public List<MstOTPUserDetails> GetOTPUserByEmail(string email, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                return _context.Set<MstOTPUserDetails>().Where(p => p.Email == email && p.IsActive == true).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }


        public TrnOTPHistory GetOTPUserByEmailAndOTP(string email, string OTP, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // Joins users to their OTP history on OTPUserDetailId and keeps the rows where
                // both email and OTP match. It orders them newest first, so a reused code resolves
                // to its latest issue. Only the history id and CreatedOn are filled in, and null
                // is returned when nothing matches.
                return _context.MstOTPUserDetails.Join(_context.TrnOTPHistory,
                                            c => c.OTPUserDetailId,
                                            b => b.OTPUserDetailId,
                                            (c, b) => new { c, b })
                                            .Where(h => h.c.Email == email && h.b.OTP == OTP).OrderByDescending(h => h.b.CreatedOn).Select(h => new TrnOTPHistory { TrnOTPHistoryId = h.b.TrnOTPHistoryId, CreatedOn = h.b.CreatedOn }).FirstOrDefault();
            }
            catch (Exception)
            {
                throw;
            }
        }


        public bool InsertTrnOTPHistory(string createdBy, int mstOTPUserDetailsId, string tenantCode, string OTP)
        {
            try
            {
                SetContext(tenantCode);
                // Records one issued OTP for an existing user row, stamped with UTC time, and
                // saves at once.
                TrnOTPHistory trnOTPHistory = new TrnOTPHistory();
                trnOTPHistory.OTPUserDetailId = mstOTPUserDetailsId;
                trnOTPHistory.CreatedOn = DateTime.UtcNow;
                trnOTPHistory.CreatedBy = createdBy;
                trnOTPHistory.OTP = OTP;

                _context.Set<TrnOTPHistory>().Add(trnOTPHistory);
                _context.SaveChanges();
            }
            catch (Exception)
            {
                throw;
            }

            return false;
        }

        public List<MstOTPUserDetails> GetOTPUsers(string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // Returns every row, including inactive users.
                return _context.Set<MstOTPUserDetails>().ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Inserts new OTP users and updates existing ones, then returns "inserted|updated". For
        /// example, three new entries with one null email and two update entries with one match in
        /// the table give "2|1". Entries whose Email is null are skipped in both lists.
        /// </summary>
        public string UpdateOTPUsers(List<OTPUserDetails> newOTPUserList, List<OTPUserDetails> updateOTPUserList, string insertedBy, string tenantCode)
        {
            try
            {
                GeneratePassword generatePassword = new GeneratePassword();
                int countIns = 0, countUpd = 0;
                SetContext(tenantCode);
                var saveList = new List<MstOTPUserDetails>();

                List<MstOTPUserDetails> _mstOTPUserDetails = new List<MstOTPUserDetails>();
                List<MstOTPUserDetails> _mstOTPUserDetailsUpd = new List<MstOTPUserDetails>();
                //Add
                if (newOTPUserList.Where(x => x.Email != null).ToList().Count > 0)
                {
                    for (int i = 0; i < newOTPUserList.Count; i++)
                    {
                        if (newOTPUserList[i].Email == null)
                            continue;
                        MstOTPUserDetails _newMstOTPUserDetails = new MstOTPUserDetails();
                        _newMstOTPUserDetails.Email = generatePassword.Encrypt(newOTPUserList[i].Email);
                        // A missing phone is stored as an empty string, not as encrypted null.
                        _newMstOTPUserDetails.Phone = (newOTPUserList[i].Phone != null) ? generatePassword.Encrypt(newOTPUserList[i].Phone) : string.Empty;
                        _newMstOTPUserDetails.IsActive = newOTPUserList[i].IsActive;
                        _newMstOTPUserDetails.CreatedBy = insertedBy;
                        _newMstOTPUserDetails.CreatedOn = DateTime.UtcNow;
                        _newMstOTPUserDetails.ModifiedBy = insertedBy;
                        _newMstOTPUserDetails.ModifiedOn = DateTime.UtcNow;
                        _newMstOTPUserDetails.UserName = newOTPUserList[i].UserName;
                        _mstOTPUserDetails.Add(_newMstOTPUserDetails);
                        countIns++;
                    }
                    _context.Set<MstOTPUserDetails>().AddRange(_mstOTPUserDetails);
                    _context.SaveChanges();
                }

                //Update
                if (updateOTPUserList.Where(x => x.Email != null).ToList().Count > 0)
                {
                    for (int i = 0; i < updateOTPUserList.Count; i++)
                    {
                        if (updateOTPUserList[i].Email == null)
                            continue;
                        // Finds the stored row by encrypting the incoming email. This only matches
                        // if Encrypt gives the same output for the same input every time. Entries
                        // with no matching row are not counted and are not inserted.
                        MstOTPUserDetails _updMstOTPUserDetails = _context.MstOTPUserDetails.FirstOrDefault(x => x.Email == generatePassword.Encrypt(updateOTPUserList[i].Email));
                        if (_updMstOTPUserDetails != null)
                        {
                            // Email is written back in encrypted form so later lookups by
                            // encrypted email still match it.
                            _updMstOTPUserDetails.Email = generatePassword.Encrypt(updateOTPUserList[i].Email);
                            _updMstOTPUserDetails.Phone = (updateOTPUserList[i].Phone != null) ? generatePassword.Encrypt(updateOTPUserList[i].Phone) : string.Empty;
                            _updMstOTPUserDetails.IsActive = updateOTPUserList[i].IsActive;
                            _updMstOTPUserDetails.ModifiedBy = insertedBy;
                            _updMstOTPUserDetails.ModifiedOn = DateTime.UtcNow;
                            _updMstOTPUserDetails.UserName = updateOTPUserList[i].UserName;
                            _mstOTPUserDetailsUpd.Add(_updMstOTPUserDetails);
                            countUpd++;
                        }
                    }
                    // This runs whenever any entry had an email, even if none matched. It then
                    // updates an empty range.
                    _context.Set<MstOTPUserDetails>().UpdateRange(_mstOTPUserDetailsUpd);
                    _context.SaveChanges();
                }

                return countIns.ToString() + "|" + countUpd.ToString();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Deletes OTP users by keys in the form "email|userName" and returns how many rows were
        /// removed. Each non-null key must contain "|" so that strKey[1] exists. Null keys are
        /// skipped.
        /// </summary>
        public int DeleteOTPUsers(List<string> delKeys)
        {
            try
            {
                GeneratePassword generatePassword = new GeneratePassword();
                int del = 0;
                List<MstOTPUserDetails> _mstOTPUserDetailsDel = new List<MstOTPUserDetails>();
                for (int i = 0; i < delKeys.Count; i++)
                {
                    if (delKeys[i] != null)
                    {
                        string[] strKey = delKeys[i].Split("|");
                        // The plain email from the key is encrypted to match the stored column,
                        // and the user name is compared as given. Every matching row is removed,
                        // so duplicates all go.
                        var matchingUsers = _context.MstOTPUserDetails.Where(x => x.Email == generatePassword.Encrypt(strKey[0])
                        && x.UserName == strKey[1])
                            .ToList();
                        if (matchingUsers != null)
                        {
                            _context.Set<MstOTPUserDetails>().RemoveRange(matchingUsers);
                            // Saves once per key. Rows removed for earlier keys stay deleted even
                            // if a later key throws.
                            _context.SaveChanges();
                            del = del + matchingUsers.Count;
                        }
                    }
                }

                return del;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public List<MstSearchField> GetSearchFields()
        {
            try
            {
                // Visible, live search fields, with exact duplicates removed by Distinct. This
                // method does not call SetContext.
                return _context.Set<MstSearchField>().Where(x => x.IsDelete == false && x.IsVisible == true).Distinct().ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public List<MstVendorMapping> GetAllVendors()
        {
            try
            {
                // Returns the whole vendor mapping table, unfiltered.
                return _context.MstVendorMapping.Select(x => x).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public string GetCountryCodeById(int countryCode)
        {
            try
            {
                // Looks up a country by its CountryId, despite the parameter name, and returns its
                // dialing code. It returns null when there is no such country.
                return _context.MstCountry.Where(x => x.CountryId == countryCode).Select(x => x.DialingCode).FirstOrDefault();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Sets the value and audit fields of the configuration row whose Key matches and saves
        /// them. It returns that tracked row. It returns null when appConfig is null or the key
        /// does not exist, and in that case nothing is saved.
        /// </summary>
        public MstApplicationConfiguration UpdateAppConfig(ApplicationConfiguration appConfig, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);

                if (appConfig != null)
                {

                    MstApplicationConfiguration result = _context.MstApplicationConfiguration.FirstOrDefault(x => x.Key == appConfig.Key);
                    if (result != null)
                    {
                        result.Value = appConfig.Value;
                        result.ModifiedBy = appConfig.ModifiedBy;
                        // ModifiedOn is taken from the caller instead of being stamped here, so
                        // the caller decides its time zone.
                        result.ModifiedOn = appConfig.ModifiedOn;
                        _context.SaveChanges();
                    }
                    return result;
                }
                return null;
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion
    }
}
