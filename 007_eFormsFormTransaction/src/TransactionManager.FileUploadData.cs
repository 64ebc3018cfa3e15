/*
 * Saves the media files and annotations uploaded for a form transaction, then decides whether all
 * attachments are in. Depending on counts and settings, it also generates a report or passes
 * stored files on to the document store. SaveFileUploadCommonData works in a fixed order. It first
 * writes the service-order number into the transaction's additional information. Next it saves
 * each file row and that file's annotations, compares the number of saved rows with the client's
 * totals, and generates a report when both totals are zero. Finally, for submitted web requests,
 * it sends files to the document store. It relies on the class-level members methodInput, source
 * and tenantHelper. GetUserByUserId maps one stored user record into a UserDetails object.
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
using Common = eForms.Model.Common;
using static eForms.Model.Common.Constants;
using DbParameter = System.Data.Common.DbParameter;
using DbDataReader = System.Data.Common.DbDataReader;
using HttpUtility = System.Web.HttpUtility;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NLog.Fluent;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml.Serialization;

namespace eForms.FormTransaction
{
    public partial class TransactionManager
    {
        /// <summary>
        /// Returns true when this call saved as many file rows as either total the client reported,
        /// or when the report step produced at least one download link. Any exception is logged
        /// when exception logging is enabled for the tenant and then rethrown, so callers never get
        /// false in place of an error.
        /// </summary>
        public bool SaveFileUploadCommonData(FileCommonData fileCommonData, AppConfigManager configManager, IOptions<DefaultSetting> _config)
        {
            try
            {
                // Start and end logging need two checks: NLog must be enabled for the tenant's
                // "api" channel, and user tracing must be on for the current user. A null
                // currentUser is passed as an empty string here and in every later call.
                bool isLogSettingEnabled = NLogger.CheckEnableNLog(fileCommonData.tenantCode, "api") && NLogger.CheckUserTraceNLog(fileCommonData.tenantCode, fileCommonData.currentUser != null ? fileCommonData.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isLogSettingEnabled == true)
                {
                    // methodInput is a class-level member. It is filled here so the catch block
                    // can reuse the serialized input instead of serializing it again.
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), new object[] { fileCommonData });
                    NLogger.AddLogDetails(fileCommonData?.ModuleId ?? 0, fileCommonData.tenantCode, fileCommonData.currentUser != null ? fileCommonData.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                // fileId holds the FileId from the most recent save call and links that file's
                // annotations to it. mediaFileCount counts every returned row with a positive
                // FileId, across all files in this call.
                int fileId = 0, mediaFileCount = 0;
                // Two steps can set this to true: the count comparison and a non-empty report
                // result. Nothing sets it back to false.
                bool isFullAttachmentsUploaded = false;
                 // The tenant helper resolves the tenant's settings for the Master database
                 // connection below.
                 tenantHelper = new TenantHelper();
                // Filled from the transaction data in the report step and again in the
                // document-store step, and passed on to both.
                string IDMSession = string.Empty;
                {
                    // This default is sent with each file row when no file details are present.
                    // Otherwise it is replaced by real counts before the save loop.
                    string mediaProcessingStatus = "Images: 0 | Videos: 0 | Signatures: 0";
                   
                    // One Master-database helper is used for the service-order update, every file
                    // row and every annotation. It is also passed to the direct document-store
                    // upload.
                    DBHelper objDbHelper = new DBHelper(tenantHelper.GetTenantData(fileCommonData.tenantCode),
                                                            DBHelper.DatabaseType.Master);
                    // This inner try only rethrows, so failures here reach the outer catch and are
                    // logged there.
                    try
                    {
                        // The service-order update runs only when SONumber is neither null nor
                        // empty. Otherwise the stored transaction is left as it is.
                        if (fileCommonData.SONumber != null && fileCommonData.SONumber != "")
                        {
                            Dictionary<string, object> transactionData = new Dictionary<string, object>();
                            // The additionalInformation entry must exist and hold a
                            // Dictionary<string, object>. A missing key or a different type raises
                            // an exception, which reaches the outer catch.
                            transactionData = GetTransactionDataByTrnId(fileCommonData.TransactionId, fileCommonData.tenantCode);
                            if (transactionData != null && transactionData.Count > 0)
                            {
                                Dictionary<string, object> additionalInfoData = new Dictionary<string, object>();
                                additionalInfoData = (Dictionary<string, object>)transactionData["additionalInformation"];

                                // SONumber is merged into additional information only when that
                                // dictionary already has entries. An empty dictionary is saved
                                // back as "{}", but the ServiceOrder parameter still carries the
                                // new number.
                                if (additionalInfoData.Count > 0)
                                {
                                    if (!additionalInfoData.ContainsKey("SONumber"))
                                    {
                                        additionalInfoData.Add("SONumber", fileCommonData.SONumber);
                                    }
                                    else
                                    {
                                        additionalInfoData["SONumber"] = fileCommonData.SONumber;
                                    }
                                }
                                // Both the separate service-order column and the serialized
                                // additional-information JSON get the same number, so they stay in
                                // step.
                                List<DbParameter> lstUpdateParam = new List<DbParameter>
                                                {
                                                    objDbHelper.GetParameter(DBParameterLocal.TransactionId, fileCommonData.TransactionId),
                                                    objDbHelper.GetParameter(DBParameterLocal.ServiceOrder, fileCommonData.SONumber),
                                                    objDbHelper.GetParameter(DBParameterLocal.AdditionalInfo, CommonManager.SerializeObjectUsingNewtonsoft(additionalInfoData))
                                                };

                                objDbHelper.ExecuteNonQuery(DBPropertyLocal.UpdateTransactionForSONumber, lstUpdateParam);
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        throw;
                    }
                   

                    // Counting lowercases FileType before comparing, so "Image" and "image" both
                    // count, and any other type is left out. For example, Image, image and Video
                    // give "Images: 2 | Videos: 1 | Signatures: 0".
                    if(fileCommonData.lstFileDetails.Count>0)
                    {
                        var imagecnt = fileCommonData.lstFileDetails.ToList().Where(x => x.FileType.ToLower() == "image").Count();
                        var videocnt = fileCommonData.lstFileDetails.ToList().Where(x => x.FileType.ToLower() == "video").Count();
                        var signaturecnt = fileCommonData.lstFileDetails.ToList().Where(x => x.FileType.ToLower() == "signature").Count();
                        mediaProcessingStatus = "Images: " + imagecnt + " | Videos: " + videocnt + " | Signatures: " + signaturecnt;
                    }


                    // Runs one save call per file detail. Each call also carries the same totals
                    // and media status string, so every saved row sees the counts for the whole
                    // batch.
                    for (int j = 0; j < fileCommonData.lstFileDetails.Count(); j++)
                    {
                        
                        // CreatedBy is always sent as 0 for file rows and annotations alike.
                        List<DbParameter> lstExistingParam = new List<DbParameter>
                        {
                            objDbHelper.GetParameter(DBParameterLocal.TransactionId, fileCommonData.TransactionId),
                            objDbHelper.GetParameter(DBParameterLocal.FileName, fileCommonData.lstFileDetails[j].FileName),
                            objDbHelper.GetParameter(DBParameterLocal.FileType, fileCommonData.lstFileDetails[j].FileType),
                            objDbHelper.GetParameter(DBParameterLocal.StagingFileUrl, fileCommonData.lstFileDetails[j].StagingFilePath),
                            objDbHelper.GetParameter(DBParameterLocal.QuestionId, fileCommonData.lstFileDetails[j].QuestionId),
                            objDbHelper.GetParameter(DBParameterLocal.AnswerId, fileCommonData.lstFileDetails[j].AnswerId),
                            objDbHelper.GetParameter(DBParameterLocal.Caption, fileCommonData.lstFileDetails[j].Caption),
                            objDbHelper.GetParameter(DBParameterLocal.Latitude, fileCommonData.lstFileDetails[j].Latitude),
                            objDbHelper.GetParameter(DBParameterLocal.Longitude, fileCommonData.lstFileDetails[j].Longitude),
                            objDbHelper.GetParameter(DBParameterLocal.CapturedDate, fileCommonData.lstFileDetails[j].CapturedDate),
                            objDbHelper.GetParameter(DBParameterLocal.CreatedBy, 0),
                            objDbHelper.GetParameter(DBParameterLocal.SignerName, fileCommonData.lstFileDetails[j].SignerName),
                            objDbHelper.GetParameter(DBParameterLocal.SignatureType, fileCommonData.lstFileDetails[j].SignatureType),
                            objDbHelper.GetParameter(DBParameterLocal.TotalFileCount, fileCommonData.TotalFileCount),
                            objDbHelper.GetParameter(DBParameterLocal.TotalOfflineReportCount, fileCommonData.TotalOfflineReportCount),
                            objDbHelper.GetParameter(DBParameterLocal.TotalMediaDetails, mediaProcessingStatus),
                        };
                        // The save command answers with rows holding FileId. Each row with a
                        // positive value adds one to mediaFileCount, and fileId ends as the last
                        // row's value.
                        using (DbDataReader reader = objDbHelper.GetDataReader(DBPropertyLocal.SaveFileUploadCommonData, lstExistingParam))
                        {
                            if (reader != null && reader.HasRows)
                            {
                                while (reader.Read())
                                {
                                    fileId = (reader["FileId"] == null ? 0 : Convert.ToInt32(reader["FileId"]));
                                    if (fileId > 0)
                                    {
                                        mediaFileCount++;
                                    }
                                }
                            }
                        }

                        // Annotations are saved only after their file row, because each one is
                        // linked to the fileId just read from that save.
                        if (fileCommonData.lstFileDetails[j].lstAnnotationDetails != null && fileCommonData.lstFileDetails[j].lstAnnotationDetails.Count() > 0)
                        {
                            for (int k = 0; k < fileCommonData.lstFileDetails[j].lstAnnotationDetails.Count(); k++)
                            {
                                List<DbParameter> lstextAnnotationParam = new List<DbParameter>
                                {
                                    objDbHelper.GetParameter(DBParameterLocal.AnnotationsDetailId, fileCommonData.lstFileDetails[j].lstAnnotationDetails[k].AnnotationsDetailId),
                                    objDbHelper.GetParameter(DBParameterLocal.FileId, fileId),
                                    objDbHelper.GetParameter(DBParameterLocal.Comments, fileCommonData.lstFileDetails[j].lstAnnotationDetails[k].Comments),
                                    objDbHelper.GetParameter(DBParameterLocal.Points, fileCommonData.lstFileDetails[j].lstAnnotationDetails[k].Points),
                                    objDbHelper.GetParameter(DBParameterLocal.CreatedBy, 0),
                                    
                                };

                                // AnnotationsDetailId is sent with each annotation. The scalar
                                // result of the save is not read.
                                objDbHelper.ExecuteScalar(DBPropertyLocal.SaveAnnotationDetails, lstextAnnotationParam);
                            }
                        }
                    }

                    //This code is used for check whether all the files captured are uploaded
                    bool uploadDocViaETools = Convert.ToBoolean(configManager.GetAppConfigByKey(
                "UploadDocViaETools",
                fileCommonData.tenantCode,
                fileCommonData.currentUser != null ? fileCommonData.currentUser : string.Empty,
                (fileCommonData != null ? Convert.ToInt16(fileCommonData.ModuleId) : 0)
                ).Value);
                    // Only rows saved in this call are counted. With TotalFileCount 3 and
                    // TotalOfflineReportCount 1, three saved rows or one saved row both give true.
                    // With both totals zero and no files, 0 equals 0, so the flag is already true
                    // here.
                    if ((fileCommonData.TotalFileCount == mediaFileCount) || (fileCommonData.TotalOfflineReportCount == mediaFileCount))
                    {
                        isFullAttachmentsUploaded = true;
                    }

                    #region Generate Report if web request - Start

                    //This code is used to generate PDF file if needed
                    if (fileCommonData.TotalFileCount == 0 && fileCommonData.TotalOfflineReportCount == 0)
                    {
                        // The report is built only when the client reported no files and no
                        // offline reports. The transaction is read again, so it includes the
                        // service-order number written above.
                        Dictionary<string, object> transactionData = new Dictionary<string, object>();
                        transactionData = GetTransactionDataByTrnId(fileCommonData.TransactionId, fileCommonData.tenantCode);

                        string Company = string.Empty;
                        string ReportName = string.Empty;
                        int templateInfoTransactionId = 0;
                        string moduleId = string.Empty;
                        string ServiceCenter = string.Empty;
                        string SONumber = string.Empty;
                        string SOSNumber = string.Empty;
                        string UnitNo = string.Empty;
                        string UserId = string.Empty;
                        string ActivityTypeName = string.Empty;
                        string RentalContractNo = string.Empty;
                        string positionNo = string.Empty;
                        string sequenceNo = string.Empty;
                        string SerialNo = string.Empty;
                        int activityId = 0;

                        TemplateInfo templateInfo = new TemplateInfo();
                        // Convert.ToString turns a null value into an empty string, and
                        // Convert.ToInt32 turns null into 0. Each key itself must be present, or
                        // the dictionary indexer throws.
                        if (transactionData != null)
                        {
                            activityId = Convert.ToInt32(transactionData["ActivityTypeId"]);
                            moduleId = Convert.ToString(transactionData["ModuleId"]);
                            Company = Convert.ToString(transactionData["Company"]);
                            ServiceCenter = Convert.ToString(transactionData["ServiceCenterCode"]);
                            UserId = Convert.ToString(transactionData["UserId"]);
                            ReportName = Convert.ToString(transactionData["ReportName"]);
                            ActivityTypeName = Convert.ToString(transactionData["ActivityTypeName"]);
                            Dictionary<string, object> additionalInfoData = new Dictionary<string, object>();
                            additionalInfoData = (Dictionary<string, object>)transactionData["additionalInformation"];
                            // unitNo is read only when additional information has entries. Without
                            // it, UnitNo stays empty and later becomes the literal "UnitNumber" in
                            // the path.
                            if (additionalInfoData.Count > 0)
                            {
                                if (additionalInfoData.ContainsKey("unitNo") && additionalInfoData["unitNo"] != null)
                                {
                                    UnitNo = Convert.ToString(additionalInfoData["unitNo"]);
                                }
                            }

                        }

                        // This block reads many of the same fields again and also picks up the
                        // template info and the optional additional-information keys.
                        // ServiceCenter and UserId come only from the block above.
                        if (transactionData != null)
                        {
                            Company = Convert.ToString(transactionData["Company"]);
                            ReportName = Convert.ToString(transactionData["ReportName"]);
                            moduleId = Convert.ToString(transactionData["ModuleId"]);
                            activityId = Convert.ToInt32(transactionData["ActivityTypeId"]);
                            ActivityTypeName = Convert.ToString(transactionData["ActivityTypeName"]);
                            Dictionary<string, object> additionalInfoData = new Dictionary<string, object>();
                            // templateInfo may come back null. In that case
                            // templateInfoTransactionId stays 0, and the report gets transaction
                            // id 0.
                            templateInfo = (TemplateInfo)transactionData["templateInfo"];
                            additionalInfoData = (Dictionary<string, object>)transactionData["additionalInformation"];
                            if (templateInfo != null)
                            {
                                templateInfoTransactionId = Convert.ToInt32(templateInfo.TransactionId);
                            }
                            // Each optional key is copied only when it is present and non-null.
                            // Otherwise its variable stays an empty string, and the report
                            // receives that empty value.
                            if (additionalInfoData.Count > 0)
                            {
                                if (additionalInfoData.ContainsKey("SONumber"))
                                {
                                    if (additionalInfoData["SONumber"] != null)
                                    {
                                        SONumber = Convert.ToString(additionalInfoData["SONumber"]);
                                    }
                                }
                                if (additionalInfoData.ContainsKey("SOSNumber"))
                                {
                                    if (additionalInfoData["SOSNumber"] != null)
                                    {
                                        SOSNumber = Convert.ToString(additionalInfoData["SOSNumber"]);
                                    }
                                }
                                if (additionalInfoData.ContainsKey("unitNo"))
                                {
                                    if (additionalInfoData["unitNo"] != null)
                                    {
                                        UnitNo = Convert.ToString(additionalInfoData["unitNo"]);
                                    }
                                }
                                if (additionalInfoData.ContainsKey("rentalContractNo"))
                                {
                                    if (additionalInfoData["rentalContractNo"] != null)
                                    {
                                        RentalContractNo = Convert.ToString(additionalInfoData["rentalContractNo"]);
                                    }
                                }

                                if (additionalInfoData.ContainsKey("PositionNo"))
                                {
                                    if (additionalInfoData["PositionNo"] != null)
                                    {
                                        positionNo = Convert.ToString(additionalInfoData["PositionNo"]);
                                    }
                                }

                                if (additionalInfoData.ContainsKey("SequenceNo"))
                                {
                                    if (additionalInfoData["SequenceNo"] != null)
                                    {
                                        sequenceNo = Convert.ToString(additionalInfoData["SequenceNo"]);
                                    }
                                }

                                if (additionalInfoData.ContainsKey("SerialNumber"))
                                {
                                    if (additionalInfoData["SerialNumber"] != null)
                                    {
                                        SerialNo = Convert.ToString(additionalInfoData["SerialNumber"]);
                                    }
                                }
                            }

                            // The session value is passed to the report generator and to each push
                            // notification.
                            IDMSession = Convert.ToString(transactionData["IDMSession"]);
                        }

                        string filepath = string.Empty;
                        // The activity table is read through a repository built from the tenant's
                        // connection context.
                        LocalRepository lRepo = new LocalRepository(new ConnectionSetting().SetContext(fileCommonData.tenantCode));
                        // This new instance is only a default. The query below replaces it with
                        // the matching activity.
                        Data.Local.Models.MstActivityTypes activity = new Data.Local.Models.MstActivityTypes();
                        // The activity is matched on both module and activity type. If no activity
                        // matches, activity is null and the DRASAVELPath check below throws
                        // NullReferenceException.
                        activity = lRepo.GetAllActivities().Where(x => x.ModuleId == Convert.ToInt16(moduleId) && x.ActivityTypeId == activityId).FirstOrDefault();

                        // Placeholder replacement is case-sensitive and uses literal fallback
                        // words for empty values. For example, "{company}/{servicecenter}" with an
                        // empty Company and ServiceCenter "SC1" becomes "Company/SC1". When
                        // DRASAVELPath is empty, filepath stays empty and the report goes to a path
                        // starting with "\Files\".
                        if (!string.IsNullOrEmpty(activity.DRASAVELPath))
                        {
                            // Placeholders are replaced in this order: company, service center,
                            // unit number, serial number and transaction id. Text that does not
                            // match a placeholder exactly is left unchanged.
                            filepath = activity.DRASAVELPath;

                            if (string.IsNullOrEmpty(Company))
                            {
                                filepath = filepath.Replace("{company}", "Company");
                            }
                            else
                            {
                                filepath = filepath.Replace("{company}", Company);
                            }

                            if (string.IsNullOrEmpty(ServiceCenter))
                            {
                                filepath = filepath.Replace("{servicecenter}", "ServiceCenter");
                            }
                            else
                            {
                                filepath = filepath.Replace("{servicecenter}", ServiceCenter);
                            }

                            if (!string.IsNullOrEmpty(UnitNo))
                            {
                                filepath = filepath.Replace("{unitnumber}", UnitNo);
                            }
                            else
                            {
                                filepath = filepath.Replace("{unitnumber}", "UnitNumber");
                            }
                            if (!string.IsNullOrEmpty(SerialNo))
                            {
                                filepath = filepath.Replace("{serialnumber}", SerialNo);
                            }
                            else
                            {
                                filepath = filepath.Replace("{serialnumber}", "SerialNumber");
                            }

                            // The transaction id comes from the template info, not from the
                            // request. For example, "{company}/{transactionid}" with Company "C1"
                            // and template transaction id 42 becomes "C1/42".
                            if (templateInfoTransactionId > 0)
                            {
                                filepath = filepath.Replace("{transactionid}", Convert.ToString(templateInfoTransactionId));
                            }
                            else
                            {
                                filepath = filepath.Replace("{transactionid}", "TransactionId");
                            }
                        }
                        // ServiceOrderNo takes the SONumber from the request, while SegmentNo
                        // takes SOSNumber from additional information. moduleId is converted back
                        // to an integer here, so an empty string would raise a FormatException.
                        GenerateReportInfo reportInfo = new GenerateReportInfo();
                        reportInfo.UnitNo = UnitNo;
                        reportInfo.ServiceOrderNo = fileCommonData.SONumber;
                        reportInfo.TransactionId = templateInfoTransactionId;
                        reportInfo.moduleId = Convert.ToInt32(moduleId);
                        reportInfo.RentalContractNo = RentalContractNo;
                        reportInfo.FileName = ReportName;
                        reportInfo.SegmentNo = SOSNumber;
                        reportInfo.tenantCode = fileCommonData.tenantCode;
                        reportInfo.positionNo = positionNo;
                        reportInfo.sequenceNo = sequenceNo;
                        reportInfo.IDMSession = IDMSession;
                        reportInfo.SerialNo = SerialNo;
                        reportInfo.currentUser = fileCommonData.currentUser;
                        reportInfo.IsSerialNoCheckIn = fileCommonData.IsSerialNoCheckIn;
                        reportInfo.ServiceCenter = ServiceCenter;

                        List<DownloadUrl> outputResult = new List<DownloadUrl>();
                        // The folder passed in is the resolved path followed by the verbatim
                        // "\Files\". For example, "C1/42" becomes "C1/42\Files\". The report
                        // generator returns one DownloadUrl per produced file.
                        outputResult = GenerateReport(reportInfo, reportInfo.tenantCode, filepath + @"\Files\", configManager, null, _config, false);

                        // A single returned link is enough to count the upload as complete,
                        // whatever the earlier count comparison found.
                        if (outputResult != null && outputResult.Count() > 0)
                        {
                            isFullAttachmentsUploaded = true;
                        }

                        // The flag read above from the UploadDocViaETools setting decides this
                        // branch. When the setting is false, each report link is shortened and its
                        // push notification is sent here. When it is true, this step is skipped.
                        if (!uploadDocViaETools)
                        {
                            // The short-link setting is read once and used for every report link.
                            string tinyURL = Convert.ToString(configManager.GetAppConfigByKey(
                                "TinyUrl",
                                reportInfo.tenantCode,
                                fileCommonData.currentUser != null ? fileCommonData.currentUser : string.Empty,
                                (fileCommonData != null ? Convert.ToInt16(fileCommonData.ModuleId) : 0)
                            ).Value);

                            // Each link is shortened in place before its notification is sent, so
                            // the notification and the returned objects both carry the short form.
                            foreach (DownloadUrl f in outputResult)
                            {
                                f.fileurl =
                                 ShrinkURL(fileCommonData.tenantCode, fileCommonData.currentUser != null ? fileCommonData.currentUser : string.Empty, fileCommonData.ModuleId, tinyURL, f.fileurl, configManager, false);

                                // The first argument is always 0, and the transaction id comes
                                // from the template info, as it does in the report.
                                SendPushNotificationIDMFileUploadStatus(0, templateInfoTransactionId, reportInfo.tenantCode, f.fileurl, configManager, _config, RentalContractNo, IDMSession, fileCommonData.currentUser != null ? fileCommonData.currentUser : string.Empty);
                            }
                        }

                    }
                    #endregion Generate Report if web request - End

                    #region Update Idm Id in S3 and Upload file in IDM  - Start
                    // The IDMEnabled setting is read even when the branch below does not run. Its
                    // value is converted only inside that branch.
                    AppConfigManager appConfigManagerIdmEnabled = configManager;
                    ApplicationConfiguration appConfigDataIdmEnabled = appConfigManagerIdmEnabled.GetAppConfigByKey(
                          "IDMEnabled",
                                 fileCommonData.tenantCode,
                                 fileCommonData.currentUser != null ? fileCommonData.currentUser : string.Empty,
                    fileCommonData.ModuleId
                          );
                    // Files go to the document store only for web requests whose isSubmitEvent is
                    // exactly 1.
                    if (fileCommonData.isWebRequest == true && fileCommonData.isSubmitEvent == 1)
                    {
                        // This step works from the stored file list returned for the transaction,
                        // not from lstFileDetails. When that list is empty, nothing is sent.
                        List<FileUploadDetails> lstfiledetails = GetUploadedMediaFilesByTransactionId(fileCommonData.TransactionId.ToString(), fileCommonData.tenantCode, _config);

                        if (lstfiledetails.Count > 0)
                        {
                            // The transaction is read again, and the same fields are extracted as
                            // in the report step. This step does not depend on whether the report
                            // step ran.
                            Dictionary<string, object> transactionData = new Dictionary<string, object>();
                            transactionData = GetTransactionDataByTrnId(fileCommonData.TransactionId, fileCommonData.tenantCode);

                            string Company = string.Empty;
                            string ReportName = string.Empty;
                            string moduleId = string.Empty;
                            string ServiceCenter = string.Empty;
                            string SONumber = string.Empty;
                            string SOSNumber = string.Empty;
                            string UnitNo = string.Empty;
                            string UserId = string.Empty;
                            string ActivityTypeName = string.Empty;

                            string RentalContractNo = string.Empty;
                            string positionNo = string.Empty;
                            string sequenceNo = string.Empty;
                            string SerialNo = string.Empty;
                            _ = 0;

                            TemplateInfo templateInfo = new TemplateInfo();

                            if (transactionData != null)
                            {
                                _ = Convert.ToInt32(transactionData["ActivityTypeId"]);
                                moduleId = Convert.ToString(transactionData["ModuleId"]);
                                Company = Convert.ToString(transactionData["Company"]);
                                ServiceCenter = Convert.ToString(transactionData["ServiceCenterCode"]);
                                UserId = Convert.ToString(transactionData["UserId"]);
                                ReportName = Convert.ToString(transactionData["ReportName"]);
                                ActivityTypeName = Convert.ToString(transactionData["ActivityTypeName"]);
                                Dictionary<string, object> additionalInfoData = new Dictionary<string, object>();
                                additionalInfoData = (Dictionary<string, object>)transactionData["additionalInformation"];
                                if (additionalInfoData.Count > 0)
                                {
                                    if (additionalInfoData.ContainsKey("unitNo") && additionalInfoData["unitNo"] != null)
                                    {
                                        UnitNo = Convert.ToString(additionalInfoData["unitNo"]);
                                    }
                                }
                                // The template name is taken from here for both upload paths, so
                                // this branch needs the templateInfo entry to exist.
                                templateInfo = (TemplateInfo)transactionData["templateInfo"];
                                if (additionalInfoData.Count > 0)
                                {
                                    if (additionalInfoData.ContainsKey("SONumber"))
                                    {
                                        if (additionalInfoData["SONumber"] != null)
                                        {
                                            SONumber = Convert.ToString(additionalInfoData["SONumber"]);
                                        }
                                    }
                                    if (additionalInfoData.ContainsKey("SOSNumber"))
                                    {
                                        if (additionalInfoData["SOSNumber"] != null)
                                        {
                                            SOSNumber = Convert.ToString(additionalInfoData["SOSNumber"]);
                                        }
                                    }
                                    if (additionalInfoData.ContainsKey("unitNo"))
                                    {
                                        if (additionalInfoData["unitNo"] != null)
                                        {
                                            UnitNo = Convert.ToString(additionalInfoData["unitNo"]);
                                        }
                                    }
                                    if (additionalInfoData.ContainsKey("rentalContractNo"))
                                    {
                                        if (additionalInfoData["rentalContractNo"] != null)
                                        {
                                            RentalContractNo = Convert.ToString(additionalInfoData["rentalContractNo"]);
                                        }
                                    }

                                    if (additionalInfoData.ContainsKey("PositionNo"))
                                    {
                                        if (additionalInfoData["PositionNo"] != null)
                                        {
                                            positionNo = Convert.ToString(additionalInfoData["PositionNo"]);
                                        }
                                    }

                                    if (additionalInfoData.ContainsKey("SequenceNo"))
                                    {
                                        if (additionalInfoData["SequenceNo"] != null)
                                        {
                                            _ = Convert.ToString(additionalInfoData["SequenceNo"]);
                                        }
                                    }
                                    if (additionalInfoData.ContainsKey("SerialNumber"))
                                    {
                                        if (additionalInfoData["SerialNumber"] != null)
                                        {
                                            SerialNo = Convert.ToString(additionalInfoData["SerialNumber"]);
                                        }
                                    }
                                }
                                IDMSession = Convert.ToString(transactionData["IDMSession"]);
                            }
                            IdmManager idmManager = new IdmManager();
                            DownloadUrl outputResult = new DownloadUrl();

                            // IDMEnabled must convert to a boolean. When it is false, no file is
                            // sent, and the stored file list goes unused.
                            if (Convert.ToBoolean(appConfigDataIdmEnabled.Value))
                            {
                                // The UploadDocViaETools flag read earlier picks the path here
                                // too. When it is true, files are queued through the job call.
                                // When it is false, each file is uploaded directly with its
                                // content.
                                if (uploadDocViaETools)
                                {
                                    // The main attribute mapping is fetched once and shared by
                                    // every file sent in this loop.
                                    List<eForms.Model.IDM.IdmAtrributes> _idmMainAttributes = idmManager.getMainAttributesMapping(fileCommonData.tenantCode, fileCommonData.ModuleId, false, RentalContractNo);

                                    for (int j = 0; j < lstfiledetails.Count(); j++)
                                    {
                                        // Files that already have a non-zero eToolsId are skipped.
                                        // A later submit therefore sends only the files that were
                                        // not yet queued.
                                        if (lstfiledetails[j].eToolsId == 0)
                                        {
                                            // The folder is found by removing the file name from
                                            // the staging path. For example, "/stage/a/pic.jpg"
                                            // with FileName "pic.jpg" gives "/stage/a/". Replace
                                            // removes every occurrence of the name.
                                            string filepath = lstfiledetails[j].FileStagingPath;
                                            filepath = filepath.Replace(lstfiledetails[j].FileName, "");
                                            // The flag argument is the string "true" only for the
                                            // Rental module with an empty UnitNo, and "false"
                                            // otherwise. SOSNumber fills two argument positions.
                                            int eToolsId = idmManager.SendFileToEServiceJob(_idmMainAttributes, Convert.ToInt32(lstfiledetails[j].FileId), lstfiledetails[j].FileName, filepath, fileCommonData.ModuleId, fileCommonData.TransactionId, SONumber, SOSNumber, Company, ActivityTypeName, UserId, configManager, _config, UnitNo, fileCommonData.tenantCode, RentalContractNo, SOSNumber, positionNo, IDMSession, SerialNo, fileCommonData.ModuleId == (int)DesignerModuleId.Rental && string.IsNullOrEmpty(UnitNo) ? "true" : "false", "", templateInfo.templateName, ReportName);

                                            // The returned job id is stored against the file name
                                            // and transaction. This is what lets the eToolsId
                                            // check skip the file next time.
                                            UpdateDocumentId(eToolsId, lstfiledetails[j].FileName, fileCommonData.TransactionId, fileCommonData.tenantCode);
                                        }
                                    }
                                }
                                else
                                {
                                    // The direct path has no per-file skip check, so every stored
                                    // file is read and uploaded on each submit.
                                    for (int j = 0; j < lstfiledetails.Count(); j++)
                                    {
                                        // The staged file is read whole and base64-encoded before
                                        // upload, so memory use grows with file size.
                                        string fileBase64 = ReadFileAsBase64(lstfiledetails[j].FileStagingPath);
                                        outputResult = idmManager.uploadFileToIDM(fileCommonData.TransactionId, UnitNo, SONumber, SOSNumber, RentalContractNo, positionNo, SOSNumber, fileCommonData.ModuleId, lstfiledetails[j].FileName, fileBase64, Company, ActivityTypeName, templateInfo.templateName, objDbHelper, fileCommonData.tenantCode, configManager, ReportName, SerialNo, fileCommonData.IsSerialNoCheckIn, "", false, false, IDMSession);

                                        if (outputResult != null)
                                        {
                                            // The document id is saved only when the upload result
                                            // is non-null and carries a non-empty IDM_PID.
                                            if (!string.IsNullOrEmpty(outputResult.IDM_PID))
                                            {
                                                UpdateIdmPIDInFileTransaction(fileCommonData.TransactionId, Convert.ToInt32(lstfiledetails[j].FileId), outputResult.IDM_PID, fileCommonData.tenantCode);
                                            }

                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion Update Idm Id in S3  and Upload file in IDM - End


                // The end entry uses the flag computed at the start, so start and end entries
                // always come in pairs.
                if (isLogSettingEnabled == true)
                {
                    NLogger.AddLogDetails(fileCommonData?.ModuleId ?? 0, fileCommonData.tenantCode, fileCommonData.currentUser != null ? fileCommonData.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }

                // This returns the flag set by the count comparison or by the report step.
                return isFullAttachmentsUploaded;
            }
            catch (Exception ex)
            {
                // Exception logging has its own check, separate from the start and end trace. A
                // failure is logged even when tracing was off.
                if (NLogger.CheckExceptionNLog(fileCommonData.tenantCode, "api"))
                {
                    // methodInput is serialized again only when it is empty, which happens when
                    // the start trace did not run.
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), new object[] { fileCommonData });
                    }
                    // The exception is serialized together with its message and stack trace into
                    // the log entry.
                    string strMethodOutputParameters = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(fileCommonData?.ModuleId ?? 0, fileCommonData.tenantCode, fileCommonData.currentUser != null ? fileCommonData.currentUser : string.Empty, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), strMethodOutputParameters);
                }
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
        }

        /// <summary>
        /// Always returns a UserDetails object. When no user matches, its fields stay at their
        /// defaults instead of the method returning null.
        /// </summary>
        public UserDetails GetUserByUserId(int userId, string tenantCode)
        {
            try
            {
                // One connection setting provides the tenant context for both repositories built
                // below.
                ConnectionSetting connectionSetting = new ConnectionSetting();

                Data.Local.GenericRepository<Data.Local.Models.MstCompanyAndServiceCenterDetail> _MasterGenericRepository = new Data.Local.GenericRepository<Data.Local.Models.MstCompanyAndServiceCenterDetail>(connectionSetting.SetContext(tenantCode));

                LocalRepository eFormsGenericRepository = new LocalRepository(connectionSetting.SetContext(tenantCode));
                Data.Local.Models.MstUser mstUser = new Data.Local.Models.MstUser();
                // The lookup receives both the user id and the tenant code.
                mstUser = eFormsGenericRepository.GetUserByUserId(userId, tenantCode);
                User user = new User();
                UserDetails userData = new UserDetails();
                if (mstUser != null)
                {
                    userData.UserId = mstUser.UserId;
                    userData.UserName = mstUser.UserName;
                    userData.EmployeeCode = mstUser.EmployeeCode;
                    userData.RoleId = mstUser.RoleId;
                    userData.Culture = mstUser.Culture;
                    // TimeZone is the standard name of the server's local zone, not a value stored
                    // for the user.
                    userData.TimeZone = Convert.ToString(TimeZoneInfo.Local.StandardName);
                    userData.Email = mstUser.Email;
                    userData.IsActive = mstUser.IsActive;
                    userData.LastActivityDate = mstUser.LastActivityDate;
                    userData.CreatedOn = mstUser.CreatedOn;
                    userData.CreatedBy = mstUser.CreatedBy;
                    userData.ModifiedOn = mstUser.ModifiedOn;
                    userData.ModifiedBy = mstUser.ModifiedBy;
                }
                // Callers can tell that no user was found only by checking the default field
                // values, because null is never returned.
                return userData;
            }
            catch (Exception ex)
            {
                // Exceptions pass to the caller unchanged and are not logged here.
                throw;
            }
        }
    }
}
