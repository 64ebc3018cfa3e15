/*
 * Fits image dimensions into a page area, reads a file's annotations from the tenant database, and
 * finds download URLs for one transaction or for a batch. Both URL lookups read the tenant's
 * IDMEnabled setting. When it is on they ask IdmManager to search; when it is off they call the
 * GetDRASAVEL path methods. Before that, they rename the file type between "pdf" and "report",
 * because each store uses its own name. Both lookups also write start, end and exception entries
 * through NLogger. They keep the logged arguments in the instance member methodInput so the catch
 * block can reuse them.
 */
using System;
using System.Collections.Generic;
using eForms.Model.Common;
using System.Drawing;
using eForms.Model.FormEngine;
using eForms.Data;
using System.IO;
using eForms.Common;
using System.Data.Common;
using eForms.Data.Common;
using System.Data;
using Microsoft.Extensions.Options;

namespace eForms.DocumentManagement
{
    using eForms.Data;
    using eForms.Logging;
    using eForms.Master;
    using eForms.Model.Common;
    using eForms.Notification;
    public partial class DocumentManager
    {

        #region [Image Resize]
        /// <summary>
        /// Set Image H and W 
        /// </summary>
        public Dictionary<string, double> SetImageHW(double w, double h, bool isannotation, bool isimageresizeflag, string orientation, int targetWidth, int targetHeight, int annotationHeight)
        {
            // Every branch below adds both the "width" and "height" keys exactly once, so callers
            // can index either key directly.
            Dictionary<string, double> dimensions = new Dictionary<string, double>();
            try
            {
                // The ratio comes from the original size and is used to rescale whichever side
                // gets capped. For example, 1200 by 800 gives 1.5. A zero h yields an infinite or
                // NaN ratio rather than an exception, because this is double division.
                double aspectRatio = (double)w / (double)h;
                double width = 0;
                double height;

                // Only the exact string "potrait" takes this branch. Any other value, including
                // null, takes the landscape branch, where the target width and height are swapped.
                if (orientation == "potrait")
                {
                    width = targetWidth;
                    if (isannotation)
                    {
                        // Space for annotations is taken out of the available height, so an
                        // annotated image gets a shorter box.
                        height = targetHeight - annotationHeight;
                    }
                    else
                    {
                        height = targetHeight;
                    }
                }
                else
                {
                    // In landscape the box is targetHeight wide and targetWidth tall, less any
                    // annotation space.
                    width = targetHeight;
                    if (isannotation)
                    {
                        height = targetWidth - annotationHeight;
                    }
                    else
                    {
                        height = targetWidth;
                    }
                }

                // With the resize flag set, the image is fitted inside both limits. Without it,
                // only the width is capped.
                if (isimageresizeflag)
                {
                    // An image that already fits is returned at its original size and is never
                    // enlarged.
                    if (w <= width && h <= height)
                    {
                        dimensions.Add("width", w);
                        dimensions.Add("height", h);
                    }
                    else
                    {
                        // For a portrait box of 600 by 800 without annotations, a 1200 by 800
                        // image (ratio 1.5) becomes w = 600 and h = 400. That height fits, so the
                        // next check leaves it alone.
                        if (w > width)
                        {
                            w = width;
                            h = w / (double)aspectRatio;
                        }
                        // This second check catches images that are still too tall. For a 600 by
                        // 1600 image (ratio 0.375), the width fits, h is capped to 800, and w
                        // becomes 300.
                        if (h > height)
                        {
                            h = height;
                            w = (double)aspectRatio * h;
                        }
                        dimensions.Add("width", w);
                        dimensions.Add("height", h);
                    }
                }
                else if (w > width)
                {
                    // Only the width is capped here, and the height follows the ratio. The result
                    // can therefore still be taller than the available height.
                    w = width;
                    h = w / (double)aspectRatio;
                    dimensions.Add("width", w);
                    dimensions.Add("height", h);
                }
                else
                {
                    // An image within the width limit is returned unchanged, even when it is
                    // taller than the box.
                    dimensions.Add("width", w);
                    dimensions.Add("height", h);
                }
            }
            catch (Exception)
            {
                throw;
            }
            return dimensions;
        }
        #endregion

