/*
 * Serves the browser's upload, chunk, listing and delete requests for a form transaction's files
 * by turning each into a JSON request to a backend FormTransaction endpoint through RestClient.
 * Each action first reads the signed-in User from session under EFORMS_USER. The tenant and user
 * taken from it decide whether NLogger tracing is on. The same fields, plus methodInput, are
 * reused by that action's catch block to write an exception entry before the exception is
 * rethrown. Upload registers metadata for a batch of files, UploadChunks sends file content piece
 * by piece, and GetFiles and DeleteFile list or remove what was stored.
 */
using eForms.Web.Common;
using eForms.Logging;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System.Reflection;
using eForms.Model.FormEngine;
using eForms.Model.Master;

namespace eForms.Web.Controllers
{
	/// <summary>
	/// Common Document utility controller
	/// </summary>
	public class DocumentUtilityController : Controller
    {
        /// <summary>
        /// Passed to each RestClient so the backend call is made with the current request's
        /// context.
        /// </summary>
        private IHttpContextAccessor httpContextAccessor;
        /// <summary>
        /// tenantCode, currentUser and methodInput start empty and are filled by the running
        /// action. The catch blocks read them, so an exception thrown before the session is read is
        /// logged with an empty tenant and user.
        /// </summary>
        private string tenantCode = string.Empty;
        private string currentUser = string.Empty;
        /// <summary>
        /// Only Upload sets TrnID, copying fileTid into it before building the payload.
        /// </summary>
        private int TrnID = 0;
        private string methodInput = string.Empty;
        /// <summary>
        /// True only when NLogger reports both logging enabled for the tenant and tracing for this
        /// user. It gates the start and end log entries but not exception logging.
        /// </summary>
        private bool addNLog = false;
        private readonly string source = "Web";

        public DocumentUtilityController(IHttpContextAccessor _httpContextAccessor)
		{
            httpContextAccessor= _httpContextAccessor;
        }

		/// <summary>
		/// Renders the default view for this controller.
		/// </summary>
		public IActionResult Index()
        {
            return View();
        }

