/*
 * Reads and updates a transaction's report-generation flag and manages the media files uploaded
 * for a transaction, working against the tenant's SQL Server database through a new TenantHelper
 * and DBHelper built from the tenant code on each call. GetUploadedMediaFiles loads the
 * transaction record, builds a case number, asks DocumentManager for download entries, derives
 * missing thumbnail paths, then fills database details through GetFileIdByName before sorting and
 * filtering. Both delete methods look up each file with GetFileType, remove its staging copy and
 * record the deletion through the same stored procedure. The class fields tenantHelper,
 * methodInput and source are shared by these methods, so methodInput set by one traced call is
 * still present in later calls.
 */
using eForms.Common;
using eForms.Data;
using eForms.Data.Common;
using eForms.Data.Local;
using eForms.DocumentManagement;
using eForms.Master;
using eForms.Model.Common;
using eForms.Model.FormEngine;
using eForms.Logging;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using eForms.Model;
using static eForms.Model.Common.Enums;
using System.Reflection;
namespace eForms.FormTransaction
{
    public partial class TransactionManager
    {
        /// <summary>
        /// To get whether report has been generated for given transaction ...
        /// </summary>
        /// <param name="transactionId"></param>
        /// <returns></returns>
        public bool GetReportGeneratedFlag(int transactionId, string tenantCode)
        {
            try
            {
                // Stays false when the reader is null or has no rows. Otherwise the flag is true
                // when the status is NULL or NOT_GENERATED and false when it is GENERATED. Any
                // other status leaves the previous value. With several rows, the last matching row
                // decides.
                bool reportUploadStatus = false;
                tenantHelper = new TenantHelper();
                DBHelper objHelper = new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.SqlServer);
                List<DbParameter> objParams = new List<DbParameter>
                {
                    objHelper.GetParameter(DBParameterLocal.TransactionId, transactionId)
                };
                // The stored procedure is filtered only by transaction id and opened as a data
                // reader. The using block disposes the reader before the flag is returned.
                using (DbDataReader objReader = objHelper.GetDataReader(DBPropertyLocal.GetReportGenerateStatusFlag, objParams, CommandType.StoredProcedure))
                {
                    if (objReader != null && objReader.HasRows)
                    {
                        while (objReader.Read())
                        {
                            // The NULL test reads column 0 by position, while the comparisons
                            // below read ReportUploadStatus by name. The procedure must therefore
                            // return that status as its first column.
                            if (objReader.IsDBNull(0))
                                reportUploadStatus = true;
                            else if (Convert.ToInt32(objReader["ReportUploadStatus"]) == (int)ReportGenerateStatus.NOT_GENERATED)
                                reportUploadStatus = true;
                            else if (Convert.ToInt32(objReader["ReportUploadStatus"]) == (int)ReportGenerateStatus.GENERATED)
                                reportUploadStatus = false;
                        }
                    }
                }
                return reportUploadStatus;
            }
            catch (Exception)
            {
                // A bare throw rethrows with the original stack trace, so callers see the database
                // error unchanged.
                throw;
            }
        }