        #region [Get Annotation File]
        /// <summary>
        /// get Annotation
        /// </summary>
        public List<AnnotationDetails> GetAnnotations(int fileId, string tenantCode)
        {
            List<AnnotationDetails> lstFileAnnotations = new List<AnnotationDetails>();
            try
            {
                // The helper is built from the connection data that TenantHelper returns for
                // tenantCode, so each tenant reads its own SQL Server database.
                DBHelper dBHelper = null;
                TenantHelper tenantHelper = new TenantHelper();

                dBHelper = new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.SqlServer);

                List<DbParameter> parameterList = new List<DbParameter>()
                {
                    dBHelper.GetParameter(eForms.Data.Local.DBParameterLocal.FileId, fileId)
                };

                // The reader is disposed by the using block. A null reader or one with no rows
                // leaves the list empty, so the method returns an empty list rather than null.
                using (DbDataReader drFileAnnotations = dBHelper.GetDataReader(eForms.Data.Local.DBPropertyLocal.GetAnnotations, parameterList, CommandType.StoredProcedure))
                {
                    if (drFileAnnotations != null && drFileAnnotations.HasRows)
                    {
                        while (drFileAnnotations.Read())
                        {
                            AnnotationDetails Annotations = new AnnotationDetails();
                            // Convert.ToString turns a DBNull column into an empty string, so
                            // missing values never come back as null.
                            Annotations.AnnotationsDetailId = Convert.ToString(drFileAnnotations["AnnotationsDetailId"]);
                            Annotations.Comments = Convert.ToString(drFileAnnotations["Comments"]);
                            // Points is kept as the raw column text and is not parsed here.
                            Annotations.Points = Convert.ToString(drFileAnnotations["Points"]);
                            lstFileAnnotations.Add(Annotations);
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return lstFileAnnotations;
        }
        #endregion

        #region [Get Total Document Urls]

        public List<DownloadUrl> GetDocumentUrls(int transactionId, string unitNo, string serviceOrderNo, string segmentNo, string rentalContractNo,
            int moduleID, string company, string activityTypeName, string templateName, string fileType, string tenantCode, DBHelper dBHelper
            , AppConfigManager configManager, IOptions<DefaultSetting> defaultSetting, string idmSession = "", string currentUser = "")
        {
            List<DownloadUrl> fileList = null;
            try
            {
                // Tracing needs both the tenant's api logging switch and the per-user trace check.
                // A null currentUser is passed as an empty string.
                bool isNLogEnabled = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser != null ? currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isNLogEnabled)
                {
                    // The argument values are kept in methodInput so the catch block can log them
                    // without collecting them again.
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), transactionId, unitNo,
                        serviceOrderNo, segmentNo, rentalContractNo, moduleID, company, activityTypeName, templateName, fileType);
                    NLogger.AddLogDetails(moduleID, tenantCode, currentUser != null ? currentUser : string.Empty,
                        System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                // The tenant, user and module setting decides whether files come from IDM or from
                // the local store.
                if (Convert.ToBoolean(configManager.GetAppConfigByKey("IDMEnabled", tenantCode, currentUser, moduleID).Value))
                {
                    // The IDM side names report files "pdf". fileType must not be null, because
                    // ToLower is called on it.
                    if (fileType.ToLower().Trim() == "report")
                    {
                        fileType = "pdf";
                    }

                    IdmManager idmManager = new IdmManager();
                    // A nonzero transaction id searches by unit, rental contract and template as
                    // well. Zero falls back to a search by service order and segment that also
                    // takes the current user.
                    if (transactionId!=0)
                    {
                        fileList = idmManager.searchFileInIDM(transactionId, unitNo, serviceOrderNo, segmentNo, rentalContractNo, moduleID, company,
                                 activityTypeName, templateName, fileType, dBHelper, tenantCode, configManager,idmSession);
                    }
                    else
                    {
                        fileList = idmManager.searchFileInIDMByTranID(transactionId, serviceOrderNo, segmentNo, moduleID, company, fileType, activityTypeName,
                                dBHelper, tenantCode, configManager, idmSession, currentUser);
                    }
                }
                else
                {
                    // The local store uses the reverse naming, so "pdf" is mapped to "report".
                    if (fileType.ToLower().Trim() == "pdf")
                    {
                        fileType = "report";
                    }
                    // The transaction id is passed as a string to the local path lookup.
                    fileList = GetDRASAVELFilePath(Convert.ToString(transactionId), fileType, tenantCode, defaultSetting, 0);

                }
                // The end entry is written only when the lookup completes without an exception.
                if (isNLogEnabled)
                {
                    NLogger.AddLogDetails(moduleID, tenantCode, currentUser != null ? currentUser : string.Empty,
                   System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
               LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception e)
            {
                // Exception logging has its own switch, so failures can be logged even when
                // tracing is off.
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    // If tracing was off, no arguments were collected before the failure, so they
                    // are gathered here.
                    if (string.IsNullOrEmpty(methodInput))
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), transactionId, unitNo,
                          serviceOrderNo, segmentNo, rentalContractNo, moduleID, company, activityTypeName, templateName, fileType);
                    }
                    var auditLoggingError = NLogger.GetSerializedData(e, "", "", "", "");
                    NLogger.AddLogDetails(moduleID, tenantCode, currentUser != null ? currentUser : string.Empty,
                        System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(e.Message), Convert.ToString(e.StackTrace), auditLoggingError);

                }
                // The exception is rethrown after logging, so callers still see the failure.
                throw;
            }
            return fileList;
        }

