/*
 * Saves a form transaction and its signatures to the tenant's local database. SaveTransactionData
 * first fills in additionalInfo with equipment details from the ERP database when a unit number is
 * present. It then works out a search key, user name and customer, saves the transaction row
 * through a stored procedure, and writes one answer row per additionalInfo entry under the
 * returned id. SaveSignatures writes each signature image through PictureManager and records it in
 * the database, stopping at the first record that fails. Both methods share the class's
 * tenantHelper, methodInput and source fields for logging, log any exception when exception
 * logging is on, and rethrow it. getValueFromDynamicObject resolves one value from grouped dynamic
 * data, or returns a placeholder token when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Net.Sockets;
using System.Drawing.Imaging;
using System.Web;
using System.Text.Json;
using System.Security.Authentication;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using System.Net.Http;
using System.ServiceModel.Security;

using eForms.Data;

using eForms.Logging;
using eForms.Data.Common;
using eForms.Common;
using eForms.Model.FormEngine;
using eForms.Model;
using eForms.Model.Common;
using System.Linq;
using eForms.Data.Local;
using eForms.Data.ERP;
using static eForms.Data.Common.DBHelper;
using System.Data.Common;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.DependencyInjection;
using eForms.BDE;
using eForms.Master;


namespace eForms.FormTransaction
{
    #region"Transaction Manager"

    public partial class TransactionManager
    {
        #region private methods
        
        /// <summary>
        /// Resolves a value from dynamicFieldData, which groups key/value entries under a source
        /// name. Example: with dynamicDataSource "Units" and autopopulate "Model", an entry keyed
        /// "Model" inside the "Units" list wins. Failing that, the first entry of a list stored
        /// under "Model" is used, then the first entry of "Units". If none of these exist, the text
        /// "&lt;%Units|Model%&gt;" is returned unchanged. A null dictionary or a null value on the
        /// chosen entry throws NullReferenceException, which is passed on.
        /// </summary>
        private string getValueFromDynamicObject(string dynamicDataSource,string autopopulate,Dictionary<string,List<DynamicDataForForm>> dynamicFieldData)
        {
            try
            {
        	    // The order of checks sets priority: an exact key match within the source list,
        	    // then a list named after the autopopulate key, then the first item of the source
        	    // list. The Count() > 0 guards make FirstOrDefault and [0] non-null and in range
        	    // here.
        	    if(dynamicFieldData.ContainsKey(dynamicDataSource) && dynamicFieldData[dynamicDataSource].Count() > 0 && dynamicFieldData[dynamicDataSource].Where(d => d.key == autopopulate).Count() > 0 )
        	    return dynamicFieldData[dynamicDataSource].Where(d => d.key == autopopulate).FirstOrDefault().value.ToString();
        	    else if(dynamicFieldData.ContainsKey(autopopulate) && dynamicFieldData[autopopulate].Count() > 0 )
        	    return dynamicFieldData[autopopulate][0].value.ToString();
                else if(dynamicFieldData.ContainsKey(dynamicDataSource) && dynamicFieldData[dynamicDataSource].Count() > 0 )
                return dynamicFieldData[dynamicDataSource][0].value.ToString();
                else
                return "<%"+dynamicDataSource+"|"+autopopulate+"%>";
            }
            catch{
            
                // A bare throw rethrows the original exception with its stack trace, so callers
                // see the real failure point.
                throw;
            }
        }

        #endregion

        #region"Save Transaction Information"

        /// <summary>
        /// Returns a dictionary with the single key "TransactionId", holding the id the save
        /// procedure returns. additionalInfo must not be null, because ContainsKey is called on it
        /// before any null check. The ERP lookup below changes additionalInfo in place, so the
        /// caller's object carries the added equipment keys afterwards.
        /// </summary>
        public Dictionary<string, int> SaveTransactionData(TemplateTransactionInfo templateTransactionInfo, string tenantCode,string rootPath)
        {
            tenantHelper = new TenantHelper();
            Dictionary<string, int> result = new Dictionary<string, int>();

            try
            {
                #region Log Entry
                // Start and end entries are logged only when API logging is on for the tenant and
                // tracing is on for this user; a null currentUser is passed as an empty string.
                bool isNLogEnabled = (NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, templateTransactionInfo.currentUser == null ? string.Empty : templateTransactionInfo.currentUser, LoggingConstants.CALL_FROM_COMMON));
                if (isNLogEnabled)
                {
                    // methodInput is a class field, so the exception block below can reuse the
                    // serialized input instead of building it again.
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[]{templateTransactionInfo});
                    NLogger.AddLogDetails(templateTransactionInfo == null ? 0 : templateTransactionInfo.moduleId, tenantCode,templateTransactionInfo.currentUser == null ? string.Empty : templateTransactionInfo.currentUser, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source,methodInput, "", "","","");
                }
                #endregion

                // The same tenant data drives both the ERP connection and the local database
                // connection below.
                TenantData tenantData = tenantHelper.GetTenantData(tenantCode);
                //check unit no from additionalInfo and fetch details
                if (templateTransactionInfo.additionalInfo.ContainsKey("unitNo"))
                {
                    // The ERP database is queried only when the caller sent a unitNo; otherwise
                    // additionalInfo keeps whatever equipment keys it already had.
                    DBHelper erpDBHelperCustomer = new DBHelper(tenantData, DatabaseType.ERPDB);
                    List<DbParameter> parametersGETEQUIPMENTTYPE = new List<DbParameter>{
                        erpDBHelperCustomer.GetParameter(DBParameter.Company, templateTransactionInfo.company.ToString()),
                        erpDBHelperCustomer.GetParameter(DBParameter.UnitNo, templateTransactionInfo.additionalInfo["unitNo"].ToString())
                    };

                    // GetEquipmentDetails is a stored procedure keyed by company and unit number;
                    // the reader is disposed when the block ends.
                    using (DbDataReader reader = erpDBHelperCustomer.GetDataReader(DBProperty.GetEquipmentDetails, parametersGETEQUIPMENTTYPE,
                        CommandType.StoredProcedure))
                    {
                        if (reader != null && reader.HasRows)
                        {
                            // Each row overwrites the same five keys, so if several rows come
                            // back, the values from the last row read are kept.
                            while (reader.Read())
                            {
                                //Added in additional info to send in notification
                                if (!templateTransactionInfo.additionalInfo.ContainsKey("EquipmentType"))
                                {
                                    // Add and the indexer assignment below end in the same state;
                                    // the ContainsKey test only chooses which one applies.
                                    templateTransactionInfo.additionalInfo.Add("EquipmentType", Convert.ToString(reader["EquipmentType"]));
                                }
                                else
                                {
                                    templateTransactionInfo.additionalInfo["EquipmentType"] = Convert.ToString(reader["EquipmentType"]);
                                }

                                if (!templateTransactionInfo.additionalInfo.ContainsKey("SerialNumber"))
                                {
                                    templateTransactionInfo.additionalInfo.Add("SerialNumber", Convert.ToString(reader["SerialNumber"]));
                                }
                                else
                                {
                                    templateTransactionInfo.additionalInfo["SerialNumber"] = Convert.ToString(reader["SerialNumber"]);
                                }

                                if (!templateTransactionInfo.additionalInfo.ContainsKey("Model"))
                                {
                                    templateTransactionInfo.additionalInfo.Add("Model", Convert.ToString(reader["Model"]));
                                }
                                else
                                {
                                    templateTransactionInfo.additionalInfo["Model"] = Convert.ToString(reader["Model"]);
                                }

                                if (!templateTransactionInfo.additionalInfo.ContainsKey("ModelDescription"))
                                {
                                    templateTransactionInfo.additionalInfo.Add("ModelDescription", Convert.ToString(reader["ModelDescription"]));
                                }
                                else
                                {
                                    templateTransactionInfo.additionalInfo["ModelDescription"] = Convert.ToString(reader["ModelDescription"]);
                                }

                                if (!templateTransactionInfo.additionalInfo.ContainsKey("Customer"))
                                {
                                    // The customer code lands under the key "Customer", which the
                                    // Customer value for the save procedure reads further down.
                                    templateTransactionInfo.additionalInfo.Add("Customer", Convert.ToString(reader["CUSTOMERCODE"]));
                                }
                                else
                                {
                                    templateTransactionInfo.additionalInfo["Customer"] = Convert.ToString(reader["CUSTOMERCODE"]);
                                }
                            }
                        }
                    }

                    if(templateTransactionInfo.additionalInfo.ContainsKey("PositionNo"))
                    {
                        // Swaps the stored value for its string form, so the serialized
                        // additionalInfo and the answer row hold text rather than the original
                        // value type.
                        templateTransactionInfo.additionalInfo["PositionNo"] = templateTransactionInfo.additionalInfo["PositionNo"].ToString();
                    }

                    if(templateTransactionInfo.additionalInfo.ContainsKey("SequenceNo"))
                    {
                        templateTransactionInfo.additionalInfo["SequenceNo"] = templateTransactionInfo.additionalInfo["SequenceNo"].ToString();
                    }
                    
                }

                tenantHelper = new TenantHelper();
                // All writes below go to the tenant's local database, not the ERP database.
                DBHelper dbHelperLocal = new DBHelper(tenantData, DatabaseType.LocalDB);

                // Characters that CommonManager.RemoveInvalidChar rejects are stripped from the
                // report name; a null or empty name is stored as "".
                String reportName = string.IsNullOrEmpty(templateTransactionInfo.reportName) ? "" : CommonManager.RemoveInvalidChar(templateTransactionInfo.reportName);

                string SearchKey = string.Empty;// Assign Unit Number
                string UserName = string.Empty;// Assign Preaparer Username
                string Customer = string.Empty; //Assign Customer Code

                //If its cat 1 module, set sonumber and somnumber in search key
                if (templateTransactionInfo.moduleId == (int)FormModule.WFCreateSO && templateTransactionInfo.additionalInfo.ContainsKey("SONumber"))
                {
                    // Builds the key from the sales order numbers, e.g. SONumber "1001" and
                    // SOSNumber "3" give "1001_3". Only SONumber is checked, so a missing
                    // SOSNumber throws KeyNotFoundException into the catch below.
                    SearchKey = templateTransactionInfo.additionalInfo["SONumber"].ToString() +"_"+ templateTransactionInfo.additionalInfo["SOSNumber"].ToString();
                }
                else if (templateTransactionInfo.moduleId == (int)FormModule.WFPreDelivery)
                {
                    // The unitNo key is read without a ContainsKey check, so this module needs it
                    // in additionalInfo. Modules not listed in these branches save an empty search
                    // key.
                    SearchKey = templateTransactionInfo.additionalInfo["unitNo"].ToString();
                }
                else if (templateTransactionInfo.moduleId == (int)FormModule.WFAccessoryProcess)
                {
                    SearchKey = templateTransactionInfo.additionalInfo["unitNo"].ToString();
                }
                else if (templateTransactionInfo.moduleId == (int)FormModule.WFModificationRequest && templateTransactionInfo.additionalInfo.ContainsKey("SONumber"))
                {
                    SearchKey = templateTransactionInfo.additionalInfo["SONumber"].ToString() +"_"+ templateTransactionInfo.additionalInfo["SOSNumber"].ToString();
                }

                // The user name is taken only when present and non-empty, and is trimmed;
                // otherwise an empty string is saved.
                if (templateTransactionInfo.additionalInfo.ContainsKey("UserName") && (templateTransactionInfo.additionalInfo["UserName"].ToString() != string.Empty))
                {
                    UserName = templateTransactionInfo.additionalInfo["UserName"].ToString().Trim();
                }

                // This can be the CUSTOMERCODE just copied from the ERP row, or a value the caller
                // supplied when no unit lookup ran.
                if (templateTransactionInfo.additionalInfo.ContainsKey("Customer") && (templateTransactionInfo.additionalInfo["Customer"].ToString() != string.Empty))
                {
                    Customer = templateTransactionInfo.additionalInfo["Customer"].ToString().Trim();
                }



                // templateInfo and additionalInfo are stored as Newtonsoft JSON. additionalInfo
                // already includes any ERP fields added above. ModifiedOn uses the offline edit
                // time when the client sent one, otherwise the current UTC time. A null IDMSession
                // is sent as an empty string.
                List<DbParameter> parametersSAVE = new List<DbParameter>(){
                    dbHelperLocal.GetParameter(DBParameterLocal.TransactionId, templateTransactionInfo.transactionId),
                    dbHelperLocal.GetParameter(DBParameterLocal.Company, templateTransactionInfo.company),
                    dbHelperLocal.GetParameter(DBParameterLocal.ServiceCenter, templateTransactionInfo.serviceCenter),
                    dbHelperLocal.GetParameter(DBParameterLocal.ServiceCenterCode, templateTransactionInfo.serviceCenterCode),
                    dbHelperLocal.GetParameter(DBParameterLocal.ActivityTypeId, templateTransactionInfo.ActivityTypeId),                       
                    dbHelperLocal.GetParameter(DBParameterLocal.TemplateId, templateTransactionInfo.templateInfo.templateId),
                    dbHelperLocal.GetParameter(DBParameterLocal.UserId, templateTransactionInfo.userId),
                    dbHelperLocal.GetParameter(DBParameterLocal.TemplateJson, CommonManager.SerializeObjectUsingNewtonsoft(templateTransactionInfo.templateInfo)),
                    dbHelperLocal.GetParameter(DBParameterLocal.AdditionalInfo, CommonManager.SerializeObjectUsingNewtonsoft(templateTransactionInfo.additionalInfo)),
                    dbHelperLocal.GetParameter(DBParameterLocal.IsSubmitted, templateTransactionInfo.isSubmitted),
                    dbHelperLocal.GetParameter(DBParameterLocal.ReportName, reportName),
                    dbHelperLocal.GetParameter(DBParameterLocal.ModuleId, templateTransactionInfo.moduleId),
                    dbHelperLocal.GetParameter(DBParameterLocal.TransactionChecksum, templateTransactionInfo.transactionChecksum),
                    dbHelperLocal.GetParameter(DBParameterLocal.ModifiedBy, templateTransactionInfo.userId),
                    dbHelperLocal.GetParameter(DBParameterLocal.ModifiedOn, templateTransactionInfo.offlineModifiedDate == null ? (DateTime?)DateTime.UtcNow : templateTransactionInfo.offlineModifiedDate),                    
                    dbHelperLocal.GetParameter(DBParameterLocal.trnDateFormat, templateTransactionInfo.trnDateFormat),  
                    dbHelperLocal.GetParameter(DBParameterLocal.trnTimeZone, templateTransactionInfo.trnTimeZone),  
                    dbHelperLocal.GetParameter(DBParameterLocal.trnTimeFormat, templateTransactionInfo.trnTimeFormat),
                    dbHelperLocal.GetParameter(DBParameterLocal.IDMSession, (string.IsNullOrEmpty(templateTransactionInfo.IDMSession)?string.Empty:templateTransactionInfo.IDMSession)),
                    dbHelperLocal.GetParameter(DBParameterLocal.SearchKey, SearchKey),
                    dbHelperLocal.GetParameter(DBParameterLocal.UserName, UserName),
                    dbHelperLocal.GetParameter(DBParameterLocal.Customer, Customer),
                    dbHelperLocal.GetParameter(DBParameterLocal.Status, templateTransactionInfo.status)

                };
                // Convert.ToInt32 turns a null scalar into 0. The transaction row is written
                // before any answer rows, because every answer row needs this id.
                result.Add("TransactionId", Convert.ToInt32(dbHelperLocal.ExecuteScalar(DBPropertyLocal.SaveTemplateTransaction, parametersSAVE)));
                


                //add Questions-Answers
                if (result["TransactionId"].ToString() != null)
                {
                    // The id is an int, so its string form is never empty; in practice the answers
                    // are written whenever additionalInfo is not null.
                    if (result["TransactionId"].ToString() != "" && templateTransactionInfo.additionalInfo != null)
                    {
                        // Each additionalInfo pair becomes one answer row, with the key as
                        // question text and the value as answer text. If a call fails partway, the
                        // transaction row and earlier answers have already been sent before the
                        // exception reaches the catch block.
                        foreach (var item in templateTransactionInfo.additionalInfo)
                        {
                            List<DbParameter> parametersSAVEANSWERS = new List<DbParameter>{
                                dbHelperLocal.GetParameter(DBParameterLocal.TransactionId, result["TransactionId"].ToString()),

                                //of additional information
                                dbHelperLocal.GetParameter(DBParameterLocal.QuestionText, item.Key),
                                dbHelperLocal.GetParameter(DBParameterLocal.AnswerText, item.Value),
                                //no info about these fields as of now
                                dbHelperLocal.GetParameter(DBParameterLocal.QuestionComments, ""),
                                dbHelperLocal.GetParameter(DBParameterLocal.AnswerComments, ""),
                                dbHelperLocal.GetParameter(DBParameterLocal.ModifiedBy, templateTransactionInfo.userId),
                                dbHelperLocal.GetParameter(DBParameterLocal.ModifiedOn, templateTransactionInfo.offlineModifiedDate == null ? (DateTime?)DateTime.UtcNow : templateTransactionInfo.offlineModifiedDate)                                                
                            };
                            // The scalar returned by SaveTemplateAnswers is not used; only an
                            // exception stops the loop.
                            dbHelperLocal.ExecuteScalar(DBPropertyLocal.SaveTemplateAnswers, parametersSAVEANSWERS);
                        }
                    }
                }

                // Log entry
                if (isNLogEnabled)
                {
                    // The end entry reads tenantCode from templateTransactionInfo rather than from
                    // the method parameter.
                    NLogger.AddLogDetails(templateTransactionInfo == null ? 0 : templateTransactionInfo.moduleId, templateTransactionInfo.tenantCode, templateTransactionInfo.currentUser == null ? string.Empty : templateTransactionInfo.currentUser, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source,"", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                // Exception logging has its own tenant setting and does not depend on the trace
                // check at the start. methodInput is rebuilt only if nothing filled it earlier.
                if (NLogger.CheckExceptionNLog(templateTransactionInfo.tenantCode,"api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[]{templateTransactionInfo});
                    }

                    string serializedData = NLogger.GetSerializedData(ex, "", "", "","");

                    NLogger.AddLogDetails(templateTransactionInfo == null ? 0 : templateTransactionInfo.moduleId, templateTransactionInfo.tenantCode, templateTransactionInfo.currentUser == null ? string.Empty : templateTransactionInfo.currentUser, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                // The exception is rethrown after logging, so no partial result is returned to the
                // caller.
                throw;
            }
            return result;
        }


        //UAT- Taking configManager as Input Parameter
        public Dictionary<string, bool> SaveSignatures(TemplateSignatureInfo templateSignatureInfo, string tenantCode, AppConfigManager configManager)
        {
            // The result holds one key, "signaturesSaved". It is false when signatures is null,
            // when the list is empty (DBResult never changes from false), or when a database
            // record fails. It is true only when the last record attempted succeeded, which means
            // all of them did.
            Dictionary<string, bool> result = new Dictionary<string, bool>();
            PictureManager objPictureManager = new PictureManager();
            try
            {
                #region Log Entry
                // Logging here reads tenantCode from templateSignatureInfo, while the database
                // connection below uses the tenantCode parameter.
                bool isNLogEnabled = (NLogger.CheckEnableNLog(templateSignatureInfo.tenantCode, "api") && NLogger.CheckUserTraceNLog(templateSignatureInfo.tenantCode, templateSignatureInfo.currentUser == null ? string.Empty : templateSignatureInfo.currentUser, LoggingConstants.CALL_FROM_COMMON));
                if (isNLogEnabled)
                {
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[]{templateSignatureInfo});
                    NLogger.AddLogDetails(templateSignatureInfo == null ? 0 : templateSignatureInfo.ModuleId, templateSignatureInfo.tenantCode, templateSignatureInfo.currentUser == null ? string.Empty : templateSignatureInfo.currentUser, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }
                #endregion

                tenantHelper = new TenantHelper();
                // One local database helper is created and passed to every SaveSignatureInfoInDB
                // call in the loop.
                DBHelper dbHelperLocal = new DBHelper(tenantHelper.GetTenantData(tenantCode), DatabaseType.LocalDB);

                bool DBResult = false;

                // Returning early here skips both the file writes and the end log entry.
                if (templateSignatureInfo.signatures == null)
                {
                    result.Add("signaturesSaved", false);
                    return result;
                }

                // A file is written only for signatures that carry image data. Entries without
                // data still get a database record, with a null file name.
                foreach (SignatureDetails sig in templateSignatureInfo.signatures)
                {
                    string signatureFileName= null;
                    //save the file to location
                    if (sig.signatureData != null && sig.signatureData != "")
                    {
                        // The transaction id, signer name, user and module go to PictureManager,
                        // which returns the file name stored in the record below.
                        signatureFileName = objPictureManager.SaveSignatureFile(templateSignatureInfo.transactionId, sig.signerName, sig.signatureData, tenantCode,
                             configManager, templateSignatureInfo.currentUser == null ? string.Empty : templateSignatureInfo.currentUser, templateSignatureInfo.ModuleId);
                    }
                    //save db entry
                    DBResult = objPictureManager.SaveSignatureInfoInDB(templateSignatureInfo.transactionId, templateSignatureInfo.company, sig.signatureType, sig.signerName, signatureFileName, Convert.ToDateTime(sig.signatureDate), templateSignatureInfo.userId, dbHelperLocal);

                    // Stops at the first failed record; signatures already saved stay in place,
                    // and later ones are neither written to file nor recorded.
                    if (DBResult == false)
                    {
                        break;
                    }
                }

                // After a full loop this holds the result of the last save, which is true only if
                // no earlier save failed.
                result.Add("signaturesSaved", DBResult);

                #region Log Entry
                if (isNLogEnabled)
                {
                    NLogger.AddLogDetails(templateSignatureInfo == null ? 0 : templateSignatureInfo.ModuleId, templateSignatureInfo.tenantCode, templateSignatureInfo.currentUser == null ? string.Empty : templateSignatureInfo.currentUser, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
                #endregion
            }
            catch (Exception ex)
            {
                #region Exception Log Entry
                // As in SaveTransactionData, exception logging is gated separately and reuses
                // methodInput when it was set earlier.
                if (NLogger.CheckExceptionNLog(templateSignatureInfo.tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[]{templateSignatureInfo});
                    }

                    string serializedData = NLogger.GetSerializedData(ex, "", "", "", "");

                    NLogger.AddLogDetails(templateSignatureInfo == null ? 0 : templateSignatureInfo.ModuleId, templateSignatureInfo.tenantCode, templateSignatureInfo.currentUser == null ? string.Empty : templateSignatureInfo.currentUser, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializedData);
                }
                #endregion
                // Rethrowing means files written before the failure remain on disk, and the caller
                // gets the exception instead of a result.
                throw;
            }
            return result;
        }
        
        #endregion

    }

    #endregion
}
