using eForms.Common;
using eForms.Data.Common;
using eForms.Data.Local;
using eForms.Logging;
using eForms.Master;
using eForms.Model.Common;
using eForms.Model.FormEngine;
using eForms.Model.IDM;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace eForms.DocumentManagement
{
    /// <summary>
    /// Client of the IDM document server, used when the tenant's IDMEnabled setting is true. Documents are kept
    /// there as items of one entity with the transaction's details as attributes; the server's address is the
    /// tenant setting IDMBaseApi. Routes (relative to it): POST items (upload), PUT items/{pid} (replace),
    /// POST items/search, GET items/{pid}/resource (download), DELETE items/{pid}, POST pdf (HTML to PDF).
    /// Files that go through eTools (UploadDocViaETools) are queued in the eServiceJob database instead; eTools
    /// uploads them and reports the document id back (TransactionManager.AcknowledgeIDMFileUploadStatus).
    /// </summary>
    public class IdmManager
    {
        /// <summary>
        /// Used as the entity when uploading and as the only entity in every search query.
        /// Documents uploaded under another entity name would not be found by these searches.
        /// </summary>
        public const string EntityName = "MDS_GenericDocument";
        /// <summary>
        /// The source label given to the logger with every exception this class records.
        /// </summary>
        private const string Source = "BAL";

        /// <summary>
        /// The attributes every eForms document carries on the IDM server, in the order they are sent.
        /// </summary>
        private static readonly string[] MainAttributes =
        {
            "TenantCode", "ModuleId", "TransactionId", "Company", "ActivityName", "TemplateName", "ReportName", "FileName",
            "FileType", "UnitNo", "SerialNo", "ServiceOrderNo", "SegmentNo", "Session", "CreatedBy"
        };
        /// <summary>
        /// Appended after the main attributes, in this order, only when a rental contract number is
        /// given.
        /// </summary>
        private static readonly string[] RentalAttributes = { "RentalContractNo", "PositionNo", "SequenceNo" };

        private static readonly string[] ImageTypes = { "jpg", "jpeg", "png", "gif", "bmp" };
        private static readonly string[] VideoTypes = { "mp4", "mov", "avi", "wmv", "3gp", "mkv", "webm" };

        #region Attributes
        /// <summary>
        /// The attributes that a document of this module carries, with the values known from the module alone;
        /// the rental contract attributes only when the transaction has a contract, IsSales only for sales files.
        /// </summary>
        public List<IdmAtrributes> getMainAttributesMapping(string tenantCode, int moduleId, bool isSales, string rentalContractNo)
        {
            // Every attribute starts empty. SendFileToEServiceJob fills only the ones that are
            // still empty, so any value set here takes priority over its own.
            List<IdmAtrributes> attributes = MainAttributes.Select(name => new IdmAtrributes { AttributeType = name, AttributeValue = string.Empty }).ToList();
            if (!string.IsNullOrEmpty(rentalContractNo))
            {
                // Only RentalContractNo gets a value here. PositionNo and SequenceNo stay empty
                // until a caller fills them.
                attributes.AddRange(RentalAttributes.Select(name => new IdmAtrributes { AttributeType = name, AttributeValue = string.Empty }));
                attributes.First(a => a.AttributeType == "RentalContractNo").AttributeValue = rentalContractNo;
            }
            if (isSales)
            {
                attributes.Add(new IdmAtrributes { AttributeType = "IsSales", AttributeValue = "true" });
            }
            // Tenant and module are the only main attributes filled from the module alone. For
            // example, moduleId 12 becomes "12".
            attributes.First(a => a.AttributeType == "TenantCode").AttributeValue = tenantCode;
            attributes.First(a => a.AttributeType == "ModuleId").AttributeValue = moduleId.ToString();
            return attributes;
        }

        /// <summary>
        /// A check-in by serial number has no unit: the document is filed under "SR-" and the serial number,
        /// the unit number that the searches then ask for.
        /// </summary>
        private static string UnitAttribute(string unitNo, string serialNo, string isSerialNoCheckIn)
        {
            // The flag is compared without regard to case. For example, unitNo "",
            // isSerialNoCheckIn "True" and serialNo "A7" give "SR-A7". A non-empty unit number is
            // always returned unchanged.
            return string.IsNullOrEmpty(unitNo) && Convert.ToString(isSerialNoCheckIn).ToLower() == "true" && !string.IsNullOrEmpty(serialNo) ? "SR-" + serialNo : unitNo;
        }

        private static string FileTypeOf(string fileName)
        {
            // Returns the lower-case extension without the dot. For example, "Report.PDF" gives
            // "pdf", and a name without an extension (or null) gives "".
            return Path.GetExtension(fileName ?? string.Empty).TrimStart('.').ToLower();
        }
        #endregion

        #region eTools queue
        /// <summary>
        /// Queues a staged file for eTools, which uploads it to the IDM server with these attributes; returns the
        /// queue's document id (stored as the file's eToolsId).
        /// </summary>
        public int SendFileToEServiceJob(List<IdmAtrributes> idmAttributes, int fileId, string fileName, string stagingFilePath, int moduleId, int transactionId,
            string serviceOrderNo, string segmentNo, string company, string activityTypeName, string createdBy, AppConfigManager configManager,
            IOptions<DefaultSetting> defaultSetting, string unitNo, string tenantCode, string rentalContractNo, string sequenceNo, string positionNo,
            string idmSession, string serialNo, string isSerialNoCheckIn, string idmPid, string templateName = "", string templateReportName = "")
        {
            try
            {
                // The cleaned name is used for the FileName attribute, for the derived FileType
                // and for the queued row's FileName column.
                fileName = CommonManager.RemoveInvalidChar(fileName);
                // Values looked up by attribute name. Attributes outside this table, such as
                // IsSales, keep the value the caller gave them.
                var values = new Dictionary<string, string>
                {
                    ["TenantCode"] = tenantCode, ["ModuleId"] = moduleId.ToString(), ["TransactionId"] = transactionId.ToString(), ["Company"] = company,
                    ["ActivityName"] = activityTypeName, ["TemplateName"] = templateName, ["ReportName"] = templateReportName, ["FileName"] = fileName,
                    ["FileType"] = FileTypeOf(fileName), ["UnitNo"] = UnitAttribute(unitNo, serialNo, isSerialNoCheckIn), ["SerialNo"] = serialNo,
                    ["ServiceOrderNo"] = serviceOrderNo, ["SegmentNo"] = segmentNo, ["Session"] = idmSession, ["CreatedBy"] = createdBy,
                    ["RentalContractNo"] = rentalContractNo, ["PositionNo"] = positionNo, ["SequenceNo"] = sequenceNo
                };
                // Builds new attribute objects, so the caller's list is left unchanged. A caller
                // value wins whenever it is non-empty. A null value from the table is sent as "".
                List<IdmAtrributes> fileAttributes = idmAttributes.Select(a => new IdmAtrributes
                {
                    AttributeType = a.AttributeType,
                    AttributeValue = string.IsNullOrEmpty(a.AttributeValue) && values.ContainsKey(a.AttributeType) ? values[a.AttributeType] ?? string.Empty : a.AttributeValue
                }).ToList();
                // A document that is already on the server (its IDM_PID) is replaced, not added again.
                if (!string.IsNullOrEmpty(idmPid) && idmPid != "0")
                {
                    // Appended at the end. "0" counts as no document id, the same test
                    // uploadFileToIDM uses to choose a replace.
                    fileAttributes.Add(new IdmAtrributes { AttributeType = "IDM_PID", AttributeValue = idmPid });
                }

                int id = 0;
                // Opens a helper for the tenant's eservicejob database, not the eForms database
                // that callers hold.
                var dbhelper = new DBHelper(new TenantHelper().GetTenantData(tenantCode), DBHelper.DatabaseType.eservicejob);
                // The attributes are stored as one JSON array. The eForms file id goes in as
                // OtherId, and the transaction id goes in as text in TransactionNo. The creation
                // time is in UTC.
                List<DbParameter> saveFileParam = new List<DbParameter>
                {
                    dbhelper.GetParameter(DBParameterLocal.FileName, fileName),
                    dbhelper.GetParameter(DBParameterLocal.FilePath, stagingFilePath),
                    dbhelper.GetParameter(DBParameterLocal.FileAttributeObj, JsonConvert.SerializeObject(fileAttributes)),
                    dbhelper.GetParameter(DBParameterLocal.ApplicationName, "eforms"),
                    dbhelper.GetParameter(DBParameterLocal.CreatedDate, DateTime.UtcNow),
                    dbhelper.GetParameter(DBParameterLocal.TenantCode, tenantCode),
                    dbhelper.GetParameter(DBParameterLocal.OtherId, fileId),
                    dbhelper.GetParameter(DBParameterLocal.TransactionNo, transactionId.ToString())
                };
                using (DbDataReader reader = dbhelper.GetDataReader(DBPropertyLocal.SaveFile, saveFileParam, CommandType.StoredProcedure))
                {
                    if (reader != null && reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // Each row overwrites id, so the last row's DocumentID is returned. No
                            // rows or a DBNull value leave 0.
                            id = reader["DocumentID"] == DBNull.Value ? 0 : Convert.ToInt32(reader["DocumentID"]);
                        }
                    }
                }
                return id;
            }
            catch (Exception ex)
            {
                // Logs the inputs and then rethrows with the original stack trace. Callers still
                // see the failure.
                LogException(ex, moduleId, tenantCode, createdBy, System.Reflection.MethodBase.GetCurrentMethod(), fileId, fileName, stagingFilePath, transactionId);
                throw;
            }
        }
        #endregion

        #region Upload
        /// <summary>
        /// Uploads a file (base64 content) with the transaction's attributes, or replaces the document idmPid when
        /// one is given; returns its id (IDM_PID) and download address.
        /// </summary>
        public DownloadUrl uploadFileToIDM(int transactionId, string unitNo, string serviceOrderNo, string segmentNo, string rentalContractNo, string positionNo,
            string sequenceNo, int moduleId, string fileName, string fileContent, string company, string activityTypeName, string templateName, DBHelper dBHelper,
            string tenantCode, AppConfigManager configManager, string templateReportName, string serialNo, string isSerialNoCheckIn, string idmPid,
            bool isOffline, bool isSales, string idmSession)
        {
            try
            {
                var attributes = new List<uploadDocumentAttr>();
                // Starts from the module mapping so that the attribute set and order match the
                // eTools path.
                foreach (IdmAtrributes attribute in getMainAttributesMapping(tenantCode, moduleId, isSales, rentalContractNo))
                {
                    string value = attribute.AttributeValue;
                    // Fills transaction values over the mapping. TenantCode, ModuleId,
                    // RentalContractNo and IsSales keep the values the mapping set. The PositionNo
                    // and SequenceNo cases only take effect when a contract number made the
                    // mapping include them.
                    switch (attribute.AttributeType)
                    {
                        case "TransactionId": value = transactionId.ToString(); break;
                        case "Company": value = company; break;
                        case "ActivityName": value = activityTypeName; break;
                        case "TemplateName": value = templateName; break;
                        case "ReportName": value = templateReportName; break;
                        case "FileName": value = fileName; break;
                        case "FileType": value = FileTypeOf(fileName); break;
                        case "UnitNo": value = UnitAttribute(unitNo, serialNo, isSerialNoCheckIn); break;
                        case "SerialNo": value = serialNo; break;
                        case "ServiceOrderNo": value = serviceOrderNo; break;
                        case "SegmentNo": value = segmentNo; break;
                        case "Session": value = idmSession; break;
                        case "PositionNo": value = positionNo; break;
                        case "SequenceNo": value = sequenceNo; break;
                    }
                    // A null value is sent as "", so no attribute goes out as JSON null.
                    attributes.Add(new uploadDocumentAttr { name = attribute.AttributeType, value = value ?? string.Empty });
                }
                // Always sent, after the mapped attributes, as the text "true" or "false".
                attributes.Add(new uploadDocumentAttr { name = "IsOffline", value = isOffline ? "true" : "false" });

                // The request body: one item of EntityName with a Public ACL, the attributes, and
                // a single resource that carries the base64 content under the file name.
                var document = new uploadDocument
                {
                    item = new uploadDocumentItem
                    {
                        acl = new uploadDocumentAcl { name = "Public" },
                        entityName = EntityName,
                        attrs = new uploadDocumentAttrs { attr = attributes },
                        resrs = new uploadDocumentResrs { res = new List<uploadDocumentRe> { new uploadDocumentRe { filename = fileName, base64 = fileContent } } }
                    }
                };
                // With idmPid "0" or empty, the file is sent by POST to items as a new document.
                // With idmPid "123", it is sent by PUT to items/123. The id is escaped for the
                // path.
                bool replace = !string.IsNullOrEmpty(idmPid) && idmPid != "0";
                string reply = Send(replace ? HttpMethod.Put : HttpMethod.Post, tenantCode, configManager, moduleId, replace ? "items/" + Uri.EscapeDataString(idmPid) : "items",
                    new StringContent(JsonConvert.SerializeObject(document), Encoding.UTF8, "application/json"));
                // The reply must contain an "item" object. If it does not, the indexer yields
                // null, ToObject throws, and the error is logged and rethrown.
                Item item = JObject.Parse(reply)["item"].ToObject<Item>();
                DownloadUrl downloadUrl = ToDownloadUrl(item);
                downloadUrl.isFileUploadComplete = true;
                return downloadUrl;
            }
            catch (Exception ex)
            {
                LogException(ex, moduleId, tenantCode, string.Empty, System.Reflection.MethodBase.GetCurrentMethod(), transactionId, unitNo, serviceOrderNo, segmentNo, fileName);
                throw;
            }
        }
        #endregion

        #region Search
        /// <summary>
        /// The documents of one transaction, narrowed by the unit, order, contract and template details that are given.
        /// </summary>
        public List<DownloadUrl> searchFileInIDM(int transactionId, string unitNo, string serviceOrderNo, string segmentNo, string rentalContractNo, int moduleID,
            string company, string activityTypeName, string templateName, string fileType, DBHelper dBHelper, string tenantCode, AppConfigManager configManager, string idmSession = "")
        {
            try
            {
                // Each non-empty detail becomes an AND equality argument, so leaving a detail
                // empty widens the search. TransactionId is always included, and 0 searches for
                // "0".
                var arguments = new List<Argument>();
                AddArgument(arguments, "TransactionId", transactionId.ToString());
                AddArgument(arguments, "ModuleId", moduleID.ToString());
                AddArgument(arguments, "Company", company);
                AddArgument(arguments, "UnitNo", unitNo);
                AddArgument(arguments, "ServiceOrderNo", serviceOrderNo);
                AddArgument(arguments, "SegmentNo", segmentNo);
                AddArgument(arguments, "RentalContractNo", rentalContractNo);
                AddArgument(arguments, "ActivityName", activityTypeName);
                AddArgument(arguments, "TemplateName", templateName);
                AddArgument(arguments, "Session", idmSession);
                // An empty type or "all" adds no filter. " PDF " is trimmed and lowered to "pdf".
                AddFileTypeArgument(arguments, fileType);
                return Search(arguments, tenantCode, configManager, moduleID);
            }
            catch (Exception ex)
            {
                LogException(ex, moduleID, tenantCode, string.Empty, System.Reflection.MethodBase.GetCurrentMethod(), transactionId, unitNo, serviceOrderNo, segmentNo, fileType);
                throw;
            }
        }

        /// <summary>
        /// The documents of a service order segment (all its transactions when transactionId is 0).
        /// </summary>
        public List<DownloadUrl> searchFileInIDMByTranID(int transactionId, string serviceOrderNo, string segmentNo, int moduleID, string company, string fileType,
            string activityTypeName, DBHelper dBHelper, string tenantCode, AppConfigManager configManager, string idmSession = "", string currentUser = "")
        {
            try
            {
                var arguments = new List<Argument>();
                // 0 drops the transaction filter, so every transaction of the order segment
                // matches.
                if (transactionId != 0)
                {
                    AddArgument(arguments, "TransactionId", transactionId.ToString());
                }
                AddArgument(arguments, "ModuleId", moduleID.ToString());
                AddArgument(arguments, "Company", company);
                AddArgument(arguments, "ServiceOrderNo", serviceOrderNo);
                AddArgument(arguments, "SegmentNo", segmentNo);
                AddArgument(arguments, "ActivityName", activityTypeName);
                AddArgument(arguments, "Session", idmSession);
                AddFileTypeArgument(arguments, fileType);
                return Search(arguments, tenantCode, configManager, moduleID, currentUser);
            }
            catch (Exception ex)
            {
                LogException(ex, moduleID, tenantCode, currentUser, System.Reflection.MethodBase.GetCurrentMethod(), transactionId, serviceOrderNo, segmentNo, fileType);
                throw;
            }
        }

        /// <summary>
        /// The documents of several transactions at once ("all" file types for an offline download).
        /// </summary>
        public List<DownloadUrl> searchAllFileInIDM(List<TransactionHistory> transactions, int moduleID, string company, string fileType, DBHelper dBHelper,
            string tenantCode, AppConfigManager configManager)
        {
            // The first transaction's user is used for the config lookup and the log. An empty
            // list gives an empty user.
            string currentUser = transactions.Count > 0 ? transactions[0].userId : string.Empty;
            try
            {
                // A single "in" argument with the ids joined by commas, for example ids 5 and 9
                // give "5,9". It is added directly, so it is kept even when the joined text is
                // empty.
                var arguments = new List<Argument>
                {
                    new Argument { key = "TransactionId", @operator = "in", value = string.Join(",", transactions.Select(t => t.transactionId)), logicalType = "AND" }
                };
                AddArgument(arguments, "ModuleId", moduleID.ToString());
                AddArgument(arguments, "Company", company);
                AddFileTypeArgument(arguments, fileType);
                return Search(arguments, tenantCode, configManager, moduleID, currentUser);
            }
            catch (Exception ex)
            {
                LogException(ex, moduleID, tenantCode, currentUser, System.Reflection.MethodBase.GetCurrentMethod(), moduleID, company, fileType);
                throw;
            }
        }

        /// <summary>
        /// Runs a read query on the server: the documents whose attributes have the given values (empty values are
        /// left out) become its Response, with their download address as IDMlink.
        /// </summary>
        public IDMReadQuery readQuery(Dictionary<string, string> attributes, string tenantCode, AppConfigManager configManager, int moduleId, string currentUser = "")
        {
            // Arguments follow the dictionary's enumeration order, and empty values are skipped.
            // If every value is empty, the query has no arguments.
            var arguments = new List<Argument>();
            foreach (KeyValuePair<string, string> attribute in attributes)
            {
                AddArgument(arguments, attribute.Key, attribute.Value);
            }
            // Only the file name, download address and PID are carried over from each result.
            return new IDMReadQuery
            {
                Response = Search(arguments, tenantCode, configManager, moduleId, currentUser)
                    .Select(d => new DownloadedDocumentDetails { FileName = d.filename, IDMlink = d.fileurl, PId = d.IDM_PID }).ToList()
            };
        }

        /// <summary>
        /// Every argument is an equality test joined with AND. Empty or null values are dropped
        /// here, not by the callers.
        /// </summary>
        private static void AddArgument(List<Argument> arguments, string key, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                arguments.Add(new Argument { key = key, @operator = "=", value = value, logicalType = "AND" });
            }
        }

        private static void AddFileTypeArgument(List<Argument> arguments, string fileType)
        {
            if (!string.IsNullOrEmpty(fileType) && fileType.Trim().ToLower() != "all")
            {
                AddArgument(arguments, "FileType", fileType.Trim().ToLower());
            }
        }

        private List<DownloadUrl> Search(List<Argument> arguments, string tenantCode, AppConfigManager configManager, int moduleId, string currentUser = "")
        {
            // A single structured query on EntityName with text search turned off.
            var request = new SearchDocumentRequest
            {
                queries = new Queries
                {
                    query = new List<Query> { new Query { entities = EntityName, useTextSearch = false, arguments = new Arguments { argument = arguments } } }
                }
            };
            string reply = Send(HttpMethod.Post, tenantCode, configManager, moduleId, "items/search",
                new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json"), currentUser);
            // A reply without items gives an empty list rather than null.
            SearchDocumentResponse response = JsonConvert.DeserializeObject<SearchDocumentResponse>(reply);
            return (response?.items?.item ?? new List<Item>()).Select(ToDownloadUrl).ToList();
        }

        private static DownloadUrl ToDownloadUrl(Item item)
        {
            // If an attribute name appears more than once, the first value wins. Missing
            // attributes give an empty dictionary.
            Dictionary<string, string> attributes = (item.attrs?.attr ?? new List<Attr>()).GroupBy(a => a.name).ToDictionary(g => g.Key, g => g.First().value);
            // Only the first resource is read. Its name, address and size take priority over the
            // item's own.
            Re resource = item.resrs?.res?.FirstOrDefault();
            // Returns null for an attribute the item does not carry.
            string value(string name) => attributes.TryGetValue(name, out string v) ? v : null;
            // Without a FileType attribute, the type falls back to the extension of the item's
            // file name.
            string fileType = value("FileType") ?? FileTypeOf(item.filename);
            var downloadUrl = new DownloadUrl
            {
                filename = resource?.filename ?? item.filename,
                fileurl = resource?.url,
                reportName = string.IsNullOrEmpty(value("ReportName")) ? item.filename : value("ReportName"),
                filenameWOExt = Path.GetFileNameWithoutExtension(item.filename),
                transactionId = value("TransactionId"),
                IDM_PID = item.pid,
                segPosNo = value("SegmentNo"),
                isSales = value("IsSales") == "true",
                moduleId = int.TryParse(value("ModuleId"), out int moduleId) ? moduleId : 0,
                fileType = fileType == "pdf" ? "Report" : ImageTypes.Contains(fileType) ? "Image" : VideoTypes.Contains(fileType) ? "Video" : "Document",
                isFileUploadComplete = true
            };
            // If the size text does not parse as a long, size keeps its default.
            if (long.TryParse(resource?.size ?? item.size, out long size))
            {
                downloadUrl.size = size;
            }
            // Parsed with the current culture. If the text does not parse, fileUploadedDate keeps
            // its default.
            if (DateTime.TryParse(item.createdTS, out DateTime created))
            {
                downloadUrl.fileUploadedDate = created;
            }
            return downloadUrl;
        }
        #endregion

        #region Delete and PDF
        /// <summary>
        /// Deletes the document idmPid from the server; true when the server removed it.
        /// </summary>
        public bool DeleteFile(string tenantCode, AppConfigManager configManager, string idmPid, string currentUser, int moduleId)
        {
            try
            {
                // The reply text is ignored. Send throws on any non-success status, so this method
                // returns true or throws, and never returns false.
                Send(HttpMethod.Delete, tenantCode, configManager, moduleId, "items/" + Uri.EscapeDataString(idmPid), null, currentUser);
                return true;
            }
            catch (Exception ex)
            {
                LogException(ex, moduleId, tenantCode, currentUser, System.Reflection.MethodBase.GetCurrentMethod(), idmPid);
                throw;
            }
        }

        /// <summary>
        /// Has the server render the report HTML as an A4 PDF (CreatePdfRemotely); the footer carries the
        /// transaction id and the page numbers, as the local converter's does.
        /// </summary>
        public byte[] getPdfBytes(string tenantCode, AppConfigManager configManager, string html, string transactionId, string currentUser, int moduleId)
        {
            try
            {
                // Calls the client directly instead of Send, because the reply is binary. A
                // non-success reply is read as text for the exception.
                using (HttpClient httpClient = CreateClient(tenantCode, configManager, currentUser, moduleId))
                {
                    // The transaction id goes in the query string, escaped. For example, "T 1"
                    // gives "pdf?transactionId=T%201". An empty id sends plain "pdf".
                    string path = "pdf" + (string.IsNullOrEmpty(transactionId) ? string.Empty : "?transactionId=" + Uri.EscapeDataString(transactionId));
                    // A null HTML string is sent as an empty body.
                    HttpResponseMessage response = httpClient.PostAsync(path, new StringContent(html ?? string.Empty, Encoding.UTF8, "text/html")).Result;
                    if (!response.IsSuccessStatusCode)
                    {
                        throw new Exception(response.Content.ReadAsStringAsync().Result);
                    }
                    return response.Content.ReadAsByteArrayAsync().Result;
                }
            }
            catch (Exception ex)
            {
                LogException(ex, moduleId, tenantCode, currentUser, System.Reflection.MethodBase.GetCurrentMethod(), transactionId);
                throw;
            }
        }
        #endregion

        #region HTTP and logging
        private static HttpClient CreateClient(string tenantCode, AppConfigManager configManager, string currentUser, int moduleId)
        {
            // The base address is read from the tenant's IDMBaseApi setting on every request, so a
            // setting change takes effect on the next call.
            string baseApi = configManager.GetAppConfigByKey("IDMBaseApi", tenantCode, currentUser, moduleId).Value;
            // A trailing slash is added so relative paths append to the base. A base ending in
            // "/idm" becomes "/idm/", and "items" then resolves under it instead of replacing
            // "idm".
            return new HttpClient { BaseAddress = new Uri(baseApi.EndsWith("/") ? baseApi : baseApi + "/") };
        }

        /// <summary>
        /// Sends one request to the IDM server and returns the reply's text; a status other than success throws
        /// with the server's message.
        /// </summary>
        private static string Send(HttpMethod method, string tenantCode, AppConfigManager configManager, int moduleId, string path, HttpContent content, string currentUser = "")
        {
            // A new client is created and disposed for each request.
            using (HttpClient httpClient = CreateClient(tenantCode, configManager, currentUser, moduleId))
            {
                HttpResponseMessage response = httpClient.SendAsync(new HttpRequestMessage(method, path) { Content = content }).Result;
                // The body is read before the status check, so a failure message can include the
                // server's reply.
                string reply = response.Content.ReadAsStringAsync().Result;
                if (!response.IsSuccessStatusCode)
                {
                    // For example, a failed delete gives "IDM DELETE items/123: 404 " followed by
                    // the reply text.
                    throw new Exception("IDM " + method + " " + path + ": " + (int)response.StatusCode + " " + reply);
                }
                return reply;
            }
        }

        private static void LogException(Exception ex, int moduleId, string tenantCode, string currentUser, System.Reflection.MethodBase method, params object[] args)
        {
            // Records the exception only when the tenant's "api" exception logging check passes.
            // The callers rethrow either way.
            if (NLogger.CheckExceptionNLog(tenantCode, "api"))
            {
                // The args are whatever values each caller chose to record, paired with the method
                // taken from reflection.
                string methodInput = NLogger.GetMethodParameters(method, args);
                string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");
                // Records the method as DeclaringType.MethodName. A null user is recorded as
                // empty.
                NLogger.AddLogDetails(moduleId, tenantCode, currentUser ?? string.Empty, method.DeclaringType.Name + "." + method.Name, LoggingConstants.MSG_METHOD_EXCEPTION, Source,
                    methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
            }
        }
        #endregion
    }
}
