/*
 * Reads uploaded-file records and ERP lookups for the transaction manager. Every public method
 * here builds its own DBHelper for the call. The local-database methods first resolve tenant data
 * from a tenant code through a new TenantHelper, which they store in the shared tenantHelper
 * field. They then run a stored procedure and copy rows of the first result table into
 * FileUploadDetails or FileUploadStatusReport objects, filtering on the FileType column without
 * regard to case. The ERP methods take TenantData directly and hand back the raw DataSet. Two
 * methods also write NLogger start, end and exception entries through the shared methodInput and
 * source fields, and every catch rethrows.
 */
using eForms.Data.Common;
using eForms.Data.Local;
using eForms.Data.ERP;
using eForms.DocumentManagement;
using eForms.Model.Common;
using eForms.Model.FormEngine;
using eForms.Model.Transaction;
using System.Data;
using System.Data.Common;
using eForms.Model;
using eForms.Logging;
using System.Reflection;
using Microsoft.Extensions.Options;
using eForms.Data.Local.Models;
using eForms.BDE;
using System.Net.Http.Json;
using System.Text.Json;
using eForms.Model.Report;

namespace eForms.FormTransaction
{
    public partial class TransactionManager
    {
        /// <summary>
        /// Splits the uploaded files returned for a module and day range into report files and
        /// document-like files (video, image, signature), keyed "Reports" and "Documents". Rows of
        /// any other type are dropped. For example, rows typed Report, Image and Pdf give one entry
        /// in each list and skip the Pdf row.
        /// </summary>
        public Dictionary<string, List<FileUploadDetails>> GetUploadedFiles(string priorday, string startday, string tenantCode, string moduleId)
        {
            DataSet? dsFiles;
            FileUploadDetails fileUploadDetails;
            List<FileUploadDetails> lstFileUploadDetailsReport = [];
            List<FileUploadDetails> lstFileUploadDetailsDocuments = [];
            Dictionary<string, List<FileUploadDetails>> retDictionary = new();
            try
            {
                // Replaces the shared tenantHelper field on every call, so the instance keeps only
                // the helper from the most recent lookup.
                tenantHelper = new TenantHelper();

                // Tenant data is looked up per call from the code, so one TransactionManager can
                // serve several tenants in turn.
                DBHelper conTrans = new(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.LocalDatabase);
                List<DbParameter> parameters =
                [
                    conTrans.GetParameter(eForms.Data.Local.DBParameterLocal.PriorDay, priorday),
                    conTrans.GetParameter(eForms.Data.Local.DBParameterLocal.StartDay, startday),
                    conTrans.GetParameter(eForms.Data.Local.DBParameterLocal.ModuleId, moduleId)
                ];

                // The three values are passed through as given, with no parsing, so the stored
                // procedure alone decides how the day strings are read.
                dsFiles = conTrans.GetDataSet(eForms.Data.Local.DBPropertyLocal.GetUploadedFiles, parameters, CommandType.StoredProcedure);

                // Only the first result table is read; any further tables from the procedure are
                // ignored.
                if (dsFiles != null && dsFiles.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i <= dsFiles.Tables[0].Rows.Count - 1; i++)
                    {
                        // FileType is lowered before comparing, so "REPORT" and "Report" both
                        // match. A DBNull type becomes an empty string, matches neither branch,
                        // and the row is skipped.
                        if (dsFiles.Tables[0].Rows[i]["FileType"].ToString()?.ToLower() == "report")
                        {
                            fileUploadDetails = new FileUploadDetails
                            {
                                TransactionId = dsFiles.Tables[0].Rows[i]["TransactionId"].ToString(),
                                FileId = dsFiles.Tables[0].Rows[i]["FileId"].ToString(),
                                FileName = dsFiles.Tables[0].Rows[i]["FileName"].ToString(),
                                FileStagingPath = dsFiles.Tables[0].Rows[i]["FileStagingPath"].ToString(),
                                FileType = dsFiles.Tables[0].Rows[i]["FileType"].ToString()
                            };
                            lstFileUploadDetailsReport.Add(fileUploadDetails);
                        }
                        else if (dsFiles.Tables[0].Rows[i]["FileType"].ToString()?.ToLower() == "video" || dsFiles.Tables[0].Rows[i]["FileType"].ToString()?.ToLower() == "image" || dsFiles.Tables[0].Rows[i]["FileType"].ToString()?.ToLower() == "signature")
                        {
                            fileUploadDetails = new FileUploadDetails
                            {
                                TransactionId = dsFiles.Tables[0].Rows[i]["TransactionId"].ToString(),
                                FileId = dsFiles.Tables[0].Rows[i]["FileId"].ToString(),
                                FileName = dsFiles.Tables[0].Rows[i]["FileName"].ToString(),
                                FileStagingPath = dsFiles.Tables[0].Rows[i]["FileStagingPath"].ToString(),
                                FileType = dsFiles.Tables[0].Rows[i]["FileType"].ToString()
                            };
                            lstFileUploadDetailsDocuments.Add(fileUploadDetails);
                        }

                    }

                    // Both keys are added together, and only when the procedure returned rows. An
                    // empty result therefore yields a dictionary with no keys at all, and callers
                    // indexing ["Reports"] would get KeyNotFoundException. When rows exist, both
                    // keys are present even if one list is empty.
                    retDictionary.Add("Reports", lstFileUploadDetailsReport);
                    retDictionary.Add("Documents", lstFileUploadDetailsDocuments);
                }
            }
            catch
            {
                // Rethrowing with a bare throw keeps the original stack trace for the caller.
                throw;
            }
            return retDictionary;
        }

