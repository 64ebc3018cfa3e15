/*
 * Reads and writes tenant-specific eForms data: user login lookups, company and service-centre
 * details, one JWT token row per user, report panels and questions, report layout configurations,
 * and report banners. Most public methods first call SetContext, which replaces the shared
 * _context with a new LocalDbContext for the tenant's database, and then query that context.
 * InsertReportLayout and UpdateReportLayout skip SetContext, so they use whatever context the
 * constructor or the latest SetContext call left in place. Writes are committed through
 * SaveChanges, often once per entity, so each save commits separately. Caught exceptions are
 * rethrown unchanged.
 */
using eForms.Data.Common;
using eForms.Data.Local.Models;
using eForms.Model.Common;
using eForms.Model.FormEngine;
using eForms.Model.Master;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace eForms.Data.Local
{
    public partial class LocalRepository
    {
        /// <summary>
        /// Shared by every method of the class; SetContext swaps it for a new tenant context, so
        /// later calls on the same instance keep using the last tenant selected.
        /// </summary>
        protected LocalDbContext _context;

        public object UserTimezone { get; private set; }

        private int ConnectionTimeOut = 3000;

        /// <summary>
        /// Stores the injected context, which serves any call made before the first SetContext.
        /// </summary>
        public LocalRepository(LocalDbContext context)
        {
            try
            {
                _context = context;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        #region Operation

        /// <summary>
        /// Looks up the tenant's eForms connection string through TenantHelper.Instance, builds SQL
        /// Server options from it and assigns a new LocalDbContext to _context. The previous
        /// context is simply replaced. If the tenant lookup returns null, the property access
        /// throws and the exception is rethrown.
        /// </summary>
        private void SetContext(string tenantCode)
        {
            try
            {
                string connString = "";
                TenantData tenantData = new TenantData();
                connString = TenantHelper.Instance.GetTenantData(tenantCode).eFormsConnString;
                DbContextOptionsBuilder<LocalDbContext> options = new DbContextOptionsBuilder<LocalDbContext>();
                options.UseSqlServer(connString);
                LocalDbContext context = new LocalDbContext(options.Options);
                _context = context;

            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Login lookup that returns the first matching user or null. IsADUser must equal the flag
        /// in both branches, so a directory user is never found through the password branch, and
        /// the reverse also holds.
        /// </summary>
        public MstUser GetbyParameters(string userName, string password, bool IsAdUser,string tenantCode)
        {
            this.SetContext(tenantCode);
            var query = _context.Set<MstUser>();
            if (IsAdUser)
            {
                // Directory users match on user name alone, ignoring case: "Admin" finds a stored
                // "admin".
                return query.FirstOrDefault(p => (p.UserName.ToLower() == userName.ToLower()) && p.IsADUser == IsAdUser);
            }
            else
            {
                // Non-directory users also need the stored Password to equal the given string
                // exactly.
                return query.FirstOrDefault(p => (p.UserName.ToLower() == userName.ToLower()) && p.Password == password && p.IsADUser == IsAdUser);
            }
        }
        /// <summary>
        /// Returns the user's first company and service-centre row, or null if there is none.
        /// </summary>
        public MstCompanyAndServiceCenterDetail GetbyParameters(Int32 userId, string tenantCode)
        {
            this.SetContext(tenantCode);
            var query = _context.Set<MstCompanyAndServiceCenterDetail>();
            return query.FirstOrDefault(p => (p.UserId == userId) );
            
        }
        /// <summary>
        /// Returns an unexecuted query bound to the context created here; it runs only when the
        /// caller enumerates it.
        /// </summary>
        public IEnumerable<MstCompanyAndServiceCenterDetail> GetComByParameters(Int32 userId, string tenantCode)
        {
            this.SetContext(tenantCode);
            var query = _context.Set<MstCompanyAndServiceCenterDetail>();
            return query.Where(p => (p.UserId == userId) );
                        
        }


        /// <summary>
        /// Upserts the token so each UserId keeps one row: an existing row gets the new token and
        /// date, otherwise the passed entity is added. The argument is always returned as passed,
        /// even when an existing row was updated instead.
        /// </summary>
        public TrnUserToken InsertJwtToken(TrnUserToken trnUserToken, string tenantCode)
        {
            try
            {
                //Set Context
                this.SetContext(tenantCode);

                //Add logic for insert or update token.
                var result = _context.TrnUserToken.FirstOrDefault(b => b.UserId == trnUserToken.UserId);
                // The found row is tracked by the context, so changing its properties and calling
                // SaveChanges updates it in place.
                if (result != null)
                {
                    result.JwtToken = trnUserToken.JwtToken;
                    result.CreatedDate = trnUserToken.CreatedDate;
                    _context.SaveChanges();
                }
                else
                {
                    _context.Set<TrnUserToken>().Add(trnUserToken);
                    _context.SaveChanges();
                }

            }
            catch (Exception ex)
            {
                throw;
            }
            return trnUserToken;
        }

      
        //Get Panel for a report page
        public IList GetReportPanels(int reportId, string tenantCode)
        {
            // Returns the panels of one report layout as anonymous objects with ReportPanelId and
            // ReportPanelName, leaving out the panel named "Banner". They come back through a
            // non-generic IList, so callers see plain objects.
            try
            {
                //Set Context
                this.SetContext(tenantCode);

                var query = _context.MstReportPanels.
                    Where(c => c.ReportLayoutId == reportId && c.ReportPanelName != "Banner");
                            
                   return query.Select(c => new { ReportPanelId = c.ReportPanelId, ReportPanelName = c.ReportPanelName }).ToList();
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        //Get Questions data
        public IList GetQuestions(int tempId, int queCategoryId, string tenantCode)
        {
            try
            {
                //Set Context
                this.SetContext(tenantCode);

               
                // Joins each active question of the template and category to its answer mappings,
                // excluding mappings with answer type id 16. A question with several mappings
                // yields one row per mapping, and a question whose only mappings have type 16
                // drops out.
                var query = from c in _context.MstQuestion
                            join b in _context.MstQuestionAnswerMapping on c.QuestionId equals b.QuestionId
                            where c.TemplateId == tempId && c.QuestionCategoryId == queCategoryId && c.IsDelete == false
                                  && b.AnswerTypeId != 16
                            orderby c.Sequence

                            select new
                            {
                                c,
                                b

                            };
                // Projecting to three fields and applying Distinct collapses the duplicates from
                // the join: question 5 mapped to answer types 1 and 3 gives two joined rows but
                // one result.
                return query.Select(c => new
                {
                    QuestionId = c.c.QuestionId,
                    QuestionText = c.c.QuestionText,
                    Sequence = c.c.Sequence
                }).Distinct().ToList();

            }
            catch (Exception ex)
            {
                throw;
            }
        }

        //Insert report layout configuration
        public TemplateReport InsertReportLayout(ReportLayoutList reportLayoutList)
        {
            // Creates one template report header and one layout configuration row per entry in
            // lstRptActList, then returns the template id, the new report id and the template
            // name.
            TemplateReport tempReport = new TemplateReport();
            try
            {
                var trnId = 0;
                // The first active company and service-centre row, taken with no ordering,
                // supplies the default company and service centre used to pick a banner.
                var query = _context.MstCompanyAndServiceCenterDetail.Where(c => c.IsDelete == false);
                var select = query.Select(c => new { DefaultCompany = c.DefaultCompany, DefaultServiceCenter = c.DefaultServiceCenter });
                var def = select.FirstOrDefault();
                string defCom = "";
                string defSC = "";
                string bannerPath = string.Empty;
                if (def != null)
                {
                    defCom = def.DefaultCompany;
                    defSC = def.DefaultServiceCenter;
                }

                // The banner lookup runs only when both defaults are non-empty; otherwise
                // bannerPath stays empty.
                if (defCom != "" && defSC != "")
                {
                    var queryBan = _context.MstReportBannerConfiguration.Where(c => c.IsDelete == false && c.Company == defCom && c.ServiceCenter == defSC);


                    var selectBan = queryBan.Select(c => new { BannerPath = c.BannerPath });
                    if (selectBan != null)
                    {
                        // FirstOrDefault gives null when no active banner configuration matches,
                        // so bannerPath can be stored as null.
                        bannerPath = selectBan.Select(x => x.BannerPath).FirstOrDefault();
                    }
                }


                var templateReport = new MstTemplateReport();

                if (templateReport != null)
                {
                    // TemplateId, ReportLayoutId and ReportNumbering come from the first list
                    // entry; First throws InvalidOperationException on an empty list before
                    // anything is saved.
                    templateReport.TemplateId = reportLayoutList.lstRptActList.Select(x => x.TemplateId).First();
                    templateReport.ReportLayoutId = reportLayoutList.lstRptActList.Select(x => x.ReportLayoutId).First();
                    templateReport.ReportNumbering = reportLayoutList.lstRptActList.Select(x => x.ReportNumbering).First();
                    templateReport.TemplateReportName = reportLayoutList.TemplateReportName;
                    templateReport.CreatedBy = reportLayoutList.CreatedBy;
                    templateReport.CreatedOn = reportLayoutList.CreatedOn;
                    templateReport.IsDelete = false;
                    templateReport.BannerPath = bannerPath;
                    templateReport.Orientation = reportLayoutList.Orientation;

                    _context.Set<MstTemplateReport>().Add(templateReport);
                    // The header is saved first so that its TemplateReportId, read next, can be
                    // written into every configuration row as trnId.
                    _context.SaveChanges();
                    trnId = templateReport.TemplateReportId;
                }
                var tempNameCol = _context.MstTemplateMaster.Where(t => t.TemplateId == reportLayoutList.lstRptActList.Select(x => x.TemplateId).First()).
                    Select(t => t.TemplateName);
                if (templateReport != null)
                {
                    tempReport.TemplateId = templateReport.TemplateId;
                    tempReport.TemplateReportId = templateReport.TemplateReportId;
                    // ToList()[0] throws ArgumentOutOfRangeException when no template has this id,
                    // after the header has already been saved.
                    tempReport.TemplateName = Convert.ToString(tempNameCol.ToList()[0]);
                }
                foreach (var item in reportLayoutList.lstRptActList)
                {
                    var report = new MstReportLayoutConfiguration();
                    if (report != null)
                    {
                        report.TemplateId = item.TemplateId;
                        report.ReportLayoutId = item.ReportLayoutId;
                        report.ReportPanelId = item.ReportPanelId;
                        report.QuestionCategoryId = item.QuestionCategoryId;
                        report.QuestionCategorySequence = item.QuestionCategorySequence;
                        // Trim is called on QuestionIdList, so a null list throws partway through,
                        // leaving the rows saved earlier in place.
                        report.QuestionIdList = item.QuestionIdList.Trim();
                        report.CreatedBy = reportLayoutList.CreatedBy;
                        report.CreatedOn = reportLayoutList.CreatedOn;
                        report.TemplateReportId = trnId;
                        report.IsAnsSame = Convert.ToBoolean(item.IsAnsSame);
                        report.IsDelete = false;


                        _context.Set<MstReportLayoutConfiguration>().Add(report);
                        _context.SaveChanges();


                    }
                }
            }
            catch (Exception ex)
            {
                throw;
            }
            return tempReport;
        }

        //Update report layout configuration
        public TemplateReport UpdateReportLayout(ReportLayoutList reportLayoutList)
        {
            // Replaces a report's layout. Every active configuration row for the template and
            // report is soft-deleted, one new row is added per list entry, and the header's
            // numbering, layout and orientation are updated. Old rows stay in the table with
            // IsDelete set.
            TemplateReport tempReport = new TemplateReport();
            try
            {
                // FirstOrDefault gives 0 and false on an empty list. No rows then match template
                // 0, none are added, the header receives ReportNumbering false and ReportLayoutId
                // 0, and the name lookup for template 0 throws unless such a template exists.
                int tempId = reportLayoutList.lstRptActList.Select(b => b.TemplateId).FirstOrDefault();
                int templateRptId = reportLayoutList.TemplateReportId;
                bool reportNumbering = reportLayoutList.lstRptActList.Select(b => b.ReportNumbering).FirstOrDefault();
                int reportLayoutId = reportLayoutList.lstRptActList.Select(b => b.ReportLayoutId).FirstOrDefault();
                var queryActConfig = _context.MstReportLayoutConfiguration.Where(c => c.TemplateId == tempId && c.TemplateReportId == templateRptId &&
                      c.IsDelete == false).ToList();
                foreach (var r in queryActConfig)
                {
                    if (r != null)
                    {
                        r.ModifiedBy = reportLayoutList.ModifiedBy;
                        r.ModifiedOn = reportLayoutList.ModifiedOn;
                        r.IsDelete = true;
                        // Each soft delete is committed immediately, before any replacement row is
                        // inserted.
                        _context.SaveChanges();
                    }
                }

                //remove and insert if any changes in actions
                foreach (var item in reportLayoutList.lstRptActList)
                {
                    var report = new MstReportLayoutConfiguration
                    {
                        TemplateId = item.TemplateId,
                        TemplateReportId = templateRptId,
                        ReportLayoutId = item.ReportLayoutId,
                        ReportPanelId = item.ReportPanelId,
                        QuestionCategoryId = item.QuestionCategoryId,
                        QuestionCategorySequence = item.QuestionCategorySequence,
                        QuestionIdList = item.QuestionIdList.Trim(),
                        IsAnsSame = item.IsAnsSame,
                        CreatedBy = reportLayoutList.ModifiedBy,
                        CreatedOn = reportLayoutList.ModifiedOn,
                        IsDelete = false,
                    };

                    _context.Set<MstReportLayoutConfiguration>().Add(report);
                    _context.SaveChanges();


                }


                var template = _context.MstTemplateReport
                    .Where(x => x.TemplateReportId == templateRptId)
                    .FirstOrDefault();
                // The header update is skipped when no template report has this id, but the
                // configuration changes above are already saved.
                if (template != null)
                {
                    template.ReportNumbering = reportNumbering;
                    template.ReportLayoutId = reportLayoutId;
                    template.Orientation = reportLayoutList.Orientation;
                    _context.SaveChanges();
                }
                var tempNameCol = _context.MstTemplateMaster.Where(t => t.TemplateId == tempId).
                    Select(t => t.TemplateName);
                tempReport.TemplateId = tempId;
                tempReport.TemplateReportId = templateRptId;
                tempReport.TemplateName = Convert.ToString(tempNameCol.ToList()[0]);

            }
            catch (Exception ex)
            {
                throw;
            }
            return tempReport;
        }

        //Delete report banner
        public string DeleteReportBanner(int reportId, string tenantCode)
        {
            // Finds the report by primary key and clears its banner to an empty byte array and an
            // empty path. SaveChanges runs either way, and "true" is returned even when no report
            // was found.
            try
            {
                this.SetContext(tenantCode);
                var query = _context.Set<MstTemplateReport>();
                var template = query.Find(reportId);
                if (template != null)
                {
                    template.Banner = new byte[0];
                    template.BannerPath = "";
                }
                _context.SaveChanges();
                return "true";
            }
            catch (Exception ex)
            {
                throw;
            }
        }


        //Delete report banner
        public string DeleteCurrentBannerForSC(List<CompanyServiceCentre> lstCompSC, string tenantCode, string userId)
        {
            // For each company and service-centre pair, clears and soft-deletes the first active
            // banner configuration. If a pair has several active rows, only one is changed per
            // call.
            try
            {
                this.SetContext(tenantCode);
                foreach(var compSC in lstCompSC)
                {
                    var query = _context.Set<MstReportBannerConfiguration>().Where(x => x.IsDelete == false && x.Company == compSC.Company && x.ServiceCenter == compSC.ServiceCenter).FirstOrDefault();
                    if (query != null)
                    {
                        query.Banner = new byte[0];
                        query.BannerPath = "";
                        query.IsDelete = true;
                        _context.SaveChanges();
                    }
                }
                
                return "true";
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        //Get report banner
        public byte[] GetReportBanner(int reportId, string tenantCode)
        {
            // Returns the banner bytes of an active template report, or null when none matches. A
            // banner cleared by DeleteReportBanner comes back as an empty array rather than null.
            try
            {
                this.SetContext(tenantCode);
                var query = _context.Set<MstTemplateReport>();
                var banner = query.Where(x => x.TemplateReportId == reportId && x.IsDelete == false).Select(x => x.Banner).FirstOrDefault();

                return banner;
            }
            catch (Exception ex)
            {
                throw;
            }
        }


    }

    #endregion Operation

}
