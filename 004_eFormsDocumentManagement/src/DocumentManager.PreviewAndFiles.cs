/*
 * Turns stored report templates and file records into PDFs, question trees and download links.
 * PreviewHtmlPdf loads a saved HTML report, puts a banner image from the database into it,
 * converts it to PDF locally through DinkToPdf or remotely through IdmManager, and writes the
 * result beside the HTML file. GetTemplate rebuilds categories, questions, options and dependent
 * questions from one flat result set. The file-record methods save or update upload rows and
 * return the file id. GetDRASAVELFilePath and GetDRASAVELAllFilesPath turn stored staging paths
 * into links to GetPublicLink, which serves the file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using HtmlAgilityPack;
using DinkToPdf;
using System.Linq;
using eForms.Data.Common;
using eForms.Data.Local;
using eForms.Data.Local.Models;
using eForms.Master;
using eForms.Model.FormEngine;
using Microsoft.AspNetCore.StaticFiles;
using eForms.Notification;
using Microsoft.AspNetCore.Mvc;
using eForms.Common;

namespace eForms.DocumentManagement
{
    public partial class DocumentManager
    {

        #region Private Function
        /// <summary>
        /// Returns the QuestionText values from the first table of the GetRepeaterQuestions result,
        /// in row order. The question id is sent as a string, and an empty table gives an empty
        /// list.
        /// </summary>
        private List<string> getRepeaterQuestions(int queId, DBHelper dBHelper)
        {
            try
            {
                List<string> lstquestions = new List<string>();
                List<DbParameter> parameters = new List<DbParameter>
                {
                    dBHelper.GetParameter(DBParameterLocal.QuestionId, queId.ToString())
                };
                DataSet questionsDs = dBHelper.GetDataSet(DBPropertyLocal.GetRepeaterQuestions, parameters, CommandType.StoredProcedure);
                for (int i = 0; i < questionsDs.Tables[0].Rows.Count; i++)
                {
                    lstquestions.Add(questionsDs.Tables[0].Rows[i]["QuestionText"].ToString());
                }
                return lstquestions;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
        /// <summary>
        /// Reads &lt;dir&gt;/&lt;tenant&gt;/&lt;templateId&gt;/&lt;templateReportId&gt;.html and
        /// writes the PDF to the same path with a .pdf extension, replacing any earlier file, then
        /// returns that path. templateReportId and userId must be numeric, because both go through
        /// Convert.ToInt32 for the banner lookup.
        /// </summary>
        public string PreviewHtmlPdf(string templateId, string templateReportId, string reportLayoutId, string pdfReportDirectory, AppConfigManager configManager, string tenantCode, DBHelper dBHelper, string userId, string? orientation = "", int moduleId = 0)
        {
            // The shared field is cleared first, so after a failed run it holds an empty string
            // rather than an earlier report's path.
            _filePath = "";
            // These three values form the file path, so each is passed through
            // CommonManager.RemoveInvalidChar before use.
            tenantCode = CommonManager.RemoveInvalidChar(tenantCode);
            templateId = CommonManager.RemoveInvalidChar(templateId);
            templateReportId = CommonManager.RemoveInvalidChar(templateReportId);

            #region Check Banner
            List<DbParameter> param = new List<DbParameter> {
                                dBHelper.GetParameter(DBParameterLocal.TemplateReportId, Convert.ToInt32(templateReportId)),
                                dBHelper.GetParameter(DBParameterLocal.UserId,Convert.ToInt32(userId))
                            };
            // Any row in the first table means a banner exists for this report and user; only the
            // first row's Banner bytes are used.
            DataSet ds = dBHelper.GetDataSet(DBPropertyLocal.GetReportBannerData, param, CommandType.StoredProcedure);
            #endregion

            #region Assign Banner in generated html
            HtmlDocument htmlDocument = new HtmlDocument();
            htmlDocument.Load(pdfReportDirectory + "/" + tenantCode + "/" + templateId + "/" + templateReportId + ".html");

            if (ds.Tables[0].Rows.Count > 0)
            {
                // HtmlAgilityPack returns null rather than an empty collection when no node
                // matches, hence the null check.
                var imageNodes = htmlDocument.DocumentNode.SelectNodes("//img");

                if (imageNodes != null)
                {
                    foreach (var imageNode in imageNodes)
                    {
                        // Only the first img whose id is exactly "banner" is replaced and the loop
                        // stops there. The bytes are embedded as a base64 data URI labelled jpg,
                        // whatever their actual format.
                        if (imageNode.Id=="banner")
                        {
                            imageNode.SetAttributeValue("src", "data:image/jpg;base64," + Convert.ToBase64String((byte[])ds.Tables[0].Rows[0]["Banner"]));
                            break;
                        }
                    }
                }
            }
            #endregion

            #region Convert html into pdf
            MemoryStream outputStream = new MemoryStream();
            htmlDocument.Save(outputStream);

            // Save leaves the stream at its end; without rewinding, ReadToEnd would return an
            // empty string and empty HTML would be converted.
            outputStream.Position = 0;
            string sHtml = new StreamReader(outputStream).ReadToEnd();
            HtmlToPdfDocument doc = new HtmlToPdfDocument();
            // An explicit orientation overrides the layout. "landscape" in any letter case gives
            // landscape with a top margin of 10, and any other non-empty value gives portrait with
            // a top margin of 5. Example: orientation "Portrait" with layout 4 still yields
            // portrait.
            if (orientation != null && orientation != "")
            {
                if (orientation.ToLower() == "landscape")
                {
                    doc = new HtmlToPdfDocument()
                    {
                        GlobalSettings = {
                        ColorMode = ColorMode.Color,

                        Margins = new MarginSettings { Top = 10, Left = 1, Right = 0.5},
                        Orientation = Orientation.Landscape,
                        PaperSize = PaperKind.A4
                                    },
                        Objects = {
                                    new ObjectSettings
                                    {
                                        // PagesCount makes the page totals available to the
                                        // footer's [page] and [toPage] placeholders. Every branch
                                        // uses the same footer, A4 paper and UTF-8 encoding.
                                        PagesCount = true,
                                        HtmlContent = sHtml,
                                        WebSettings = { DefaultEncoding = "utf-8" },
                                        FooterSettings ={FontSize = 9,Right ="Page [page] of [toPage]",Line = true,Spacing = 2.812 }

                                    }
                        }
                    };
                }
                else
                {
                    doc = new HtmlToPdfDocument()
                    {
                        GlobalSettings = {
                        ColorMode = ColorMode.Color,

                        Margins = new MarginSettings { Top = 5, Left = 1, Right = 0.5},
                        Orientation = Orientation.Portrait,
                        PaperSize = PaperKind.A4
                                    },
                        Objects = {
                                    new ObjectSettings
                                    {
                                        PagesCount = true,
                                        HtmlContent = sHtml,
                                        WebSettings = { DefaultEncoding = "utf-8" },
                                        FooterSettings ={FontSize = 9,Right ="Page [page] of [toPage]",Line = true,Spacing = 2.812 }
                                    }
                        }
                    };
                }
            }
            else if (Convert.ToInt32(reportLayoutId) == 4 || Convert.ToInt32(reportLayoutId) == 5)
            {
                // Reached only when orientation is null or empty. Layout ids 4 and 5 then get the
                // landscape settings, and reportLayoutId must parse as an integer or
                // Convert.ToInt32 throws.
                doc = new HtmlToPdfDocument()
                {
                    GlobalSettings = {
                        ColorMode = ColorMode.Color,

                        Margins = new MarginSettings { Top = 10, Left = 1, Right = 0.5},
                        Orientation = Orientation.Landscape,
                        PaperSize = PaperKind.A4
                                    },
                    Objects = {
                                    new ObjectSettings
                                    {
                                        PagesCount = true,
                                        HtmlContent = sHtml,
                                        WebSettings = { DefaultEncoding = "utf-8" },
                                        FooterSettings ={FontSize = 9,Right ="Page [page] of [toPage]",Line = true,Spacing = 2.812 }

                                    }
                        }
                };
            }
            else
            {
                // Default when orientation is empty and the layout is neither 4 nor 5: portrait A4
                // with the smaller top margin.
                doc = new HtmlToPdfDocument()
                {
                    GlobalSettings = {
                        ColorMode = ColorMode.Color,

                        Margins = new MarginSettings { Top = 5, Left = 1, Right = 0.5},
                        Orientation = Orientation.Portrait,
                        PaperSize = PaperKind.A4
                                    },
                    Objects = {
                                    new ObjectSettings
                                    {
                                        PagesCount = true,
                                        HtmlContent = sHtml,
                                        WebSettings = { DefaultEncoding = "utf-8" },
                                        FooterSettings ={FontSize = 9,Right ="Page [page] of [toPage]",Line = true,Spacing = 2.812 }
                                    }
                        }
                };
            }


            // The CreatePdfRemotely setting, read per tenant, user and module, picks the
            // converter; its value must parse as a boolean.
            bool createPdfRemotely = Convert.ToBoolean(configManager.GetAppConfigByKey("CreatePdfRemotely", tenantCode, userId, moduleId).Value);

            byte[] byteArr = null;
            IdmManager idmManager = new IdmManager();
           
            if (!createPdfRemotely)
            {
                // The local path converts the whole HtmlToPdfDocument, so the margins, orientation
                // and footer chosen above apply only here.
                byteArr = ((BasicConverter)converter).Convert(doc);
            }
            else
            {
                // The remote path receives only the HTML string, so none of the settings built
                // into doc are passed to it.
                byteArr = idmManager.getPdfBytes(tenantCode, configManager, sHtml, "",userId,moduleId);
            }

            _filePath = pdfReportDirectory + "/" + tenantCode + "/" + templateId + "/" + templateReportId + ".pdf";

            DirectoryFileManager directoryFileManager = new DirectoryFileManager();
            // The path and the PDF bytes are handed over through fields, so both must be set
            // before writeFile is called.
            directoryFileManager._filePath = _filePath;
            directoryFileManager._byteArray = byteArr;
            directoryFileManager.writeFile();

            doc = null;

            //End Report Generate

            outputStream.Close();
            outputStream.Flush();
            outputStream.Dispose();
            #endregion

            // The same path also stays in _filePath, where other members of the class can read it.
            return _filePath;
        }

        /// <summary>
        /// Returns the ReportNumbering flag for the template and layout, read through the tenant's
        /// Master database type. With several rows the last one read wins, and with no rows the
        /// result is false.
        /// </summary>
        public bool IsReportNumbering(string templateId, string reportLayoutId, string tenantCode)
        {
            bool reportNumbering = false;
            try
            {
                TenantHelper tHelper = new TenantHelper();
                DBHelper dBHelper = new DBHelper(tHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.Master);
                List<DbParameter> parameters = new List<DbParameter>
                {
                    dBHelper.GetParameter(DBParameterLocal.TemplateId,templateId),
                    dBHelper.GetParameter(DBParameterLocal.ReportLayoutId,reportLayoutId)
                };

                using (DbDataReader rdr = dBHelper.GetDataReader(DBPropertyLocal.GetTemplateReportNumberingFlag, parameters, CommandType.StoredProcedure))
                {
                    if (rdr != null && rdr.HasRows)
                    {
                        while (rdr.Read())
                        {
                            reportNumbering = Convert.ToBoolean(rdr["ReportNumbering"]);
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
            return reportNumbering;
        }
        /// <summary>
        /// Calls SaveFileUploadCommonData once for each entry in lstFileDetails. Each call carries
        /// the shared transaction id and totals and the same fileSize, alongside that file's own
        /// fields. The return value is the FileId from the last row read across all calls, and 0
        /// when the list is empty or no call returns rows.
        /// </summary>
        public int SaveFileUploadReportCommonData(FileCommonData fileCommonData, AppConfigManager configManager,double fileSize=0)
        {
            try
            {
                int fileId = 0;

                int fileCount = 0;

                #region Add files detail in Log database.
                TenantHelper tHelper = new TenantHelper();
                DBHelper dBHelper = new DBHelper(tHelper.GetTenantData(fileCommonData.tenantCode), DBHelper.DatabaseType.Master);
                for (int j = 0; j < fileCommonData.lstFileDetails.Count(); j++)
                {
                   
                    DateTime dtCapturedate = fileCommonData.lstFileDetails[j].CapturedDate;
                    fileCommonData.lstFileDetails[j].CapturedDate = dtCapturedate;
                    // CreatedBy is fixed at 0 and both signer fields are empty strings for every
                    // file saved here.
                    List<DbParameter> parameters = new List<DbParameter>
                    {
                        dBHelper.GetParameter(DBParameterLocal.TransactionId,fileCommonData.TransactionId),
                        dBHelper.GetParameter(DBParameterLocal.FileName,fileCommonData.lstFileDetails[j].FileName),
                        dBHelper.GetParameter(DBParameterLocal.FileType,fileCommonData.lstFileDetails[j].FileType),
                        dBHelper.GetParameter(DBParameterLocal.StagingFileUrl,fileCommonData.lstFileDetails[j].StagingFilePath),
                        dBHelper.GetParameter(DBParameterLocal.QuestionId,fileCommonData.lstFileDetails[j].QuestionId),
                        dBHelper.GetParameter(DBParameterLocal.AnswerId,fileCommonData.lstFileDetails[j].AnswerId),
                        dBHelper.GetParameter(DBParameterLocal.Caption,fileCommonData.lstFileDetails[j].Caption),
                        dBHelper.GetParameter(DBParameterLocal.Latitude,fileCommonData.lstFileDetails[j].Latitude),
                        dBHelper.GetParameter(DBParameterLocal.Longitude,fileCommonData.lstFileDetails[j].Longitude),
                        dBHelper.GetParameter(DBParameterLocal.CapturedDate,fileCommonData.lstFileDetails[j].CapturedDate),
                        dBHelper.GetParameter(DBParameterLocal.CreatedBy,0),
                        dBHelper.GetParameter(DBParameterLocal.SignerName,""),
                        dBHelper.GetParameter(DBParameterLocal.SignatureType,""),
                        dBHelper.GetParameter(DBParameterLocal.TotalFileCount,fileCommonData.TotalFileCount),
                        dBHelper.GetParameter(DBParameterLocal.TotalOfflineReportCount,fileCommonData.TotalOfflineReportCount),
                        dBHelper.GetParameter(DBParameterLocal.FileSize,fileSize)
                    };

                    using (DbDataReader rdr = dBHelper.GetDataReader(DBPropertyLocal.SaveFileUploadCommonData, parameters, CommandType.StoredProcedure))
                    {
                        if (rdr != null && rdr.HasRows)
                        {
                            while (rdr.Read())
                            {
                                // Each row read overwrites fileId, so ids from earlier files are
                                // not kept in the return value.
                                fileId = rdr["FileId"] == null ? 0 : Convert.ToInt32(rdr["FileId"]);
                                if (fileId > 0)
                                {
                                    fileCount = fileCount + 1;
                                }
                            }
                        }
                    }
                }
                return fileId;
                #endregion
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Serves a file from a local or network path. For callFrom "drasavel" (any letter case,
        /// trimmed), it reads the file while impersonating the account from that configuration
        /// group. Any other value returns a PhysicalFileResult for the path directly. callFrom must
        /// not be null, since ToLower is called on it.
        /// </summary>
        public ActionResult GetPublicLink(string path, string callFrom, string tenantCode)
        {
            try
            {
                ConnectionSetting connSetting = new ConnectionSetting();
                if(callFrom.ToLower().Trim() == "drasavel")
                {
                    GeneratePassword de = new GeneratePassword(); 
                    // The three settings are looked up in the configuration group named by
                    // callFrom. Each key must appear exactly once: SingleOrDefault throws on
                    // duplicates, and a missing key gives null, whose Value access throws.
                    List<MstApplicationConfiguration> appconfig = new LocalRepository(connSetting.SetContext(tenantCode)).GetAppConfigByGroup(callFrom, tenantCode);
                    string DomainName = appconfig.SingleOrDefault(x => x.Key.Trim() == "DRASAVELDomainName").Value;
                    string username = appconfig.SingleOrDefault(x => x.Key.Trim() == "DRASAVELUserName").Value;
                    string password = de.Decrypt(appconfig.SingleOrDefault(x => x.Key.Trim() == "DRASAVELPassword").Value);
                    using (new Impersonator(DomainName, username, password))
                    {
                        var fileName = Path.GetFileName(path);
                        var mmimeType = string.Empty;
                        // When the extension has no mapping, TryGetContentType returns false and
                        // leaves the content type null.
                        new FileExtensionContentTypeProvider().TryGetContentType(fileName, out mmimeType);
                        // The bytes are read inside the using block, so the read runs under the
                        // impersonated identity. A PhysicalFileResult would open the file later,
                        // after the block has ended.
                        return new FileContentResult(File.ReadAllBytes(path), mmimeType);
                    }
                }

                var _fileName = Path.GetFileName(path);
                var _mmimeType = string.Empty;
                new FileExtensionContentTypeProvider().TryGetContentType(_fileName, out _mmimeType);
                return new PhysicalFileResult(path, _mmimeType);


            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Builds one link for each row that GetFilePath returns for the transaction, file type and
        /// file id; GetDocumentUrls passes a trnFileId of 0. Each link is the configured
        /// ServiceUrl, then the GetPublicLink route, then the FileStagingPath as stored. filename
        /// and reportName both take the FileName column, and no rows gives an empty list.
        /// </summary>
        public List<DownloadUrl> GetDRASAVELFilePath(string transactionId, string fileType, string tenantCode, Microsoft.Extensions.Options.IOptions<eForms.Model.Common.DefaultSetting> defaultSetting, int trnFileId = 0)
        {
            try
            {
                List<DownloadUrl> lstUrl = new List<DownloadUrl>();
                TenantHelper tHelper = new TenantHelper();
                DBHelper dBHelper = new DBHelper(tHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.Master);
                List<DbParameter> parameters = new List<DbParameter>
                {
                    dBHelper.GetParameter(DBParameterLocal.TransactionId,transactionId),
                    dBHelper.GetParameter(DBParameterLocal.FileType,fileType),
                    dBHelper.GetParameter(DBParameterLocal.FileId,trnFileId)
                };

                using (DbDataReader reader = dBHelper.GetDataReader(DBPropertyLocal.GetFilePath, parameters, CommandType.StoredProcedure))
                {
                    if (reader != null && reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            string fileUrl = defaultSetting.Value.ServiceUrl;
                            DownloadUrl objDownloadUrl = new DownloadUrl();
                            objDownloadUrl.fileurl = fileUrl + "/api/FormTransaction/GetPublicLink?filePath=" + Convert.ToString(reader["FileStagingPath"]);
                            objDownloadUrl.filename = Convert.ToString(reader["FileName"]);
                            objDownloadUrl.reportName = Convert.ToString(reader["FileName"]);

                            lstUrl.Add(objDownloadUrl);
                        }
                    }
                }
                return lstUrl;
            }
            catch
            {
                throw;
            }

        }
        /// <summary>
        /// Collects the transaction ids as strings and leaves the lookup and link building to
        /// LocalRepository.GetFilesPath. It passes the same GetPublicLink prefix as the
        /// single-transaction method, plus the fixed value "drasavel".
        /// </summary>
        public List<DownloadUrl> GetDRASAVELAllFilesPath(List<TransactionHistory> transactions, string fileType, int moduleId, string company, string tenantCode, Microsoft.Extensions.Options.IOptions<eForms.Model.Common.DefaultSetting> defaultSetting)
        {
            try
            {

                List<DownloadUrl> lstUrl = new List<DownloadUrl>();
                ConnectionSetting connSetting = new ConnectionSetting();
                LocalRepository _localrepo = new LocalRepository(connSetting.SetContext(tenantCode));

                List<string> transIds = transactions.Select(x => x.transactionId).ToList();
                string downloadUrlPrefix = defaultSetting.Value.ServiceUrl + "/api/FormTransaction/GetPublicLink?filePath=";

                return _localrepo.GetFilesPath(transIds, fileType, downloadUrlPrefix, tenantCode,"drasavel");


            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Rebuilds a template's question tree from the flat GetTemplateInfo result, where each row
        /// holds one answer of one question together with its category and template columns.
        /// template must contain the key "templateId", and the result must have at least one row,
        /// because the header fields come from row 0.
        /// </summary>
        public TemplateInfo GetTemplate(Dictionary<string, string> template, string tenantCode)
        {
            TemplateInfo templateInfo = new TemplateInfo();
            try
            {
                TenantHelper tHelper = new TenantHelper();
                DBHelper dBHelper = new DBHelper(tHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.Master);

                DataSet ds;
                List<DbParameter> parameters = new List<DbParameter>
                {
                    dBHelper.GetParameter(DBParameterLocal.TemplateId,template["templateId"].ToString())
                };

                ds = dBHelper.GetDataSet(DBPropertyLocal.GetTemplateInfo, parameters, CommandType.StoredProcedure);

                templateInfo.templateCode = ds.Tables[0].Rows[0]["TemplateCode"].ToString();
                templateInfo.createdBy = ds.Tables[0].Rows[0]["CreatedBy"].ToString();
                templateInfo.CreatedOn = Convert.ToDateTime(ds.Tables[0].Rows[0]["CreatedOn"].ToString());
                templateInfo.modifiedBy = ds.Tables[0].Rows[0]["ModifiedBy"].ToString();
                templateInfo.TempDesc = ds.Tables[0].Rows[0]["TemplateDesc"].ToString();
                templateInfo.isActive = Convert.ToBoolean(ds.Tables[0].Rows[0]["IsActive"].ToString());
                templateInfo.version = Convert.ToInt32(ds.Tables[0].Rows[0]["Version"].ToString());
                templateInfo.isPublish = Convert.ToBoolean(ds.Tables[0].Rows[0]["IsPublish"].ToString());
                templateInfo.publishDate = Convert.ToDateTime(ds.Tables[0].Rows[0]["PublishDate"].ToString());
                templateInfo.TenantCode = tenantCode;

                List<QuestionCategoryInfo> questionCateInfos = new List<QuestionCategoryInfo>();

                // Distinct category ids give one QuestionCategoryInfo each. Within a category,
                // distinct question ids give one question each, and all rows for a question become
                // its options.
                DataTable objCategory = new DataView(ds.Tables[0]).ToTable(true, new string[] { "QuestionCategoryId" });

                string[] questionPropertyColumns = {
                    "Q_AllowComment",
                    "Q_MandateComment",
                    "Q_AllowPhoto",
                    "Q_MandatePhoto",
                    "MandateAnswer",
                    "IsReadOnly",
                    "IsPrint",
                    "MandateSignature",
                    "MandateSignatureName"
                };

                string[] answerPropertyColumns = {
                   "QAM_AllowComment",
                    "QAM_MandateComment",
                    "QAM_AllowPhoto",
                    "QAM_MandatePhoto",
                    "MandateAnswer",
                    "DynamicDataSourceMasterName",
                    "StaticDataSourceName",
                    "AutopopulateFiledName",
                    "ValidationName",
                    "Attribute1",
                    "Attribute2",
                    "CompareFieldId"
                };

                // The counter sits outside the category loop, so top-level questions are numbered
                // across the whole template. Example: category A with a top-level question and a
                // child, then category B with one top-level question, numbers them "1", "0" and
                // "2".
                int cnt = 0;

                for (int i = 0; i <= objCategory.Rows.Count - 1; i++)
                {
                    IDictionary<int, QuestionInfo> questionslist = new Dictionary<int, QuestionInfo>();
                    IDictionary<string, QuestionInfo> childQuestionsDict = new Dictionary<string, QuestionInfo>();
                    QuestionCategoryInfo questionCateInfo = new QuestionCategoryInfo();

                    // Filters on the category id taken from the same table, building the filter
                    // text by concatenation.
                    DataTable objQuestion = new DataView(ds.Tables[0]) { RowFilter = string.Format("QuestionCategoryId = " + objCategory.Rows[i]["QuestionCategoryId"].ToString()) }.ToTable(true, new string[] { "QuestionId" });

                    for (int j = 0; j <= objQuestion.Rows.Count - 1; j++)
                    {

                        DataTable objAnswer = new DataView(ds.Tables[0]) { RowFilter = string.Format("QuestionId = " + objQuestion.Rows[j]["QuestionId"].ToString()) }.ToTable();
                        int cntAnswer = objAnswer.Rows.Count;

                        // These template and category fields are rewritten for every question from
                        // that question's first row, so each ends with the value from the last
                        // question in the category.
                        templateInfo.templateName = objAnswer.Rows[0]["TemplateName"].ToString();

                        questionCateInfo.questionCategoryId = Convert.ToInt32(objAnswer.Rows[0]["QuestionCategoryId"]);
                        questionCateInfo.questionCategoryName = objAnswer.Rows[0]["QuestionCategoryName"].ToString();
                        questionCateInfo.questionCategoryParent = objAnswer.Rows[0]["Parent"].ToString() == "" ? 0 : Convert.ToInt32(objAnswer.Rows[0]["Parent"]);

                        questionCateInfo.questionCategorySequence = Convert.ToInt32(objAnswer.Rows[0]["QCSequence"]);

                        #region Question Info
                        QuestionInfo questionInfo = new QuestionInfo();
                        questionInfo.questionId = Convert.ToInt32(objAnswer.Rows[0]["QuestionId"]);
                        // Only questions whose ParentQuestion and ParentAnswer are both 0 take the
                        // next number; all others are numbered "0".
                        if (Convert.ToInt32(objAnswer.Rows[0]["ParentQuestion"]) == 0 && Convert.ToInt32(objAnswer.Rows[0]["ParentAnswer"]) == 0)
                        {
                            cnt = cnt + 1;
                            questionInfo.questionNumber = Convert.ToString(cnt);
                        }
                        else { questionInfo.questionNumber = "0"; }
                        questionInfo.questionText = objAnswer.Rows[0]["QuestionText"].ToString();
                        questionInfo.questionSequence = Convert.ToInt32(objAnswer.Rows[0]["Q_Sequence"]);
                        questionInfo.answerTypeId = objAnswer.Rows[0]["AnswerTypeId"].ToString();
                        questionInfo.answerType = objAnswer.Rows[0]["AnswerType"].ToString();
                        questionInfo.parentQuestion = objAnswer.Rows[0]["ParentQuestion"].ToString() == "" ? 0 : Convert.ToInt32(objAnswer.Rows[0]["ParentQuestion"]);
                        questionInfo.additionalAnswers = new List<QuestionInfo>();
                        questionInfo.properties = new Dictionary<string, string>();

                        List<Model.FormEngine.Option> lstoptions = new List<Model.FormEngine.Option>();
                        // One option per answer row. Its validation map gets every answer column
                        // with "QAM_" removed, so "QAM_AllowPhoto" becomes "AllowPhoto".
                        for (int k = 0; k <= cntAnswer - 1; k++)
                        {
                            Option option = new Option();
                            option.answerId = Convert.ToInt32(objAnswer.Rows[k]["AnswerId"]);
                            option.answerId = Convert.ToInt32(objAnswer.Rows[k]["AnswerId"]);
                            option.key = Convert.ToString(objAnswer.Rows[k]["AnswerText"]);
                            option.dependantQuestion = new List<QuestionInfo>();
                            option.validation = new Dictionary<string, string>();
                            foreach (var temp in answerPropertyColumns)
                            {
                                // The three data-source columns are also copied into the
                                // question's properties, and the ContainsKey check keeps the first
                                // answer row's value.
                                if (temp.Contains("DynamicDataSourceMasterName") || temp.Contains("AutopopulateFiledName") || temp.Contains("StaticDataSourceName"))
                                {
                                    if (!questionInfo.properties.ContainsKey(temp.Replace("QAM_", "")))
                                    {
                                        questionInfo.properties.Add(temp.Replace("QAM_", ""), objAnswer.Rows[k][temp].ToString());
                                    }
                                }
                                option.validation.Add(temp.Replace("QAM_", ""), objAnswer.Rows[k][temp].ToString());
                            }
                            lstoptions.Add(option);
                        }
                        questionInfo.options = lstoptions;
                        // Question-level properties come from the first answer row with "Q_"
                        // removed. None of these keys equals one of the three data-source keys
                        // added above, so Add meets no duplicate.
                        foreach (var temp in questionPropertyColumns)
                        {
                            questionInfo.properties.Add(temp.Replace("Q_", ""), objAnswer.Rows[0][temp].ToString());
                        }

                        // Placement depends on the parent columns. A question with both a parent
                        // question and a parent answer is held back and later attached to that
                        // answer's option. One with a parent question only becomes an additional
                        // answer of the parent. One with neither is a top-level question keyed by
                        // its id.
                        if (objAnswer.Rows[0]["ParentQuestion"].ToString() != "" && objAnswer.Rows[0]["ParentQuestion"].ToString() != null && objAnswer.Rows[0]["ParentQuestion"].ToString() != "0")
                        {
                            if (objAnswer.Rows[0]["ParentAnswer"].ToString() != "" && objAnswer.Rows[0]["ParentAnswer"].ToString() != null && objAnswer.Rows[0]["ParentAnswer"].ToString() != "0")
                            {
                                // The key joins the two ids with a hyphen, so only the first child
                                // for each parent and answer pair is kept; a later question with
                                // the same pair is not added.
                                if (!childQuestionsDict.ContainsKey(objAnswer.Rows[0]["ParentQuestion"].ToString() + "-" + objAnswer.Rows[0]["ParentAnswer"].ToString()))
                                {
                                    childQuestionsDict.Add(objAnswer.Rows[0]["ParentQuestion"].ToString() + "-" + objAnswer.Rows[0]["ParentAnswer"].ToString(), questionInfo);
                                }
                            }
                            else
                            {
                                // The parent must already be in questionslist, so it has to be a
                                // top-level question met earlier in the same category, or the
                                // indexer throws KeyNotFoundException.
                                questionslist[questionInfo.parentQuestion].additionalAnswers.Add(questionInfo);
                            }
                        }
                        else
                        {
                            questionslist.Add(questionInfo.questionId, questionInfo);
                        }
                        #endregion
                    }
                    // Dependent questions are attached only after the whole category is read, so
                    // their parents may come later in the rows. The key is split back on the
                    // hyphen, the parent must be a top-level question in this category, and the
                    // child is added to each parent option with the matching answer id.
                    if (childQuestionsDict.Count > 0)
                    {
                        foreach (var questionobj in childQuestionsDict)
                        {
                            int parentId = Convert.ToInt32(questionobj.Key.ToString().Split('-')[0]);
                            int answerId = Convert.ToInt32(questionobj.Key.ToString().Split('-')[1]);

                            for (int o = 0; o < questionslist[parentId].options.Count; o++)
                            {
                                if (questionslist[parentId].options[o].answerId == answerId)
                                {
                                    questionslist[parentId].options[o].dependantQuestion.Add(questionobj.Value);
                                }
                            }
                        }
                    }
                    // Only top-level questions go into the category list; the others are reached
                    // through their parents' options or additional answers.
                    questionCateInfo.questionInfo = new List<QuestionInfo>();
                    foreach (var question in questionslist)
                    {
                        questionCateInfo.questionInfo.Add(question.Value);
                    }

                    questionCateInfos.Add(questionCateInfo);
                }

                templateInfo.questionCategoryInfo = questionCateInfos;
                // The template id is parsed from the input dictionary, not from the result set,
                // and must be numeric.
                templateInfo.templateId = Convert.ToInt32(template["templateId"].ToString());

            }
            catch (Exception)
            {
                throw;
            }

            return templateInfo;
        }

        /// <summary>
        /// Updates the file record for a regenerated report. The new FileId comes back through an
        /// output parameter and is returned, and the IDM_PID output is passed back through idm_pid.
        /// </summary>
        public int UpdateFileUploadDataOnRegenerateReport(int transactionId, string fileName,string stagingFilePath, int userId, string tenantCode, AppConfigManager configManager,ref string idm_pid, double fileSize = 0)
        {
            int fileId = 0;
            TenantHelper tHelper = new TenantHelper();
            try
            {
                DBHelper dBHelper = new DBHelper(tHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.Master);
                List<DbParameter> parameters = new List<DbParameter>
                {
                   dBHelper.GetParameter(DBParameterLocal.TransactionId,transactionId),
                   dBHelper.GetParameter(DBParameterLocal.FileName,fileName),
                   dBHelper.GetParameter(DBParameterLocal.StagingFileUrl,stagingFilePath),
                   dBHelper.GetParameter(DBParameterLocal.UserId,userId.ToString()),
                   dBHelper.GetParameterOut(DBParameterLocal.FileId,SqlDbType.Int,null,ParameterDirection.InputOutput),
                   dBHelper.GetParameterOut(DBParameterLocal.IDM_PID,SqlDbType.VarChar,null,ParameterDirection.InputOutput),
                   dBHelper.GetParameter(DBParameterLocal.FileSize,fileSize)
                };

                // The value that ExecuteNonQuery returns is replaced on the next line by the
                // output parameter.
                fileId = dBHelper.ExecuteNonQuery(DBPropertyLocal.UpdateFileUploadDataOnRegenerateReport, parameters, CommandType.StoredProcedure);

                // Indexes 4 and 5 read the FileId and IDM_PID output parameters, so reordering the
                // parameter list above changes what is read.
                fileId = Convert.ToInt32(parameters[4].Value);

                
                idm_pid = parameters[5].Value.ToString();
               
            }
            catch (Exception)
            {
                throw;
            }

            return fileId;
        }
    }
}
