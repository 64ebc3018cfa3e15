/*
 * Takes one numbered piece of a file and writes it as its own file into a staging folder for that
 * transaction and file, on a share reached with impersonated credentials. When the folder holds
 * every part, the parts are sorted by number and passed to MergeChunks, along with a destination
 * path built from the transaction's activity template. SaveChunkOnStaging and SaveChunks both
 * follow this path. SaveChunks also reports success without writing when the file needs no
 * staging, refuses to edit a file whose earlier upload is incomplete, deletes the previous
 * published copy, and removes the staging folder after a non-null merge. Both read tenant settings
 * through AppConfigManager, log start, end and exceptions through NLogger when enabled, and
 * rethrow every exception.
 */
using eForms.Common;
using eForms.Master;
using eForms.Model.Common;
using eForms.Model.Master;
using eForms.Model.FormEngine;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Web;
using eForms.Data.Local;
using eForms.Data.Local.Models;
using eForms.Data.Common;
using eForms.DocumentManagement;
using System.IO;
using eForms.Logging;

namespace eForms.FormTransaction
{
    public partial class TransactionManager
    {
        /// <summary>
        /// Returns the chunk name only when it is a bare file name, so the part always lands
        /// directly inside the staging folder for its file. Path.GetFileName strips any directory
        /// part, so a result that differs from the input means the name held a separator. For
        /// example, "x\a.part_1.2" yields "a.part_1.2" and is rejected. Null (turned into empty),
        /// blank, "." and ".." are rejected too.
        /// </summary>
        private static string GetChunkFileName(string chunkName)
        {
            string fileName = Path.GetFileName(chunkName ?? string.Empty);
            if (string.IsNullOrWhiteSpace(fileName) || fileName == "." || fileName == ".." || fileName != chunkName)
            {
                throw new ArgumentException("Invalid chunk name.", nameof(chunkName));
            }
            return fileName;
        }