        /// <summary>
        /// Builds the viewable file list for one transaction, covering videos, images and
        /// signatures. Each entry gets a public link through the service URL in place of the raw
        /// staging path, plus the capture metadata (signer, caption, question/answer ids,
        /// coordinates, capture date).
        /// </summary>
        public List<FileUploadDetails> GetUploadedFilesByTransactionId(string transactionId, string tenantCode, string moduleId, string currentUser, IOptions<DefaultSetting> defaultSetting)
        {
            List<FileUploadDetails> lstFileUploadDetails = [];
            try
            {
                // Logging runs only when API logging is on for the tenant and the current user is
                // also enabled for tracing. A null user is checked as an empty string.
                bool isenableNLog = NLogger.CheckEnableNLog(tenantCode!, "api") && NLogger.CheckUserTraceNLog(tenantCode!, currentUser ?? string.Empty, LoggingConstants.CALL_FROM_COMMON);

                if (isenableNLog == true)
                {
                    // Stored in the methodInput instance field so the exception path below can
                    // reuse it rather than rebuild it.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), transactionId, tenantCode!, moduleId!, currentUser!);
                    // A null moduleId is logged as module 0. A non-numeric or out-of-range value
                    // makes Convert.ToInt16 throw, which the catch then logs and rethrows.
                    NLogger.AddLogDetails(moduleId == null ? 0 : Convert.ToInt16(moduleId), tenantCode!, currentUser ?? string.Empty, MethodBase.GetCurrentMethod()!.DeclaringType!.Name + "." + MethodBase.GetCurrentMethod()!.Name, LoggingConstants.MSG_METHOD_START, source!, methodInput);
                }


                tenantHelper = new TenantHelper();
                DBHelper conTrans = new(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.LocalDatabase);
                List<DbParameter> parameters =
                [
                    conTrans.GetParameter(eForms.Data.Local.DBParameterLocal.TransactionId, transactionId)
                ];
                // This uses the same stored procedure as GetUploadedMediaFilesByTransactionId.
                // This method additionally keeps signature rows and exposes links instead of
                // staging paths.
                DataSet? dsFiles = conTrans.GetDataSet(eForms.Data.Local.DBPropertyLocal.GetUploadedFilesByTransactionId, parameters, CommandType.StoredProcedure);
                if (dsFiles != null && dsFiles.Tables[0].Rows.Count > 0)
                {
                    // The settings value is read only when there are rows, so an empty result
                    // never touches defaultSetting.
                    var defSetting = defaultSetting.Value;
                    var serviceURL = defSetting.ServiceUrl;
                    for (int i = 0; i <= dsFiles.Tables[0].Rows.Count - 1; i++)
                    {
                        if (dsFiles.Tables[0].Rows[i]["FileType"].ToString()?.ToLower() == "video" || dsFiles.Tables[0].Rows[i]["FileType"].ToString()?.ToLower() == "image" || dsFiles.Tables[0].Rows[i]["FileType"].ToString()?.ToLower() == "signature")
                        {
                            // The link is the configured service URL followed by the GetPublicLink
                            // endpoint, with the staging path appended as the filePath query
                            // value. Clients get a URL to request instead of a server file path.
                            string fileLink = serviceURL + "/api/FormTransaction/GetPublicLink?filePath=" + dsFiles.Tables[0].Rows[i]["FileStagingPath"].ToString();

                            // Only videos get a thumbnail, a fixed default image. Images and
                            // signatures keep an empty ThumbnailUrl, leaving the client to use the
                            // file link itself.
                            string thumbnailUrl = "";
                            if (dsFiles.Tables[0].Rows[i]["FileType"].ToString()?.ToLower() == "video")
                            {
                                thumbnailUrl = "~/images/default-video-thumbnail.jpg";
                            }

                            // FileStagingPath is deliberately left unset here, so the server path
                            // reaches the caller only through the encoded-in-link form.
                            var fileUploadDetails = new FileUploadDetails
                            {
                                TransactionId = dsFiles.Tables[0].Rows[i]["TransactionId"].ToString(),
                                FileId = dsFiles.Tables[0].Rows[i]["FileId"].ToString(),

                                FileName = dsFiles.Tables[0].Rows[i]["FileName"].ToString(),

                                FileType = dsFiles.Tables[0].Rows[i]["FileType"].ToString(),
                                FileLink = fileLink,
                                SignName = dsFiles.Tables[0].Rows[i]["SignerName"].ToString(),
                                SignType = dsFiles.Tables[0].Rows[i]["SignatureType"].ToString(),
                                Caption = dsFiles.Tables[0].Rows[i]["Caption"].ToString(),
                                ThumbnailUrl = thumbnailUrl,
                                QuestionId = dsFiles.Tables[0].Rows[i]["QuestionId"].ToString(),
                                AnswerId = dsFiles.Tables[0].Rows[i]["AnswerId"].ToString(),
                                Longitude = dsFiles.Tables[0].Rows[i]["Longitude"].ToString(),
                                Latitude = dsFiles.Tables[0].Rows[i]["Latitude"].ToString(),
                                CapturedDate = dsFiles.Tables[0].Rows[i]["CapturedDate"].ToString(),
                            };
                            lstFileUploadDetails.Add(fileUploadDetails);
                        }

                    }

                }
                // The end entry is written only on the success path; failures log an exception
                // entry instead.
                if (isenableNLog == true)
                {
                    NLogger.AddLogDetails(moduleId == null ? 0 : Convert.ToInt16(moduleId), tenantCode!, currentUser ?? string.Empty, MethodBase.GetCurrentMethod()!.DeclaringType!.Name + "." + MethodBase.GetCurrentMethod()!.Name, LoggingConstants.MSG_METHOD_END, source!);
                }
            }
            catch (Exception ex)
            {
                // Exception logging has its own tenant switch, independent of the start/end trace
                // switches, so failures can be recorded even when tracing is off.
                if (NLogger.CheckExceptionNLog(tenantCode!, "api"))
                {
                    // methodInput is an instance field, so it is rebuilt here only when it is
                    // still empty, which is the case when start logging did not run.
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), transactionId, tenantCode!, moduleId!, currentUser!);
                    }