		/// <summary>
		/// Builds one FileCommonData for the comma-separated fileName list, posts it to
		/// SaveFileUploadCommonData and returns the backend's boolean reply. It returns false
		/// without calling the backend when the session has no user or fileCount is zero or
		/// negative. fileTypes is split the same way and read by position, so it needs at least as
		/// many entries as fileName. With fewer entries an index exception is thrown, which is
		/// logged and rethrown.
		/// </summary>
		[HttpPost]
		public bool Upload(string fileName,int fileCount,string fileTypes,int fileTid)
        {
            bool result = false;
            try
            {
                TrnID = fileTid;   
                string[] strlist= fileName.Split(',');
                string[] strfileTypes = fileTypes.Split(',');
                var sessionData = HttpContext.Session.GetString(eForms.Common.CommonConstants.EFORMS_USER);
                if (sessionData != null)
                {
                    User userDetails = JsonConvert.DeserializeObject<User>(sessionData);
                    if (userDetails != null)
                    {
                        tenantCode = userDetails.TenantCode;
                        currentUser = userDetails.UserName;
                        addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_EFORMS);
                        if (addNLog)
                        {
                            // methodInput is captured only while tracing is on; the catch block
                            // builds it itself when it is still empty.
                            methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod()!, fileName, fileCount, fileTypes, fileTid);
                            NLogger.AddLogDetails(0, tenantCode, currentUser, MethodInfo.GetCurrentMethod()!.DeclaringType!.Name + "." + MethodInfo.GetCurrentMethod()!.Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                        }
                        if (fileCount > 0)
                        {
                            FileCommonData fileData = new FileCommonData();

                            fileData.lstFileDetails = new List<FileDetails>(); 
                            fileData.tenantCode = userDetails.TenantCode;
                            // TotalFileCount takes the caller's fileCount, not the number of names
                            // after splitting, and the two are not checked against each other.
                            fileData.TotalFileCount = fileCount;
                            fileData.TotalOfflineReportCount = 0;
                            fileData.isSubmitEvent = 0;
                            fileData.TransactionId = TrnID;

                            // i indexes strfileTypes in step with strlist and also numbers image
                            // annotations.
                            int i = 0;
                            foreach (string Com in strlist)
                            {
                                FileDetails cmnData = new FileDetails();
                                AnnotationDetails annDetails = new AnnotationDetails();
                                cmnData.QuestionId = 0;
                                cmnData.AnswerId = 0;
                                cmnData.FileName = Com;
                                cmnData.StagingFilePath = "";
                                cmnData.Caption = "Caption for " + Com;
                                // Maps the trimmed, lower-cased top-level type to a MimeTypes
                                // name: application and text become Document, video becomes Video,
                                // image becomes Image, and anything else becomes Other. For
                                // example, " Image " yields Image.
                                cmnData.FileType = strfileTypes[i].ToString().Trim().ToLower() == "application" ? CommonEnums.MimeTypes.Document.ToString() : strfileTypes[i].ToString().Trim().ToLower() == "video" ? CommonEnums.MimeTypes.Video.ToString() : strfileTypes[i].ToString().Trim().ToLower() == "image" ? CommonEnums.MimeTypes.Image.ToString() : strfileTypes[i].ToString().Trim().ToLower() == "text" ? CommonEnums.MimeTypes.Document.ToString() : CommonEnums.MimeTypes.Other.ToString();

                                if (cmnData.FileType == CommonEnums.MimeTypes.Image.ToString())
                                {
                                    // An image file gets a one-item annotation list whose id is
                                    // the file's 1-based position in the batch, so the third name,
                                    // if it is an image, gets "3". Other types leave
                                    // lstAnnotationDetails unset.
                                    cmnData.lstAnnotationDetails = new List<AnnotationDetails>();
                                    annDetails.AnnotationsDetailId = (i + 1).ToString();
                                    annDetails.Comments = "abcdef";
                                    annDetails.Points = "";
                                    cmnData.lstAnnotationDetails.Add(annDetails);
                                }
                                var extension = "";
                                if (cmnData.FileName.Length > 0)
                                {
                                    // Takes the text after the last dot. For a name with no dot,
                                    // LastIndexOf returns -1, so the whole name becomes the
                                    // extension.
                                    extension = cmnData.FileName.Substring(cmnData.FileName.LastIndexOf('.') + 1);
                                }
                                // A .pdf whose type did not map to Document (for example, typed
                                // image or other) is reclassified as Report, and the batch totals
                                // are switched: TotalFileCount becomes 0 and
                                // TotalOfflineReportCount takes fileCount. The totals belong to
                                // the whole batch, so one such PDF changes the counts sent for
                                // every file with it. A PDF whose type entry is application maps
                                // to Document and keeps the normal counts.
                                if (extension.Trim().ToLower() == "pdf" && cmnData.FileType.ToLower() != "document")
                                {
                                    cmnData.FileType = CommonEnums.MimeTypes.Report.ToString();
                                    fileData.TotalFileCount = 0;
                                    fileData.TotalOfflineReportCount = fileCount;
                                }
                                // i is advanced here, after the annotation id and the type lookup
                                // have used the current index.
                                i++;
                                // Location, capture time and signer fields are filled with fixed
                                // values and the server's local time for every file.
                                cmnData.Latitude = "19.113646";
                                cmnData.Longitude = "72.869736";
                                cmnData.CapturedDate = DateTime.Now;
                                cmnData.SignerName = "Admin";
                                cmnData.SignatureType = "Technician";                                

                                fileData.lstFileDetails.Add(cmnData);
                            }
                            // Serialised once after the loop so that all files reach the backend
                            // in a single request.
                            var json = JsonConvert.SerializeObject(fileData);
                            RestClient apiCaller = new RestClient(httpContextAccessor);
                            var result1 = apiCaller.MakeRequestPost(json, "api/FormTransaction/SaveFileUploadCommonData");                            
                            // The reply body is parsed as a JSON boolean and becomes the return
                            // value.
                            result = JsonConvert.DeserializeObject<bool>(result1);
                            if (addNLog)
                            {
                                NLogger.AddLogDetails(0, tenantCode, currentUser, MethodInfo.GetCurrentMethod()!.DeclaringType!.Name + "." + MethodInfo.GetCurrentMethod()!.Name, LoggingConstants.MSG_METHOD_END, source);
                            }
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                // Exception logging has its own tenant check and does not depend on addNLog.
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod()!, fileName, fileCount, fileTypes, fileTid);
                    }
                    var sessionData = NLogger.GetSerializedData(Ex);
                    NLogger.AddLogDetails(0, tenantCode, (currentUser != null ? currentUser : string.Empty), MethodInfo.GetCurrentMethod()!.DeclaringType!.Name + "." + MethodInfo.GetCurrentMethod()!.Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(Ex.Message), Convert.ToString(Ex.StackTrace), sessionData);
                }
                // Rethrows with the original stack after logging, so the caller sees the failure
                // rather than false.
                throw;
            }
            return result;
        }

