/*
 * Extends TransactionManager with tenant-scoped operations on form transactions. It regenerates a
 * transaction's report PDFs from its stored template and additional-info JSON, and checks whether
 * a transaction's files are ready. It gathers unit, customer and meter details, either from the
 * external inspection service or from ERP service-order lookups, and it builds autocomplete
 * strings from configured search columns. Each database-touching method first resolves the tenant
 * through a new TenantHelper held in the shared tenantHelper field, then builds its own DBHelper:
 * MsSql for local data, Oracle for ERP search data. The two inspection-service calls need
 * AuthoriseInspectionSecretKey to return a user name and JWT token, plus the
 * eInspectionPlusTenantCode and eInspectionPlusBaseApi app settings, before RestClient posts the
 * request.
 */
using eForms.Common;
using eForms.Data.Common;
using eForms.Data.ERP;
using eForms.Data.Local;
using eForms.Data.Local.Models;
using eForms.DocumentManagement;
using eForms.Logging;
using eForms.Master;
using eForms.Model.Common;
using eForms.Model.FormEngine;
using eForms.Model.Master;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using System.Data;
using System.Data.Common;
using System.Net.Mime;
using System.Reflection;
using System.ServiceModel;
using System.Text.Json;
using System.Web;

namespace eForms.FormTransaction
{
    public partial class TransactionManager
    {
        /// <summary>
        /// Rebuilds the report PDFs of one transaction and returns one DownloadUrl for each report
        /// that came back with a file URL. The dictionary always needs TenantCode, TransactionId
        /// and ModuleId. For ModuleId 2 it also needs TemplateProperty, SONumber, NewFileName,
        /// rentalContractNo, PositionNo, SequenceNo, SegmentNumber, UnitNo and UserId. A missing
        /// key raises KeyNotFoundException, which is logged and rethrown.
        /// </summary>
        public List<DownloadUrl> ReGenerateReport(Dictionary<string, string> reGenerateReportData, string rootPath, AppConfigManager configManager, IOptions<DefaultSetting> defaultSetting)
        {
            DownloadUrl reportDownload;
            string generatedFiles = "";
            List<DownloadUrl> urlDownloads = new List<DownloadUrl>();
            GenerateReportInfo generateReportInfo = new GenerateReportInfo();
            try
            {
                // Start and end entries are logged only when NLog is enabled for this tenant's API
                // and user tracing applies to currentUser; currentUser is optional and becomes an
                // empty string when absent.
                var isNlogNeeded = (NLogger.CheckEnableNLog(reGenerateReportData["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(reGenerateReportData["TenantCode"].ToString(), reGenerateReportData.ContainsKey("currentUser") ? reGenerateReportData["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON));
                if (isNlogNeeded)
                {
                    // methodInput is a class-level field, so the inputs serialized here are also
                    // what the exception handler reuses instead of serializing them again.
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), reGenerateReportData);
                    // The logged module id is 0 when ModuleId is absent or null, otherwise it is
                    // parsed as Int16; the end and exception entries use the same rule.
                    NLogger.AddLogDetails((!reGenerateReportData.ContainsKey("ModuleId") || reGenerateReportData["ModuleId"] == null) ? 0 : Convert.ToInt16(reGenerateReportData["ModuleId"]), reGenerateReportData["TenantCode"].ToString(), reGenerateReportData.ContainsKey("currentUser") ? reGenerateReportData["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                // tenantHelper is a shared field reassigned on every call; the tenant data it
                // returns picks the MsSql connection used by every query and update below.
                tenantHelper = new TenantHelper();
                DBHelper dbHelper = new DBHelper(tenantHelper.GetTenantData(reGenerateReportData["TenantCode"]), DBHelper.DatabaseType.MsSql);

                #region Get transaction Data
                // Only the first row of the first table is read later; it supplies AdditionalInfo,
                // TemplateJson, TemplateId, Company, ServiceCenterCode, the activity type fields,
                // the date, time and time-zone formats and IDMSession.
                var transactionDataSet = GetTransactionInfo(Convert.ToInt32(reGenerateReportData["TransactionId"]), reGenerateReportData["TenantCode"]);
                #endregion



                PictureManager pictureManager = new PictureManager();
                // Signatures are loaded once and passed unchanged to every PDF built in the loop.
                List<SignatureDetails> dsSignatures = pictureManager.GetSignaturesByTransaction(Convert.ToInt32(reGenerateReportData["TransactionId"]), dbHelper);

                // Only module 2 regenerates anything; any other ModuleId goes straight to the end
                // log and returns the empty list.
                if (Convert.ToInt32(reGenerateReportData["ModuleId"]) == 2)
                {
                    // With no transaction row nothing is generated or updated, and the result is
                    // empty.
                    if (transactionDataSet.Tables[0] != null && transactionDataSet.Tables[0].Rows.Count > 0)
                    {
                        var additionalInformationJson = transactionDataSet.Tables[0].Rows[0]["AdditionalInfo"].ToString();
                        var templatejson = transactionDataSet.Tables[0].Rows[0]["TemplateJson"].ToString();

                        // The JSON returned here replaces the stored one in every step below: it
                        // feeds the SerialNumber lookup, the data handed to CreatePDF and the
                        // AdditionalInfo written back by the update procedure.
                        additionalInformationJson = CommonManager.ModifyJsonProperty(additionalInformationJson, reGenerateReportData["TemplateProperty"], reGenerateReportData["SONumber"]);

                        // Deserializing into Dictionary<string,string> expects a flat JSON object;
                        // SerialNumber is optional and becomes an empty string when absent.
                        Dictionary<string, string> additionalInformation = JsonConvert.DeserializeObject<Dictionary<string, string>>(additionalInformationJson);

                        DocumentManager dm = new DocumentManager(_distributedCache);
                        // The report rows are chosen by the transaction's template, company and
                        // service center; each row returned yields one CreatePDF call.
                        List<DbParameter> reportsParams = new List<DbParameter>()
                        {
                            dbHelper.GetParameter(DBParameterLocal.TemplateId, Convert.ToInt32(transactionDataSet.Tables[0].Rows[0]["TemplateId"].ToString())),
                            dbHelper.GetParameter(DBParameterLocal.Company, Convert.ToInt32(transactionDataSet.Tables[0].Rows[0]["Company"].ToString())),
                            dbHelper.GetParameter(DBParameterLocal.ServiceCenter, transactionDataSet.Tables[0].Rows[0]["ServiceCenterCode"].ToString())
                        };

                        DataSet reportTable = dbHelper.GetDataSet(DBPropertyLocal.GetReportHtmlPathByTemplateId, reportsParams, CommandType.StoredProcedure);

                        // No report rows means no PDFs and no update of the transaction.
                        if (reportTable.Tables[0].Rows.Count > 0)
                        {
                            for (int k = 0; k <= reportTable.Tables[0].Rows.Count - 1; k++)
                            {
                                byte[] banner = null;

                                // A DBNull banner converts to an empty string, so this check keeps
                                // the byte[] cast from running on a null database value.
                                if (reportTable.Tables[0].Rows[k]["Banner"].ToString() != "")
                                {
                                    banner = (byte[])reportTable.Tables[0].Rows[k]["Banner"];
                                }

                                // The same GenerateReportInfo instance is refilled on every pass
                                // with values from the request and transaction; only the per-row
                                // arguments passed to CreatePDF differ between reports.
                                generateReportInfo.TransactionId = Convert.ToInt32(reGenerateReportData["TransactionId"]);
                                generateReportInfo.FileName = reGenerateReportData["NewFileName"].ToString();
                                generateReportInfo.RentalContractNo = reGenerateReportData["rentalContractNo"].ToString();
                                generateReportInfo.positionNo = reGenerateReportData["PositionNo"].ToString();
                                generateReportInfo.sequenceNo = reGenerateReportData["SequenceNo"].ToString();
                                generateReportInfo.moduleId = Convert.ToInt32(reGenerateReportData["ModuleId"].ToString());
                                generateReportInfo.tenantCode = reGenerateReportData["TenantCode"].ToString();
                                generateReportInfo.ServiceOrderNo = reGenerateReportData["SONumber"].ToString();
                                generateReportInfo.SegmentNo = reGenerateReportData["SegmentNumber"].ToString();
                                generateReportInfo.UnitNo = reGenerateReportData["UnitNo"].ToString();
                                generateReportInfo.SerialNo = additionalInformation.ContainsKey("SerialNumber") ? additionalInformation["SerialNumber"] : "";
                                generateReportInfo.ServiceCenter = transactionDataSet.Tables[0].Rows[0]["ServiceCenterCode"].ToString(); ;
                                // CreatePDF receives the template and additional info deserialized
                                // again from the JSON strings, the transaction's formats and time
                                // zone, and the current row's report path, banner, report name,
                                // layout id and orientation.
                                reportDownload = dm.CreatePDF(CommonManager.DeserializeObjectUsingNewtonsoft<TemplateInfo>(templatejson), CommonManager.DeserializeObjectUsingNewtonsoft<Dictionary<string, string>>(additionalInformationJson), transactionDataSet.Tables[0].Rows[0]["Company"].ToString(), transactionDataSet.Tables[0].Rows[0]["ActivityTypeName"].ToString(), generateReportInfo, dsSignatures, reGenerateReportData["TenantCode"], rootPath, dbHelper, configManager, reportTable.Tables[0].Rows[k]["ReportPath"].ToString(), banner, reportTable.Tables[0].Rows[k]["TemplateReportName"].ToString(), reportTable.Tables[0].Rows[k]["ReportLayoutId"].ToString(), null, defaultSetting, transactionDataSet.Tables[0].Rows[0]["trnDateFormat"].ToString(), transactionDataSet.Tables[0].Rows[0]["trnTimeFormat"].ToString(), transactionDataSet.Tables[0].Rows[0]["trnTimeZone"].ToString(), reGenerateReportData["UserId"], transactionDataSet.Tables[0].Rows[0]["ActivityTypeId"].ToString(), true, false, transactionDataSet.Tables[0].Rows[0]["IDMSession"].ToString(), reportTable.Tables[0].Rows[k]["Orientation"].ToString());

                                // Only a result with a non-empty file URL is returned. Its file
                                // name is appended to generatedFiles, with '#$!' placed before
                                // each name whose row index is not zero. For example, two reports
                                // a.pdf and b.pdf give 'a.pdf#$!b.pdf'.
                                if ((reportDownload.fileurl != null) && (reportDownload.fileurl != "") && (reportDownload.fileurl != string.Empty))
                                {
                                    urlDownloads.Add(reportDownload);
                                    if (k != 0)
                                    {
                                        generatedFiles += "#$!";
                                    }
                                    generatedFiles += reportDownload.filename;
                                }

                                // The update runs once per report row with the same values. It
                                // stores the rewritten AdditionalInfo, the TemplateJson as read,
                                // NewFileName as the report name, the new SONumber and UserId as
                                // modifier, with empty question and answer text.
                                List<DbParameter> updateTrnParams = new List<DbParameter>()
                                {
                                    dbHelper.GetParameter(DBParameterLocal.TransactionId, Convert.ToInt32(reGenerateReportData["TransactionId"])),
                                    dbHelper.GetParameter(DBParameterLocal.TemplateJson, templatejson),
                                    dbHelper.GetParameter(DBParameterLocal.AdditionalInfo, additionalInformationJson),
                                    dbHelper.GetParameter(DBParameterLocal.ReportName, reGenerateReportData["NewFileName"]),
                                    dbHelper.GetParameter(DBParameterLocal.ServiceOrder, reGenerateReportData["SONumber"]),
                                    dbHelper.GetParameter(DBParameterLocal.QuestionText,string.Empty),
                                    dbHelper.GetParameter(DBParameterLocal.AnswerText,string.Empty),
                                    dbHelper.GetParameter(DBParameterLocal.ModifiedBy,Convert.ToInt32(reGenerateReportData["UserId"]))
                                };
                                dbHelper.ExecuteScalar(DBPropertyLocal.UpdateTemplateTransactionOnReportRegeneration, updateTrnParams);
                            }
                        }
                    }

                }
                if (isNlogNeeded)
                {
                    // The end entry is written only when every step succeeded; failures go to the
                    // handler below instead.
                    NLogger.AddLogDetails((!reGenerateReportData.ContainsKey("ModuleId") || reGenerateReportData["ModuleId"] == null) ? 0 : Convert.ToInt16(reGenerateReportData["ModuleId"]), reGenerateReportData["TenantCode"].ToString(), reGenerateReportData.ContainsKey("currentUser") ? reGenerateReportData["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged only when exception logging is enabled for the tenant, and
                // are then rethrown with their original stack trace.
                if (NLogger.CheckExceptionNLog(reGenerateReportData["TenantCode"], "api"))
                {
                    // Inputs are serialized here only when methodInput is still empty, as happens
                    // when start logging was off.
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), reGenerateReportData);
                    }
                    var serializedEx = NLogger.GetSerializedData(ex, string.Empty, string.Empty, string.Empty, string.Empty);
                    NLogger.AddLogDetails((!reGenerateReportData.ContainsKey("ModuleId") || reGenerateReportData["ModuleId"] == null) ? 0 : Convert.ToInt16(reGenerateReportData["ModuleId"]), reGenerateReportData["TenantCode"].ToString(), reGenerateReportData.ContainsKey("currentUser") ? reGenerateReportData["currentUser"].ToString() : string.Empty, MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedEx);
                }
                throw;
            }
            // Reports whose CreatePDF result had no file URL are left out, so the list can be
            // shorter than the number of report rows.
            return urlDownloads;
        }
        /// <summary>
        /// Check if all files are available for the report
        /// </summary>
        /// <param name="transactionId"></param>
        /// <param name="tenantCode"></param>
        /// <returns></returns>
        public bool checkAllFilesAvailable(int transactionId, string tenantCode)
        {
            // Returns false when the procedure yields no reader or no rows. Every row read
            // overwrites the flag, so the result reflects only the last row's Status. For example,
            // rows with Status 1 then 0 give false, and 0 then 1 give true.
            bool isCompleted = false;
            try
            {
                tenantHelper = new TenantHelper();
                DBHelper dbHelper = new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.MsSql);

                List<DbParameter> dbParamsReport = new List<DbParameter>()
                {
                    dbHelper.GetParameter(DBParameterLocal.TransactionId, transactionId)
                };

                using (var dr = dbHelper.GetDataReader(DBPropertyLocal.checkAllFilesAvailable, dbParamsReport, CommandType.StoredProcedure))
                {
                    if (dr != null)
                    {
                        if (dr.HasRows)
                        {
                            while (dr.Read())
                            {
                                // Status goes through Convert.ToInt16, so a DBNull status raises
                                // InvalidCastException.
                                if (Convert.ToInt16(dr["Status"]) == 1)
                                {
                                    isCompleted = true;
                                }
                                else
                                {
                                    isCompleted = false;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return isCompleted;
        }
        /// <summary>
        /// To get meter and unit details for inspection
        /// </summary>
        /// <param name="transactionId"></param>
        /// <param name="tenantCode"></param>
        /// <param name="segmentNo"></param>
        /// <param name="SONo"></param>
        /// <returns></returns>
        public EquipmentsRentalsLists GetUnitConfigurationDetails(int transactionId, string tenantCode, string segmentNo, string SONo, AppConfigManager configManager, IOptions<DefaultSetting> defaultSetting)
        {
            // The returned object stays empty for any ModuleId other than Inspection, EIN or ERS,
            // and for Inspection when no credentials are returned.
            EquipmentsRentalsLists equipmentsRentalsLists = new EquipmentsRentalsLists();
            try
            {
                Dictionary<string, object> transactionData = new Dictionary<string, object>();
                // GetTransactionDataByTrnId supplies the transaction columns plus parsed
                // templateInfo and additionalInformation objects; a null result leaves every local
                // below at its default value, including a ModuleId of 0.
                transactionData = GetTransactionDataByTrnId(transactionId, tenantCode);

                string Company = string.Empty;
                string ReportName = string.Empty;
                int TotalFileCount = 0;
                int ModuleId = 0;
                int ActivityTypeId = 0;
                string ActivityTypeName = string.Empty;
                string ServiceCenter = string.Empty;
                string UnitNo = string.Empty;
                string UserId = string.Empty;
                string UserName = string.Empty;
                string TemplateName = string.Empty;
                TemplateInfo templateInfo = new TemplateInfo();
                Dictionary<string, object> additionalInformation = new Dictionary<string, object>();
                if (transactionData != null)
                {
                    Company = Convert.ToString(transactionData["Company"]);
                    ReportName = Convert.ToString(transactionData["ReportName"]);
                    TotalFileCount = Convert.ToInt32(transactionData["TotalFileCount"]);
                    ModuleId = Convert.ToInt32(transactionData["ModuleId"]);
                    ActivityTypeId = Convert.ToInt32(transactionData["ActivityTypeId"]);
                    ServiceCenter = Convert.ToString(transactionData["ServiceCenterCode"]);
                    UserId = Convert.ToString(transactionData["UserId"]);
                    UserName = Convert.ToString(transactionData["UserName"]);
                    ActivityTypeName = Convert.ToString(transactionData["ActivityTypeName"]);
                    templateInfo = (TemplateInfo)transactionData["templateInfo"];
                    additionalInformation = (Dictionary<string, object>)transactionData["additionalInformation"];
                    if (templateInfo != null)
                    {
                        // transactionId is replaced by the template's own TransactionId, and the
                        // template name is carried into the response.
                        transactionId = Convert.ToInt32(templateInfo.TransactionId);
                        TemplateName = Convert.ToString(templateInfo.templateName);
                    }
                    // When additionalInformation has entries, SONumber, SOSNumber and unitNo are
                    // read with the indexer, so each must be present or KeyNotFoundException is
                    // thrown; unitNo feeds the Inspection branch, while EIN and ERS take the unit
                    // from the service order instead.
                    if (additionalInformation.Count > 0)
                    {
                        string SONumber = Convert.ToString(additionalInformation["SONumber"]);
                        string SOSNumber = Convert.ToString(additionalInformation["SOSNumber"]);
                        UnitNo = Convert.ToString(additionalInformation["unitNo"]);
                    }
                }
                tenantHelper = new TenantHelper();
                TenantData tenantData = tenantHelper.GetTenantData(tenantCode);
                DBHelper dbHelper = new DBHelper(tenantData, DBHelper.DatabaseType.MsSql);
                // Get Unit And Meter Value by Inspection API
                if (Convert.ToInt32(ModuleId) == (int)ModuleTypes.Inspection)
                {
                    Dictionary<string, string> authInspSecretKey = new Dictionary<string, string>();
                    // Credentials are requested with an empty user name; an empty result means
                    // none were granted, and the method then returns the empty object without user
                    // details.
                    authInspSecretKey = AuthoriseInspectionSecretKey(configManager, tenantCode, string.Empty, ModuleId);
                    if (authInspSecretKey.Count > 0)
                    {
                        // Without a unit number no request is sent, but the user, activity and
                        // template fields are still set on the empty object.
                        if (UnitNo != null && UnitNo != "")
                        {
                            Dictionary<string, object> getConfigParam = new Dictionary<string, object>();
                            Dictionary<string, string> inspPlusParam = new Dictionary<string, string>();
                            // The inspection service uses its own tenant code and base address
                            // from app configuration, resolved for this tenant, user and module.
                            string eInspectionPlusTenantCode = configManager.GetAppConfigByKey("eInspectionPlusTenantCode", tenantCode, UserName, ModuleId).Value;
                            string eInspPlusBaseAPI = configManager.GetAppConfigByKey("eInspectionPlusBaseApi", tenantCode, UserName, ModuleId).Value;
                            getConfigParam.Add("TenantCode", eInspectionPlusTenantCode);
                            getConfigParam.Add("UnitNo", UnitNo);
                            getConfigParam.Add("Company", Company);
                            getConfigParam.Add("CustomerCode", string.Empty);
                            getConfigParam.Add("EmployeeCode", UserId);
                            getConfigParam.Add("UserName", authInspSecretKey["eInspPlusUserName"].ToString());
                            inspPlusParam.Add("inspPlusSendNotifEndpoint", "Equipment/getEquipmentConfigurationByUnit");
                            inspPlusParam.Add("inpsPlusBaseAddress", eInspPlusBaseAPI);
                            inspPlusParam.Add("eInspPlusJWTToken", authInspSecretKey["eInspPlusJWTToken"].ToString());
                            // The POST body carries the inspection tenant code, unit, company, an
                            // empty customer code, the transaction's UserId as employee code and
                            // the authorised user name. The JSON response replaces
                            // equipmentsRentalsLists entirely, so the user, activity and template
                            // fields are set on it only afterwards.
                            equipmentsRentalsLists = JsonConvert.DeserializeObject<EquipmentsRentalsLists>(RestClient.MakeInspectionRequestPost(JsonConvert.SerializeObject(getConfigParam), inspPlusParam));
                        }
                        equipmentsRentalsLists.UserId = UserId;
                        equipmentsRentalsLists.ActivityName = ActivityTypeName;
                        equipmentsRentalsLists.TemplateName = TemplateName;
                        equipmentsRentalsLists.UserName = UserName;
                    }
                }
                else if (Convert.ToInt32(ModuleId) == (int)ModuleTypes.EIN || Convert.ToInt32(ModuleId) == (int)ModuleTypes.ERS)
                {
                    string unitNumber = "";
                    // The details object is created before any lookup, so it is returned even when
                    // every lookup comes back empty.
                    equipmentsRentalsLists.eServiceTechServiceOrderDetails = new eServiceTechServiceOrderDetails();
                    DataSet dsUnitDetails = GetServiceOrderDetailsByNumber(tenantData, Company, SONo, segmentNo);
                    // Only the first row of the first table is used; the unit number taken here
                    // decides whether the equipment and meter lookups run.
                    if (dsUnitDetails.Tables.Count > 0)
                    {
                        DataTable dtUnitDetails = dsUnitDetails.Tables[0];
                        if (dtUnitDetails.Rows.Count > 0)
                        {
                            unitNumber = dtUnitDetails.Rows[0]["UnitNumber"].ToString();
                            equipmentsRentalsLists.eServiceTechServiceOrderDetails.UnitNo = unitNumber;
                            equipmentsRentalsLists.eServiceTechServiceOrderDetails.SerialNo = dtUnitDetails.Rows[0]["SerialNumber"].ToString();
                            equipmentsRentalsLists.eServiceTechServiceOrderDetails.ModelCode = dtUnitDetails.Rows[0]["Model"].ToString();
                        }
                    }
                    // Customer details depend only on company and service order, so they are
                    // fetched even when no unit was found.
                    DataSet dsCustomerInfo = GetCustomerInfoByServiceOrder(tenantData, Company, SONo);
                    if (dsCustomerInfo.Tables.Count > 0)
                    {
                        DataTable dtCustomerInfo = dsCustomerInfo.Tables[0];
                        if (dtCustomerInfo.Rows.Count > 0)
                        {
                            equipmentsRentalsLists.eServiceTechServiceOrderDetails.CustomerCode = dtCustomerInfo.Rows[0]["CustomerCode"].ToString();
                            equipmentsRentalsLists.eServiceTechServiceOrderDetails.CustomerName = dtCustomerInfo.Rows[0]["CustomerName"].ToString();
                            equipmentsRentalsLists.eServiceTechServiceOrderDetails.CustomerAddress = dtCustomerInfo.Rows[0]["CustomerAddress"].ToString();
                        }
                    }
                    // Equipment and meter lookups are skipped when the service order yielded no
                    // unit number, leaving those fields unset.
                    if (!string.IsNullOrEmpty(unitNumber))
                    {
                        DataSet dsEquipDetails = GetEquipmentDetailsByUnitNo(tenantData, Company, unitNumber);
                        if (dsEquipDetails.Tables.Count > 0)
                        {
                            DataTable dtEquipDetails = dsEquipDetails.Tables[0];
                            if (dtEquipDetails.Rows.Count > 0)
                            {
                                equipmentsRentalsLists.eServiceTechServiceOrderDetails.CustomerMachine = dtEquipDetails.Rows[0]["CUSTOMERUNIT"].ToString();
                            }
                        }
                        DataSet dsMeterDetails = GetMeterReadingDetailsByUnitNo(tenantData, Company, unitNumber);
                        if (dsMeterDetails.Tables.Count > 0)
                        {
                            DataTable dtMeterDetails = dsMeterDetails.Tables[0];
                            if (dtMeterDetails.Rows.Count > 0)
                            {
                                // The meter columns map one to one: METERTYPEn goes to MeterTypen
                                // and METERn to MeterReadingn, for n from 1 to 4.
                                equipmentsRentalsLists.eServiceTechServiceOrderDetails.MeterType1 = dtMeterDetails.Rows[0]["METERTYPE1"].ToString();
                                equipmentsRentalsLists.eServiceTechServiceOrderDetails.MeterType2 = dtMeterDetails.Rows[0]["METERTYPE2"].ToString();
                                equipmentsRentalsLists.eServiceTechServiceOrderDetails.MeterType3 = dtMeterDetails.Rows[0]["METERTYPE3"].ToString();
                                equipmentsRentalsLists.eServiceTechServiceOrderDetails.MeterType4 = dtMeterDetails.Rows[0]["METERTYPE4"].ToString();
                                equipmentsRentalsLists.eServiceTechServiceOrderDetails.MeterReading1 = dtMeterDetails.Rows[0]["METER1"].ToString();
                                equipmentsRentalsLists.eServiceTechServiceOrderDetails.MeterReading2 = dtMeterDetails.Rows[0]["METER2"].ToString();
                                equipmentsRentalsLists.eServiceTechServiceOrderDetails.MeterReading3 = dtMeterDetails.Rows[0]["METER3"].ToString();
                                equipmentsRentalsLists.eServiceTechServiceOrderDetails.MeterReading4 = dtMeterDetails.Rows[0]["METER4"].ToString();
                            }
                        }
                    }
                    equipmentsRentalsLists.UserId = UserId;
                    equipmentsRentalsLists.ActivityName = ActivityTypeName;
                    equipmentsRentalsLists.TemplateName = TemplateName;
                    equipmentsRentalsLists.UserName = UserName;
                }
            }
            catch (Exception ex)
            {
                throw;
            }
            return equipmentsRentalsLists;
        }
        /// <summary>
        /// Format address
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public string SetAddress(string address)
        {
            // Only one cleanup applies, and address must not be null. An address containing ',,'
            // has each non-overlapping pair reduced to one comma, without trimming. Otherwise
            // leading and trailing commas are removed. For example, 'A,,B' becomes 'A,B' and
            // ',A,B,' becomes 'A,B', while ',,,' becomes ',,' because Replace makes a single
            // left-to-right pass.
            if (address.Contains(",,"))
            {
                address = address.Replace(",,", ",");
            }
            else
            {
                address = address.TrimStart(',');
                address = address.TrimEnd(',');
            }
            return address;
        }
        /// <summary>
        /// To get the raw JSON size in bytes of a given object
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int getDataSize(object obj)
        {
            // Serializes the object with System.Text.Json into a memory stream and returns the
            // stream length, the UTF-8 byte count of the JSON. An object with one property a set
            // to 1 serializes to {"a":1}, which is 7 bytes. Convert.ToInt32 throws
            // OverflowException above int.MaxValue bytes, and serialization errors are rethrown.
            try
            {
                using (Stream s = new MemoryStream())
                {
                    System.Text.Json.JsonSerializer.Serialize(s, obj);
                    return Convert.ToInt32(s.Length);
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// To get auto field properties
        /// </summary>
        /// <param name="tenantCode"></param>
        /// <param name="searchId"></param>
        /// <returns></returns>
        public List<string> GetAutoFieldData(string key, string company, int searchId, int pageSize, string tenantCode)
        {
            // Builds display strings for a search field. ColumnCodes is a template whose column
            // names sit between '<%' and '%>', and each result row comes back as one data string
            // whose values are joined by '<|>'. An unknown searchId returns an empty list.
            try
            {
                List<string> SearchCustomData = new List<string>();
                LocalRepository localRepository = new LocalRepository(cs.SetContext(tenantCode));
                List<MstSearchField> searchFieldList = localRepository.GetSearchFields();
                MstSearchField mstSearchField = searchFieldList.Where(x => x.SearchId == searchId).FirstOrDefault();
                // Splitting on '<%' and keeping the text before '%>' extracts the column names in
                // order. For '<%Code%> - <%Name%>' the pieces are '', 'Code%> - ' and 'Name%>'.
                // The empty first piece leaves columns empty, so no separator is added, and
                // columns becomes Code+'<|>'+Name, the expression passed to the procedure.
                string[] arrColumns = mstSearchField != null ? mstSearchField.ColumnCodes.Split("<%") : Array.Empty<string>();
                var columns = "";
                foreach (var item in arrColumns)
                {
                    columns += (columns == "" ? item.Split("%>")[0] : "+'<|>'+" + item.Split("%>")[0]);
                }

                if (mstSearchField != null)
                {
                    tenantHelper = new TenantHelper();
                    TenantData data = tenantHelper.GetTenantData(tenantCode);
                    // IsERPData selects the Oracle ERP database with the DBParameter and
                    // DBProperty names; otherwise the local MsSql database with the
                    // DBParameterLocal and DBPropertyLocal names is used, and both branches read
                    // results the same way.
                    if (mstSearchField.IsERPData)
                    {
                        DBHelper dbHelper = new DBHelper(data, DBHelper.DatabaseType.oracle);

                        var dbParams = new List<DbParameter>()
                        {
                            dbHelper.GetParameter(DBParameter.Prefix,key),
                            dbHelper.GetParameter(DBParameter.TableCode,mstSearchField.TableCode),
                            dbHelper.GetParameter(DBParameter.Columns, columns),
                            dbHelper.GetParameter(DBParameter.Company, company),
                            dbHelper.GetParameter(DBParameter.PageSize,pageSize.ToString())
                        };

                        // A null reader, or one without rows, leaves the list empty.
                        using (DbDataReader dr = dbHelper.GetDataReader(DBProperty.SearchCustomData, dbParams, CommandType.StoredProcedure))
                        {
                            if (dr != null)
                            {
                                if (dr.HasRows)
                                {
                                    // Splitting the columns expression on its own separator
                                    // recovers the column names, in the same order as the
                                    // '<|>'-joined values of each row.
                                    var arrCols = columns.Split("+'<|>'+");
                                    while (dr.Read())
                                    {
                                        string s = mstSearchField.ColumnCodes;
                                        var arrFields = dr["data"].ToString().Split("<|>");
                                        int i = 0;
                                        foreach (var item in arrCols)
                                        {
                                            // Each column name is replaced by its value in a copy
                                            // of the template, then the markers are stripped. For
                                            // data 'C01<|>Acme' the template '<%Code%> - <%Name%>'
                                            // yields 'C01 - Acme'. A row with fewer values than
                                            // columns throws IndexOutOfRangeException.
                                            s = s.Replace(item, arrFields[i]);
                                            i++;
                                        }
                                        s = s.Replace("<%", "").Replace("%>", "");
                                        SearchCustomData.Add(s);
                                    }

                                }
                            }
                        }
                    }
                    else
                    {
                        DBHelper dbHelper = new DBHelper(data, DBHelper.DatabaseType.MsSql);

                        var dbParams = new List<DbParameter>()
                        {

                            dbHelper.GetParameter(DBParameterLocal.Prefix,key),
                            dbHelper.GetParameter(DBParameterLocal.TableCode,mstSearchField.TableCode),
                            dbHelper.GetParameter(DBParameterLocal.Columns,columns),
                            dbHelper.GetParameter(DBParameterLocal.Company,company),
                            dbHelper.GetParameter(DBParameterLocal.PageSize,pageSize.ToString()),
                        };
                        // As in the ERP branch, a null or empty reader leaves the list empty.
                        using (DbDataReader dr = dbHelper.GetDataReader(DBPropertyLocal.SearchCustomData, dbParams, CommandType.StoredProcedure))
                        {
                            if (dr != null)
                            {
                                if (dr.HasRows)
                                {
                                    var arrCols = columns.Split("+'<|>'+");
                                    while (dr.Read())
                                    {
                                        string s = mstSearchField.ColumnCodes;
                                        var arrFields = dr["data"].ToString().Split("<|>");
                                        int i = 0;
                                        foreach (var item in arrCols)
                                        {
                                            // Same substitution as the ERP branch: column names
                                            // are swapped for the row's '<|>'-separated values
                                            // before the '<%' and '%>' markers are removed.
                                            s = s.Replace(item, arrFields[i]);
                                            i++;
                                        }
                                        s = s.Replace("<%", "").Replace("%>", "");
                                        SearchCustomData.Add(s);
                                    }

                                }
                            }
                        }
                    }
                }
                return SearchCustomData;
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// To get inspection plus activity appConfig list
        /// </summary>
        /// <param name="tenantCode"></param>
        /// <returns></returns>
        public InspActivityAppConfList GetInspectionAppConfigurationData(string tenantCode, AppConfigManager configManager, IOptions<DefaultSetting> defaultSetting, string userName, string moduleId)
        {
            // Fetches the inspection service's app configuration list for a tenant. An empty or
            // null moduleId becomes 0, and any other value is parsed with Convert.ToInt16, so
            // non-numeric input throws FormatException. The same module id resolves the
            // credentials and both app settings.
            try
            {
                InspActivityAppConfList inspActivityAppConfigList = new InspActivityAppConfList();
                tenantHelper = new TenantHelper();
                TenantData tenantData = tenantHelper.GetTenantData(tenantCode);
                DBHelper dbHelper = new DBHelper(tenantData, DBHelper.DatabaseType.MsSql);
                Dictionary<string, string> authInspSecretKey = new Dictionary<string, string>();
                authInspSecretKey = AuthoriseInspectionSecretKey(configManager, tenantCode, userName, string.IsNullOrEmpty(moduleId) ? 0 : Convert.ToInt16(moduleId));
                // Without credentials no request is made, and a new, empty InspActivityAppConfList
                // is returned.
                if (authInspSecretKey.Count > 0)
                {
                    Dictionary<string, object> getConfigParam = new Dictionary<string, object>();
                    Dictionary<string, string> inspPlusParam = new Dictionary<string, string>();
                    string eInspectionPlusTenantCode = configManager.GetAppConfigByKey("eInspectionPlusTenantCode", tenantCode, userName, (string.IsNullOrEmpty(moduleId) ? 0 : Convert.ToInt16(moduleId))).Value;
                    string eInspPlusBaseAPI = configManager.GetAppConfigByKey("eInspectionPlusBaseApi", tenantCode, userName, (string.IsNullOrEmpty(moduleId) ? 0 : Convert.ToInt16(moduleId))).Value;
                    getConfigParam.Add("TenantCode", eInspectionPlusTenantCode);
                    // Unlike the unit lookup, no unit or company is sent and the employee code is
                    // the fixed string '0'; the request posts to AppConfig/GetAppConfig with the
                    // authorised user name and JWT token.
                    getConfigParam.Add("EmployeeCode", "0");
                    getConfigParam.Add("UserName", authInspSecretKey["eInspPlusUserName"].ToString());
                    inspPlusParam.Add("inspPlusSendNotifEndpoint", "AppConfig/GetAppConfig");
                    inspPlusParam.Add("inpsPlusBaseAddress", eInspPlusBaseAPI);
                    inspPlusParam.Add("eInspPlusJWTToken", authInspSecretKey["eInspPlusJWTToken"].ToString());
                    // The deserialized response is returned as it is, and request or parsing
                    // failures reach the caller through the rethrow below.
                    inspActivityAppConfigList = JsonConvert.DeserializeObject<InspActivityAppConfList>(RestClient.MakeInspectionRequestPost(JsonConvert.SerializeObject(getConfigParam), inspPlusParam));
                }
                return inspActivityAppConfigList;
            }
            catch (Exception ex)
            {
                throw;
            }
        }
    }
}
