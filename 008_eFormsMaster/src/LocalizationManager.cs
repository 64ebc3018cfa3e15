/*
 * Reads and writes translation resources for one tenant at a time. Each public method looks up the
 * tenant's connection data through TenantHelper, opens a DBHelper on the tenant's local database
 * (or on its ERP database for the language list), and runs a stored procedure. The reader rows
 * become Localization items, SelectListItem lists or a MultiLanguage bundle. The write methods
 * deserialize JSON lists, send them in batches of 20 as pipe- and comma-joined strings, and add up
 * the inserted, updated and deleted counts into an "i|u|d" string. GetColumns and GetLocals are
 * shared readers used by GetLocalizationColumns, GetLocalMasterData and GetAllLocalData. Every
 * public method except those two writes start, end and exception log entries through static
 * NLogger calls, then rethrows on failure.
 */
namespace eForms.Master
{
    using eForms.Data;
    using eForms.Data.Common;
    using eForms.Data.ERP;
    using eForms.Data.Local;
    using eForms.Data.Local.Models;
    using eForms.Model.Master;
    using eForms.Logging;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.Extensions.Caching.Distributed;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using eForms.Model.Common;
    using System.Linq;
    using System.Data.Common;
    using System.Reflection;

    public class LocalizationManager
    {
        #region Initialization

        /// <summary>
        /// Distributed cache supplied by the caller; in this class it is only handed to the NLogger
        /// constructor.
        /// </summary>
        private readonly IDistributedCache _distributedCache;
        bool addNLog = false;
        /// <summary>
        /// Holds the serialized method arguments written by a start log entry; each catch block
        /// rebuilds it only when it is still empty.
        /// </summary>
        string methodInput = string.Empty;
        /// <summary>
        /// Passed as the source argument of every AddLogDetails call in this class.
        /// </summary>
        string source = "BAL";

        /// <summary>
        /// Stores the cache and constructs an NLogger with it; the object is not kept, and every
        /// logging call below goes through static NLogger members.
        /// </summary>
        public LocalizationManager(IDistributedCache distributedCache)
        {
            _distributedCache = distributedCache;
            new NLogger(_distributedCache);
        }

        #endregion Initialization

        #region GetLocalization

        /// <summary> 
        /// This function is used get the localization master data for given culture.
        /// </summary>
        /// <param name="userCulture"> parameter is used for get the user preffered language.</param>
        /// <param name="tenantCode"> parameter is used for get the current tenant.</param>
        /// <param name="currentUser"> parameter is used for get the current loginId.</param>
        /// <returns>
        /// Localization Master Data.
        /// </returns>
        public List<Model.Common.Localization> GetLocalization(string userCulture, string tenantCode, string currentUser)
        {
            try
            {
                // Logging runs only when both the tenant-level API switch and the per-user trace
                // switch allow it; a null user is checked as an empty string. This local flag
                // decides only this call's start and end entries.
                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser ?? string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    // The arguments are serialized once here, so the start entry and any later
                    // exception entry carry the same text.
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { tenantCode, currentUser }); // Addlog purpose
                    NLogger.AddLogDetails(0, tenantCode, currentUser ?? string.Empty, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                List<Model.Common.Localization> result = new List<Model.Common.Localization>();

                // The tenant lookup supplies the connection data, and DatabaseType.Local selects
                // the tenant's local database rather than the ERP one.
                DBHelper helper = new DBHelper(new TenantHelper().GetTenantData(tenantCode), DBHelper.DatabaseType.Local);
                // The procedure takes only the culture, so the filtering by language is done by
                // the database.
                List<DbParameter> parameters = new List<DbParameter>
                {
                    (DbParameter)helper.GetParameter(DBParameterLocal.Culture, userCulture)
                };
                // The reader is disposed at the end of the block, including when mapping a row
                // throws.
                using (DbDataReader dataReader = helper.GetDataReader(DBPropertyLocal.GetLocalizationList, parameters, CommandType.StoredProcedure))
                {
                    // A null reader, or one without rows, leaves result empty, so an unknown
                    // culture returns an empty list rather than null.
                    if (dataReader != null && dataReader.HasRows)
                    {
                        while (dataReader.Read())
                        {
                            Model.Common.Localization localization = new Model.Common.Localization();
                            // DBNull.ToString returns an empty string, so a NULL key or value
                            // becomes "" rather than throwing.
                            localization.ResourceKey = dataReader["ResourceKey"].ToString();
                            localization.ResourceValue = dataReader["ResourceValue"].ToString();

                            result.Add(localization);
                        }
                    }
                }

                // The end entry is written only on success; a failure goes to the catch block
                // instead and gets no end entry.
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, tenantCode, currentUser ?? string.Empty, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }

                return result;
            }
            catch (Exception ex)
            {
                // Exception logging has its own tenant switch and does not depend on the user
                // trace switch, so a failure can be logged even when no start entry was written.
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {

                    // methodInput is empty when the start entry was skipped, so the arguments are
                    // serialized here; otherwise the text from the start entry is reused.
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { tenantCode, currentUser });
                    }