		/// <summary>
		/// Forwards one piece of a file's content, with its names, transaction, file id and submit
		/// flag, to SaveChunks and returns the backend's ChunkDetails. When there is no session
		/// user or chunk is empty, no backend call is made and a new ChunkDetails with default
		/// values is returned. A null chunk throws, and the exception is logged and rethrown.
		/// </summary>
		[HttpPost]
        public ChunkDetails UploadChunks(string chunk, string fileName, string chunkName, int trnID, int fileId, bool isSubmit)
        {
            try
            {
                ChunkDetails data = new ChunkDetails();
                var sessionData = HttpContext.Session.GetString(eForms.Common.CommonConstants.EFORMS_USER);
                if (sessionData != null)
                {
                    User userDetails = JsonConvert.DeserializeObject<User>(sessionData);
                    if (userDetails != null)
                    {
                        tenantCode = userDetails.TenantCode;
                        currentUser = userDetails.UserName;
                        addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_EFORMS);
                        if (addNLog)
                        {
                            methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod()!, chunk, fileName, chunkName, trnID, fileId, isSubmit);
                            NLogger.AddLogDetails(0, tenantCode, currentUser, MethodInfo.GetCurrentMethod()!.DeclaringType!.Name + "." + MethodInfo.GetCurrentMethod()!.Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                        }
                        if (chunk.Length > 0)
                        {
                            data.TransactionId = trnID;
                            data.QuestionId = 0;
                            data.AnswerId = 0;
                            data.ChunkData = chunk;
                            data.FileName = fileName;
                            data.ChunkName = chunkName;
                            data.tenantCode = userDetails.TenantCode;
                            data.fileId = fileId;
                            // The backend takes the submit flag as 1 or 0 rather than as a
                            // boolean.
                            data.isSubmitEvent = isSubmit ? 1 : 0;
                            data.isSales = false;

                            var json = JsonConvert.SerializeObject(data);
                            RestClient apiCaller = new RestClient(httpContextAccessor);
                            var result = apiCaller.MakeRequestPost(json, "api/FormTransaction/SaveChunks");                           
                            // The local object is replaced by the backend's reply, so the caller
                            // receives what the server reports about the saved chunk rather than
                            // the request that was sent.
                            data = JsonConvert.DeserializeObject<ChunkDetails>(result); 
                        }
                    }
                }
                // The end entry is written outside the session check. In this method, however,
                // addNLog is only assigned inside that check.
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodInfo.GetCurrentMethod()!.DeclaringType!.Name + "." + MethodInfo.GetCurrentMethod()!.Name, LoggingConstants.MSG_METHOD_END, source);
                }
                _ = data.isCurrentChunckSaved;
				return data;
            }
            catch (Exception Ex)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod()!, chunk, fileName, chunkName, trnID, fileId, isSubmit);
                    }
                    var sessionData = NLogger.GetSerializedData(Ex, currentUser);
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodInfo.GetCurrentMethod()!.DeclaringType!.Name + "." + MethodInfo.GetCurrentMethod()!.Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(Ex.Message), Convert.ToString(Ex.StackTrace), sessionData);
                }
                throw;
            }
        }

		/// <summary>
		/// Asks GetUploadedMediaFiles for the files stored against trnID and returns the parsed
		/// list of DownloadUrl. The session value is deserialised directly, so a request without a
		/// signed-in user ends in an exception that is logged and rethrown.
		/// </summary>
		[HttpPost]
        public List<DownloadUrl> GetFiles(int trnID)
        {
            List<DownloadUrl> lstMandatoryData = null!;
            try
            {
                var sessionData = HttpContext.Session.GetString(eForms.Common.CommonConstants.EFORMS_USER);
                User userDetails = JsonConvert.DeserializeObject<User>(sessionData!)!;
                tenantCode = userDetails.TenantCode;
                currentUser = userDetails.UserName;
                addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_EFORMS);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod()!, trnID);
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodInfo.GetCurrentMethod()!.DeclaringType!.Name + "." + MethodInfo.GetCurrentMethod()!.Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                // The request body is a flat JSON object whose TransactionId is sent as text, so
                // trnID 42 goes out as "42" next to the session's TenantCode.
                Dictionary<string, string> dataToAdd = new Dictionary<string, string>();
                dataToAdd.Add("TransactionId", Convert.ToString(trnID));
                dataToAdd.Add("TenantCode", userDetails.TenantCode);

                var json = JsonConvert.SerializeObject(dataToAdd);
                RestClient apiCaller = new RestClient(httpContextAccessor);
                var result = apiCaller.MakeRequestPost(json, "api/FormTransaction/GetUploadedMediaFiles");               
                // Stays null if the backend body is the JSON literal null.
                lstMandatoryData = JsonConvert.DeserializeObject<List<DownloadUrl>>(result);

                if (addNLog)
                {
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodInfo.GetCurrentMethod()!.DeclaringType!.Name + "." + MethodInfo.GetCurrentMethod()!.Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception Ex)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod()!, trnID);
                    }
                    var sessionData = NLogger.GetSerializedData(Ex, currentUser);
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodInfo.GetCurrentMethod()!.DeclaringType!.Name + "." + MethodInfo.GetCurrentMethod()!.Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(Ex.Message), Convert.ToString(Ex.StackTrace), sessionData);
                }
                throw;
            }
            return lstMandatoryData;
        }

		/// <summary>
		/// Deletes one stored file by sending a single-entry DeleteFilesList to the DeleteFile
		/// endpoint, together with the transaction, tenant and user from session. pid and
		/// transactionId arrive as strings and are converted with Convert.ToInt32. A null value
		/// gives 0, and non-numeric text throws a FormatException that is logged and rethrown.
		/// </summary>
		[HttpPost]
        public bool DeleteFile(string pid, string fileName, string transactionId)
        {
            // Result is set to true only once the backend reply has been read without an error.
            bool Result = false;
            try
            {
                var sessionData = HttpContext.Session.GetString(eForms.Common.CommonConstants.EFORMS_USER);
                User userDetails = JsonConvert.DeserializeObject<User>(sessionData!)!;
                tenantCode = userDetails.TenantCode;
                currentUser = userDetails.UserName;
                addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_EFORMS);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod()!, pid, fileName, transactionId);
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodInfo.GetCurrentMethod()!.DeclaringType!.Name + "." + MethodInfo.GetCurrentMethod()!.Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                List<DeleteFilesList> deleteFilesList = new List<DeleteFilesList>();
                deleteFilesList.Add(new DeleteFilesList()
                {
                    FileId = Convert.ToInt32(pid),
                    FileName = fileName
                });

                // DeleteComment is a fixed text, and the user id and name come from the session
                // user rather than from the request.
                DeleteFileData request = new DeleteFileData()
                {
                    DeleteComment = "temp comment",
                    DeleteFilesList = deleteFilesList,
                    TenantCode = (userDetails.TenantCode),
                    TransactionId = Convert.ToInt32(transactionId),
                    UserId = (userDetails.UserId),
                    currentUser = userDetails.UserName
                };

                var json = JsonConvert.SerializeObject(request);
                RestClient apiCaller = new RestClient(httpContextAccessor);
                var result = apiCaller.MakeRequestPost(json, "api/FormTransaction/DeleteFile");                
                deleteFilesList = JsonConvert.DeserializeObject<List<DeleteFilesList>>(result);
                Result = true;

                if (addNLog)
                {
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodInfo.GetCurrentMethod()!.DeclaringType!.Name + "." + MethodInfo.GetCurrentMethod()!.Name, LoggingConstants.MSG_METHOD_END, source);
                }
            }
            catch (Exception Ex)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod()!, pid, fileName, transactionId);
                    }
                    var sessionData = NLogger.GetSerializedData(Ex, currentUser);
                    NLogger.AddLogDetails(0, tenantCode, currentUser, MethodInfo.GetCurrentMethod()!.DeclaringType!.Name + "." + MethodInfo.GetCurrentMethod()!.Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(Ex.Message), Convert.ToString(Ex.StackTrace), sessionData);
                }
                throw;
            }
            return Result;
        }
    }
}
