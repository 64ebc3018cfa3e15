/*
 * Rebuilds an uploaded file from its base64-encoded chunk files and writes it to a tenant share
 * while impersonating the chunk account. It then registers the file and forwards it according to
 * tenant configuration. MergeChunks first loads transaction data and picks the target folder from
 * the file type and the offline-report count, then merges the chunks in the given MergeOrder. PDF
 * files go through report registration: IDM through eTools, direct IDM upload, or the DRASAVEL
 * service job. Images and videos can get a JPEG thumbnail, signatures are recorded in the
 * database, and non-web requests are pushed on to IDM or DRASAVEL. Once every expected file is in
 * the share on a submit event, the transaction report is generated; UpdateDocumentId stores each
 * returned document id, and Combine concatenates two byte arrays.
 */
using eForms.Common;
using eForms.Data.Common;
using eForms.Data.Local;
using eForms.Data.Local.Models;
using eForms.DocumentManagement;
using eForms.Logging;
using eForms.Master;
using eForms.Model.Common;
using eForms.Model.FormEngine;
using eForms.Model.Master;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using eForms.BDE;
using eForms.Model.IDM;
using System.ServiceModel;
using System.Xml.Serialization;
using System.Data;
using System.Data.Common;
using eForms.Model.Report;
using System.Text.Json;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using static eForms.Common.Constants;
using System.Security.Cryptography.X509Certificates;

namespace eForms.FormTransaction
{
    public partial class TransactionManager
    {
        #region Methods