        #endregion

        #region [Get All Document Files]

        /// <summary>
        /// get all docs urls
        /// </summary>
        public List<DownloadUrl> GetAllDocumentUrls(List<TransactionHistory> transactions, int moduleID, string company,
         string fileType, string tenantCode, DBHelper dBHelper,AppConfigManager configManager, IOptions<DefaultSetting> defaultSetting,bool isOfflineDownload=false)
        {
            List<DownloadUrl> fileList = null;
            try
            {
                // The list must hold at least one entry. The first transaction's userId stands for
                // the whole batch in the logging and config lookups.
                bool isNLogEnabled = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, transactions[0].userId != null ? transactions[0].userId : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isNLogEnabled)
                {
                    // Only the transaction list, module and file type are logged here.
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod(), transactions, moduleID, fileType);
                    NLogger.AddLogDetails(moduleID, tenantCode, transactions[0].userId != null ? transactions[0].userId : string.Empty,
                        System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                if (Convert.ToBoolean(configManager.GetAppConfigByKey("IDMEnabled", tenantCode, transactions[0].userId, moduleID).Value))
                {
                    if (fileType.ToLower().Trim() == "report")
                    {
                        fileType = "pdf";
                    }

                    // An offline download asks IDM for every file type. This overrides the "pdf"
                    // mapping applied just above.
                    if (isOfflineDownload)
                    {
                        fileType = "all";
                    }
                    IdmManager idmManager = new IdmManager();
                    // The whole list goes to IDM in one call.
                    fileList = idmManager.searchAllFileInIDM(transactions, moduleID, company, fileType, dBHelper, tenantCode,configManager);
                }
                else
                {
                    
                    // An empty fileType also becomes "Report" here. A null fileType fails on
                    // ToLower before the empty check is reached.
                    if (fileType.ToLower().Trim() == "pdf" || string.IsNullOrEmpty(fileType))
                    {
                        fileType = "Report";
                    }
                    // Unlike the single-transaction lookup, the local batch lookup also takes the
                    // module and company.
                    fileList = GetDRASAVELAllFilesPath(transactions, fileType, moduleID,
                            company, tenantCode, defaultSetting);

                }
                if (isNLogEnabled)
                {
                    NLogger.AddLogDetails(moduleID, tenantCode, transactions[0].userId != null ? transactions[0].userId : string.Empty,
                   System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
               LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception e)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (string.IsNullOrEmpty(methodInput))
                    {
                        // This fallback records only the method itself, without argument values.
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodBase.GetCurrentMethod());
                    }
                    var auditLoggingError = NLogger.GetSerializedData(e, "", "", "", "");
                    NLogger.AddLogDetails(moduleID, tenantCode, transactions[0].userId != null ? transactions[0].userId : string.Empty,
                        System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                        LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(e.Message), Convert.ToString(e.StackTrace), auditLoggingError);

                }
                // The exception is rethrown after logging, so callers still see the failure.
                throw;
            }
            return fileList;
        }

        #endregion
    }
}