        /// <summary>
        /// Returns true when the write leaves the folder's file count equal or higher. That holds
        /// both for a new part and for a resent part that overwrote its earlier file. Failures come
        /// back as rethrown exceptions, not as false, and the caller's ChunkData is changed as a
        /// side effect.
        /// </summary>
        public bool SaveChunkOnStaging(ChunkDetails chunkDetails, AppConfigManager configManager, IOptions<DefaultSetting> defaultSetting)
        {
            // The response is the request itself, whose chunk text is replaced for the log: the chunk is kept first.
            string receivedChunkData = chunkDetails.ChunkData;
            // response and chunkDetails are the same object, so the caller's ChunkData is
            // overwritten as well; the content written to disk comes only from receivedChunkData.
            ChunkDetails response = chunkDetails;
            DirectoryFileManager directoryFileManager = new DirectoryFileManager();
            try
            {
                response.ChunkData = "Chunk reveived";
                // Start and end logging need both the tenant's API logging switch and the per-user
                // trace switch; the end log reuses this flag.
                bool isEnableNLog = NLogger.CheckEnableNLog(chunkDetails.tenantCode, "api") && NLogger.CheckUserTraceNLog(chunkDetails.tenantCode, chunkDetails.currentUser != null ? chunkDetails.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isEnableNLog)
                {
                    // methodInput is set here and checked in the catch block, which builds the
                    // parameter dump only if it is still empty.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), response);
                    NLogger.AddLogDetails(chunkDetails?.ModuleId ?? 0, chunkDetails.tenantCode, chunkDetails.currentUser != null ? chunkDetails.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                // The domain, user name and encrypted password are used for impersonation, and
                // ChunkFilePath becomes the staging root. Only ChunkFilePath is null-checked
                // before its Value is read.
                var chunkLocationDomain = configManager.GetAppConfigByKey("ChunkLocationDomainName", chunkDetails.tenantCode, chunkDetails.currentUser != null ? chunkDetails.currentUser : string.Empty, chunkDetails?.ModuleId ?? 0);
                var chunkLocationUsername = configManager.GetAppConfigByKey("ChunkLocationUserName", chunkDetails.tenantCode, chunkDetails.currentUser != null ? chunkDetails.currentUser : string.Empty, chunkDetails?.ModuleId ?? 0);
                var chunkLocationPassword = configManager.GetAppConfigByKey("ChunkLocationPassword", chunkDetails.tenantCode, chunkDetails.currentUser != null ? chunkDetails.currentUser : string.Empty, chunkDetails?.ModuleId ?? 0);
                var filepath = configManager.GetAppConfigByKey("ChunkFilePath", chunkDetails.tenantCode, chunkDetails.currentUser != null ? chunkDetails.currentUser : string.Empty, chunkDetails?.ModuleId ?? 0);

                string uploadFilePath = string.Empty;
                string activateFilePath = string.Empty;
                if (filepath != null)
                {
                    uploadFilePath = filepath.Value;
                    // Appending a separator first makes GetDirectoryName return the whole
                    // configured path, so "D:\Chunks" becomes "D:\Chunks\" and then "D:\Chunks"
                    // plus one separator. If the setting is missing, the root stays empty and the
                    // folders below become relative paths.
                    uploadFilePath = string.Format(Path.GetDirectoryName(uploadFilePath + Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar);
                }
                Dictionary<string, object> transactionData = new Dictionary<string, object>();
                // Transaction values are read with the dictionary indexer, so a missing key throws
                // KeyNotFoundException and goes to the logging catch block.
                transactionData = GetTransactionDataByTrnId(chunkDetails.TransactionId, chunkDetails.tenantCode);
                string companyName = string.Empty; string moduleId = string.Empty; string activityId = string.Empty; string serviceCenterCode = string.Empty;
                string unitNumber = string.Empty; string serialNumber = string.Empty;
                if (transactionData != null)
                {
                    activityId = Convert.ToString(transactionData["ActivityTypeId"]);
                    moduleId = Convert.ToString(transactionData["ModuleId"]);
                    companyName = Convert.ToString(transactionData["Company"]);
                    serviceCenterCode = Convert.ToString(transactionData["ServiceCenterCode"]);
                    Dictionary<string, object> additionalInfo = new Dictionary<string, object>();
                    additionalInfo = (Dictionary<string, object>)transactionData["additionalInformation"];
                    // unitNo and serialNumber are optional; each stays empty when absent or null,
                    // which selects the fixed fallback word in the path template below.
                    if (additionalInfo.Count > 0)
                    {
                        if (additionalInfo.ContainsKey("unitNo") && additionalInfo["unitNo"] != null)
                            unitNumber = Convert.ToString(additionalInfo["unitNo"]);
                        if (additionalInfo.ContainsKey("serialNumber") && additionalInfo["serialNumber"] != null)
                            serialNumber = Convert.ToString(additionalInfo["serialNumber"]);
                    }
                }
                LocalRepository _repo = new LocalRepository(new ConnectionSetting().SetContext(chunkDetails.tenantCode));
                var activityData = new MstActivityTypes();
                // Module and activity ids arrive as strings and are converted to Int16 for the
                // match; the first activity with both ids supplies the destination template.
                activityData = _repo.GetAllActivities().Where(x => x.ModuleId == Convert.ToInt16(moduleId) && x.ActivityTypeId == Convert.ToInt16(activityId)).FirstOrDefault();
                if (!string.IsNullOrEmpty(activityData.DRASAVELPath))
                {
                    activateFilePath = activityData.DRASAVELPath;
                    // A separator is appended before GetDirectoryName so the last folder of the
                    // template is kept and no trailing separator remains.
                    activateFilePath = Path.GetDirectoryName(activateFilePath + Path.DirectorySeparatorChar);
                }
                if (activateFilePath != null)
                {
                    // Each placeholder takes the transaction's value, or a fixed word when that
                    // value is empty. For example, "\\srv\{company}\{transactionid}" with company
                    // "C1" and transaction 42 gives "\\srv\C1\42", and with no company gives
                    // "\\srv\Company\42". String.Replace is case-sensitive, so only lowercase
                    // placeholders match.
                    if (!string.IsNullOrEmpty(companyName))
                        activateFilePath = activateFilePath.Replace("{company}", companyName);
                    else
                        activateFilePath = activateFilePath.Replace("{company}", "Company");

                    if (!string.IsNullOrEmpty(serviceCenterCode))
                        activateFilePath = activateFilePath.Replace("{servicecenter}", serviceCenterCode);
                    else
                        activateFilePath = activateFilePath.Replace("{servicecenter}", "ServiceCenter");


                    if (!string.IsNullOrEmpty(unitNumber))
                        activateFilePath = activateFilePath.Replace("{unitnumber}", unitNumber);
                    else
                        activateFilePath = activateFilePath.Replace("{unitnumber}", "UnitNumber");

                    if (!string.IsNullOrEmpty(serialNumber))
                        activateFilePath = activateFilePath.Replace("{serialnumber}", serialNumber);
                    else
                        activateFilePath = activateFilePath.Replace("{serialnumber}", "SerialNumber");

                    // A transaction id of zero or less puts the literal word "TransactionId" into
                    // the path instead of a number.
                    if (chunkDetails.TransactionId > 0)
                        activateFilePath = activateFilePath.Replace("{transactionid}", Convert.ToString(chunkDetails.TransactionId));
                    else
                        activateFilePath = activateFilePath.Replace("{transactionid}", "TransactionId");
                }
                // Decrypted once, then used for impersonation here and passed on to MergeChunks.
                string password = new GeneratePassword().Decrypt(chunkLocationPassword.Value);
                var directoryFileName = string.Empty;
                try
                {
                    // Only the creation of the staging root runs inside the impersonation block.
                    // The folder for this file, the counts and the write below run outside it. The
                    // catch only rethrows, so the outer handler logs the failure.
                    using (Impersonator impersonator = new Impersonator(chunkLocationDomain.Value, chunkLocationUsername.Value, password))
                    {
                        directoryFileManager._filePath = uploadFilePath;
                        directoryFileManager.createDirectory();
                    }
                }
                catch (Exception)
                {
                    throw;
                }

                var isUploadCompleted = false;
                var chunkData = string.Empty;
                chunkData = receivedChunkData;
                // Staging folder = root + cleaned transaction id + separator + cleaned file name.
                // For example, "D:\Chunks\" with transaction 42 and "report.pdf" gives
                // "D:\Chunks\42\report.pdf", a folder that holds that file's parts.
                directoryFileName = string.Concat(uploadFilePath, CommonManager.RemoveInvalidChar(Convert.ToString(chunkDetails.TransactionId)), Path.DirectorySeparatorChar, CommonManager.RemoveInvalidChar(chunkDetails.FileName));
                // Rebuilding the path from its directory and file name and replacing the alternate
                // separator leaves one separator style throughout.
                directoryFileName = string.Format(Path.GetDirectoryName(directoryFileName) + Path.DirectorySeparatorChar + Path.GetFileName(directoryFileName)).Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
                directoryFileManager._filePath = directoryFileName;
                var fileCountBeforeSave = 0;
                directoryFileManager.createDirectory();
                // The count taken before the write is used twice: to report the save and to tell
                // whether this part was the last one missing.
                fileCountBeforeSave = Directory.GetFiles(directoryFileName).Count();
                // GetChunkFileName throws ArgumentException for a name with directory parts, so
                // nothing is written for it.
                var chunkpath = string.Concat(directoryFileName, Path.DirectorySeparatorChar, GetChunkFileName(chunkDetails.ChunkName));
                chunkpath = string.Format(Path.GetDirectoryName(chunkpath) + Path.DirectorySeparatorChar + Path.GetFileName(chunkpath)).Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
                // WriteAllText overwrites a part with the same name, so resending a part leaves
                // the file count unchanged.
                File.WriteAllText(chunkpath, chunkData);
                var fileCountAfterSave = Directory.GetFiles(directoryFileName).Count();
                if (fileCountBeforeSave <= fileCountAfterSave)
                {
                    isUploadCompleted = true;
                }
                var searchPattern = ".part_";
                var filename = string.Empty;
                var fileChunk = string.Empty;
                filename = chunkDetails.FileName;
                // Chunk names carry ".part_<current>.<total>". For example, "report.pdf.part_3.5"
                // gives "3.5", so current is 3 and total is 5. Non-numeric text makes
                // Convert.ToInt32 throw FormatException, which is logged and rethrown.
                fileChunk = chunkDetails.ChunkName.Substring(chunkDetails.ChunkName.IndexOf(searchPattern) + searchPattern.Length);
                int totalparts = 0;
                int currentPart = 0;
                var partNumbers = fileChunk.Split('.');
                currentPart = Convert.ToInt32(partNumbers[0].ToString());
                totalparts = Convert.ToInt32(partNumbers[1].ToString());
                // A merge is tried only when the folder held exactly total minus one files before
                // this write, such as 4 of 5. The next check confirms the count by matching part
                // names, so stray or resent files cannot start a merge with a part missing.
                if (fileCountBeforeSave + 1 == totalparts)
                {
                    string partFileSearchPattern = System.IO.Path.GetFileName(filename) + searchPattern + "*";
                    string[] parts = Directory.GetFiles(directoryFileName, partFileSearchPattern);
                    if (parts.Count() == totalparts)
                    {
                        List<SortedFile> SortedFiles = new List<SortedFile>();
                        foreach (string partfile in parts)
                        {
                            SortedFile sortedfile;
                            sortedfile = new SortedFile();
                            sortedfile.FileName = partfile;
                            fileChunk = partfile.Substring(partfile.IndexOf(searchPattern) + searchPattern.Length);
                            // A part's order is the number between ".part_" and the next dot; text
                            // that does not parse leaves 0, which sorts first.
                            int.TryParse(fileChunk.Substring(0, fileChunk.IndexOf(".")), out currentPart);
                            sortedfile.FileOrder = currentPart;
                            SortedFiles.Add(sortedfile);
                        }
                        // Sorting by the parsed number keeps part 10 after part 9, where a text
                        // sort of the names would put "10" before "2".
                        List<SortedFile> sortedParts = SortedFiles.OrderBy(s => s.FileOrder).ToList();
                        // MergeChunks receives the ordered parts, the destination template path
                        // and the share credentials. Its result is not used here, and this method
                        // never deletes the staging folder.
                        MergeChunks(directoryFileName, chunkDetails, sortedParts, activateFilePath, configManager, defaultSetting, chunkLocationDomain.Value, chunkLocationUsername.Value, password);
                    }
                }
                if (isEnableNLog)
                {
                    NLogger.AddLogDetails(chunkDetails?.ModuleId ?? 0, chunkDetails.tenantCode, chunkDetails.currentUser != null ? chunkDetails.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
                return isUploadCompleted;
            }
            catch (Exception exception)
            {
                // Exception logging has its own tenant switch, separate from the trace flags, so a
                // failure can be logged even when start and end logging are off.
                if (NLogger.CheckExceptionNLog(chunkDetails.tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), response);
                    }
                    string serializedData = NLogger.GetSerializedData(exception);
                    NLogger.AddLogDetails(chunkDetails?.ModuleId ?? 0, chunkDetails.tenantCode, chunkDetails.currentUser != null ? chunkDetails.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, Convert.ToString(exception.Message), Convert.ToString(exception.StackTrace), serializedData);
                }
                // A bare throw rethrows the exception with its original stack trace.
                throw;
            }
        }
        /// <summary>
        /// Returns a ChunkDetails carrying the transaction id, file name, chunk name and
        /// isCurrentChunckSaved. When this part completes the set, the returned object is the one
        /// MergeChunks produced, with those four fields overwritten. Unlike SaveChunkOnStaging, the
        /// caller's ChunkData is left in place.
        /// </summary>
        public ChunkDetails SaveChunks(ChunkDetails chunkDetails, AppConfigManager configManager, IOptions<DefaultSetting> defaultSetting)
        {
            ChunkDetails savedChunk = new ChunkDetails();
            try
            {
                bool isEnableNLog = NLogger.CheckEnableNLog(chunkDetails.tenantCode, "api") && NLogger.CheckUserTraceNLog(chunkDetails.tenantCode, chunkDetails.currentUser != null ? chunkDetails.currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (isEnableNLog)
                {
                    // Only the listed fields go into the parameter dump, so the chunk content
                    // never reaches the log.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(),
                       chunkDetails.FileName, chunkDetails.ChunkName, chunkDetails.QuestionId,
                            chunkDetails.TransactionId, chunkDetails.isSubmitEvent, chunkDetails.isFileUploadComplete, chunkDetails.IDM_PID, chunkDetails.fileId, chunkDetails.isCurrentChunckSaved);
                    NLogger.AddLogDetails(chunkDetails?.ModuleId ?? 0, chunkDetails.tenantCode, chunkDetails.currentUser != null ? chunkDetails.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                string uploadFilePath = string.Empty;
                string activateFilePath = string.Empty;
                string companyName = string.Empty;
                string moduleId = string.Empty;
                string activityId = string.Empty;
                string serviceCenterCode = string.Empty;
                string unitNumber = string.Empty;
                string serialNumber = string.Empty;
                string directoryFileName = string.Empty;
                string chunkData = string.Empty;
                int fileCountBeforeSave = 0; int fileCountAfterSave = 0;
                bool isCurrentChunckSaved = false;
                FileDetails fileType = null;
                fileType = GetFileType(chunkDetails.TransactionId, chunkDetails.FileName, chunkDetails.tenantCode);
                // The chunk is written only for a web request, or when the file already has an id
                // but no staging path. In every other case nothing is written, and the chunk is
                // reported as saved along with the stored file id.
                if ((string.IsNullOrEmpty(fileType.StagingFilePath) && fileType.FileId != 0) || chunkDetails.isWebRequest)
                {
                    var chunkLocationDomain = configManager.GetAppConfigByKey("ChunkLocationDomainName", chunkDetails.tenantCode, chunkDetails.currentUser != null ? chunkDetails.currentUser : string.Empty, chunkDetails?.ModuleId ?? 0);
                    var chunkLocationUsername = configManager.GetAppConfigByKey("ChunkLocationUserName", chunkDetails.tenantCode, chunkDetails.currentUser != null ? chunkDetails.currentUser : string.Empty, chunkDetails?.ModuleId ?? 0);
                    var chunkLocationPassword = configManager.GetAppConfigByKey("ChunkLocationPassword", chunkDetails.tenantCode, chunkDetails.currentUser != null ? chunkDetails.currentUser : string.Empty, chunkDetails?.ModuleId ?? 0);
                    var filepath = configManager.GetAppConfigByKey("ChunkFilePath", chunkDetails.tenantCode, chunkDetails.currentUser != null ? chunkDetails.currentUser : string.Empty, chunkDetails?.ModuleId ?? 0);
                    if (filepath != null)
                    {
                        uploadFilePath = filepath.Value;
                        // Unlike the staging variant, no separator is appended before
                        // GetDirectoryName, so the setting must end with a separator to keep its
                        // last folder: "D:\Chunks\" stays "D:\Chunks\", while "D:\Chunks" becomes
                        // "D:\".
                        uploadFilePath = string.Format(Path.GetDirectoryName(uploadFilePath) + Path.DirectorySeparatorChar).Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
                    }
                    Dictionary<string, object> transactionData = new Dictionary<string, object>();
                    transactionData = GetTransactionDataByTrnId(chunkDetails.TransactionId, chunkDetails.tenantCode);
                    if (transactionData != null)
                    {
                        activityId = Convert.ToString(transactionData["ActivityTypeId"]);
                        moduleId = Convert.ToString(transactionData["ModuleId"]);
                        companyName = Convert.ToString(transactionData["Company"]);
                        serviceCenterCode = Convert.ToString(transactionData["ServiceCenterCode"]);
                        Dictionary<string, object> additionalInfo = new Dictionary<string, object>();
                        additionalInfo = (Dictionary<string, object>)transactionData["additionalInformation"];
                        // This variant also accepts a null additionalInformation entry, leaving
                        // unit and serial number empty.
                        if (additionalInfo != null && additionalInfo.Count > 0)
                        {
                            if (additionalInfo.ContainsKey("unitNo") && additionalInfo["unitNo"] != null)
                                unitNumber = Convert.ToString(additionalInfo["unitNo"]);
                            if (additionalInfo.ContainsKey("serialNumber") && additionalInfo["serialNumber"] != null)
                                serialNumber = Convert.ToString(additionalInfo["serialNumber"]);
                        }
                    }
                    bool isIDMComplete = true;

                    // A non-zero fileId means an existing file is being replaced, and its earlier
                    // upload must be finished first. With IDMEnabled true, the upload counts as
                    // finished when IDM_PID is set or the request is a web request. Otherwise both
                    // IDMUploadStatus and a staging path are required. Convert.ToBoolean accepts
                    // "True" or "False" in any case and throws FormatException for other text.
                    if (chunkDetails.fileId != 0)
                    {
                        if (Convert.ToBoolean(configManager.GetAppConfigByKey("IDMEnabled", chunkDetails.tenantCode, chunkDetails.currentUser != null ? chunkDetails.currentUser : string.Empty, chunkDetails?.ModuleId ?? 0).Value))
                        {
                            if (string.IsNullOrEmpty(fileType.IDM_PID) && !(chunkDetails.isWebRequest))
                            {
                                isIDMComplete = false;
                            };
                        }
                        else
                        {
                            if (!fileType.IDMUploadStatus) { isIDMComplete = false; }
                            if (string.IsNullOrEmpty(fileType.StagingFilePath)) { isIDMComplete = false; };
                        }
                        if (!isIDMComplete)
                        {
                            // This throw passes through the catch below, so the abort is logged
                            // before any file is deleted or written.
                            throw new Exception("Original file upload is not completed yet. Editing process is aborted.");
                        }
                    }

                    LocalRepository _repo = new LocalRepository(new ConnectionSetting().SetContext(chunkDetails.tenantCode));
                    var activityData = new MstActivityTypes();
                    activityData = _repo.GetAllActivities().Where(x => x.ModuleId == Convert.ToInt16(moduleId) && x.ActivityTypeId == Convert.ToInt16(activityId)).FirstOrDefault();
                    // Placeholders are substituted as in SaveChunkOnStaging, but the template is
                    // used exactly as stored, with no separator normalisation. It stays empty when
                    // the activity has no template.
                    if (!string.IsNullOrEmpty(activityData.DRASAVELPath))
                    {
                        activateFilePath = activityData.DRASAVELPath;
                        if (string.IsNullOrEmpty(companyName))
                            activateFilePath = activateFilePath.Replace("{company}", "Company");
                        else
                            activateFilePath = activateFilePath.Replace("{company}", companyName);
                        if (string.IsNullOrEmpty(serviceCenterCode))
                            activateFilePath = activateFilePath.Replace("{servicecenter}", "ServiceCenter");
                        else
                            activateFilePath = activateFilePath.Replace("{servicecenter}", serviceCenterCode);
                        if (!string.IsNullOrEmpty(unitNumber))
                            activateFilePath = activateFilePath.Replace("{unitnumber}", unitNumber);
                        else
                            activateFilePath = activateFilePath.Replace("{unitnumber}", "UnitNumber");

                        if (!string.IsNullOrEmpty(serialNumber))
                            activateFilePath = activateFilePath.Replace("{serialnumber}", serialNumber);
                        else
                            activateFilePath = activateFilePath.Replace("{serialnumber}", "SerialNumber");

                        if (chunkDetails.TransactionId > 0)
                            activateFilePath = activateFilePath.Replace("{transactionid}", Convert.ToString(chunkDetails.TransactionId));
                        else
                            activateFilePath = activateFilePath.Replace("{transactionid}", "TransactionId");
                    }

                    if (chunkDetails.fileId != 0 && isIDMComplete)
                    {
                        string existingFileUploadedPath = activateFilePath + Path.DirectorySeparatorChar + "Files" + Path.DirectorySeparatorChar + fileType.FileType + Path.DirectorySeparatorChar + chunkDetails.FileName;
                        directoryFileName = string.Format(Path.GetDirectoryName(existingFileUploadedPath) + Path.DirectorySeparatorChar + Path.GetFileName(existingFileUploadedPath)).Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
                        File.Delete(directoryFileName);
                    }
                    chunkData = chunkDetails.ChunkData;
                    // Staging folder naming is the same as in SaveChunkOnStaging: root, cleaned
                    // transaction id, then cleaned file name.
                    directoryFileName = string.Concat(uploadFilePath, CommonManager.RemoveInvalidChar(Convert.ToString(chunkDetails.TransactionId)), Path.DirectorySeparatorChar, CommonManager.RemoveInvalidChar(chunkDetails.FileName));
                    directoryFileName = string.Format(Path.GetDirectoryName(directoryFileName) + Path.DirectorySeparatorChar + Path.GetFileName(directoryFileName)).Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
                    string password = new GeneratePassword().Decrypt(chunkLocationPassword.Value);
                    try
                    {
                        DirectoryFileManager directoryFileManager = new DirectoryFileManager();
                        // Here the root and file folders, both counts and the write all run inside
                        // the impersonation block.
                        using (Impersonator impersonator = new Impersonator(chunkLocationDomain.Value, chunkLocationUsername.Value, password))
                        {
                            directoryFileManager._filePath = uploadFilePath;
                            directoryFileManager.createDirectory();
                            directoryFileManager._filePath = directoryFileName;
                            directoryFileManager.createDirectory();
                            fileCountBeforeSave = Directory.GetFiles(directoryFileName).Count();
                            string chunkPath = string.Concat(directoryFileName, Path.DirectorySeparatorChar, GetChunkFileName(chunkDetails.ChunkName));
                            chunkPath = string.Format(Path.GetDirectoryName(chunkPath) + Path.DirectorySeparatorChar + Path.GetFileName(chunkPath));
                            File.WriteAllText(chunkPath, chunkData);
                            fileCountAfterSave = Directory.GetFiles(directoryFileName).Count();
                        }
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }

                    // Also true when a resent part overwrote its earlier file and the count did
                    // not change.
                    if (fileCountBeforeSave <= fileCountAfterSave)
                    {
                        isCurrentChunckSaved = true;
                    }
                    var searchPattern = ".part_";
                    var filename = string.Empty;
                    var fileChunk = string.Empty;
                    filename = chunkDetails.FileName;
                    // Parses ".part_<current>.<total>" as in SaveChunkOnStaging; text that is not
                    // numeric throws FormatException.
                    fileChunk = chunkDetails.ChunkName.Substring(chunkDetails.ChunkName.IndexOf(searchPattern) + searchPattern.Length);
                    int totalparts = 0;
                    int currentPart = 0;
                    var partNumbers = fileChunk.Split('.');
                    currentPart = Convert.ToInt32(partNumbers[0].ToString());
                    totalparts = Convert.ToInt32(partNumbers[1].ToString());
                    // Same trigger as above: merge only when this write fills the last gap and the
                    // name-matched parts equal the total.
                    if (fileCountBeforeSave + 1 == totalparts)
                    {
                        string partFileSearchPattern = System.IO.Path.GetFileName(filename) + searchPattern + "*";
                        string[] parts = Directory.GetFiles(directoryFileName, partFileSearchPattern);
                        if (parts.Count() == totalparts)
                        {
                            List<SortedFile> SortedFiles = new List<SortedFile>();
                            foreach (string partfile in parts)
                            {
                                SortedFile sortedfile;
                                sortedfile = new SortedFile();
                                sortedfile.FileName = partfile;
                                fileChunk = partfile.Substring(partfile.IndexOf(searchPattern) + searchPattern.Length);
                                // A part number that does not parse becomes 0 and sorts first.
                                int.TryParse(fileChunk.Substring(0, fileChunk.IndexOf(".")), out currentPart);
                                sortedfile.FileOrder = currentPart;
                                SortedFiles.Add(sortedfile);
                            }
                            List<SortedFile> sortedParts = SortedFiles.OrderBy(s => s.FileOrder).ToList();
                            // savedChunk becomes the merge result. When it is not null, the whole
                            // staging folder and its parts are deleted recursively, so a later
                            // upload of the same file starts from an empty folder.
                            savedChunk = MergeChunks(directoryFileName, chunkDetails, sortedParts, activateFilePath, configManager, defaultSetting, chunkLocationDomain.Value, chunkLocationUsername.Value, password);
                            if (savedChunk != null)
                                Directory.Delete(directoryFileName, true);
                        }
                    }
                }
                else
                {
                    // Nothing is written on this path; the stored file id is returned and the
                    // chunk is reported as saved.
                    isCurrentChunckSaved = true;
                    savedChunk.fileId = fileType.FileId;
                }
                // These fields are set on whichever object savedChunk now holds, replacing any
                // values MergeChunks put in them.
                savedChunk.TransactionId = chunkDetails.TransactionId;
                savedChunk.FileName = chunkDetails.FileName;
                savedChunk.ChunkName = chunkDetails.ChunkName;
                savedChunk.isCurrentChunckSaved = isCurrentChunckSaved;
                if (isEnableNLog)
                {
                    NLogger.AddLogDetails(chunkDetails?.ModuleId ?? 0, chunkDetails.tenantCode, chunkDetails.currentUser != null ? chunkDetails.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception exception)
            {
                // Uses the same exception-logging switch and single parameter dump as
                // SaveChunkOnStaging.
                if (NLogger.CheckExceptionNLog(chunkDetails.tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(),
                                     chunkDetails.FileName, chunkDetails.ChunkName, chunkDetails.QuestionId,
                            chunkDetails.TransactionId, chunkDetails.isSubmitEvent, chunkDetails.isFileUploadComplete, chunkDetails.IDM_PID, chunkDetails.fileId, chunkDetails.isCurrentChunckSaved);
                    }

                    string serializedData = NLogger.GetSerializedData(exception);
                    NLogger.AddLogDetails(chunkDetails?.ModuleId ?? 0, chunkDetails.tenantCode, chunkDetails.currentUser != null ? chunkDetails.currentUser : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, Convert.ToString(exception.Message), Convert.ToString(exception.StackTrace), serializedData);
                }
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
            return savedChunk;
        }
    }
}