        /// <summary>
        /// MergeChunks
        /// </summary>
        /// <param name="fullChunkFilesPath"></param>
        /// <param name="chunkDetails"></param>
        /// <returns></returns>
        public ChunkDetails MergeChunks(string fullChunkFilesPath, ChunkDetails chunkDetails, List<SortedFile> MergeOrder, string drasavelBasePath, AppConfigManager configManager, IOptions<DefaultSetting> defaultSetting, string chunkDomain, string chunkUsername, string chunkPassword)
        {
            // reportHTMLInfo collects one DownloadUrl per direct IDM report upload. It must start
            // empty so that index j in the upload loop points at the entry just added, and it is
            // later compared with TotalOfflineReportCount and passed to
            // AfterReportGenerationProcess.
            List<DownloadUrl> reportHTMLInfo = new List<DownloadUrl>();
            // mergeStatus is what the caller gets back. Its fileId, TransactionId, FileName and
            // ChunkName are filled only on branches that stage the file; otherwise they keep their
            // defaults.
            ChunkDetails mergeStatus = new ChunkDetails();
            DirectoryFileManager directoryManager = new DirectoryFileManager();
            // isReportGenerated becomes true once a PDF has gone through the eTools or DRASAVEL
            // report branch. That keeps the general staging block further down from staging the
            // same file a second time.
            bool isReportGenerated = false;
            try
            {
                // stagedFileId carries the FileId returned by UpdateStagingFilePath into the later
                // send calls. It stays 0 when staging returned no row.
                int stagedFileId = 0;
                string FileType = string.Empty;
                Dictionary<string, object> dictInfo = new Dictionary<string, object>();
                // dictInfo supplies the company, service centre, report name, the expected file
                // and offline-report counts, the module and activity ids, the user, the template
                // info and the additional-information dictionary. Together these label every
                // upload below.
                dictInfo = GetTransactionDataByTrnId(chunkDetails.TransactionId, chunkDetails.tenantCode);

                string company = string.Empty, reportName = string.Empty, SONO = string.Empty, unitNo = string.Empty, rentalContractNo = string.Empty,
                    ServiceCenterCode = string.Empty, SegmentNo = string.Empty, userId = string.Empty, ActivityTypeName = string.Empty,
                    IDMSession = string.Empty, positionNo = String.Empty, sequenceNo = String.Empty, SerialNo = String.Empty;
                int moduleId = 0, activityTypeId = 0;
                int TransactionId = 0;
                int TotalFileCount = 0;
                int TotalOfflineReportCount = 0;

                TemplateInfo templateInformation = new TemplateInfo();
                Dictionary<string, object> additionalInformation = new Dictionary<string, object>();
                if (dictInfo != null)
                {
                    
                    // These values are read with the Dictionary indexer, so each key must be
                    // present in dictInfo or KeyNotFoundException is thrown.
                    company = Convert.ToString(dictInfo["Company"]);
                    ServiceCenterCode = Convert.ToString(dictInfo["ServiceCenterCode"]);
                    reportName = Convert.ToString(dictInfo["ReportName"]);
                    // TotalFileCount is the number of files the transaction expects. It is
                    // compared with the number of files found on the share to decide when the
                    // report can be generated.
                    TotalFileCount = Convert.ToInt32(dictInfo["TotalFileCount"]);
                    // A TotalOfflineReportCount above zero marks a transaction whose reports
                    // arrive as uploads. That changes the PDF save folder and skips the folder
                    // count further down.
                    TotalOfflineReportCount = Convert.ToInt32(dictInfo["TotalOfflineReportCount"]);
                    moduleId = Convert.ToInt32(dictInfo["ModuleId"]);
                    activityTypeId = Convert.ToInt32(dictInfo["ActivityTypeId"]);
                    ActivityTypeName = Convert.ToString(dictInfo["ActivityTypeName"]);
                    userId = Convert.ToString(dictInfo["UserId"]);
                    templateInformation = (TemplateInfo)dictInfo["templateInfo"];
                    additionalInformation = (Dictionary<string, object>)dictInfo["additionalInformation"];
                    if (templateInformation != null)
                    {
                        // This TransactionId comes from the template info and is used for report
                        // and DRASAVEL updates, while chunkDetails.TransactionId keys the file
                        // records. Both are kept apart throughout.
                        TransactionId = Convert.ToInt32(templateInformation.TransactionId);
                    }

                    // Once the dictionary is non-empty, every key read below must exist. Only
                    // SerialNumber is checked with ContainsKey, and it falls back to an empty
                    // string.
                    if (additionalInformation.Count > 0)
                    {
                        SONO = Convert.ToString(additionalInformation["SONumber"]);
                        SegmentNo = Convert.ToString(additionalInformation["SOSNumber"]);
                        unitNo = Convert.ToString(additionalInformation["unitNo"]);
                        rentalContractNo = Convert.ToString(additionalInformation["rentalContractNo"]);
                        positionNo = Convert.ToString(additionalInformation["PositionNo"]);
                        sequenceNo = Convert.ToString(additionalInformation["SequenceNo"]);
                        SerialNo = additionalInformation.ContainsKey("SerialNumber")
                            ? Convert.ToString(additionalInformation["SerialNumber"]) : "";
                    }
                    // IDMSession is read outside the additional-information check, so it is set
                    // even when that dictionary is empty.
                    IDMSession = Convert.ToString(dictInfo["IDMSession"]);
                }

                #region get file type information 
                FileDetails FilesType = new FileDetails();
                // FileType selects the subfolder under Files and the image, video, signature or
                // report handling below. FilesType also carries the eTools id, IDM PID and
                // signature fields used later.
                FilesType = GetFileType(chunkDetails.TransactionId, chunkDetails.FileName, chunkDetails.tenantCode);
                FileType = FilesType.FileType; 
                #endregion

                string savePath = "";
                string extension = "";
                if (chunkDetails.FileName.Length > 0)
                {
                    // The extension is the text after the last dot, so "scan.final.PDF" gives
                    // "PDF", which the lower-case comparisons below accept as pdf. With no dot,
                    // LastIndexOf returns -1, so the whole name is taken; an empty name leaves the
                    // extension empty.
                    extension = chunkDetails.FileName.Substring(chunkDetails.FileName.LastIndexOf('.') + 1);

                }
                // Only the file-name part of the uploaded name is kept, passed through
                // RemoveInvalidChar. The same storedFileName is used for the merged file, the
                // thumbnail and the staging record.
                string storedFileName = CommonManager.RemoveInvalidChar(Path.GetFileName(chunkDetails.FileName));

                bool isNoHardCopyReport = false;
                #region get report path

                #region if condidtion for no hardcopy report
                // With offline reports, a PDF is saved to the TemplateLocalPDFLocation configured
                // for the tenant and module. Any other file, and every file when the count is
                // zero, goes under the base path, then Files, then the file type, for example
                // base/Files/image.
                if (TotalOfflineReportCount > 0)
                {
                    if (extension.Trim().ToLower() == "pdf")
                        savePath = configManager.GetAppConfigByKey("TemplateLocalPDFLocation", chunkDetails.tenantCode, "", chunkDetails != null ? chunkDetails.ModuleId : 0).Value;
                    else
                        savePath = drasavelBasePath + Path.DirectorySeparatorChar + "Files" + Path.DirectorySeparatorChar + FileType;
                    isNoHardCopyReport = true;
                }
                #endregion

                #region else condidtion for general file upload
                else
                    savePath = drasavelBasePath + Path.DirectorySeparatorChar + "Files" + Path.DirectorySeparatorChar + FileType;
                #endregion

                #endregion
                // One DocumentManager instance is shared by the DRASAVEL path curation and path
                // update calls in both the report branch and the non-report branch.
                DocumentManager documentManager = new DocumentManager(_distributedCache);
                // allFilesStream accumulates the decoded bytes of every chunk in memory before
                // anything is written, so the whole file is held at once.
                List<byte> allFilesStream = new List<byte>();
                string fileBase64ContentString = "";
                double imageHeight = 0;
                double imageWidth = 0;
                double fileSizeInMB = 0;
                // FileTransaction holds the row returned by UpdateStagingFilePath; its FileId and
                // IDM_PID entries are read later. A null or empty result leaves stagedFileId
                // unchanged.
                Dictionary<string, string> FileTransaction = new Dictionary<string, string>();
                FilesType = GetFileType(chunkDetails.TransactionId, chunkDetails.FileName, chunkDetails.tenantCode);

                #region  Image compression is false(report generation)
                try
                {
                    GeneratePassword generatePassword = new GeneratePassword();
                    // The share is written and read under the chunk account's identity. Every file
                    // access on savePath and drasavelBasePath must stay inside an impersonation block.
                    using (Impersonator impersonator = new Impersonator(chunkDomain, chunkUsername, chunkPassword))
                    {
                        // The target folder is created before the chunks are read so the merged
                        // file can be written into it.
                        directoryManager._filePath = savePath;
                        directoryManager.createDirectory();
                        // Each chunk file holds base64 text, which is decoded and appended in
                        // MergeOrder order; the list order alone decides the byte order of the
                        // rebuilt file. Text that is not valid base64 makes
                        // Convert.FromBase64String throw FormatException, which leaves the method.
                        for (int i = 0; i < MergeOrder.Count(); i++)
                        {
                            allFilesStream.AddRange(Convert.FromBase64String(File.ReadAllText(MergeOrder[i].FileName)).ToList());
                        }
                        directoryManager.deleteFile();
                        // _filePath is switched from the folder to the full file path only after
                        // the chunks are read. writeAllBytes then writes the merged bytes to
                        // savePath plus storedFileName.
                        directoryManager._filePath = savePath + Path.DirectorySeparatorChar + storedFileName;
                        directoryManager._byteArray = allFilesStream.ToArray();
                        directoryManager.writeAllBytes();

                        // The base64 form of the merged file is kept for the direct IDM uploads,
                        // both in the report loop and in the later non-report upload.
                        fileBase64ContentString = Convert.ToBase64String(allFilesStream.ToArray());
                        if (extension.Trim().ToLower() == "pdf")
                        {
                            string FileText = string.Empty;
                            #region pdf report generation method
                            // reportInfo is built on the PDF path only and feeds the submission
                            // update and AfterReportGenerationProcess. Unlike the later report
                            // request, it sets RentalContractNo to an empty string.
                            GenerateReportInfo reportInfo = new GenerateReportInfo();
                            reportInfo.UnitNo = unitNo;
                            reportInfo.ServiceOrderNo = SONO;
                            reportInfo.TransactionId = TransactionId;
                            reportInfo.moduleId = moduleId;
                            reportInfo.RentalContractNo = "";
                            reportInfo.FileName = reportName;
                            reportInfo.SegmentNo = SegmentNo;
                            reportInfo.tenantCode = chunkDetails.tenantCode;
                            // IDMEnabled is read for the tenant, user and module. When it is
                            // false, the PDF is staged and sent through the DRASAVEL job instead.
                            if (Convert.ToBoolean(configManager.GetAppConfigByKey("IDMEnabled", chunkDetails.tenantCode, Convert.ToString(dictInfo["UserName"]), chunkDetails != null ? chunkDetails.ModuleId : 0).Value))
                            {
                                IdmManager idmMgr = new IdmManager();
                                tenantHelper = new TenantHelper();
                                DBHelper dbHelper = new DBHelper(tenantHelper.GetTenantData(chunkDetails.tenantCode));
                                var uploadDocViaETools = configManager.GetAppConfigByKey("UploadDocViaETools", chunkDetails.tenantCode, Convert.ToString(dictInfo["UserName"]), chunkDetails != null ? chunkDetails.ModuleId : 0);
                                TemplateInfo templateInfo = (TemplateInfo)dictInfo["templateInfo"];

                                // Company is converted to an int for the template report lookup,
                                // so a non-numeric company value throws FormatException here.
                                List<DbParameter> parameters = new List<DbParameter>
                                        {
                                            dbHelper.GetParameter(DBParameterLocal.TemplateId, Convert.ToInt32(templateInfo.templateId)),
                                            dbHelper.GetParameter(DBParameterLocal.Company, Convert.ToInt32(company)),
                                            dbHelper.GetParameter(DBParameterLocal.ServiceCenter, ServiceCenterCode)
                                        };

                                // The data set lists the report names configured for the template,
                                // company and service centre. Its first table decides how many
                                // direct IDM uploads run, and which report name goes to the eTools
                                // job.
                                DataSet templateReports = dbHelper.GetDataSet(DBPropertyLocal.GetReportHtmlPathByTemplateId, parameters, CommandType.StoredProcedure);


                                // UploadDocViaETools chooses between two routes: staging the file
                                // and handing it to the eService job, or uploading it to IDM once
                                // per template report row.
                                if (Convert.ToBoolean(uploadDocViaETools.Value))
                                {
                                    // A null createdBy on the template is sent as "0".
                                    string createdBy = Convert.ToString(templateInfo.createdBy == null ? "0" : templateInfo.createdBy);
                                    fileSizeInMB = CommonManager.GetFileSizeinMB(savePath + Path.DirectorySeparatorChar + storedFileName);
                                    FileTransaction = UpdateStagingFilePath(savePath + Path.DirectorySeparatorChar + storedFileName, "", chunkDetails, 0, 0, fileSizeInMB);
                                    // FileId from the staging row becomes the id returned to the
                                    // caller and the id passed to the send job. With no row,
                                    // fileId takes stagedFileId, which is still 0 at this point.
                                    if (FileTransaction != null && FileTransaction.Count > 0)
                                    {
                                        mergeStatus.fileId = Convert.ToInt32(FileTransaction["FileId"]);
                                        stagedFileId = mergeStatus.fileId;
                                    }
                                    else
                                        mergeStatus.fileId = stagedFileId;
                                    mergeStatus.TransactionId = chunkDetails.TransactionId;
                                    mergeStatus.FileName = chunkDetails.FileName;
                                    mergeStatus.ChunkName = chunkDetails.ChunkName;

                                    // The file is sent only when its record has no eTools id yet,
                                    // that is eToolsId equals 0. A nonzero id skips both the send
                                    // and the document id update.
                                    if (FilesType.eToolsId == 0)
                                    {
                                        var idmAttributes = idmMgr.getMainAttributesMapping(chunkDetails.tenantCode,
                                        chunkDetails.ModuleId, false, rentalContractNo);
                                        // The flag argument is "true" only when the module is
                                        // Service, the activity type is TechnicalSales and unitNo
                                        // is empty; every other combination sends "false". The
                                        // final argument is the first template report name, or an
                                        // empty string when the template has none.
                                        var documentId = idmMgr.SendFileToEServiceJob(idmAttributes, stagedFileId,
                                        chunkDetails.FileName, savePath, moduleId, chunkDetails.TransactionId,
                                        SONO, SegmentNo, company, ActivityTypeName, createdBy, configManager, defaultSetting,
                                        unitNo, chunkDetails.tenantCode, rentalContractNo, sequenceNo, positionNo, IDMSession, SerialNo, (moduleId == (int)Modules.Service
                                        && activityTypeId == (int)ActivityTypes.TechnicalSales) && string.IsNullOrEmpty(unitNo) ? "true" : "false", chunkDetails.IDM_PID, templateInformation.templateName, templateReports.Tables[0].Rows.Count > 0 ? templateReports.Tables[0].Rows[0]["TemplateReportName"].ToString() : String.Empty);

                                        UpdateDocumentId(documentId, chunkDetails.FileName, chunkDetails.TransactionId, chunkDetails.tenantCode);
                                    }
                                    // Marking the report as generated keeps the general staging
                                    // block below from staging this PDF again.
                                    isReportGenerated = true;

                                }
                                else
                                {
                                    // One upload runs per template report row, each sending the
                                    // same file content with that row's report name.
                                    if (templateReports.Tables[0].Rows.Count > 0)
                                    {
                                        for (int j = 0; j <= templateReports.Tables[0].Rows.Count - 1; j++)
                                        {
                                            reportHTMLInfo.Add(idmMgr.uploadFileToIDM(chunkDetails.TransactionId, unitNo, SONO,
                                                SegmentNo, rentalContractNo, positionNo, sequenceNo, moduleId, chunkDetails.FileName,
                                                fileBase64ContentString, company, ActivityTypeName, templateInformation.templateName, dbHelper, chunkDetails.tenantCode, configManager, templateReports.Tables[0].Rows[j]["TemplateReportName"].ToString(),
                                                SerialNo, (moduleId == (int)Modules.Service && activityTypeId == (int)ActivityTypes.TechnicalSales) && string.IsNullOrEmpty(unitNo) ? "true" : "false", "", true, chunkDetails.isSales, IDMSession));

                                            // Names of uploads that returned a URL are joined with
                                            // "#$!" into FileText. For rows A and B both returning
                                            // a URL, the result is "A#$!B". If only the second
                                            // returns one, the separator is still added because j
                                            // is 1, giving "#$!B".
                                            if (reportHTMLInfo[j].fileurl != null && reportHTMLInfo[j].fileurl != "" && reportHTMLInfo[j].fileurl != string.Empty)
                                            {
                                                if (j != 0)
                                                    FileText += "#$!";
                                                FileText += reportHTMLInfo[j].filename;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Without IDM, the PDF is staged with height, width and file size
                                // all passed as zero.
                                FileTransaction = UpdateStagingFilePath(savePath + Path.DirectorySeparatorChar + storedFileName, "", chunkDetails, 0, 0, 0);
                                if (FileTransaction != null && FileTransaction.Count > 0)
                                {
                                    mergeStatus.fileId = Convert.ToInt32(FileTransaction["FileId"]);
                                    stagedFileId = mergeStatus.fileId;
                                }
                                else
                                    mergeStatus.fileId = stagedFileId;
                                mergeStatus.TransactionId = chunkDetails.TransactionId;
                                mergeStatus.FileName = chunkDetails.FileName;
                                mergeStatus.ChunkName = chunkDetails.ChunkName;

                                if (FilesType.eToolsId == 0)
                                {
                                    DrasavelManager objBHelper = new DrasavelManager();
                                    var repo = new LocalRepository(new ConnectionSetting().SetContext(chunkDetails.tenantCode));
                                    // DRASAVEL details are looked up with the fixed type "Report"
                                    // for this company, module and activity type. The stored path
                                    // pattern is then filled from company, service centre, unit,
                                    // serial and transaction id.
                                    MstDRASAVELDetails drasavelData = repo.GetDRASAVELDetailsByCompModuleActType(company, moduleId.ToString(), activityTypeId.ToString(), "Report", chunkDetails.tenantCode);
                                    string getDrasavelPath = documentManager.curateDRASAVELPath(drasavelData.DRASAVELPath, company, ServiceCenterCode, unitNo, SerialNo, TransactionId);
                                    var documentId = objBHelper.SendFileToEServiceJob(chunkDetails.tenantCode, stagedFileId,
                                    chunkDetails.FileName, savePath, chunkDetails.TransactionId, getDrasavelPath);
                                    // The curated path is saved against the file before the
                                    // returned document id is stored.
                                    documentManager.UpdateDrasavelPath(getDrasavelPath, TransactionId, chunkDetails.FileName, chunkDetails.tenantCode);
                                    UpdateDocumentId(documentId, chunkDetails.FileName, chunkDetails.TransactionId, chunkDetails.tenantCode);
                                }
                                isReportGenerated = true;

                            }


                            // Operator precedence makes this (Count > 0 | isNoHardCopyReport) &&
                            // (Count == TotalOfflineReportCount | isNoHardCopyReport). When
                            // isNoHardCopyReport is true, it passes. When false,
                            // TotalOfflineReportCount is 0, so Count would have to be above zero
                            // and equal to zero at once, and the update does not run.
                            if (reportHTMLInfo.Count > 0 | isNoHardCopyReport && reportHTMLInfo.Count == TotalOfflineReportCount | isNoHardCopyReport)
                            {
                                tenantHelper = new TenantHelper();
                                DBHelper dbHelper = new DBHelper(tenantHelper.GetTenantData(chunkDetails.tenantCode));
                                List<DbParameter> paramtrUpdate = new List<DbParameter>{
                               dbHelper.GetParameter(DBParameterLocal.TransactionId, reportInfo.TransactionId),
                               dbHelper.GetParameter(DBParameterLocal.ReportName, (string.IsNullOrEmpty(FileText) ? reportName : FileText))
                               };
                                dbHelper.ExecuteNonQuery(DBPropertyLocal.UpdateTransactionForSubmission, paramtrUpdate, CommandType.StoredProcedure);
                            }
                            // AfterReportGenerationProcess runs for every PDF once the branches
                            // above finish. reportHTMLInfo is empty here unless the direct IDM
                            // upload loop ran.
                            AfterReportGenerationProcess(TransactionId, reportInfo, chunkDetails, configManager, reportHTMLInfo, userId, defaultSetting, Convert.ToString(dictInfo["UserName"]));
                            #endregion
                        }



                        // Thumbnails are made only for the image and video types; other file types
                        // pass through this block without changes.
                        if (FileType != null)
                        {

                            directoryManager._filePath = savePath;
                            directoryManager.createDirectory();
                            // For a video, the thumbnail source is a fixed default image under the
                            // content root's wwwroot/Images folder, and no dimensions are
                            // recorded. For an image, the merged file itself is loaded and its
                            // height and width are kept for the staging record.
                            if (FileType.Trim().ToLower() == "image" || FileType.Trim().ToLower() == "video")
                            {
                                // ThumbnailSize is read as two comma-separated integers. Fewer
                                // than two parts make thumbnailSizes[1] throw
                                // IndexOutOfRangeException, and non-numeric parts throw
                                // FormatException.
                                string thumbnailSize = Convert.ToString(configManager.GetAppConfigByKey("ThumbnailSize", chunkDetails.tenantCode, Convert.ToString(dictInfo["UserName"]), chunkDetails != null ? chunkDetails.ModuleId : 0).Value);
                                System.Drawing.Image thumbNailImage;
                                if (FileType.Trim().ToLower() == "image")
                                {
                                    thumbNailImage = System.Drawing.Image.FromFile(savePath + Path.DirectorySeparatorChar + storedFileName);
                                    imageHeight = thumbNailImage.Height;
                                    imageWidth = thumbNailImage.Width;
                                }
                                else
                                    thumbNailImage = System.Drawing.Image.FromFile(Path.Combine(_hostingEnvironment.ContentRootPath, "wwwroot", "Images", "default-video-thumbnail.jpg"));

                                // UseThumbnail decides whether a thumb_ file is written; the
                                // source image has already been loaded and measured either way.
                                if (Convert.ToBoolean(configManager.GetAppConfigByKey("UseThumbnail", chunkDetails.tenantCode, "", chunkDetails != null ? chunkDetails.ModuleId : 0).Value))
                                {
                                    int thumHeight = 0;
                                    int thumWidth = 0;
                                    string[] thumbnailSizes = thumbnailSize.Split(",");
                                    if (thumbnailSizes != null)
                                    {
                                        int thumb1 = Convert.ToInt32(thumbnailSizes[0]);
                                        int thumb2 = Convert.ToInt32(thumbnailSizes[1]);
                                        int maxThumbSize = 0;
                                        int minThumbSize = 0;
                                        // The two configured numbers are sorted into larger and
                                        // smaller, so "100,200" and "200,100" both give a max of
                                        // 200 and a min of 100. Equal values give the same number
                                        // for both.
                                        if (Convert.ToInt32(thumbnailSizes[0]) > Convert.ToInt32(thumbnailSizes[1]))
                                        {
                                            maxThumbSize = Convert.ToInt32(thumbnailSizes[0]);
                                            minThumbSize = Convert.ToInt32(thumbnailSizes[1]);
                                        }
                                        else if (Convert.ToInt32(thumbnailSizes[0]) < Convert.ToInt32(thumbnailSizes[1]))
                                        {
                                            maxThumbSize = Convert.ToInt32(thumbnailSizes[1]);
                                            minThumbSize = Convert.ToInt32(thumbnailSizes[0]);
                                        }
                                        else
                                        {
                                            maxThumbSize = Convert.ToInt32(thumbnailSizes[0]);
                                            minThumbSize = Convert.ToInt32(thumbnailSizes[1]);
                                        }
                                        // Orientation decides which side gets the larger size.
                                        // With sizes 200 and 100, a 600 by 800 portrait image
                                        // becomes 100 wide by 200 high, and a landscape image 200
                                        // wide by 100 high. A square image takes the landscape
                                        // sizes, and the source aspect ratio is not kept beyond
                                        // this choice.
                                        if (thumbNailImage.Width < thumbNailImage.Height)
                                        {
                                            thumHeight = maxThumbSize;
                                            thumWidth = minThumbSize;
                                        }
                                        else if (thumbNailImage.Width > thumbNailImage.Height)
                                        {
                                            thumHeight = minThumbSize;
                                            thumWidth = maxThumbSize;
                                        }
                                        else
                                        {
                                            thumHeight = minThumbSize;
                                            thumWidth = maxThumbSize;
                                        }

                                        // GetThumbnailImage requires an abort callback; this one
                                        // always returns false.
                                        System.Drawing.Image img = thumbNailImage.GetThumbnailImage(thumWidth, thumHeight, () => false, IntPtr.Zero);

                                        byte[] sendByte;
                                        using (MemoryStream ms = new MemoryStream())
                                        {
                                            // The thumbnail is always encoded as JPEG, whatever
                                            // the source format.
                                            img.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                                            sendByte = ms.ToArray();
                                        }
                                        // The thumb_ prefix is what the folder count later
                                        // excludes, and what image staging records as the
                                        // thumbnail path.
                                        directoryManager._filePath = savePath + Path.DirectorySeparatorChar + "thumb_" + storedFileName;
                                        directoryManager._byteArray = sendByte;
                                        directoryManager.writeAllBytes();
                                        img.Dispose();
                                    }
                                }
                                // Disposing the loaded image releases the file that Image.FromFile
                                // keeps open for as long as the image object exists.
                                thumbNailImage.Dispose();
                            }

                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                #endregion

                #region if reportGenerationOption is false in image(fileUpload option)

                // Any file not marked as generated is staged here. That covers non-PDF files and
                // also a PDF that went through the direct IDM upload loop, which does not set the
                // flag.
                if (FileType != null && isReportGenerated == false)
                {
                    directoryManager._filePath = savePath;
                    directoryManager.createDirectory();

                    // File size is measured from the merged file on the share and stored with the
                    // staging record.
                    fileSizeInMB = CommonManager.GetFileSizeinMB(savePath + Path.DirectorySeparatorChar + storedFileName);

                    // Images are staged with their thumb_ path and the height and width measured
                    // earlier. Other types get an empty thumbnail path and zero dimensions.
                    if (FileType.Trim().ToLower() == "image")
                        FileTransaction = UpdateStagingFilePath(savePath + Path.DirectorySeparatorChar + storedFileName, savePath + Path.DirectorySeparatorChar + "thumb_" + storedFileName, chunkDetails, imageHeight, imageWidth, fileSizeInMB);
                    else
                        FileTransaction = UpdateStagingFilePath(savePath + Path.DirectorySeparatorChar + storedFileName, "", chunkDetails, 0, 0, fileSizeInMB);

                    if (FileTransaction != null && FileTransaction.Count > 0)
                    {
                        // ServiceUrl from the default settings is the base of the public link
                        // handed back to the caller.
                        string serviceUrl = defaultSetting.Value.ServiceUrl;
                        // The stored path is appended to the public link as is, with no URL
                        // encoding.
                        mergeStatus.FileLink = serviceUrl + "/api/FormTransaction/GetPublicLink?filePath=" + savePath + Path.DirectorySeparatorChar + storedFileName;
                        mergeStatus.fileId = Convert.ToInt32(FileTransaction["FileId"]);
                        stagedFileId = mergeStatus.fileId;
                    }
                    else
                        mergeStatus.fileId = stagedFileId;
                    mergeStatus.TransactionId = chunkDetails.TransactionId;
                    mergeStatus.FileName = chunkDetails.FileName;
                    mergeStatus.ChunkName = chunkDetails.ChunkName;
                }
                #endregion

                #region save signature information into db

                string userid = string.Empty;

                // Signature files are recorded with the signature type, signer name and capture
                // date from the file record, plus the question and answer the signature belongs
                // to.
                if (FileType != null && FileType.Trim().ToLower() == "signature")
                {
                    PictureManager picMgr = new PictureManager();
                    tenantHelper = new TenantHelper();
                    TenantData tenantData = tenantHelper.GetTenantData(chunkDetails.tenantCode);
                    // A null UserId is stored as "0".
                    userid = dictInfo["UserId"] == null ? "0" : Convert.ToString(dictInfo["UserId"]);
                    DBHelper dbHelper = new DBHelper(tenantData);
                    // Company is parsed as an int and CapturedDate as a DateTime, so values that
                    // do not convert throw here.
                    picMgr.SaveSignatureInfoInDB(chunkDetails.TransactionId, Convert.ToInt32(dictInfo["Company"]), FilesType.SignatureType, FilesType.SignerName, savePath + Path.DirectorySeparatorChar + storedFileName, Convert.ToDateTime(FilesType.CapturedDate), userid, dbHelper, chunkDetails.QuestionId, chunkDetails.AnswerId);
                }
                #endregion

                #region  get file count in the folder
                int noOfFilesInFolder = 0;
                // Folder counting runs only for transactions without offline reports; otherwise
                // noOfFilesInFolder stays 0.
                if (isNoHardCopyReport == false)
                {
                    GeneratePassword generatePassword = new GeneratePassword();
                    using (Impersonator impersonator = new Impersonator(chunkDomain, chunkUsername, chunkPassword))
                    {
                        // Only the immediate subfolders of Files are listed, and only the files
                        // directly inside each one are counted.
                        string[] directories = Directory.GetDirectories(drasavelBasePath + Path.DirectorySeparatorChar + "Files" + Path.DirectorySeparatorChar);

                        foreach (string dir in directories)
                        {
                            string[] filesInFolder = Directory.GetFiles(dir);
                            foreach (string file in filesInFolder)
                            {
                                // Paths containing "thumb_" are skipped. For example, two images
                                // with thumbnails plus one document give a count of 3.
                                if (!file.Contains("thumb_"))
                                    noOfFilesInFolder = noOfFilesInFolder + 1;
                            }
                        }
                    }
                }
                #endregion

                // Non-web requests forward the file to the document store here. Report and
                // signature types are not forwarded in this block.
                if (chunkDetails.isWebRequest == false)
                {
                    // Both flags are read again for this tenant, user and module.
                    bool isIdmEnabled = Convert.ToBoolean(configManager.GetAppConfigByKey("IDMEnabled", chunkDetails.tenantCode, Convert.ToString(dictInfo["UserName"]), chunkDetails != null ? chunkDetails.ModuleId : 0).Value);
                    var uploadDocViaETools = Convert.ToBoolean(configManager.GetAppConfigByKey("UploadDocViaETools", chunkDetails.tenantCode, Convert.ToString(dictInfo["UserName"]), chunkDetails != null ? chunkDetails.ModuleId : 0).Value);
                    if (isIdmEnabled)
                    {
                        IdmManager idmMgr = new IdmManager();
                        userid = dictInfo["UserId"] == null ? "0" : Convert.ToString(dictInfo["UserId"]);
                        if (FileType != null && FileType.Trim().ToLower() != "report" && FileType.Trim().ToLower() != "signature")
                        {

                            if (uploadDocViaETools)
                            {
                                try
                                {
                                    #region upload file to eTools if file not report type
                                    // A file with no eTools id is sent with the PID from the chunk
                                    // request. A file that already has an eTools id is sent again
                                    // only when its record carries a PID other than empty or "0",
                                    // and that PID is used.
                                    if (FilesType.eToolsId == 0)
                                    {
                                        // Here the sales flag comes from the request, whereas the
                                        // PDF report branch passes false.
                                        var idmAttributes = idmMgr.getMainAttributesMapping(chunkDetails.tenantCode,
                                        chunkDetails.ModuleId, chunkDetails.isSales, rentalContractNo);
                                        var generatedDocumentId = idmMgr.SendFileToEServiceJob(idmAttributes, stagedFileId,
                                        chunkDetails.FileName, savePath, moduleId, chunkDetails.TransactionId,
                                        SONO, SegmentNo, company, ActivityTypeName, userid, configManager, defaultSetting,
                                        unitNo, chunkDetails.tenantCode, rentalContractNo, sequenceNo, positionNo, IDMSession, SerialNo, (moduleId == (int)Modules.Service
                                        && activityTypeId == (int)ActivityTypes.TechnicalSales) && string.IsNullOrEmpty(unitNo) ? "true" : "false", chunkDetails.IDM_PID);
                                        UpdateDocumentId(generatedDocumentId, chunkDetails.FileName, chunkDetails.TransactionId, chunkDetails.tenantCode);
                                    }
                                    else
                                    {
                                        if (!string.IsNullOrEmpty(FilesType.IDM_PID) && FilesType.IDM_PID != "0")
                                        {
                                            var idmAttributes = idmMgr.getMainAttributesMapping(chunkDetails.tenantCode, moduleId,
                                              chunkDetails.isSales, rentalContractNo);
                                            var generatedDocumentId = idmMgr.SendFileToEServiceJob(idmAttributes, stagedFileId,
                                            chunkDetails.FileName, savePath, moduleId, chunkDetails.TransactionId,
                                            SONO, SegmentNo, company, ActivityTypeName, userid, configManager, defaultSetting,
                                            unitNo, chunkDetails.tenantCode, rentalContractNo, sequenceNo, positionNo, IDMSession, SerialNo, (moduleId == (int)Modules.Service
                                            && activityTypeId == (int)ActivityTypes.TechnicalSales) && string.IsNullOrEmpty(unitNo) ? "true" : "false", FilesType.IDM_PID);
                                            UpdateDocumentId(generatedDocumentId, chunkDetails.FileName,
                                            chunkDetails.TransactionId, chunkDetails.tenantCode);
                                        }
                                    }
                                    #endregion
                                }
                                catch
                                {
                                    throw;
                                }
                            }
                            else
                            {
                                #region upload in idm
                                tenantHelper = new TenantHelper();
                                DBHelper dbHelper = new DBHelper(tenantHelper.GetTenantData(chunkDetails.tenantCode));
                                // The direct upload uses the base64 content and the IDM_PID entry
                                // from the staging row. FileTransaction must therefore hold that
                                // key, since a null result or a missing key makes this line throw.
                                DownloadUrl idmUrlInfo = idmMgr.uploadFileToIDM(chunkDetails.TransactionId, unitNo, SONO,
                                    SegmentNo, rentalContractNo, positionNo, sequenceNo, moduleId, chunkDetails.FileName,
                                    fileBase64ContentString, company, ActivityTypeName, "", dbHelper, chunkDetails.tenantCode, configManager, "",
                                   SerialNo, (moduleId == (int)Modules.Service && activityTypeId == (int)ActivityTypes.TechnicalSales) && string.IsNullOrEmpty(unitNo) ? "true" : "false", FileTransaction["IDM_PID"], false, chunkDetails.isSales, IDMSession);

                                // A returned PID marks the upload as complete for the caller and
                                // is written back to the staged file record.
                                if (idmUrlInfo != null && !string.IsNullOrEmpty(idmUrlInfo.IDM_PID))
                                {
                                    mergeStatus.IDM_PID = idmUrlInfo.IDM_PID;
                                    mergeStatus.isFileUploadComplete = true;
                                    UpdateIdmPIDInFileTransaction(chunkDetails.TransactionId, stagedFileId, idmUrlInfo.IDM_PID, chunkDetails.tenantCode);
                                }
                                #endregion
                            }
                        }

                    }
                    else
                    {
                        if (FileType != null && FileType.Trim().ToLower() != "report" && FileType.Trim().ToLower() != "signature")
                        {
                            DrasavelManager objBHelper = new DrasavelManager();
                            var repo = new LocalRepository(new ConnectionSetting().SetContext(chunkDetails.tenantCode));
                            // The business folder path is looked up by the file's type. The report
                            // branch above passes "Report" instead. curateDRASAVELPath fills it from
                            // company, service centre, unit, serial and transaction, and the
                            // result is stored before the document id is updated.
                            MstDRASAVELDetails drasavelData = repo.GetDRASAVELDetailsByCompModuleActType(company, moduleId.ToString(), activityTypeId.ToString(), FileType, chunkDetails.tenantCode);
                            string getDrasavelPath = documentManager.curateDRASAVELPath(drasavelData.DRASAVELPath, company, ServiceCenterCode, unitNo, SerialNo, TransactionId);
                            var documentId = objBHelper.SendFileToEServiceJob(chunkDetails.tenantCode, stagedFileId,
                                chunkDetails.FileName, savePath, chunkDetails.TransactionId, getDrasavelPath);
                            documentManager.UpdateDrasavelPath(getDrasavelPath, TransactionId, chunkDetails.FileName, chunkDetails.tenantCode);
                            UpdateDocumentId(documentId, chunkDetails.FileName, chunkDetails.TransactionId, chunkDetails.tenantCode);
                        }
                    }

                }
                // Report generation here applies only to transactions without offline reports that
                // expect at least one file.
                if (TotalOfflineReportCount == 0 && TotalFileCount > 0)
                {
                    // checkAllFilesAvailable runs on every such request, before the counts are
                    // compared.
                    checkAllFilesAvailable(TransactionId, chunkDetails.tenantCode);
                    // The report is generated only when the folder count equals the expected file
                    // count, the request is a submit event (isSubmitEvent 1), and
                    // GetReportGeneratedFlag returns true. For example, with TotalFileCount 3 and
                    // three non-thumbnail files found, a submit generates the report; with two
                    // found, nothing happens yet.
                    if (TotalFileCount == noOfFilesInFolder && chunkDetails.isSubmitEvent == 1 && GetReportGeneratedFlag(TransactionId, chunkDetails.tenantCode))
                    {
                        GenerateReportInfo reportInfo = new GenerateReportInfo();
                        reportInfo.UnitNo = unitNo;
                        reportInfo.ServiceOrderNo = SONO;
                        reportInfo.TransactionId = TransactionId;
                        reportInfo.moduleId = moduleId;
                        reportInfo.RentalContractNo = rentalContractNo;
                        reportInfo.FileName = reportName;
                        reportInfo.SegmentNo = SegmentNo;
                        reportInfo.IDMSession = IDMSession;
                        reportInfo.positionNo = positionNo;
                        reportInfo.sequenceNo = sequenceNo;
                        reportInfo.SerialNo = SerialNo;
                        reportInfo.tenantCode = chunkDetails.tenantCode;
                        reportInfo.ServiceCenter = ServiceCenterCode;
                        // The report is built from the Files folder under the base path, with the
                        // full set of identifiers copied into reportInfo above.
                        reportHTMLInfo = GenerateReport(reportInfo, chunkDetails.tenantCode, drasavelBasePath + Path.DirectorySeparatorChar + "Files" + Path.DirectorySeparatorChar,
                        configManager, chunkDetails, defaultSetting, false);
                        // The status is set to GENERATED right after GenerateReport returns,
                        // before the follow-up process runs.
                        UpdateReportGeneratedFlag(TransactionId, (int)Enums.ReportGenerateStatus.GENERATED, chunkDetails.tenantCode);
                        AfterReportGenerationProcess(chunkDetails.TransactionId, reportInfo, chunkDetails, configManager,
                        reportHTMLInfo, userId, defaultSetting, Convert.ToString(dictInfo["UserName"]));
                    }
                }

                return mergeStatus;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// UpdateDocumentId runs the UpdateDocumentId stored procedure with the transaction id, the
        /// file name and the document id as eToolsId. The rows it returns are read to the end
        /// before the reader is disposed.
        /// </summary>
        private void UpdateDocumentId(int documentId, string fileName, int transactionId, string tenantCode)
        {
            try
            {
                tenantHelper = new TenantHelper();
                DBHelper dbHelper = new DBHelper(tenantHelper.GetTenantData(tenantCode));
                List<DbParameter> parameters = new List<DbParameter>
                                            {
                                                dbHelper.GetParameter(DBParameterLocal.TransactionId, transactionId),
                                                dbHelper.GetParameter(DBParameterLocal.FileName,fileName),
                                                dbHelper.GetParameter(DBParameterLocal.eToolsId,documentId),
                                            };
                using (DbDataReader result = dbHelper.GetDataReader(DBPropertyLocal.UpdateDocumentId, parameters, CommandType.StoredProcedure))
                {
                    if (result != null && result.HasRows)
                    {
                        while (result.Read())
                        {
                            if (result["ReportUploadStatus"] != null)
                            {
                                Convert.ToInt32(result["ReportUploadStatus"]);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Combine
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <returns></returns>
        public byte[] Combine(byte[] first, byte[] second)
        {
            // Combine returns a new array holding first followed by second. For lengths 3 and 2,
            // the result has length 5 and second starts at index 3. A null argument throws
            // NullReferenceException when its Length is read.
            byte[] ret = new byte[first.Length + second.Length];
            Buffer.BlockCopy(first, 0, ret, 0, first.Length);
            Buffer.BlockCopy(second, 0, ret, first.Length, second.Length);
            return ret;
        }
        #endregion
    }
}