                    string extraDetails = NLogger.GetSerializedData(ex, "", "", "", "");

                    NLogger.AddLogDetails(0, tenantCode, currentUser ?? string.Empty, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), extraDetails);
                }

                // A bare throw rethrows the original exception with its stack trace after the log
                // entry is written.
                throw;
            }
        }

        #endregion GetLocalization

        #region GetLocalizationData

        /// <summary>
        /// This function is used get the updated localization master data for given culture.
        /// </summary>
        /// <param name="dictionary"> Parameter is gets multiple values. those values are..
        /// LanguageCode - get the user preffered language
        /// LastSyncDate - get the last sync date.
        /// </param>
        /// <returns>Localization Master Data.</returns>
        public List<Model.Common.Localization> GetLocalizationData(Dictionary<string, string> dictionary)
        {
            try
            {
                // currentUser is optional: TryGetValue leaves it null when the key is missing, and
                // the logging calls turn null into an empty string. TenantCode, LanguageCode and
                // LastSyncDate are read with the indexer, so any one of them missing throws
                // KeyNotFoundException.
                dictionary.TryGetValue("currentUser", out string currentUser);
                bool addNLog = NLogger.CheckEnableNLog(dictionary["TenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"], currentUser ?? string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    // The whole dictionary is serialized as the method input, so the language code
                    // and the sync date appear in the log.
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary }); // Addlog purpose
                    NLogger.AddLogDetails(0, dictionary["TenantCode"], currentUser ?? string.Empty, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                List<Model.Common.Localization> result = new List<Model.Common.Localization>();

                DBHelper helper = new DBHelper(new TenantHelper().GetTenantData(dictionary["TenantCode"]), DBHelper.DatabaseType.Local);
                // Both values are passed as the raw strings from the dictionary; LastSyncDate is
                // not parsed or validated before it reaches the parameter.
                List<DbParameter> parameters = new List<DbParameter>
                {
                    (DbParameter)helper.GetParameter(DBParameterLocal.LanguageCode, dictionary["LanguageCode"]),
                    (DbParameter)helper.GetParameter(DBParameterLocal.LastSyncDate, dictionary["LastSyncDate"])
                };
                using (DbDataReader dataReader = helper.GetDataReader(DBPropertyLocal.GetLocalizationData, parameters, CommandType.StoredProcedure))
                {
                    // A null reader, or no rows, returns an empty list.
                    if (dataReader != null && dataReader.HasRows)
                    {
                        while (dataReader.Read())
                        {
                            Model.Common.Localization localization = new Model.Common.Localization();
                            // Convert.ToString turns a NULL column into an empty string.
                            localization.ResourceKey = Convert.ToString(dataReader["ResourceKey"]);
                            localization.ResourceValue = Convert.ToString(dataReader["LanguageCode"]);
                            // Convert.ToDateTime throws InvalidCastException on a NULL CreatedOn
                            // or ModifiedOn, because DBNull has no DateTime conversion; one such
                            // row aborts the whole call.
                            localization.CreatedOn = Convert.ToDateTime(dataReader["CreatedOn"]);
                            localization.ModifiedOn = Convert.ToDateTime(dataReader["ModifiedOn"]);
                            result.Add(localization);
                        }
                    }
                }

                if (addNLog)
                {
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), currentUser ?? string.Empty, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }

                return result;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary });
                    }

                    // currentUser is read again because the variable declared in the try block is
                    // out of scope here.
                    dictionary.TryGetValue("currentUser", out string currentUser);
                    string extraDetails = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), currentUser ?? string.Empty, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), extraDetails);
                }

                throw;
            }
        }

        #endregion GetLocalizationData

        #region GetColumnName

        /// <summary>
        /// This function is used to get the localization columns from master localization.
        /// </summary>
        /// <param name="tenantCode"> parameter is used for get the current tenant.</param>
        /// <param name="currentUser"> parameter is used for get the current loginId.</param>
        /// <returns> Localization Columns.</returns>
        public List<SelectListItem> GetLocalizationColumns(string tenantCode, string currentUser)
        {
            // Both lists are declared outside the try so that result can be returned after it.
            List<SelectListItem> result = new List<SelectListItem>();
            List<string> cultureCodes = new List<string>();
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser ?? string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { tenantCode, currentUser }); // Addlog purpose
                    NLogger.AddLogDetails(0, tenantCode, currentUser ?? string.Empty, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                List<Model.Common.Localization> localizations = new List<Model.Common.Localization>();
                // TenantData is fetched once and passed to GetColumns, which opens its own
                // DBHelper.
                TenantData tenantData = new TenantHelper().GetTenantData(tenantCode);
                // The list this method returns is exactly what GetColumns yields; the culture
                // matching below reads it but does not change it.
                result = GetColumns(tenantData);
                // Cultures come from the tenant's local repository, through a context built from
                // the tenant code rather than from tenantData.
                LocalRepository localRepository = new LocalRepository(new ConnectionSetting().SetContext(tenantCode));
                IEnumerable<MstCulture> mstCultures = localRepository.GetCulture();
                // A null or empty culture set skips the matching step. Count() enumerates the
                // sequence once before the foreach enumerates it again.
                if (mstCultures != null && mstCultures.Count() > 0)
                {
                    
                    foreach (MstCulture item in mstCultures)
                    {
                        // Matching ignores case and surrounding spaces: a column "fr-FR " and a
                        // culture code "FR-FR" both become "fr-fr". Column texts are never null,
                        // because GetColumns uses Convert.ToString, but a null CultureCode throws
                        // NullReferenceException.
                        var firstLocalizationItem = result.Where(x => x.Text.ToLower().Trim() == item.CultureCode.ToLower().Trim()).FirstOrDefault();
                        // A culture counts only if its column matched and that column's Value is
                        // non-empty; the culture's description is collected, not its code.
                        if (firstLocalizationItem != null && !string.IsNullOrEmpty(firstLocalizationItem.Value))
                        {
                            cultureCodes.Add(item.CultureDesc);
                        }
                    }
                }
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, tenantCode, currentUser ?? string.Empty, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { tenantCode, currentUser });
                    }

                    string extraDetails = NLogger.GetSerializedData(ex, "", "", "", "");

                    NLogger.AddLogDetails(0, tenantCode, currentUser ?? string.Empty, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), extraDetails);
                }

                throw;
            }
            // Reached only when the try completes, since every failure path rethrows.
            return result;
        }

        #endregion GetColumnName

        #region UpdateLangauge

        /// <summary>
        /// This function is used to update the localization master data based on last sync.
        /// </summary>
        /// <param name="dictionary">Parameter is gets multiple values. those values are.. 
        /// NewLangList - Insert 
        /// UpdateLangList - Update
        /// DeleteLangList - Delate
        /// </param>
        /// <returns>Insert/Update/Delete counts.</returns>
        public string UpdateLangaugeKeys(Dictionary<string, object> dictionary)
        {
            // UserName and TenantCode are read before the try, so a missing key throws
            // KeyNotFoundException without any exception log entry.
            string userName = dictionary["UserName"].ToString();
            string tenantCode = dictionary["TenantCode"].ToString();
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, userName ?? string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    // The serialized input includes the dictionary, with its three JSON lists, as
                    // well as the tenant and user.
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary, tenantCode, userName }); // Addlog purpose
                    NLogger.AddLogDetails(0, tenantCode, userName ?? string.Empty, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                // Each list arrives as a JSON string. A value of JSON null deserializes to null,
                // so the Where, Count and Join calls below expect all three entries to hold
                // arrays, even empty ones.
                List<Model.Common.Localization> inserted = JsonConvert.DeserializeObject<List<Model.Common.Localization>>(dictionary["NewLangList"].ToString());
                List<Model.Common.Localization> updated = JsonConvert.DeserializeObject<List<Model.Common.Localization>>(dictionary["UpdateLangList"].ToString());
                List<string> deleted = JsonConvert.DeserializeObject<List<string>>(dictionary["DeleteLangList"].ToString());
                // The deleted keys are joined with '|' as they are: ["a","b"] gives "a|b".
                string resourceKeyString = string.Join('|', deleted);

                // One DBHelper serves every insert batch, every update batch and the delete call
                // of this request.
                DBHelper helper = new DBHelper(new TenantHelper().GetTenantData(tenantCode), DBHelper.DatabaseType.Local);
                // Running totals, summed over every result row of every procedure call below.
                int insertedCount = 0;
                int updatedCount = 0;
                int deletedCount = 0;

                // Inserts run only if at least one entry has a key. The loop then still walks the
                // whole list and drops null keys within each batch, so a batch may send fewer than
                // 20 keys.
                if (inserted.Where(x => x.ResourceKey != null).ToList().Count > 0)
                {

                    // Batches hold 20 entries each. For 45 entries, GetRange takes (0,20), (20,20)
                    // and (40,5); Math.Min keeps the last count from running past the end of the
                    // list.
                    for (int i = 0; i < inserted.Count; i = i + 20)
                    {
                        List<Model.Common.Localization> batch = inserted.GetRange(i, Math.Min(20, inserted.Count - i));

                        // Commas and pipes, the two list separators, are removed from keys, and
                        // single quotes are doubled: "Don't|Save" becomes "Don''tSave".
                        string resourceKeyList = string.Join('|', batch.Where(x => x.ResourceKey != null).Select(x => x.ResourceKey.Replace(",", "").Replace("|", "").Replace("'", "''")));
                        // Each key's values are stripped of commas and pipes and joined with
                        // commas, with null or empty values kept as empty slots; the keys' groups
                        // are then joined with pipes. Values [a,b] and [null,c] give "a,b|,c". A
                        // keyed entry with a null ResourceValueList throws here.
                        string resourceValueList = string.Join('|', batch.Where(x => x.ResourceKey != null).Select(x => string.Join(',', x.ResourceValueList.Select(y => string.IsNullOrEmpty(y) ? "" : y.Replace(",", "").Replace("|", "")))));
                        // One 0 per keyed entry, e.g. "0|0|0" for three, so that this list lines
                        // up position by position with the key and value lists.
                        string isEWListMobList = string.Join('|', batch.Where(x => x.ResourceKey != null).Select(x => 0));

                        // DeleteKeyList is sent empty, so this call carries only keys and values.
                        List<DbParameter> parameters = new List<DbParameter>
                    {
                        (DbParameter)helper.GetParameter(DBParameterLocal.ResourceKeyList, resourceKeyList),
                        (DbParameter)helper.GetParameter(DBParameterLocal.ResourceValueList, resourceValueList),
                        (DbParameter)helper.GetParameter(DBParameterLocal.InsertedBy, userName),
                        (DbParameter)helper.GetParameter(DBParameterLocal.IsForMobileWebList, isEWListMobList),
                        (DbParameter)helper.GetParameter(DBParameterLocal.DeleteKeyList, "")
                    };

                        // Every write call in this method goes to SetLocalizationList, and the
                        // counts are read from the columns of its result rows.
                        using (DbDataReader dataReader = helper.GetDataReader(DBPropertyLocal.SetLocalizationList, parameters, CommandType.StoredProcedure))
                        {
                            if (dataReader != null)
                            {
                                while (dataReader.Read())
                                {
                                    // Counts are read as text and then parsed. A NULL count
                                    // becomes an empty string, and Convert.ToInt32 throws
                                    // FormatException on it.
                                    insertedCount = insertedCount + Convert.ToInt32(dataReader["inserted"].ToString());
                                    updatedCount = updatedCount + Convert.ToInt32(dataReader["updated"].ToString());
                                    deletedCount = deletedCount + Convert.ToInt32(dataReader["deleted"].ToString());
                                }
                            }
                        }
                    }
                }

                // Updates repeat the insert loop's batching, sanitizing and procedure call
                // unchanged. Unlike inserts, they start whenever the list is non-empty, even if
                // every key is null.
                if (updated.Count > 0)
                {

                    // Same stepping as the insert loop: 25 updates run as batches of 20 and 5.
                    for (int i = 0; i < updated.Count; i = i + 20)
                    {
                        List<Model.Common.Localization> batch = updated.GetRange(i, Math.Min(20, updated.Count - i));

                        string resourceKeyList = string.Join('|', batch.Where(x => x.ResourceKey != null).Select(x => x.ResourceKey.Replace(",", "").Replace("|", "").Replace("'", "''")));
                        string resourceValueList = string.Join('|', batch.Where(x => x.ResourceKey != null).Select(x => string.Join(',', x.ResourceValueList.Select(y => string.IsNullOrEmpty(y) ? "" : y.Replace(",", "").Replace("|", "")))));
                        string isEWListMobList = string.Join('|', batch.Where(x => x.ResourceKey != null).Select(x => 0));

                        List<DbParameter> parameters = new List<DbParameter>
                    {
                        (DbParameter)helper.GetParameter(DBParameterLocal.ResourceKeyList, resourceKeyList),
                        (DbParameter)helper.GetParameter(DBParameterLocal.ResourceValueList, resourceValueList),
                        (DbParameter)helper.GetParameter(DBParameterLocal.InsertedBy, userName),
                        (DbParameter)helper.GetParameter(DBParameterLocal.IsForMobileWebList, isEWListMobList),
                        (DbParameter)helper.GetParameter(DBParameterLocal.DeleteKeyList, "")
                    };

                        using (DbDataReader dataReader = helper.GetDataReader(DBPropertyLocal.SetLocalizationList, parameters, CommandType.StoredProcedure))
                        {
                            if (dataReader != null)
                            {
                                while (dataReader.Read())
                                {

                                    // All three counts from each row are added, whichever list the
                                    // call carried.
                                    insertedCount = insertedCount + Convert.ToInt32(dataReader["inserted"].ToString());
                                    updatedCount = updatedCount + Convert.ToInt32(dataReader["updated"].ToString());
                                    deletedCount = deletedCount + Convert.ToInt32(dataReader["deleted"].ToString());
                                }
                            }
                        }
                    }
                }

                // Deletes are sent in one call, not in batches. The key, value and flag lists are
                // empty, and only DeleteKeyList carries the pipe-joined keys.
                if (deleted.Count > 0)
                {
                    List<DbParameter> parameters = new List<DbParameter>
                {
                    (DbParameter)helper.GetParameter(DBParameterLocal.ResourceKeyList, ""),
                    (DbParameter)helper.GetParameter(DBParameterLocal.ResourceValueList, ""),
                    (DbParameter)helper.GetParameter(DBParameterLocal.InsertedBy, userName),
                    (DbParameter)helper.GetParameter(DBParameterLocal.IsForMobileWebList, ""),
                    (DbParameter)helper.GetParameter(DBParameterLocal.DeleteKeyList, resourceKeyString)
                };

                    using (DbDataReader dataReader = helper.GetDataReader(DBPropertyLocal.SetLocalizationList, parameters, CommandType.StoredProcedure))
                    {
                        if (dataReader != null)
                        {
                            while (dataReader.Read())
                            {

                                insertedCount = insertedCount + Convert.ToInt32(dataReader["inserted"].ToString());
                                updatedCount = updatedCount + Convert.ToInt32(dataReader["updated"].ToString());
                                deletedCount = deletedCount + Convert.ToInt32(dataReader["deleted"].ToString());
                            }
                        }
                    }
                }

                // Result format is "inserted|updated|deleted": 12 inserted, 3 updated and 1
                // deleted give "12|3|1", and "0|0|0" when every list is empty.
                string updateDetails = insertedCount.ToString() + "|" + updatedCount.ToString() + "|" + deletedCount.ToString();
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, tenantCode, userName ?? string.Empty, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
                return updateDetails;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {

                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary, tenantCode, userName });
                    }

                    string extraDetails = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, tenantCode, userName ?? string.Empty, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), extraDetails);
                }

                throw;
            }
        }

        #endregion UpdateLangauge

        #region save

        /// <summary>
        /// This function is used to insert the localization master data based on last sync.
        /// </summary>
        /// <param name="dictionary">Paramter get multiple values. those values are..
        /// TenantCode - To get the current tenant.
        /// InsertedBy - To get the loginId.
        /// LanguageData - To get the culture values.
        /// </param>
        /// <returns>Insert/Update/Delete counts.</returns>
        public string Save(Dictionary<string, object> dictionary)
        {
            try
            {
                // InsertedBy is optional for the logging checks, but it is required at the read
                // below, where a missing key throws KeyNotFoundException.
                bool addNLog = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("InsertedBy") ? dictionary["InsertedBy"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary }); // Addlog purpose
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("InsertedBy") ? dictionary["InsertedBy"].ToString() : string.Empty, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                // TenantCode is read here rather than before the try, so a missing TenantCode
                // fails again when the catch block reads it.
                string tenantCode = dictionary["TenantCode"].ToString();
                string userName = dictionary["InsertedBy"].ToString();
                int insertedCount = 0;
                int updatedCount = 0;
                int deletedCount = 0;
                //deserialize localization master data
                List<Model.Common.Localization> localizations = JsonConvert.DeserializeObject<List<Model.Common.Localization>>(dictionary["LanguageData"].ToString());

                //add 20 data at a time.
                for (int i = 0; i < localizations.Count; i = i + 20)
                {
                    // Same batching as UpdateLangaugeKeys: 20 entries per call, with the last
                    // batch holding the remainder. If LanguageData is JSON null, localizations is
                    // null and the loop condition throws.
                    List<Model.Common.Localization> batch = localizations.GetRange(i, Math.Min(20, localizations.Count - i));
                    // Keys and values are joined without removing separators or doubling quotes.
                    // Keys k1 and k2 with values [a,b] and [c] give "k1|k2" and "a,b|c", and a
                    // null value becomes an empty slot.
                    string resourceKeyList = string.Join('|', batch.Where(x => x.ResourceKey != null).Select(x => x.ResourceKey));
                    string resourceValueList = string.Join('|', batch.Where(x => x.ResourceKey != null).Select(x => string.Join(',', x.ResourceValueList)));

                    // Each keyed entry's own IsForMobileWeb goes in at the same position, e.g.
                    // "1|0" for two entries.
                    string isEWListMobList = string.Join('|', batch.Where(x => x.ResourceKey != null).Select(x => x.IsForMobileWeb));

                    // A new tenant lookup and a new DBHelper are built for every batch.
                    DBHelper helper = new DBHelper(new TenantHelper().GetTenantData(tenantCode), DBHelper.DatabaseType.Local);

                    // Only four parameters are sent; no DeleteKeyList is added here.
                    List<DbParameter> parameters = new List<DbParameter>
                {
                    (DbParameter)helper.GetParameter(DBParameterLocal.ResourceKeyList, resourceKeyList),
                    (DbParameter)helper.GetParameter(DBParameterLocal.ResourceValueList, resourceValueList),
                    (DbParameter)helper.GetParameter(DBParameterLocal.InsertedBy, userName),
                    (DbParameter)helper.GetParameter(DBParameterLocal.IsForMobileWebList, isEWListMobList)
                };
                    using (DbDataReader dataReader = helper.GetDataReader(DBPropertyLocal.SetLocalizationList, parameters, CommandType.StoredProcedure))
                    {
                        if (dataReader != null)
                        {
                            // The counts from every row of every batch are summed into the totals.
                            while (dataReader.Read())
                            {
                                insertedCount = insertedCount + Convert.ToInt32(dataReader["inserted"].ToString());
                                updatedCount = updatedCount + Convert.ToInt32(dataReader["updated"].ToString());
                                deletedCount = deletedCount + Convert.ToInt32(dataReader["deleted"].ToString());
                            }
                        }
                    }
                }

                // Same "inserted|updated|deleted" format as UpdateLangaugeKeys.
                string updateDetails = insertedCount.ToString() + "|" + updatedCount.ToString() + "|" + deletedCount.ToString();
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("InsertedBy") ? dictionary["InsertedBy"].ToString() : string.Empty, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
                return updateDetails;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { dictionary });
                    }

                    string extraDetails = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("InsertedBy") ? dictionary["InsertedBy"].ToString() : string.Empty, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), extraDetails);
                }

                throw;
            }
        }

        #endregion save

        #region GetLocalMasterData

        /// <summary>
        /// This function is used to get the localization master data.
        /// </summary>
        /// <param name="company"> Parameter is used for get the current company.</param>
        /// <param name="tenantCode"> parameter is used for get the current tenant.</param>
        /// <param name="currentUser"> parameter is used for get the current user.</param>
        /// <returns>Localization Master Data.</returns>
        public MultiLanguage GetLocalMasterData(string company, string tenantCode, string currentUser)
        {
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser ?? string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { tenantCode, currentUser }); // Addlog purpose
                    NLogger.AddLogDetails(0, tenantCode, currentUser ?? string.Empty, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                MultiLanguage multiLanguage = new MultiLanguage();
                TenantData tenantData = new TenantHelper().GetTenantData(tenantCode);
                // The language list comes from the ERP database for the given company, while the
                // columns and resource rows below come from the local database.
                DBHelper helper = new DBHelper(tenantData, DBHelper.DatabaseType.ERP);    /*For ERP Database Connection*/
                List<DbParameter> parameters = new List<DbParameter>
                {
                    (DbParameter)helper.GetParameter(DBParameter.Company, company)
                };
                using (DbDataReader dataReader = helper.GetDataReader(DBPropertyLocal.GetERPCultureCodes, parameters, CommandType.StoredProcedure))
                {
                    // Rows are appended to ERPLanguageList on the new MultiLanguage; a null reader
                    // leaves that list as MultiLanguage created it.
                    if (dataReader != null)
                    {
                        SelectListItem selListItem = null;
                        while (dataReader.Read())
                        {
                            // Text shows the name and the code: LanguageName "French" with
                            // LanguageCode "fr" gives "French (fr)". Value keeps just the code.
                            selListItem = new SelectListItem
                            {
                                Text = dataReader["LanguageName"].ToString() + " (" + dataReader["LanguageCode"].ToString() + ")",
                                Value = dataReader["LanguageCode"].ToString()
                            };
                            multiLanguage.ERPLanguageList.Add(selListItem);
                        }
                    }
                }
                // The same TenantData feeds both local reads, so one tenant lookup serves the
                // whole method.
                multiLanguage.LangColumns = GetColumns(tenantData);
                multiLanguage.Locals = GetLocals(tenantData);

                if (addNLog)
                {
                    NLogger.AddLogDetails(0, tenantCode, currentUser ?? string.Empty, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }

                return multiLanguage;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {

                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { tenantCode, currentUser });
                    }

                    string extraDetails = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, tenantCode, currentUser ?? string.Empty, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), extraDetails);
                }

                throw;
            }
        }

        #endregion GetLocalMasterData

        #region GetColumns

        /// <summary>
        /// This function is used to get the column values.
        /// </summary>
        /// <param name="tenantData"> Parameter is used for to get tenant details.</param>
        /// <returns>Localization column values.</returns>
        public List<SelectListItem> GetColumns(TenantData tenantData)
        {
            // Has no logging of its own; failures surface through the catch blocks of the callers
            // in this class.
            try
            {
                List<SelectListItem> result = new List<SelectListItem>();

                DBHelper helper = new DBHelper(tenantData, DBHelper.DatabaseType.Local);
                // The procedure takes no parameters, so null is passed for the parameter list.
                using (DbDataReader dataReader = helper.GetDataReader(DBPropertyLocal.GetLocalizationColumns, null, CommandType.StoredProcedure))
                {
                    if (dataReader != null && dataReader.HasRows)
                    {
                        while (dataReader.Read())
                        {
                            // Each row's COLUMN_NAME becomes both Text and Value, and a NULL name
                            // becomes an empty string.
                            string columnName = Convert.ToString(dataReader["COLUMN_NAME"]);
                            SelectListItem selectListItem = new SelectListItem
                            {
                                Text = columnName,
                                Value = columnName
                            };

                            result.Add(selectListItem);
                        }
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion GetColumns

        #region AddNewLangauge

        /// <summary>
        /// This function is used to add the new langauge.
        /// </summary>
        /// <param name="erpLanguageCode"> Parameter is used for to get the ERP Language Code.</param>
        /// <param name="gmapLanguageCode"> Parameter is used for to get the mapped GMAP Language Code.</param>
        /// <param name="languageCode"> Parameter is used for to get the Langauge Code.</param>
        /// <param name="description"> Parameter is used for to get the Langauge Description.</param>
        /// <param name="userName"> Parameter is used for to get the Created UserName.</param>
        /// <param name="tenantCode"> Parameter is used for to get the TenantCode.</param>
        /// <returns>Localization response status.</returns>
        public int AddNewLangauge(string erpLanguageCode, string gmapLanguageCode, string languageCode, string description, string userName, string tenantCode)
        {
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, userName ?? string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    // All six arguments, including the tenant and user, are serialized for the
                    // log.
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { erpLanguageCode, gmapLanguageCode, languageCode, description, userName, tenantCode }); // Addlog purpose
                    NLogger.AddLogDetails(0, tenantCode, userName ?? string.Empty, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                // 3 is returned unchanged when the procedure yields no reader or no rows.
                int response = 3;

                DBHelper helper = new DBHelper(new TenantHelper().GetTenantData(tenantCode), DBHelper.DatabaseType.Local);
                List<DbParameter> parameters = new List<DbParameter>
                {
                    (DbParameter)helper.GetParameter(DBParameterLocal.ERPLanguageCode, erpLanguageCode),
                    (DbParameter)helper.GetParameter(DBParameterLocal.GMAPLanguageCode, gmapLanguageCode),
                    (DbParameter)helper.GetParameter(DBParameterLocal.LanguageCode, languageCode),
                    (DbParameter)helper.GetParameter(DBParameterLocal.Description, description),
                    (DbParameter)helper.GetParameter(DBParameterLocal.InsertedBy, userName)
                };
                using (DbDataReader dataReader = helper.GetDataReader(DBPropertyLocal.SetNewLangauge, parameters, CommandType.StoredProcedure))
                {
                    if (dataReader != null)
                    {
                        while (dataReader.Read())
                        {
                            // When the procedure returns several rows, the last row's Response
                            // wins. A NULL Response throws InvalidCastException.
                            response = Convert.ToInt32(dataReader["Response"]);
                        }
                    }
                }

                if (addNLog)
                {
                    NLogger.AddLogDetails(0, tenantCode, userName ?? string.Empty, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }

                return response;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {

                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { erpLanguageCode, gmapLanguageCode, languageCode, description, userName, tenantCode });
                    }

                    string extraDetails = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, tenantCode, userName ?? string.Empty, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), extraDetails);
                }

                throw;
            }
        }

        #endregion AddNewLangauge

        #region GetLocal

        /// <summary>
        /// This function is used to get the localization details.
        /// </summary>
        /// <param name="tenantData"> Parameter is used for to get tenant.</param>
        /// <returns>Localization details.</returns>
        public List<Model.Common.Localization> GetLocals(TenantData tenantData)
        {
            try
            {
                List<Model.Common.Localization> localizations = new List<Model.Common.Localization>();

                DBHelper helper = new DBHelper(tenantData, DBHelper.DatabaseType.Local);
                // Reads every resource key with all its values, together with IsForMobileWeb; the
                // procedure takes no parameters.
                using (DbDataReader dataReader = helper.GetDataReader(DBPropertyLocal.GetLocalizationAllData, null, CommandType.StoredProcedure))
                {
                    if (dataReader != null && dataReader.HasRows)
                    {
                        while (dataReader.Read())
                        {
                            Model.Common.Localization localization = new Model.Common.Localization();
                            localization.ResourceKey = dataReader["ResourceKey"].ToString();

                            // The values arrive as one '|'-separated string: "a|b" gives
                            // ["a","b"]. An empty column gives a one-element array holding "", so
                            // the list then has a single empty value.
                            string[] resourceValues = dataReader["ResourceValues"].ToString().Split('|');
                            if (resourceValues.Length != 0)
                            {
                                localization.ResourceValueList = resourceValues.ToList();
                            }

                            // Convert.ToInt32 throws InvalidCastException on a NULL
                            // IsForMobileWeb.
                            localization.IsForMobileWeb = Convert.ToInt32(dataReader["IsForMobileWeb"]);
                            localizations.Add(localization);
                        }
                    }
                }

                // Sorted by ResourceKey with the default, culture-sensitive string comparer, so
                // the order does not depend on the row order the procedure returns.
                return localizations.OrderBy(x => x.ResourceKey).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion GetLocal

        #region GetAllLocalData

        /// <summary>
        /// This function is used to get the all localization details.
        /// </summary>
        /// <param name="tenantCode"> Parameter is used for to get tenant.</param>
        /// <param name="currentUser"> Parameter is used for to get current logged in personsName.</param>
        /// <returns>All Localization details.</returns>
        public MultiLanguage GetAllLocalData(string tenantCode, string currentUser)
        {
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser ?? string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { currentUser, tenantCode }); // Addlog purpose
                    NLogger.AddLogDetails(0, tenantCode, currentUser ?? string.Empty, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput, "", "", "", "");
                }

                // The same local reads as GetLocalMasterData but without the ERP language list,
                // which stays as MultiLanguage initializes it.
                MultiLanguage multiLanguage = new MultiLanguage();
                // A single tenant lookup supplies both GetColumns and GetLocals, and each of them
                // opens its own DBHelper.
                TenantData tenantData = new TenantHelper().GetTenantData(tenantCode);
                multiLanguage.LangColumns = GetColumns(tenantData);
                multiLanguage.Locals = GetLocals(tenantData);
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, tenantCode, currentUser ?? string.Empty, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }

                return multiLanguage;
            }
            catch (Exception ex)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), new object[] { tenantCode, currentUser });
                    }

                    string extraDetails = NLogger.GetSerializedData(ex, "", "", "", "");
                    NLogger.AddLogDetails(0, tenantCode, currentUser ?? string.Empty, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), extraDetails);
                }

                throw;
            }
        }

        #endregion GetAllLocalData
    }
}