        /// <summary>
        /// Update whether generated report is uploaded to the respective DLS ...
        /// </summary>
        /// <param name="transactionId"></param>
        /// <param name="reportGeneratedStatus"></param>
        public void UpdateReportGeneratedFlag(int transactionId, int reportGeneratedStatus, string tenantCode)
        {
            try
            {
                // Overwrites the shared tenantHelper field with a fresh instance, as every method
                // in this class does before it opens a connection.
                tenantHelper = new TenantHelper();
                DBHelper objHelper = new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.SqlServer);
                List<DbParameter> objParams = new List<DbParameter>
                {
                    objHelper.GetParameter(DBParameterLocal.TransactionId, transactionId),
                    objHelper.GetParameter(DBParameterLocal.ReportGenerateStatus, reportGeneratedStatus)
                };
                // The update is sent through GetDataReader instead of ExecuteScalar, so any rows
                // the procedure returns are read in the loop below. Nothing from them is passed
                // back to the caller.
                using (DbDataReader objReader = objHelper.GetDataReader(DBPropertyLocal.UpdateReportGenerateStatusFlag, objParams, CommandType.StoredProcedure))
                {
                    if (objReader != null && objReader.HasRows)
                    {
                        while (objReader.Read())
                        {
                            if (objReader["ReportUploadStatus"] != null)
                            {
                                int reportStatus = Convert.ToInt32(objReader["ReportUploadStatus"]);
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
        /// To remove special character from a String ...
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public string RemoveInvalid(string name)
        {
            try
            {
                // Null or empty input returns an empty string without calling CommonManager. Any
                // other input is handed to CommonManager.RemoveInvalidChar unchanged.
                return string.IsNullOrEmpty(name) ? "" : CommonManager.RemoveInvalidChar(name);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the download entries for one transaction, found by checksum when one is given
        /// and by id otherwise. An empty list comes back when the transaction lookup finds nothing.
        /// showReport decides whether entries typed Report are kept.
        /// </summary>
        public List<DownloadUrl> GetUploadedMediaFiles(Dictionary<string, string> dictionary, int transactionId, string tenantCode, bool showReport, string transactionChecksum, AppConfigManager configManager, IOptions<DefaultSetting> defaultSetting)
        {
            List<DownloadUrl> downloadUrl = new List<DownloadUrl>();
            
            try
            {
                // dictionary must contain TenantCode, or the indexer throws before any work is
                // done. Tracing needs two things: API logging enabled for the tenant and user
                // tracing enabled for currentUser, where a missing or null currentUser counts as
                // empty.
                bool isUserTrace = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") &&
                    NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isUserTrace)
                {
                    // The serialized parameters go into the shared methodInput field, so the catch
                    // block can reuse them instead of serializing again.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });

                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                Dictionary<string, object> dictResponse = new Dictionary<string, object>();
                // A non-empty checksum takes precedence. The transactionId argument is used for
                // the lookup only when the checksum is null or empty.
                if (!string.IsNullOrEmpty(transactionChecksum))
                    dictResponse = GetTransactionDataByTrnChecksum(transactionChecksum, tenantCode);
                else
                    dictResponse = GetTransactionDataByTrnId(transactionId, tenantCode);

                string module = string.Empty, company = string.Empty, serviceCenterCode = string.Empty, activityName = string.Empty, unitNumber = string.Empty, SONumber = string.Empty, SOSNumber = string.Empty, rentalContractNo = string.Empty, SerialNumber = string.Empty;
                int activityTypeId = 0;
                // A null or empty response returns the empty list at once. That early return also
                // skips the end-of-method trace entry below.
                if (dictResponse != null && dictResponse.Count > 0)
                {
                    // When the lookup used a checksum, the stored TransactionId replaces the
                    // argument, so DocumentManager and GetFileIdByName receive the resolved id.
                    if (!string.IsNullOrEmpty(transactionChecksum))
                        transactionId = Convert.ToInt32(dictResponse["TransactionId"]);
                    activityTypeId = Convert.ToInt32(dictResponse["ActivityTypeId"]);
                    activityName = Convert.ToString(dictResponse["ActivityTypeName"]);
                    module = Convert.ToString(dictResponse["ModuleId"]);
                    company = Convert.ToString(dictResponse["Company"]);
                    serviceCenterCode = Convert.ToString(dictResponse["ServiceCenterCode"]);
                    Dictionary<string, object> dictAdditionalResponse = new Dictionary<string, object>();
                    // additionalInformation must hold a Dictionary<string, object>. When that
                    // dictionary is non-empty, all five keys read below must be present, or the
                    // indexer throws KeyNotFoundException.
                    dictAdditionalResponse = (Dictionary<string, object>)dictResponse["additionalInformation"];
                    if (dictAdditionalResponse.Count > 0)
                    {
                        if (dictAdditionalResponse["unitNo"] != null)
                            unitNumber = Convert.ToString(dictAdditionalResponse["unitNo"]);
                        if (dictAdditionalResponse["SONumber"] != null)
                            SONumber = Convert.ToString(dictAdditionalResponse["SONumber"]);
                        if (dictAdditionalResponse["SOSNumber"] != null)
                            SOSNumber = Convert.ToString(dictAdditionalResponse["SOSNumber"]);
                        if (dictAdditionalResponse["rentalContractNo"] != null)
                        {
                            rentalContractNo = Convert.ToString(dictAdditionalResponse["rentalContractNo"]);
                        }
                        if (dictAdditionalResponse["SerialNumber"] != null)
                            SerialNumber = Convert.ToString(dictAdditionalResponse["SerialNumber"]);
                    }
                }
                else return downloadUrl;
                DBHelper objHelper = null;
                tenantHelper = new TenantHelper();
                objHelper = new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.SqlServer);

                // Module "2" with activity type 2 and an empty unit number uses the serial number
                // instead. For example, SerialNumber "X100" gives "SR-X100". In every other case
                // the unit number is used, even when it is empty.
                var caseNumber = module == "2" && activityTypeId == 2 && string.IsNullOrEmpty(unitNumber) ? "SR-" + SerialNumber : unitNumber;

                // The document manager shares the class's distributed cache.
                DocumentManager documentManager = new DocumentManager(_distributedCache);

                // dictResponse must contain a non-null IDMSession, or ToString throws. The module
                // string is converted to an int here, so a non-numeric ModuleId throws
                // FormatException.
                downloadUrl = documentManager.GetDocumentUrls(transactionId, caseNumber, SONumber, SOSNumber, rentalContractNo, Convert.ToInt32(module), company, activityName, "", "all", tenantCode, objHelper, configManager, defaultSetting, dictResponse["IDMSession"].ToString() , string.Empty);
                if (downloadUrl != null)
                {
                    foreach (var item in downloadUrl)
                    {
                        // Only entries that came back without a thumbnail get a derived thumbnail
                        // path and a file name without extension. Every entry gets the module id.
                        if (string.IsNullOrEmpty(item.thumbnailUrl))
                        {
                            // Example with '/' as separator: fileurl "media/42/pic.jpg" gives
                            // fileName "pic.jpg" and dirPath "media/42", so the thumbnail becomes
                            // "media/42/thumb_pic.jpg".
                            var fileName = item.fileurl.Split(Path.DirectorySeparatorChar).Last();
                            var tFileName = "thumb_" + fileName;
                            var dirPath = item.fileurl;
                            var index = dirPath.LastIndexOf(Path.DirectorySeparatorChar);
                            if (index > 0)
                                dirPath = dirPath.Substring(0, index);
                            item.thumbnailUrl = dirPath+Path.DirectorySeparatorChar+ tFileName;
                            // Keeps the text before the first dot, so "scan.page1.pdf" becomes
                            // "scan".
                            item.filenameWOExt = item.filename.Split('.')[0];
                        }
                        item.moduleId = Convert.ToInt32(module);
                    }

                    // Fills fileId, fileType, upload date, answer, question and caption from the
                    // database, matching entries by file name. Entries with no matching row keep a
                    // null fileType, and the filter below removes them.
                    GetFileIdByName(transactionId, string.Empty, tenantCode, ref downloadUrl);
                    // Sorts by database file id, highest first. The list is rebuilt here, after
                    // GetFileIdByName has updated the entries in place.
                    downloadUrl = downloadUrl.OrderByDescending(a => a.fileId).ToList();
                    // Every video entry gets the fixed default thumbnail, replacing any thumbnail
                    // derived above.
                    downloadUrl.Where(a => a.fileType == "Video").ToList().ForEach(a => a.thumbnailUrl = "/images/default-video-thumbnail.jpg");
                    // Entries with a null fileType are always dropped. Report entries are dropped
                    // as well unless showReport is true.
                    if (showReport)
                        downloadUrl.RemoveAll(a => a.fileType == null);
                    else
                        downloadUrl.RemoveAll(a => a.fileType == "Report" || a.fileType == null);
                }

                if (isUserTrace)
                {
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                // The error is logged only when exception logging is enabled for the tenant's API
                // calls. The exception is rethrown either way.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    // Parameters are serialized again only when methodInput is empty. A value left
                    // in the shared field by an earlier traced call is reused as it stands.
                    if (methodInput == string.Empty)
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { dictionary });

                    string serializedData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(dictionary.ContainsKey("moduleId") && dictionary["moduleId"] != null ? Convert.ToInt16(dictionary["moduleId"]) : 0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, messages: Convert.ToString(ex.Message), innerEx: Convert.ToString(ex.StackTrace), data: serializedData);
                }
                throw;
            }
            return downloadUrl;
        }

        /// <summary>
        /// Deletes each listed file from the document store when IDM is enabled, then removes the
        /// staging file and records the deletion. Returns the ids of the files recorded as deleted.
        /// </summary>
        public List<DeleteFilesList> DeleteFile(DeleteFileData DeleteFileData, AppConfigManager configManager)
        {
            bool IDMStatus = false;
            List<DeleteFilesList> deleteFilesLists = new List<DeleteFilesList>();
            try
            {
                bool isUserTrace = NLogger.CheckEnableNLog(DeleteFileData.TenantCode, "api") &&
                        NLogger.CheckUserTraceNLog(DeleteFileData.TenantCode, DeleteFileData.currentUser != null ? DeleteFileData.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);

                if (isUserTrace)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { DeleteFileData });

                    NLogger.AddLogDetails(DeleteFileData != null ? DeleteFileData.ModuleId : 0, DeleteFileData.TenantCode, DeleteFileData.currentUser != null ? DeleteFileData.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                tenantHelper = new TenantHelper();
                TenantData tenantData = tenantHelper.GetTenantData(DeleteFileData.TenantCode);
                FileDetails fileInfo = null;
                bool isFileExists = false;
                // The IDMEnabled setting is read once per request from the tenant's app
                // configuration and applies to every file in the list.
                var IDMEnabled = Convert.ToBoolean(configManager.GetAppConfigByKey("IDMEnabled", DeleteFileData.TenantCode, DeleteFileData.currentUser != null ? DeleteFileData.currentUser : string.Empty, DeleteFileData != null ? DeleteFileData.ModuleId : 0).Value);
                foreach (var file in DeleteFileData.DeleteFilesList)
                {
                  
                        // Looks up the stored IDM PID and staging path for each file by
                        // transaction id and file name.
                        fileInfo = GetFileType(DeleteFileData.TransactionId, file.FileName, DeleteFileData.TenantCode);
                    
                    // A file counts as fully uploaded when it has an IDM PID (with IDM enabled) or
                    // a staging path (with IDM disabled). The first file that fails this test
                    // aborts the whole request, and files already handled earlier in the loop stay
                    // deleted.
                    if ((IDMEnabled && string.IsNullOrEmpty(fileInfo.IDM_PID)) || (!IDMEnabled && string.IsNullOrEmpty(fileInfo.StagingFilePath)))
                        throw new Exception("Cannot delete this file as upload is still not completed");

                    isFileExists = true;
                    // The document-store delete runs only when IDM is enabled. The file on disk and
                    // its database record are removed below whenever the file was deleted.
                    if (IDMEnabled)
                    {
                        IdmManager idm = new IdmManager();
                        // The result of the document-store delete is kept in IDMStatus, which
                        // persists from one loop iteration to the next.
                        IDMStatus = idm.DeleteFile(DeleteFileData.TenantCode, configManager, fileInfo.IDM_PID, DeleteFileData.currentUser != null ? DeleteFileData.currentUser : string.Empty, DeleteFileData != null ? DeleteFileData.ModuleId : 0);
                    }
                    if (IDMEnabled && IDMStatus || isFileExists)
                    {
                        // Rebuilds the staging path from its directory and file name and turns
                        // alternate separators into the platform separator. File.Delete raises no
                        // error when the file itself is absent.
                        File.Delete(string.Format(Path.Combine(Path.GetDirectoryName(fileInfo.StagingFilePath), Path.GetFileName(fileInfo.StagingFilePath)), "").Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar));
                    }
                    // Each file gets its own DBHelper and parameter set: transaction, file, user
                    // and delete comment.
                    DBHelper objHelper = new DBHelper(tenantData, DBHelper.DatabaseType.SqlServer);
                    List<DbParameter> objParams = new List<DbParameter>()
                    {
                        objHelper.GetParameter(DBParameterLocal.TransactionId, DeleteFileData.TransactionId),
                        objHelper.GetParameter(DBParameterLocal.FileId, file.FileId),
                        objHelper.GetParameter(DBParameterLocal.UserId, DeleteFileData.UserId),
                        objHelper.GetParameter(DBParameterLocal.Comments, DeleteFileData.DeleteComment)
                    };
                    if (IDMEnabled && IDMStatus || isFileExists)
                    {
                        // Records the deletion through the DeleteFileDetails procedure, then adds
                        // the file id to the returned list.
                        objHelper.ExecuteScalar(DBPropertyLocal.DeleteFileDetails, objParams);
                        IDMStatus = true;
                        deleteFilesLists.Add(new DeleteFilesList() { FileId = file.FileId});
                    }
                }
                if (isUserTrace)
                {
                    NLogger.AddLogDetails(DeleteFileData != null ? DeleteFileData.ModuleId : 0, DeleteFileData.TenantCode, DeleteFileData.currentUser != null ? DeleteFileData.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                // As above, the error is logged only when API exception logging is enabled for the
                // tenant, and it is rethrown afterwards.
                if (NLogger.CheckExceptionNLog(DeleteFileData.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { DeleteFileData });

                    string serializedData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(DeleteFileData != null ? DeleteFileData.ModuleId : 0, DeleteFileData.TenantCode, DeleteFileData.currentUser != null ? DeleteFileData.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, messages: Convert.ToString(ex.Message), innerEx: Convert.ToString(ex.StackTrace), data: serializedData);
                }
                throw;
            }
            return deleteFilesLists;
        }

        /// <summary>
        /// Deletes files without consulting the document store. The staging copy is removed when it
        /// exists, and the deletion is recorded in the database for every file that is not refused.
        /// </summary>
        public List<DeleteFilesList> DeleteUploadedFile(DeleteFileData DeleteFileData, AppConfigManager configManager)
        {
            List<DeleteFilesList> deleteFilesLists = new List<DeleteFilesList>();
            try
            {
                bool isUserTrace = NLogger.CheckEnableNLog(DeleteFileData.TenantCode, "api") &&
                        NLogger.CheckUserTraceNLog(DeleteFileData.TenantCode, DeleteFileData.currentUser != null ? DeleteFileData.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                              if (isUserTrace)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { DeleteFileData });

                    NLogger.AddLogDetails(DeleteFileData != null ? DeleteFileData.ModuleId : 0, DeleteFileData.TenantCode, DeleteFileData.currentUser != null ? DeleteFileData.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                tenantHelper = new TenantHelper();
                TenantData tenantData = tenantHelper.GetTenantData(DeleteFileData.TenantCode);
                FileDetails fileInfo = null;
                // This format keeps three fractional digits, so the format-and-parse round trip
                // below drops anything finer than a millisecond.
                var spec = "yyyy-MM-dd HH:mm:ss.fff";
                foreach (var file in DeleteFileData.DeleteFilesList)
                {

                    // The same lookup as in DeleteFile, giving the staging path that is checked
                    // and deleted below.
                    fileInfo = GetFileType(DeleteFileData.TransactionId, file.FileName, DeleteFileData.TenantCode);

                    // Files without a staging path skip the recency check and the disk delete, and
                    // go straight to the database record.
                    if(!string.IsNullOrEmpty(fileInfo.StagingFilePath))
                    {
                        // Both times are local, from GetLastWriteTime and DateTime.Now. Example: a
                        // file last written at 10:00:00.500 and checked at 10:00:02.100 is 1600 ms
                        // old, so the request aborts.
                        var lastModifiedTime = File.GetLastWriteTime(fileInfo.StagingFilePath);
                        var currentTime = DateTime.Now;
                        
                        // Both timestamps are cut to whole milliseconds by formatting and
                        // re-parsing. A file last written within the last 2000 ms counts as still
                        // being uploaded, and the whole request aborts with "Cancel Upload".
                        // Files handled earlier in the loop stay deleted and recorded.
                        if ((DateTime.Parse(currentTime.ToString(spec)) - DateTime.Parse(lastModifiedTime.ToString(spec))).TotalMilliseconds <= 2000)
                            throw new Exception("Cancel Upload");
                    }   
                    // The disk delete runs only when the staging file still exists.
                    if (!string.IsNullOrEmpty(fileInfo.StagingFilePath) && File.Exists(fileInfo.StagingFilePath))
                    {
                        File.Delete(fileInfo.StagingFilePath);
                        // The same staging path is deleted again with forward slashes turned into
                        // the platform's separator.
                        File.Delete(string.Format(Path.Combine(Path.GetDirectoryName(fileInfo.StagingFilePath), Path.GetFileName(fileInfo.StagingFilePath)), "").Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar));
                    }
                    DBHelper objHelper = new DBHelper(tenantData, DBHelper.DatabaseType.SqlServer);
                    List<DbParameter> objParams = new List<DbParameter>()
                    {
                        objHelper.GetParameter(DBParameterLocal.TransactionId, DeleteFileData.TransactionId),
                        objHelper.GetParameter(DBParameterLocal.FileId, file.FileId),
                        objHelper.GetParameter(DBParameterLocal.UserId, DeleteFileData.UserId),
                        objHelper.GetParameter(DBParameterLocal.Comments, DeleteFileData.DeleteComment)
                    };

                    // Runs for every file that reached this point, whether or not a staging file
                    // was found on disk.
                    objHelper.ExecuteScalar(DBPropertyLocal.DeleteFileDetails, objParams);
                    deleteFilesLists.Add(new DeleteFilesList() { FileId = file.FileId });
                }
                if (isUserTrace)
                {
                    NLogger.AddLogDetails(DeleteFileData != null ? DeleteFileData.ModuleId : 0, DeleteFileData.TenantCode, DeleteFileData.currentUser != null ? DeleteFileData.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(DeleteFileData.TenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { DeleteFileData });

                    string serializedData = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails(DeleteFileData != null ? DeleteFileData.ModuleId : 0, DeleteFileData.TenantCode, DeleteFileData.currentUser != null ? DeleteFileData.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, messages: Convert.ToString(ex.Message), innerEx: Convert.ToString(ex.StackTrace), data: serializedData);
                }
                throw;
            }
            return deleteFilesLists;
        }

        /// <summary>
        /// Stores the document-store PID for one file of a transaction. Returns true once the
        /// procedure call completes, because any failure is rethrown instead of returning false.
        /// </summary>
        public bool UpdateIdmPIDInFileTransaction(int transactionID, int fileId, string idm_pid, string tenantCode)
        {
            bool idmStatus = false;
            try
            {                
                tenantHelper = new TenantHelper();
                DBHelper objHelper = new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.SqlServer);
                {
                    List<DbParameter> objParams = new List<DbParameter>
                    {
                        objHelper.GetParameter(DBParameterLocal.TransactionId, transactionID),
                        objHelper.GetParameter(DBParameterLocal.FileId, fileId),                                    
                        objHelper.GetParameter(DBParameterLocal.IDM_PID, idm_pid)
                    };
                    objHelper.ExecuteScalar(DBPropertyLocal.UpdateIdmPID, objParams);
                    idmStatus = true;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return idmStatus;
        }

        /// <summary>
        /// Fills database details into the given entries in place, matching each returned row to
        /// entries by exact file name. GetUploadedMediaFiles passes an empty string as fileNames.
        /// </summary>
        public void GetFileIdByName(int transactionId, string fileNames,string tenantCode, ref List<DownloadUrl> downloadUrls)
        {
            try
            {
                tenantHelper = new TenantHelper();
                DBHelper objHelper = new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.SqlServer);
                List<DbParameter> objParams = new List<DbParameter>
                    {
                        objHelper.GetParameter(DBParameterLocal.TransactionId, transactionId),
                        objHelper.GetParameter(DBParameterLocal.FileName, fileNames)
                    };
                using (DbDataReader objReader = objHelper.GetDataReader(DBPropertyLocal.GetFileUploadDetails, objParams, CommandType.StoredProcedure))
                {
                    if (objReader != null && objReader.HasRows)
                    {
                        while (objReader.Read())
                        {
                            // Every entry whose name matches the row is updated. When several rows
                            // share a name, the last row read wins.
                            foreach (var item in downloadUrls)
                            {
                                if(item.filename== Convert.ToString(objReader["FileName"]))
                                {
                                    item.fileId = Convert.ToInt32(objReader["FileId"]);
                                    // Upload counts as complete when IDM_PID is non-empty. A NULL
                                    // converts to an empty string, so it counts as incomplete.
                                    item.isFileUploadComplete = Convert.ToString(objReader["IDM_PID"]) == "" ? false : true;
                                    item.fileType = Convert.ToString(objReader["FileType"]);
                                    // Convert.ToDateTime and Convert.ToInt32 throw on DBNull, so
                                    // FileUploadedDate, FileId, AnswerId and QuestionId must be
                                    // non-null for any row that matches an entry.
                                    item.fileUploadedDate = Convert.ToDateTime(objReader["FileUploadedDate"]);
                                    item.answerId = Convert.ToInt32(objReader["AnswerId"]);
                                    item.questionId = Convert.ToInt32(objReader["QuestionId"]);
                                    item.caption= Convert.ToString(objReader["Caption"]);
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

    }
}
