/*
 * Serves report-layout work for form templates, one tenant at a time. Every public method turns a
 * tenant code into a database context, then either calls stored procedures through DBHelper or
 * hands the work to LocalRepository. Layout lists, template-to-layout mappings, report names,
 * numbering flags and orientation are read or written directly. Banner images are written under a
 * configured folder and then recorded. The HTML methods load a report configuration, have
 * DocumentManager build the HTML, store its path through SaveTemplateReportHtmlPath and can render
 * a preview PDF. GetReportData builds an editor view from layouts, sections, questions and saved
 * settings, using GetQuestionsInfo and GetAllQuestionsInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using eForms.Data.Common;
using eForms.Model.Common;
using eForms.Model.FormEngine;
using eForms.Model.Master;
using eForms.Data.Local;
using Microsoft.Extensions.Caching.Distributed;
using System.Data;
using eForms.Logging;
using Newtonsoft.Json;
using eForms.Data.Local.Models;
using eForms.DocumentManagement;
using System.IO;
using ClosedXML.Excel;
using eForms.Master;

namespace eForms.FormCreation
{
    /// <summary>
    /// The tenant code comes with each call, either as an argument or inside a model, so one
    /// instance can serve several tenants. Every catch block only rethrows, so database,
    /// file-system and repository errors reach the caller.
    /// </summary>
    public class ReportLayoutManager
    {
        /// <summary>
        /// Overwritten with a new TenantHelper at the start of each method that reads it, so
        /// nothing from an earlier call is reused through this field.
        /// </summary>
        TenantHelper tenantHelper;
        /// <summary>
        /// Shared by most LocalRepository-based methods to build a tenant context. RestrictReport,
        /// IsReportRestricted and UploadBanner create their own ConnectionSetting instead.
        /// </summary>
        ConnectionSetting cs = new ConnectionSetting();
        /// <summary>
        /// Passed to every DocumentManager this class creates and to the logger set up in the
        /// constructor.
        /// </summary>
        private readonly IDistributedCache _distributedCache;

        public ReportLayoutManager(IDistributedCache distributedCache)
        {
            _distributedCache = distributedCache;
            // The logger object is not stored; only its construction runs here.
            new NLogger(_distributedCache);
        }
        /// <summary>
        /// Reads every report layout from the tenant's common database. The procedure takes no
        /// parameters, hence the null parameter list.
        /// </summary>
        public List<ReportLayout> GetAllReportLayout(string tenantCode)
        {
            try
            {
                List<ReportLayout> listReportLayout = new List<ReportLayout>();
                tenantHelper = new TenantHelper();
                ReportLayout reportLayout;
                DBHelper dbtemplate = new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.Common);

                using (DbDataReader drtemplate = dbtemplate.GetDataReader(DBPropertyLocal.GetAllReportLayout, null, CommandType.StoredProcedure))
                {

                    // A null reader, or one without rows, leaves the list empty, so callers get an
                    // empty list rather than null.
                    if (drtemplate != null && drtemplate.HasRows)
                    {
                        while (drtemplate.Read())
                        {
                            reportLayout = new ReportLayout();
                            // Convert.ToInt32 throws on a DBNull id, and the catch rethrows it.
                            reportLayout.ReportLayoutId = Convert.ToInt32(drtemplate["ReportLayoutId"]);
                            reportLayout.ReportLayoutName = Convert.ToString(drtemplate["ReportLayoutName"]);
                            reportLayout.ReportIconPath = Convert.ToString(drtemplate["ReportIconPath"]);
                            listReportLayout.Add(reportLayout);

                        }
                    }
                }
                return listReportLayout;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Lists the layouts mapped to reportLayoutIn.TemplateId. Only TenantCode and TemplateId
        /// are read from the input object.
        /// </summary>
        public List<ReportLayout> GetTemplateReportLayoutMapping(ReportLayout reportLayoutIn)
        {
            try
            {
                List<ReportLayout> listReportLayout = new List<ReportLayout>();
                tenantHelper = new TenantHelper();
                DBHelper dbtemplate = new DBHelper(tenantHelper.GetTenantData(reportLayoutIn.TenantCode), DBHelper.DatabaseType.Common);
                ReportLayout reportLayout;

                // Client parameters initialization
                List<DbParameter> dbParams = new List<DbParameter>
                {
                    dbtemplate.GetParameter(DBParameterLocal.TemplateId, reportLayoutIn.TemplateId)
                };
                // SP call
                using (DbDataReader drtemplate = dbtemplate.GetDataReader(DBPropertyLocal.GetTemplateReportLayoutMapping, dbParams, CommandType.StoredProcedure))
                {
                    if (drtemplate != null && drtemplate.HasRows)
                    {
                        while (drtemplate.Read())
                        {
                            reportLayout = new ReportLayout();
                            reportLayout.ReportLayoutId = Convert.ToInt32(drtemplate["ReportLayoutId"]);
                            reportLayout.ReportLayoutName = Convert.ToString(drtemplate["ReportLayoutName"]);
                            reportLayout.ReportIconPath = Convert.ToString(drtemplate["TemplateId"]);
                            listReportLayout.Add(reportLayout);

                        }
                    }
                }
                return listReportLayout;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Sends the template's layout mappings to the procedure as one table-valued parameter,
        /// together with TemplateId, and returns the rows the procedure yields.
        /// </summary>
        public List<TemplateReport> SaveTemplateReportLayoutMapping(ListTemplateReport lstTemplateReport)
        {
            try
            {
                List<TemplateReport> listTemplateReport = new List<TemplateReport>();
                tenantHelper = new TenantHelper();
                DBHelper dbtemplate = new DBHelper(tenantHelper.GetTenantData(lstTemplateReport.TenantCode), DBHelper.DatabaseType.Common);
                TemplateReport templateReport;

                // Columns added by name only are string-typed, so each id is held in this table as
                // its text form.
                DataTable templateReportTable = new DataTable();

                // SQL Server matches a DataTable's columns to a table-valued parameter by
                // position, so the order of these Add calls has to follow the table type's column
                // order.
                templateReportTable.Columns.Add("TemplateReportId");
                templateReportTable.Columns.Add("TemplateId");
                templateReportTable.Columns.Add("ReportLayoutId");

                // An empty list still sends a table with no rows. A null lstTemplateReport member
                // throws NullReferenceException here.
                foreach (TemplateReport s in lstTemplateReport.lstTemplateReport)
                {
                    DataRow row = templateReportTable.NewRow();
                    row["TemplateReportId"] = s.TemplateReportId;
                    row["TemplateId"] = s.TemplateId;
                    row["ReportLayoutId"] = s.ReportLayoutId;
                    templateReportTable.Rows.Add(row);
                }

                // Client parameters initialization
                List<DbParameter> dbParams = new List<DbParameter>
                {
                    dbtemplate.GetParameter(DBParameterLocal.TemplateId, lstTemplateReport.TemplateId),
                    dbtemplate.GetParameter(DBParameterLocal.tblTemplateReport, templateReportTable)
                };
                // SP call
                using (DbDataReader drtemplate = dbtemplate.GetDataReader(DBPropertyLocal.SaveTemplateReportLayoutMapping, dbParams, CommandType.StoredProcedure))
                {
                    if (drtemplate != null && drtemplate.HasRows)
                    {
                        while (drtemplate.Read())
                        {
                            // Each returned row becomes a new TemplateReport. Convert.ToInt32
                            // throws if any of the three columns is DBNull.
                            templateReport = new TemplateReport();
                            templateReport.TemplateReportId = Convert.ToInt32(drtemplate["TemplateReportId"]);
                            templateReport.TemplateId = Convert.ToInt32(drtemplate["TemplateId"]);
                            templateReport.ReportLayoutId = Convert.ToInt32(drtemplate["ReportLayoutId"]);
                            listTemplateReport.Add(templateReport);

                        }
                    }
                }
                return listTemplateReport;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Writes one banner file per service centre in CompSCList and inserts a configuration row
        /// for each. Every centre gets the same rBC.Banner bytes.
        /// </summary>
        public void InsertReportBannerConfiguration(ReportBannerConfiguration rBC, AppConfigManager configManager)
        {
            try
            {
                
                tenantHelper = new TenantHelper();
                DBHelper dbtemplate = new DBHelper(tenantHelper.GetTenantData(rBC.TenantCode), DBHelper.DatabaseType.Common);
                foreach (CompanyServiceCentre c in rBC.CompSCList)
                {
                    // Entries without a service centre are skipped entirely: no folder, no file
                    // and no row.
                    if (c.ServiceCenter != null)
                    {
                        // The banner root setting is looked up again for every centre in the loop.
                        string bannerFolder = Convert.ToString(configManager.GetAppConfigByKey("SCBannerLocation", rBC.TenantCode, rBC.CreatedBy, 0).Value);
                        // For root "D:/b" and centre 12 this gives "D:/b/12/". GetDirectoryName
                        // then drops the trailing slash, so filePath names the centre's own folder
                        // rather than its parent.
                        string filePath = bannerFolder + "/" + Convert.ToString(c.ServiceCenter) + "/";
                        filePath = string.Format(Path.GetDirectoryName(filePath));
                        string jpgPath = filePath + "/" + Convert.ToString(Convert.ToString(c.ServiceCenter)) + ".jpg";
                        // The path is rebuilt with the platform's separator only. For example, on
                        // Windows "D:\b\12/12.jpg" becomes "D:\b\12\12.jpg".
                        jpgPath = string.Format(Path.GetDirectoryName(jpgPath) + Path.DirectorySeparatorChar + Path.GetFileName(jpgPath)).Replace('/', Path.DirectorySeparatorChar);
                        // Both paths are resolved before anything touches the disk. A centre value
                        // such as "../x" resolves outside the banner root and throws before any
                        // directory is created or file written.
                        if (!IsWithinFolder(bannerFolder, filePath) || !IsWithinFolder(bannerFolder, jpgPath))
                        {
                            throw new ArgumentException("Invalid service centre name for banner path.");
                        }
                        // CreateDirectory also creates any missing parent folders.
                        if (!Directory.Exists(filePath))
                        {
                            Directory.CreateDirectory(filePath);
                        }
                        // Overwrites any existing banner file for the same centre.
                        File.WriteAllBytes(jpgPath, rBC.Banner);
                        // The stored path keeps forward slashes, while the path that was actually
                        // written uses the platform's separator.
                        rBC.BannerPath = filePath + "/" + Convert.ToString(c.ServiceCenter) + ".jpg";
                        
                        // Client parameters initialization
                        List<DbParameter> dbParams = new List<DbParameter>
                    {
                        dbtemplate.GetParameter(DBParameterLocal.Company, c.Company),
                        dbtemplate.GetParameter(DBParameterLocal.ServiceCenter, c.ServiceCenter),
                        dbtemplate.GetParameter(DBParameterLocal.Banner, rBC.Banner),
                        dbtemplate.GetParameter(DBParameterLocal.BannerPath, rBC.BannerPath),
                        dbtemplate.GetParameter(DBParameterLocal.BannerChecksum, ""),
                        dbtemplate.GetParameter(DBParameterLocal.CreatedBy, rBC.CreatedBy)
                    };

                        // Runs once per centre with a non-null ServiceCenter. rBC.BannerPath is
                        // reassigned on every pass, so after the loop it holds the last centre's
                        // path.
                        dbtemplate.ExecuteNonQuery(DBPropertyLocal.InsertReportBannerConfiguration, dbParams, CommandType.StoredProcedure);
                    }
                   
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds template HTML for one template report and, when copyHtml is 'N', a preview PDF
        /// whose path is returned. An empty string comes back when the configuration query finds no
        /// rows or the preview is skipped. templateReportInfo must hold the keys templateId,
        /// templateReportId and userId, or the indexer throws KeyNotFoundException.
        /// </summary>
        public string GenerateTemplateHtml(Dictionary<string, string> templateReportInfo, string rootPath, string tenantCode, AppConfigManager configManager, char copyHtml = 'N', string culture = "en-US",bool isReportNumbering = false)
        {
            string htmlFilePath = "";
            string previewPdfPath = "";
            try
            {
                tenantHelper = new TenantHelper();
                // Each call opens its own DBHelper on the tenant's common database.
                DBHelper dbtemplate = new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.Common);
                DataSet dataSetReportLayout;
                List<DbParameter> dbParams = new List<DbParameter>
                {
                    dbtemplate.GetParameter(DBParameterLocal.TemplateId,templateReportInfo["templateId"].ToString()),
                    dbtemplate.GetParameter(DBParameterLocal.TemplateReportId,templateReportInfo["templateReportId"].ToString()),
                };
                // Tables[0] of this result supplies ReportLayoutId and Orientation for the
                // preview, and only its first row is read.
                dataSetReportLayout = dbtemplate.GetDataSet(DBPropertyLocal.GetTemplateReportConfiguration, dbParams, CommandType.StoredProcedure);

                if (dataSetReportLayout.Tables[0].Rows.Count > 0)
                {
                    // The same DocumentManager instance produces both the HTML and the preview.
                    DocumentManager documentManager = new DocumentManager(_distributedCache);
                    htmlFilePath = documentManager.GenerateTemplateHtml(templateReportInfo, dataSetReportLayout, rootPath, tenantCode, dbtemplate, configManager, culture);

                    // The HTML path is saved before the preview step. It stays saved when copyHtml
                    // skips the PDF and also when the preview call throws.
                    SaveTemplateReportHtmlPath(templateReportInfo["templateReportId"].ToString(), htmlFilePath, templateReportInfo["userId"].ToString(), tenantCode);

                    //if copyHtml is 'Y' do not generate html now for pdf
                    if (copyHtml == 'N')
                    {
                        // Any copyHtml value other than 'N', not only 'Y', skips the preview.
                        // moduleId is 0 when the key is missing or null; otherwise it must parse
                        // as an Int16, so "abc" throws FormatException and "40000" throws
                        // OverflowException. This call also passes moduleId to PreviewHtmlPdf,
                        // which the other two preview calls do not.
                        previewPdfPath = documentManager.PreviewHtmlPdf(templateReportInfo["templateId"].ToString(), templateReportInfo["templateReportId"].ToString(), dataSetReportLayout.Tables[0].Rows[0]["ReportLayoutId"].ToString(), configManager.GetAppConfigByKey("TemplateReportHtmlLocation", tenantCode, templateReportInfo["userId"].ToString(), (!templateReportInfo.ContainsKey("moduleId") || (templateReportInfo["moduleId"] == null) ? 0 : Convert.ToInt16(templateReportInfo["moduleId"]))).Value.ToString(), configManager, tenantCode, dbtemplate, templateReportInfo["userId"].ToString(), dataSetReportLayout.Tables[0].Rows[0]["Orientation"].ToString(), (!templateReportInfo.ContainsKey("moduleId") || (templateReportInfo["moduleId"] == null) ? 0 : Convert.ToInt16(templateReportInfo["moduleId"])));
                    }
                }

            }
            catch (Exception)
            {
                throw;
            }
            return previewPdfPath;
        }


        /// <summary>
        /// Same flow as GenerateTemplateHtml, but the HTML is built through
        /// DocumentManager.GenerateReportHtml, which also receives isReportNumbering.
        /// </summary>
        public string GenerateReportHtml(Dictionary<string, string> templateReportInfo, string rootPath, string tenantCode, AppConfigManager configManager, char copyHtml = 'N', string culture = "en-US",bool isReportNumbering = false)
        {
            string htmlFilePath = "";
            string previewPdfPath = "";
            try
            {
                tenantHelper = new TenantHelper();
                DBHelper dbtemplate = new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.Common);
                DataSet dataSetReportLayout;
                List<DbParameter> dbParams = new List<DbParameter>
                {
                    dbtemplate.GetParameter(DBParameterLocal.TemplateId,templateReportInfo["templateId"].ToString()),
                    dbtemplate.GetParameter(DBParameterLocal.TemplateReportId,templateReportInfo["templateReportId"].ToString()),
                };
                dataSetReportLayout = dbtemplate.GetDataSet(DBPropertyLocal.GetTemplateReportConfiguration, dbParams, CommandType.StoredProcedure);

                if (dataSetReportLayout.Tables[0].Rows.Count > 0)
                {

                    DocumentManager documentManager = new DocumentManager(_distributedCache);
                    htmlFilePath = documentManager.GenerateReportHtml(templateReportInfo, dataSetReportLayout, rootPath, tenantCode, dbtemplate, configManager, culture,isReportNumbering);

                    SaveTemplateReportHtmlPath(templateReportInfo["templateReportId"].ToString(), htmlFilePath, templateReportInfo["userId"].ToString(), tenantCode);

                    //if copyHtml is 'Y' do not generate html now for pdf
                    if (copyHtml == 'N')
                    {
                        // The config lookup here reads the "currentUser" key rather than "userId",
                        // so templateReportInfo must also carry "currentUser" or the indexer
                        // throws. moduleId is used only for that lookup.
                        previewPdfPath = documentManager.PreviewHtmlPdf(templateReportInfo["templateId"].ToString(), templateReportInfo["templateReportId"].ToString(), dataSetReportLayout.Tables[0].Rows[0]["ReportLayoutId"].ToString(), configManager.GetAppConfigByKey("TemplateReportHtmlLocation", tenantCode, templateReportInfo["currentUser"], (!templateReportInfo.ContainsKey("moduleId") || (templateReportInfo["moduleId"] == null) ? 0 : Convert.ToInt16(templateReportInfo["moduleId"]))).Value.ToString(), configManager, tenantCode, dbtemplate, templateReportInfo["userId"].ToString(), dataSetReportLayout.Tables[0].Rows[0]["Orientation"].ToString());
                    }

                }

            }
            catch (Exception)
            {
                throw;
            }
            return previewPdfPath;
        }

        /// <summary>
        /// Renders only the preview PDF from an existing configuration. It does not regenerate HTML
        /// or save a path, and it returns an empty string when no configuration row exists.
        /// </summary>
        public string PreviewReport(Dictionary<string, string> templateReportInfo, string rootPath, string tenantCode, AppConfigManager configManager)
        {
            string previewPdfPath = "";
            try
            {
                tenantHelper = new TenantHelper();
                DBHelper dbtemplate = new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.Common);
                DataSet dataSetReportLayout;
                List<DbParameter> dbParams = new List<DbParameter>
                {
                    dbtemplate.GetParameter(DBParameterLocal.TemplateId,templateReportInfo["templateId"].ToString()),
                    dbtemplate.GetParameter(DBParameterLocal.TemplateReportId,templateReportInfo["templateReportId"].ToString()),
                };
                dataSetReportLayout = dbtemplate.GetDataSet(DBPropertyLocal.GetTemplateReportConfiguration, dbParams, CommandType.StoredProcedure);

                if (dataSetReportLayout.Tables[0].Rows.Count > 0)
                {
                    DocumentManager documentManager = new DocumentManager(_distributedCache);
                    // The HTML location setting is resolved per user and module, with moduleId
                    // falling back to 0 as in GenerateTemplateHtml.
                    previewPdfPath = documentManager.PreviewHtmlPdf(templateReportInfo["templateId"].ToString(), templateReportInfo["templateReportId"].ToString(), dataSetReportLayout.Tables[0].Rows[0]["ReportLayoutId"].ToString(), configManager.GetAppConfigByKey("TemplateReportHtmlLocation", tenantCode, templateReportInfo["userId"].ToString(), (!templateReportInfo.ContainsKey("moduleId") || (templateReportInfo["moduleId"] == null) ? 0 : Convert.ToInt16(templateReportInfo["moduleId"]))).Value.ToString(), configManager, tenantCode, dbtemplate, templateReportInfo["userId"].ToString(), dataSetReportLayout.Tables[0].Rows[0]["Orientation"].ToString());

                }

            }
            catch (Exception)
            {
                throw;
            }
            return previewPdfPath;
        }

        /// <summary>
        /// Reads the banner through LocalRepository, using a context built from the shared cs.
        /// </summary>
        public byte[] GetReportBanner(int reportId, string tenantCode)
        {
            try
            {
                LocalRepository localRepository = new LocalRepository(cs.SetContext(tenantCode));
                return localRepository.GetReportBanner(reportId, tenantCode);
            }
            catch (Exception)
            {
                throw;
            }
        }
        public byte[] GetServiceCenterBanner(string company, string selectedSC, string tenantCode)
        {
            try
            {
                LocalRepository localRepository = new LocalRepository(cs.SetContext(tenantCode));
                return localRepository.GetServiceCenterBanner(company, selectedSC, tenantCode);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Returns whatever text the repository's delete produces.
        /// </summary>
        public string DeleteCurrentBanner(int reportId, string tenantCode)
        {
            try
            {
                LocalRepository localRepository = new LocalRepository(cs.SetContext(tenantCode));
                return localRepository.DeleteReportBanner(reportId, tenantCode);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// compSCList must be a JSON array of CompanyServiceCentre objects. Malformed JSON throws a
        /// Json.NET JsonException, and the literal null yields a null list that is passed on as is.
        /// </summary>
        public string DeleteCurrentBannerForSC(string compSCList, string tenantCode, string userId)
        {
            try
            {
                List<CompanyServiceCentre> compSCLst = JsonConvert.DeserializeObject<List<CompanyServiceCentre>>(compSCList);
                LocalRepository localRepository = new LocalRepository(cs.SetContext(tenantCode));
                return localRepository.DeleteCurrentBannerForSC(compSCLst, tenantCode, userId);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Builds a fresh ConnectionSetting rather than using the shared cs, and passes state
        /// through to the repository unchanged.
        /// </summary>
        public bool RestrictReport(int tmpRptId, bool state, string tenantCode)
        {
            try
            {
                LocalRepository localRepository = new LocalRepository(new ConnectionSetting().SetContext(tenantCode));

                return localRepository.RestrictReport(tmpRptId, state, tenantCode);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public bool IsReportRestricted(int tmpRptId, string tenantCode)
        {
            try
            {
                LocalRepository localRepository = new LocalRepository(new ConnectionSetting().SetContext(tenantCode));

                return localRepository.IsReportRestricted(tmpRptId, tenantCode);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Records the generated HTML path for a report, with the current UTC time as ModifiedOn.
        /// It returns true whenever the procedure call completes, because failures surface as
        /// exceptions rather than as false.
        /// </summary>
        public bool SaveTemplateReportHtmlPath(string templateReportId, string reportHtmlPath, string userId, string tenantCode)
        {
            try
            {
                tenantHelper = new TenantHelper();
                DBHelper dbtemplate = new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.Common);
                // Client parameters initialization
                List<DbParameter> dbParams = new List<DbParameter>
                {
                    dbtemplate.GetParameter(DBParameterLocal.TemplateReportId, templateReportId),
                    dbtemplate.GetParameter(DBParameterLocal.ReportHtmlPath, reportHtmlPath),
                    dbtemplate.GetParameter(DBParameterLocal.ModifiedBy, userId),
                    dbtemplate.GetParameter(DBParameterLocal.ModifiedOn, DateTime.UtcNow)
                };
                // SP call
                dbtemplate.GetDataSet(DBPropertyLocal.SaveTemplateReportHtmlPath, dbParams, CommandType.StoredProcedure);
                return true;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Reads the report-numbering flag for a template and layout pair, and returns false when
        /// no row comes back.
        /// </summary>
        public bool IsReportNumbering(string templateId, string reportLayoutId, string tenantCode)
        {
            bool isReportNumbering = false;
            try
            {
                DBHelper dbHelper = new DBHelper(new TenantHelper().GetTenantData(tenantCode), DBHelper.DatabaseType.Common);

                List<DbParameter> dbParams = new List<DbParameter>
                {
                    dbHelper.GetParameter(DBParameterLocal.TemplateId, templateId),
                    dbHelper.GetParameter(DBParameterLocal.ReportLayoutId, reportLayoutId)
                };

                using (DbDataReader dr = dbHelper.GetDataReader(DBPropertyLocal.GetTemplateReportNumberingFlag, dbParams, CommandType.StoredProcedure))
                {
                    if (dr != null && dr.HasRows)
                    {
                        // If several rows come back, the last one read decides the result.
                        while (dr.Read())
                        {
                            // Convert.ToBoolean throws InvalidCastException on DBNull, so a null
                            // flag fails the call instead of reading as false.
                            isReportNumbering = Convert.ToBoolean(dr["ReportNumbering"]);
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
            return isReportNumbering;
        }

        /// <summary>
        /// Returns the report's orientation text. The default "portrait" is kept when the procedure
        /// returns no row.
        /// </summary>
        public string GetOrientation(string templateReportId, string tenantCode)
        {
            string orientation = "portrait";
            try
            {
                DBHelper dbHelper = new DBHelper(new TenantHelper().GetTenantData(tenantCode), DBHelper.DatabaseType.Common);

                List<DbParameter> dbParams = new List<DbParameter>
                {
                    dbHelper.GetParameter(DBParameterLocal.TemplateReportId, templateReportId)
                };

                using (DbDataReader dr = dbHelper.GetDataReader(DBPropertyLocal.GetOrientation, dbParams, CommandType.StoredProcedure))
                {
                    if (dr != null && dr.HasRows)
                    {
                        // With several rows, the last row's value wins.
                        while (dr.Read())
                        {
                            orientation = Convert.ToString(dr["Orientation"]);
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
            return orientation;
        }

        /// <summary>
        /// Writes the template report's banner into a Banners folder under the configured HTML
        /// location, split by tenant and then by template. The file is named after
        /// TemplateReportId. The method then records the banner through LocalRepository and returns
        /// that result.
        /// </summary>
        public IList UploadBanner(TemplateReport mstTempRpt, AppConfigManager configManager)
        {
            try
            {
                // The banner root here is the TemplateReportHtmlLocation setting, looked up with
                // module 0.
                string bannerFolder = Convert.ToString(configManager.GetAppConfigByKey("TemplateReportHtmlLocation", mstTempRpt.TenantCode, mstTempRpt.CreatedBy, 0).Value);
                // For root "D:/h", tenant "T1" and template 7 this is "D:/h/T1/7/Banners/".
                // GetDirectoryName strips the final slash, and one slash is appended back.
                string filePath = bannerFolder + "/" + mstTempRpt.TenantCode + "/" + Convert.ToString(mstTempRpt.TemplateId) + "/Banners/";
                filePath = string.Format(Path.GetDirectoryName(filePath) + "/");
                // filePath already ends in a slash, so this string has a doubled separator before
                // the file name, for example "Banners//5.jpg" for report 5. The next line rebuilds
                // it into the path used for the write.
                string jpgPath = filePath + "/" + Convert.ToString(mstTempRpt.TemplateReportId) + ".jpg";
                jpgPath = string.Format(Path.GetDirectoryName(jpgPath) + Path.DirectorySeparatorChar + Path.GetFileName(jpgPath)).Replace('/', Path.DirectorySeparatorChar);
                // TenantCode and TemplateId both go into the path, so both resolved paths must
                // stay inside the root before any directory is created.
                if (!IsWithinFolder(bannerFolder, filePath) || !IsWithinFolder(bannerFolder, jpgPath))
                {
                    throw new ArgumentException("Invalid banner path.");
                }
                if (!Directory.Exists(filePath))
                {
                    Directory.CreateDirectory(filePath);
                }
                File.WriteAllBytes(jpgPath, mstTempRpt.Banner);
                // The stored path is built from filePath rather than jpgPath, so its separators
                // can differ from those of the path that was written.
                mstTempRpt.BannerPath = filePath + "/" + Convert.ToString(mstTempRpt.TemplateReportId) + ".jpg";

                LocalRepository localRepository = new LocalRepository(new ConnectionSetting().SetContext(mstTempRpt.TenantCode));
                return localRepository.UploadBanner(mstTempRpt);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Decides whether path lies at or beneath baseFolder after both are made absolute, which
        /// resolves "." and ".." segments. The comparison ignores case. A null or empty baseFolder
        /// is treated as the filesystem root.
        /// </summary>
        private static bool IsWithinFolder(string baseFolder, string path)
        {
            // Trailing separators are trimmed so that "D:\b\" and "D:\b" compare as equal.
            string root = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "/" : baseFolder).TrimEnd('\\', '/');
            string full = Path.GetFullPath(path).TrimEnd('\\', '/');
            // The separator after root is required: with root "D:\b", "D:\b\12\12.jpg" passes but
            // "D:\bx\12.jpg" fails, though both strings start with "D:\b". Either separator
            // character is accepted after the root.
            return full.Equals(root, StringComparison.OrdinalIgnoreCase)
                || full.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase)
                || full.StartsWith(root + Path.AltDirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Assembles the editor view for a template: all layouts, its sections, the first section's
        /// questions and an edit-prompt flag. When reportId is non-zero and its settings exist, it
        /// adds that report's saved settings, panel configurations, panels and the template's full
        /// question list.
        /// </summary>
        public ReportLayoutAll GetReportData(int templateId, int reportId, string tenantCode)
        {
            var response = new ReportLayoutAll();
            try
            {
                tenantHelper = new TenantHelper();
                LocalRepository localRepository = new LocalRepository(cs.SetContext(tenantCode));

                DBHelper dbTemplateLayouts = new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.Common);
                using (DbDataReader drTmpLayouts = dbTemplateLayouts.GetDataReader(DBPropertyLocal.GetAllReportLayout, null, CommandType.StoredProcedure))
                {

                    if (drTmpLayouts != null && drTmpLayouts.HasRows)
                    {
                        while (drTmpLayouts.Read())
                        {
                            var layout = new Layout();
                            layout.LayoutId = Convert.ToInt32(drTmpLayouts["ReportLayoutId"]);
                            layout.LayoutName = Convert.ToString(drTmpLayouts["ReportLayoutName"]);
                            layout.LayoutIconPath = Convert.ToString(drTmpLayouts["ReportIconPath"]);
                            response.listLayouts.Add(layout);
                        }
                    }
                }

                int count = localRepository.getReportLayoutCount(templateId);
                // isEditPop is set only for a template that is not yet published and already has
                // at least one report layout.
                if (!localRepository.isTemplatePublished(templateId) && count > 0)
                {
                    response.isEditPop = true;
                }

                int queCatId = 0;
                var sectionsList = localRepository.GetSection(templateId, tenantCode);
                // With no sections, listQuestions keeps ReportLayoutAll's default value.
                if (sectionsList.Count > 0)
                {
                    foreach (var section in sectionsList)
                    {
                        // Serializing and deserializing turns the repository entity into a Section
                        // by matching property names. Properties without a match are dropped.
                        var sectionJson = JsonConvert.DeserializeObject<Section>(JsonConvert.SerializeObject(section));
                        response.listSections.Add(sectionJson);
                    }
                    // Only the first section's questions are loaded up front, taking the first
                    // section in the order GetSection returns them.
                    queCatId = response.listSections[0].QuestionCategoryId;
                    response.listQuestions = GetQuestionsInfo(templateId, queCatId, tenantCode);
                }

                // reportId 0 means no existing report, so the response carries no report settings,
                // panels or allQuestions.
                if (reportId != 0)
                {
                    response.TemplateRptId = reportId;
                    var tempRpt = localRepository.GetReportSettings(reportId);
                    // An unknown reportId still sets TemplateRptId but leaves the other report
                    // fields unset.
                    if (tempRpt != null)
                    {
                        response.allQuestions = GetAllQuestionsInfo(templateId, tenantCode);
                        response.TemplateId = tempRpt.TemplateId;
                        response.TemplateReportName = tempRpt.TemplateReportName;
                        response.ReportLayoutId = tempRpt.ReportLayoutId;
                        response.Orientation = tempRpt.Orientation;
                        response.IsReportNumbering = tempRpt.ReportNumbering;
                        response.BannerData = tempRpt.Banner;

                        var tmpLayoutConfigs = localRepository.GetTempReportConfig(reportId);
                        foreach (var tempConfig in tmpLayoutConfigs)
                        {
                            var layoutConfig = JsonConvert.DeserializeObject<ReportLayoutConfiguration>(JsonConvert.SerializeObject(tempConfig));
                            response.listPanelConfiguration.Add(layoutConfig);
                        }

                        // Panels come from the layout stored on the report, not from any layout
                        // the caller chose.
                        var panels = localRepository.GetPanelsByLayoutId(response.ReportLayoutId, tenantCode);
                        foreach (var panel in panels)
                        {
                            // A panel with no layout id gets LayoutId 0.
                            var pan = new Panel()
                            {
                                LayoutId = panel.ReportLayoutId ?? default(int),
                                PanelId = panel.ReportPanelId,
                                PanelName = panel.ReportPanelName
                            };
                            response.listPanels.Add(pan);
                        }
                    }
                }

                return response;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds question descriptions for one section (queCatId) of a template. Options come from
        /// each question's answers, and repeater children are nested under their repeater.
        /// </summary>
        public List<QuestionInfo> GetQuestionsInfo(int templateId, int queCatId, string tenantCode)
        {
            try
            {
                var response = new List<QuestionInfo>();
                LocalRepository localRepository = new LocalRepository(cs.SetContext(tenantCode));
                var result = localRepository.GetQuestionsBySection(templateId, queCatId, tenantCode);
                foreach (var ques in result)
                {
                    // Null source values map to defaults: a null RepeaterParent, ParentQuestion or
                    // ParentAnswer becomes 0 through Convert.ToInt32, a null IsRepeater becomes
                    // false, and a null AnsFormatting becomes 0.
                    var questionInfo = new QuestionInfo()
                    {
                        questionId = ques.QuestionId,
                        questionSequence = ques.Sequence,
                        questionText = ques.QuestionText,
                        AnswerFormatting = ques.AnsFormatting ?? default(int),
                        IsRepeater = Convert.ToBoolean(ques.IsRepeater),
                        RepeaterParent = Convert.ToInt32(ques.RepeaterParent),
                        parentQuestion = Convert.ToInt32(ques.ParentQuestion),
                        parentAnswer = Convert.ToInt32(ques.ParentAnswer)
                    };


                    if (ques.IsRepeater == true)
                    {
                        questionInfo.repeaterQuestions = new List<QuestionInfo>();
                        // Children are searched for only within this section's result, so a child
                        // outside the section is not nested. Each child also gets its own
                        // top-level entry when the loop reaches it, subject to the answer-type
                        // filter below.
                        var repQues = result.Where(x => x.RepeaterParent == ques.QuestionId);
                        foreach (var r in repQues)
                        {
                            var repQuestionInfo = new QuestionInfo()
                            {
                                questionId = r.QuestionId,
                                questionSequence = r.Sequence,
                                questionText = r.QuestionText,
                                AnswerFormatting = r.AnsFormatting ?? default(int),
                                IsRepeater = Convert.ToBoolean(r.IsRepeater),
                                RepeaterParent = Convert.ToInt32(r.RepeaterParent)
                            };
                            questionInfo.repeaterQuestions.Add((repQuestionInfo));
                        }
                    }
                    // One repository call is made per question, so the number of queries grows
                    // with the section's question count.
                    var answers = localRepository.GetAnswerByQuestion(ques.QuestionId,tenantCode);
                    questionInfo.options = new List<Option>();
                    foreach (var answer in answers)
                    {
                        Option opt = new Option();
                        opt.answerId = answer.AnswerId;
                        opt.key = answer.AnswerText;
                        questionInfo.options.Add(opt);
                        // answerTypeId is overwritten on every answer, so it ends up as the last
                        // answer's type. A question with no answers keeps QuestionInfo's default.
                        questionInfo.answerTypeId = answer.AnswerTypeId.ToString();
                    }

                    // Questions with any of these four answer types are built in full but left out
                    // of the result.
                    if (questionInfo.answerTypeId != "16" && questionInfo.answerTypeId != "20" && questionInfo.answerTypeId != "23" && questionInfo.answerTypeId != "24")
                    {
                        response.Add(questionInfo);
                    }
                }

                return response;
            }
            catch (Exception ce)
            {
                throw ce;
            }
        }

        /// <summary>
        /// Same mapping as GetQuestionsInfo, but over every question of the template rather than
        /// one section. Repeater children are looked up across the whole template.
        /// </summary>
        public List<QuestionInfo> GetAllQuestionsInfo(int templateId, string tenantCode)
        {
            try
            {
                var response = new List<QuestionInfo>();
                LocalRepository localRepository = new LocalRepository(cs.SetContext(tenantCode));
                var result = localRepository.GetQuestions(templateId, tenantCode);
                foreach (var ques in result)
                {
                    var questionInfo = new QuestionInfo()
                    {
                        questionId = ques.QuestionId,
                        questionSequence = ques.Sequence,
                        questionText = ques.QuestionText,
                        AnswerFormatting = ques.AnsFormatting ?? default(int),
                        IsRepeater = Convert.ToBoolean(ques.IsRepeater),
                        RepeaterParent = Convert.ToInt32(ques.RepeaterParent),
                        parentQuestion = Convert.ToInt32(ques.ParentQuestion),
                        parentAnswer = Convert.ToInt32(ques.ParentAnswer)
                    };

                    if (ques.IsRepeater == true)
                    {
                        questionInfo.repeaterQuestions = new List<QuestionInfo>();
                        var repQues = result.Where(x => x.RepeaterParent == ques.QuestionId);
                        foreach (var r in repQues)
                        {
                            var repQuestionInfo = new QuestionInfo()
                            {
                                questionId = r.QuestionId,
                                questionSequence = r.Sequence,
                                questionText = r.QuestionText,
                                AnswerFormatting = r.AnsFormatting ?? default(int),
                                IsRepeater = Convert.ToBoolean(r.IsRepeater),
                                RepeaterParent = Convert.ToInt32(r.RepeaterParent)
                            };
                            questionInfo.repeaterQuestions.Add((repQuestionInfo));
                        }
                    }
                    var answers = localRepository.GetAnswerByQuestion(ques.QuestionId,tenantCode);
                    questionInfo.options = new List<Option>();
                    foreach (var answer in answers)
                    {
                        Option opt = new Option();
                        opt.answerId = answer.AnswerId;
                        opt.key = answer.AnswerText;
                        questionInfo.options.Add(opt);
                        questionInfo.answerTypeId = answer.AnswerTypeId.ToString();
                    }
                    // Same answer-type exclusion as in GetQuestionsInfo.
                    if (questionInfo.answerTypeId != "16" && questionInfo.answerTypeId != "20" && questionInfo.answerTypeId != "23" && questionInfo.answerTypeId != "24")
                    {
                        response.Add(questionInfo);
                    }
                }

                return response;
            }
            catch (Exception ce)
            {
                throw ce;
            }
        }

        /// <summary>
        /// Updates a report's name and returns the name the procedure reports back, which is the
        /// last TemplateReportName row read. If no row comes back, the name passed in is returned.
        /// </summary>
        public string UpdateReportName(int reportId, string reportName, string tenantCode, string currentuser)
        {
            try
            {
                tenantHelper = new TenantHelper();
                DBHelper dbtemplateRpt= new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.Common);
                List<DbParameter> dbParams = new List<DbParameter>
                {
                     dbtemplateRpt.GetParameter(DBParameterLocal.TemplateReportId, reportId),
                      dbtemplateRpt.GetParameter(DBParameterLocal.ReportName, reportName),
                       dbtemplateRpt.GetParameter(DBParameterLocal.ModifiedBy, currentuser),
                };

                using (DbDataReader drTemplateLayouts = dbtemplateRpt.GetDataReader(DBPropertyLocal.UpdateReportName, dbParams, CommandType.StoredProcedure))
                {
                    if (drTemplateLayouts != null && drTemplateLayouts.HasRows)
                    {
                        while (drTemplateLayouts.Read())
                        {
                            reportName = drTemplateLayouts["TemplateReportName"].ToString();
                        }
                    }
                }
                    return reportName;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