                    string serializedData = NLogger.GetSerializedData(ex);

                    NLogger.AddLogDetails(moduleId == null ? 0 : Convert.ToInt16(moduleId), tenantCode!, currentUser ?? string.Empty, MethodBase.GetCurrentMethod()!.DeclaringType!.Name + "." + MethodBase.GetCurrentMethod()!.Name, LoggingConstants.MSG_METHOD_EXCEPTION, source!, methodInput!, "", Convert.ToString(ex.Message)!, Convert.ToString(ex.StackTrace)!, serializedData);
                }
                // The exception is always rethrown after the optional log entry; callers see the
                // original failure.
                throw;
            }
            return lstFileUploadDetails;
        }


        /// <summary>
        /// Returns only video and image files for a transaction, with staging paths and the
        /// eToolsId, for callers that need server-side access to the media. Signatures are excluded
        /// here even though the same procedure returns them.
        /// </summary>
        public List<FileUploadDetails> GetUploadedMediaFilesByTransactionId(string transactionId, string tenantCode, IOptions<DefaultSetting> defaultSetting)
        {

            DataSet? dsFiles;
            FileUploadDetails fileUploadDetails;
            List<FileUploadDetails> lstFileUploadDetails = [];
            try
            {
                tenantHelper = new TenantHelper();

                DBHelper conTrans = new(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.LocalDatabase);
                List<DbParameter> parameters =
                [
                    conTrans.GetParameter(eForms.Data.Local.DBParameterLocal.TransactionId, transactionId)
                ];

                dsFiles = conTrans.GetDataSet(eForms.Data.Local.DBPropertyLocal.GetUploadedFilesByTransactionId, parameters, CommandType.StoredProcedure);

                if (dsFiles != null && dsFiles.Tables[0].Rows.Count > 0)
                {

                    for (int i = 0; i <= dsFiles.Tables[0].Rows.Count - 1; i++)
                    {
                        // Comparison is case-insensitive; "signature" rows fall through and are
                        // left out.
                        if (dsFiles.Tables[0].Rows[i]["FileType"].ToString()?.ToLower() == "video" || dsFiles.Tables[0].Rows[i]["FileType"].ToString()?.ToLower() == "image")
                        {
                            // eToolsId goes through Convert.ToInt32 on the raw column value. A
                            // DBNull there throws InvalidCastException, and a non-numeric string
                            // throws FormatException, either of which aborts the whole list.
                            fileUploadDetails = new FileUploadDetails
                            {
                                TransactionId = dsFiles.Tables[0].Rows[i]["TransactionId"].ToString(),
                                FileId = dsFiles.Tables[0].Rows[i]["FileId"].ToString(),
                                FileStagingPath = dsFiles.Tables[0].Rows[i]["FileStagingPath"].ToString(),
                                FileName = dsFiles.Tables[0].Rows[i]["FileName"].ToString(),
                                FileType = dsFiles.Tables[0].Rows[i]["FileType"].ToString(),
                                SignName = dsFiles.Tables[0].Rows[i]["SignerName"].ToString(),
                                SignType = dsFiles.Tables[0].Rows[i]["SignatureType"].ToString(),
                                Caption = dsFiles.Tables[0].Rows[i]["Caption"].ToString(),
                                QuestionId = dsFiles.Tables[0].Rows[i]["QuestionId"].ToString(),
                                AnswerId = dsFiles.Tables[0].Rows[i]["AnswerId"].ToString(),
                                Longitude = dsFiles.Tables[0].Rows[i]["Longitude"].ToString(),
                                Latitude = dsFiles.Tables[0].Rows[i]["Latitude"].ToString(),
                                CapturedDate = dsFiles.Tables[0].Rows[i]["CapturedDate"].ToString(),
                                eToolsId = Convert.ToInt32(dsFiles.Tables[0].Rows[i]["eToolsId"])
                            };
                            lstFileUploadDetails.Add(fileUploadDetails);
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
            return lstFileUploadDetails;
        }

        /// <summary>
        /// Returns one stored file's contents as a Base64 string, located by file id and
        /// transaction id. It returns an empty string, not null, when no row comes back or the file
        /// is missing on disk.
        /// </summary>
        public string? GetImageFileBlob(int fileId, string transactionId, string tenantCode, IOptions<DefaultSetting> defaultSetting)
        {
            string filestring = "";
            try
            {
                tenantHelper = new TenantHelper();

                DBHelper conTrans = new(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.LocalDatabase);

                // transactionId arrives as a string but is sent as an int. A non-numeric value
                // throws FormatException before any query runs.
                List<DbParameter> parameters =
                [
                    conTrans.GetParameter(eForms.Data.Local.DBParameterLocal.FileId, fileId),
                    conTrans.GetParameter(eForms.Data.Local.DBParameterLocal.TransactionId, Convert.ToInt32(transactionId)),
                ];
                DataSet? ds = conTrans.GetDataSet(eForms.Data.Local.DBPropertyLocal.eForms_GetFileDetailsByFileId, parameters, CommandType.StoredProcedure);
                // Only the first matching row is used. A DBNull path turns into an empty string
                // below, and File.Exists("") is false, so that case also ends with an empty
                // result.
                if (ds != null && ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Rows[0]["FileStagingPath"] != null)
                {
                    filestring = ReadFileAsBase64(ds.Tables[0].Rows[0]["FileStagingPath"].ToString()!);
                }

            }
            catch
            {
                throw;
            }
            return filestring;
        }

        /// <summary>
        /// Reads the whole file into memory and encodes it. Base64 output is about four characters
        /// per three bytes, so a 300,000-byte file becomes a 400,000-character string.
        /// </summary>
        private static string ReadFileAsBase64(string filePath)
        {
            string returnFile = "";
            // A missing path gives an empty string instead of an exception, so callers cannot tell
            // a missing file from an empty one.
            if (System.IO.File.Exists(filePath))
            {
                returnFile = Convert.ToBase64String(System.IO.File.ReadAllBytes(filePath));
            }
            return returnFile;
        }

        /// <summary>
        /// Asks the local database whether an uploaded file is marked deleted and returns its
        /// Status as a bool. No result rows mean false.
        /// </summary>
        public bool AcknowledgeFileDeletedStatus(string fileId, string tenantCode)
        {
            DataSet? ds;
            bool isDeleted = false;
            try
            {
                tenantHelper = new TenantHelper();

                DBHelper conTrans = new(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.LocalDatabase);

                List<DbParameter> parameters =
                [
                    conTrans.GetParameter(eForms.Data.Local.DBParameterLocal.FileId, fileId)
                ];
                ds = conTrans.GetDataSet(eForms.Data.Local.DBPropertyLocal.UploadedFileDeletedStatus, parameters, CommandType.StoredProcedure);
                if (ds != null && ds.Tables[0].Rows.Count > 0)
                {
                    // Convert.ToBoolean on the text accepts only "True" or "False", ignoring case
                    // and surrounding spaces. A value such as "1" throws FormatException, and
                    // DBNull gives "" which also throws.
                    isDeleted = Convert.ToBoolean(ds.Tables[0].Rows[0]["Status"].ToString());

                }

            }
            catch
            {
                throw;
            }
            return isDeleted;
        }

        /// <summary>
        /// Fetches service order details for one segment from the tenant's ERP database. Unlike the
        /// local methods, it takes already resolved TenantData and returns the DataSet without
        /// inspecting it.
        /// </summary>
        public DataSet GetServiceOrderDetailsByNumber(TenantData tenantData, string company, string serviceOrderNo, string serviceSegment)
        {
            try
            {
                // ERPDatabase selects the tenant's ERP connection instead of the local eForms
                // database used by the file methods above.
                DBHelper conERP = new(tenantData, DBHelper.DatabaseType.ERPDatabase);

                List<DbParameter> parameters =
                [
                    conERP.GetParameter(DBParameter.ServiceOrder, serviceOrderNo),
                conERP.GetParameter(DBParameter.ServiceSegment, serviceSegment),
                conERP.GetParameter(DBParameter.Company, company)
                ];

                DataSet ds = conERP.GetDataSet(DBProperty.GetServiceOrderDetailsBySegment, parameters, CommandType.StoredProcedure);

                return ds;
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Looks up customer information for a service order in the ERP database. The stored
        /// procedure is the work-order customer query, keyed by order number and company.
        /// </summary>
        public DataSet GetCustomerInfoByServiceOrder(TenantData tenantData, string company, string serviceOrderNo)
        {
            try
            {
                DBHelper conERP = new(tenantData, DBHelper.DatabaseType.ERPDatabase);

                List<DbParameter> parameters =
                [
                    conERP.GetParameter(DBParameter.ServiceOrder, serviceOrderNo),
                conERP.GetParameter(DBParameter.Company, company)
                ];

                DataSet ds = conERP.GetDataSet(DBProperty.GetCustomerInformationByWorkOrder, parameters, CommandType.StoredProcedure);

                return ds;
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Reads equipment details for a unit number from the ERP database and returns the raw
        /// DataSet for the caller to interpret.
        /// </summary>
        public DataSet GetEquipmentDetailsByUnitNo(TenantData tenantData, string company, string unitNo)
        {
            try
            {
                DBHelper conERP = new(tenantData, DBHelper.DatabaseType.ERPDatabase);

                List<DbParameter> parameters =
                [
                conERP.GetParameter(DBParameter.Company, company),
                conERP.GetParameter(DBParameter.UnitNo, unitNo)
                ];

                DataSet ds = conERP.GetDataSet(DBProperty.GetEquipmentDetails, parameters, CommandType.StoredProcedure);

                return ds;
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Reads meter information for a unit from the ERP database. The company is bound to the
        /// CompanyName parameter here, not Company as in the sibling lookups, matching what this
        /// procedure is given.
        /// </summary>
        public DataSet GetMeterReadingDetailsByUnitNo(TenantData tenantData, string company, string unitNo)
        {
            try
            {
                DBHelper conERP = new(tenantData, DBHelper.DatabaseType.ERPDatabase);

                List<DbParameter> parameters =
                [
                    conERP.GetParameter(DBParameter.UnitNo, unitNo),
                conERP.GetParameter(DBParameter.CompanyName, company)
                ];

                DataSet ds = conERP.GetDataSet(DBProperty.GetMeterInfo, parameters, CommandType.StoredProcedure);

                return ds;
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Builds a per-file upload status report for transactions between the request's start and
        /// end dates. It copies each row's transaction, user, unit, activity and per-stage columns
        /// (APP, STAGING, IDM) plus size, media and email status.
        /// </summary>
        public List<FileUploadStatusReport> GetTransactionUploadStatus(TransactionStatusReportReq transactionDataRequest)
        {
            DataSet? dsTransactions;
            FileUploadStatusReport? uploadStatus;
            List<FileUploadStatusReport> lstUploadStatus = [];

            try
            {
                // TenantCode and CurrentUser are dereferenced directly, so both must be set on the
                // request before calling.
                bool isenableNLog = NLogger.CheckEnableNLog(transactionDataRequest.TenantCode!.ToString()!, "api") && NLogger.CheckUserTraceNLog(transactionDataRequest.TenantCode!.ToString()!, transactionDataRequest.CurrentUser!.ToString()!, LoggingConstants.CALL_FROM_COMMON);

                if (isenableNLog == true)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), transactionDataRequest);
                    // A null or empty ModuleId is logged as 0; any other value must fit
                    // Convert.ToInt16.
                    NLogger.AddLogDetails(transactionDataRequest.ModuleId == null || transactionDataRequest.ModuleId == "" ? 0 : Convert.ToInt16(transactionDataRequest.ModuleId), transactionDataRequest.TenantCode!.ToString()!, transactionDataRequest.CurrentUser!.ToString()!, MethodBase.GetCurrentMethod()!.DeclaringType!.Name + "." + MethodBase.GetCurrentMethod()!.Name, LoggingConstants.MSG_METHOD_START, source!, methodInput);
                }

                tenantHelper = new TenantHelper();

                DBHelper conTrans = new(tenantHelper.GetTenantData(transactionDataRequest.TenantCode), DBHelper.DatabaseType.LocalDatabase);
                // Only the date range is sent; the request's tenant chooses the database and its
                // module is used solely for logging.
                List<DbParameter> parameters =
                [
                    conTrans.GetParameter(eForms.Data.Local.DBParameterLocal.StartDate, transactionDataRequest.StartDate),
                    conTrans.GetParameter(eForms.Data.Local.DBParameterLocal.EndDate, transactionDataRequest.EndDate)
                ];

                dsTransactions = conTrans.GetDataSet(eForms.Data.Local.DBPropertyLocal.GetTransactionsFileUploadDetails, parameters, CommandType.StoredProcedure);

                // No Rows.Count guard is needed here, since the loop simply runs zero times for an
                // empty first table.
                if (dsTransactions != null)
                {
                    for (int i = 0; i < dsTransactions.Tables[0].Rows.Count; i++)
                    {

                        // TransactionId and TransactionDate are parsed from text. A DBNull becomes
                        // "" and makes Convert.ToInt32 or Convert.ToDateTime throw
                        // FormatException. The date is parsed with the current culture, so the
                        // database's date text must be readable in that culture.
                        uploadStatus = new FileUploadStatusReport
                        {
                            TransactionId = Convert.ToInt32(dsTransactions.Tables[0].Rows[i]["TransactionId"].ToString()),
                            TransactionDate = Convert.ToDateTime(dsTransactions.Tables[0].Rows[i]["TransactionDate"].ToString()),
                            Company = dsTransactions.Tables[0].Rows[i]["Company"].ToString(),
                            UserName = dsTransactions.Tables[0].Rows[i]["UserName"].ToString(),
                            UnitNo = dsTransactions.Tables[0].Rows[i]["UnitNo"].ToString(),
                            Activity = dsTransactions.Tables[0].Rows[i]["Activity"].ToString(),
                            FileName = dsTransactions.Tables[0].Rows[i]["FileName"].ToString(),
                            Status = dsTransactions.Tables[0].Rows[i]["Status"].ToString(),
                            APP = dsTransactions.Tables[0].Rows[i]["APP"].ToString(),
                            STAGING = dsTransactions.Tables[0].Rows[i]["STAGING"].ToString(),
                            IDM = dsTransactions.Tables[0].Rows[i]["IDM"].ToString(),
                            FileStagingPath = dsTransactions.Tables[0].Rows[i]["FileStagingPath"].ToString(),
                            DuplicateSignature = dsTransactions.Tables[0].Rows[i]["DuplicateSignature"].ToString(),
                            TemplateName = Convert.ToString(dsTransactions.Tables[0].Rows[i]["TemplateName"]),
                            FileSize = Convert.ToString(dsTransactions.Tables[0].Rows[i]["FileSize"]),
                            TotalMediaDetails = Convert.ToString(dsTransactions.Tables[0].Rows[i]["TotalMediaDetails"]),
                            EmailStatus = Convert.ToString(dsTransactions.Tables[0].Rows[i]["EmailStatus"]),
                        };
                        lstUploadStatus.Add(uploadStatus);
                    }
                }
                // Closing trace entry, mirroring the start entry and gated by the same flag
                // computed before the query.
                if (isenableNLog == true)
                {
                    NLogger.AddLogDetails(transactionDataRequest.ModuleId == null || transactionDataRequest.ModuleId == "" ? 0 : Convert.ToInt16(transactionDataRequest.ModuleId), transactionDataRequest.TenantCode!.ToString()!, transactionDataRequest.CurrentUser!.ToString()!, MethodBase.GetCurrentMethod()!.DeclaringType!.Name + "." + MethodBase.GetCurrentMethod()!.Name, LoggingConstants.MSG_METHOD_END, source!);
                }
            }
            catch (Exception ex)
            {
                // The catch again dereferences TenantCode, so logging here depends on the same
                // request fields as the start of the method.
                if (NLogger.CheckExceptionNLog(transactionDataRequest.TenantCode!.ToString()!, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), transactionDataRequest);
                    }

                    string serializedData = NLogger.GetSerializedData(ex);

                    NLogger.AddLogDetails(transactionDataRequest.ModuleId == null || transactionDataRequest.ModuleId == "" ? 0 : Convert.ToInt16(transactionDataRequest.ModuleId), transactionDataRequest.TenantCode!.ToString()!, transactionDataRequest.CurrentUser!.ToString()!, MethodBase.GetCurrentMethod()!.DeclaringType!.Name + "." + MethodBase.GetCurrentMethod()!.Name, LoggingConstants.MSG_METHOD_EXCEPTION, source!, methodInput!, "", Convert.ToString(ex.Message)!, Convert.ToString(ex.StackTrace)!, serializedData);
                }

                throw;
            }

            return lstUploadStatus;
        }

        /// <summary>
        /// Pairs a sort position with a file name. As a struct it is copied on assignment, and a
        /// default instance has FileOrder 0 and a null FileName despite the non-nullable
        /// declaration.
        /// </summary>
        public struct SortedFile
        {
            public int FileOrder { get; set; }
            public string FileName { get; set; }
        }

    }
}
