/*
 * Serves each tenant's application configuration. Reads pull rows from the generic configuration
 * repository and map them to ApplicationConfiguration models, sometimes with the active enum
 * options for each key and, for the login screen, localized resources from the tenant's master
 * database. Writes add, edit or delete rows, rename or delete groups and store setup settings,
 * either through the generic repository or through a LocalRepository built from the tenant code on
 * each call. Edit first validates directory settings through UserManager when AD authentication is
 * switched on, then normalizes flags and encrypts the AD password before saving. Every public
 * method wraps its work in the same NLogger pattern and shares the methodInput field for logged
 * parameter text; all rethrow after logging except TestMail and UpdateConfigGroup, which return
 * false.
 */
using eForms.Data.Common;
using eForms.Data.Local;
using eForms.Data.Local.Models;
using eForms.Logging;
using eForms.Model.Common;
using eForms.Model.Email;
using eForms.Model.Master;
using eForms.Notification;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Caching.Distributed;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace eForms.Master
{
    /// <summary>
    /// Stateless apart from the injected repositories, the cache and the methodInput text, so one
    /// instance can serve several tenants because every method takes the tenant code explicitly.
    /// </summary>
    public class AppConfigManager
    {
        /// <summary>
        /// Generic repository for configuration rows; every call on it is passed the tenant code,
        /// so tenant selection happens per call, not per instance.
        /// </summary>
        GenericRepository<MstApplicationConfiguration> _repoAppConfig;
        /// <summary>
        /// Source of the enum option rows that are attached to configuration keys, filtered by key
        /// and active flag on each lookup.
        /// </summary>
        GenericRepository<MstEnumData> _repoEnumData;
        /// <summary>
        /// Kept only to hand to the NLogger built in the constructor; no method here reads it
        /// directly.
        /// </summary>
        private readonly IDistributedCache _distributedCache;
        /// <summary>
        /// Parameter text last produced by GetMethodParameters in any method of this instance;
        /// catch blocks compute it only when it is still empty, otherwise they log whatever text it
        /// already holds.
        /// </summary>
        private string methodInput = string.Empty;
        #region "Constructor"
        /// <summary>
        /// Stores the dependencies without checks, so a null repository fails only when a method
        /// first calls it.
        /// </summary>
        public AppConfigManager(
            GenericRepository<MstApplicationConfiguration> repoAppConfig,
            GenericRepository<MstEnumData> repoEnumData,
            IDistributedCache distributedCache
            )
        {
            try
            {
                _repoAppConfig = repoAppConfig;
                _repoEnumData = repoEnumData;

                _distributedCache = distributedCache;
                NLogger _logger = new NLogger(this._distributedCache);

            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        private bool addNLog = false;
        /// <summary>
        /// Passed as the source argument of every AddLogDetails call in this class, tagging all
        /// entries from this layer with the same value.
        /// </summary>
        private string source = "BAL";
        /// <summary>
        /// Returns every configuration row of the tenant, each carrying its active enum options
        /// both as a JSON string and as a typed list; moduleId is used only for the log entries.
        /// </summary>
        public ActivityAppConfList GetAllAppConfig(string tenantCode, string currentUser, int moduleId)      //This Method is used to get all Application Configuration
        {
            try
            {
                #region "Logging"
                // Tracing needs both the tenant-wide switch and the per-user switch; a null
                // currentUser is checked and logged as an empty string rather than passed on as
                // null.
                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, (currentUser != null) ? currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    // Captured before the work starts so that the exception branch can reuse it
                    // instead of rebuilding it.
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodInfo.GetCurrentMethod(), new Object[] { tenantCode, currentUser });
                    // The method name in the entry comes from reflection, so it is the declaring
                    // type name and the method name joined by a dot.
                    NLogger.AddLogDetails(moduleId, tenantCode, (currentUser != null) ? currentUser : string.Empty, System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                #endregion
                List<ApplicationConfiguration> models = new List<ApplicationConfiguration>();
                List<MstApplicationConfiguration> lstData = new List<MstApplicationConfiguration>();
                LocalRepository _localRepository = new LocalRepository(new ConnectionSetting().SetContext(tenantCode));

                // GetAll is enumerated directly with no null check, unlike the other readers in
                // this class, so an empty tenant yields an empty list.
                foreach (var item in _repoAppConfig.GetAll(tenantCode))
                {
                    ApplicationConfiguration appConfig = new ApplicationConfiguration();
                    appConfig.ApplicationConfigurationId = item.ApplicationConfigurationId;
                    appConfig.Company = item.Company;
                    appConfig.Module = item.Module;
                    appConfig.ControlType = item.ControlType;
                    appConfig.Key = item.Key;
                    appConfig.Value = item.Value;
                    appConfig.Description = item.Description;
                    appConfig.GroupType = item.GroupType;
                    appConfig.IsEETSettings = item.IsEETSettings;
                    appConfig.OrderSequence = item.OrderSequence;
                    appConfig.IsVisible = item.IsVisible;
                    appConfig.DefaultValue = item.DefaultValue;
                    appConfig.CreatedBy = item.CreatedBy;
                    appConfig.CreatedOn = item.CreatedOn;
                    appConfig.ModifiedBy = item.ModifiedBy;
                    appConfig.ModifiedOn = item.ModifiedOn;
                    // One extra query per configuration row: ten rows mean eleven repository
                    // calls. Only active options whose Key equals the row's key are kept, ordered
                    // by DisplayOrder; rows with DisplayOrder 2, 1, 3 come back as 1, 2, 3.
                    List<MstEnumData> objEnumData = _repoEnumData.GetWithFilter(tenantCode, a => a.IsActive == true && a.Key == item.Key).OrderBy(a => a.DisplayOrder).ToList();
                    // The JSON string is built from the raw entity list, so it carries every
                    // MstEnumData property, while EnumList below carries only the copied fields.
                    appConfig.EnumData = JsonConvert.SerializeObject(objEnumData);

                    List<EnumData> enumList = new List<EnumData>();
                    // Copies each option field by field in the same DisplayOrder order, so
                    // EnumList and the JSON in EnumData list the options in one order.
                    for (int i = 0; i < objEnumData.Count(); i++)
                    {
                        EnumData enumData = new EnumData();
                        enumData.EnumDataId = objEnumData[i].EnumDataId;
                        enumData.Key = objEnumData[i].Key;
                        enumData.Value = objEnumData[i].Value;
                        enumData.DisplayValue = objEnumData[i].DisplayValue;
                        enumData.StepValue = objEnumData[i].StepValue;
                        enumData.StartRange = objEnumData[i].StartRange;
                        enumData.EndRange = objEnumData[i].EndRange;
                        enumData.DisplayOrder = objEnumData[i].DisplayOrder;
                        enumData.IsActive = objEnumData[i].IsActive;
                        enumData.IsMultiple = objEnumData[i].IsMultiple;
                        enumList.Add(enumData);
                    }

                    // A key with no active options gets an empty list and the JSON text "[]",
                    // never null.
                    appConfig.EnumList = enumList;
                    models.Add(appConfig);
                }
                ActivityAppConfList appConfList = new ActivityAppConfList();
                appConfList.ApplicationConfigurations = new List<ApplicationConfiguration>();
                appConfList.ApplicationConfigurations = models;

                #region "Logging"
                // The end entry is written only when the start entry was, because both depend on
                // the same addNLog value.
                if (addNLog)
                {
                    NLogger.AddLogDetails(moduleId, tenantCode, (currentUser != null) ? currentUser : string.Empty, System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
                #endregion
                return appConfList;
            }
            catch (Exception exc)
            {
                // Exception logging has its own switch, independent of tracing, so failures can be
                // logged even when start and end entries are off.
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    #region "Logging"
                    // Only when no earlier code has set the shared text is it rebuilt from this
                    // method's own arguments.
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodInfo.GetCurrentMethod(), new Object[] { tenantCode, currentUser });
                    }
                    // Bundles the exception for the log entry's serialized-properties argument;
                    // the four empty strings fill the remaining parameters.
                    var serProperties = NLogger.GetSerializedData(exc, "", "", "", "");
                    NLogger.AddLogDetails(moduleId, tenantCode, (currentUser != null) ? currentUser : string.Empty, System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(exc.Message), Convert.ToString(exc.StackTrace), serProperties);
                    #endregion
                }
                // A bare throw keeps the original stack trace, so callers see the repository or
                // mapping error itself.
                throw;
            }
        }

        #region CompSCAppConViewModel "To get localize value"
        /// <summary>
        /// To Get selected application configurations and localized resources for the user culture.
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        public CompSCAppConViewModel GetConfigLocalizeValues(Dictionary<string, string> dictionary)
        {
            // Needs the keys "TenantCode" and "UserCulture" in the dictionary; a missing one
            // throws KeyNotFoundException from the indexer. "currentUser" is optional and falls
            // back to an empty string.
            try
            {
                #region "Logging"
                // Module id 0 is logged here because this method receives no module.
                bool addNLog = NLogger.CheckEnableNLog(dictionary["TenantCode"], "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"], (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodInfo.GetCurrentMethod(), new Object[] { dictionary });
                    NLogger.AddLogDetails(0, dictionary["TenantCode"], (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                #endregion

                CompSCAppConViewModel compSCAppCon = new CompSCAppConViewModel();
                List<Localization> _localizelist = new List<Localization>();

                List<ApplicationConfiguration> _appConfigModel = new List<ApplicationConfiguration>();
                IEnumerable<MstApplicationConfiguration> appConfigList = new List<MstApplicationConfiguration>();

                ////Get entire application configurations
                appConfigList = _repoAppConfig.GetAll(dictionary["TenantCode"].ToString());

                // When GetAll returns null both lists stay empty, but the localization query below
                // still runs.
                if (appConfigList != null)
                {
                    // Keeps only the eight keys needed before login, compared exactly and
                    // case-sensitively, so a row stored as "messagedelay" would be left out.
                    // ToList fixes the filtered set before the loop.
                    appConfigList = appConfigList.Where(x => x.Key == "EnableADAuthentication"
                    || x.Key == "MessageDelay"
                    || x.Key == "ShowPassword"
                    || x.Key == "OTPExpireMins"
                    || x.Key == "OTPUserDomains"
                    || x.Key == "OTPLoginEnabled"
                    || x.Key == "ValidationType"
                    || x.Key == "EnableAzureADAuthentication"
                    ).ToList();
                    foreach (var item in appConfigList)
                    {
                        ApplicationConfiguration config = new ApplicationConfiguration();
                        config.ApplicationConfigurationId = item.ApplicationConfigurationId;
                        config.Company = item.Company;
                        config.Module = item.Module;
                        config.ControlType = item.ControlType;
                        config.Key = item.Key;
                        config.Value = item.Value;
                        config.Description = item.Description;
                        config.GroupType = item.GroupType;
                        config.IsEETSettings = item.IsEETSettings;
                        config.OrderSequence = item.OrderSequence;
                        config.IsVisible = item.IsVisible;
                        config.DefaultValue = item.DefaultValue;
                        // Unlike GetAllAppConfig this copy includes IsEditable but attaches no
                        // enum options.
                        config.IsEditable = item.IsEditable;
                        config.CreatedBy = item.CreatedBy;
                        config.CreatedOn = item.CreatedOn;
                        config.ModifiedBy = item.ModifiedBy;
                        config.ModifiedOn = item.ModifiedOn;
                        _appConfigModel.Add(config);

                    }
                }


                // Localization comes from the tenant's MASTER database through DBHelper, a
                // different path from the repository used for configuration rows.
                DBHelper objDBHelper = new DBHelper(new TenantHelper().GetTenantData(dictionary["TenantCode"].ToString()), DBHelper.DatabaseType.MASTER);
                List<DbParameter> dbParameterList = new List<DbParameter>();
                // The culture string is the stored procedure's only parameter, so the resource set
                // returned depends entirely on UserCulture.
                dbParameterList.Add(objDBHelper.GetParameter(eForms.Data.Local.DBParameterLocal.Culture, dictionary["UserCulture"].ToString()));
                // The using block disposes the reader once the rows are read, even if a row fails
                // to convert.
                using (var dataReader = objDBHelper.GetDataReader(DBPropertyLocal.GetLocalizationList, dbParameterList, CommandType.StoredProcedure))
                {

                    // A null reader or one with no rows leaves the localization list empty instead
                    // of failing.
                    if (dataReader != null && dataReader.HasRows)
                    {
                        while (dataReader.Read())
                        {
                            Localization localization = new Localization();
                            // ToString on a database NULL gives an empty string, so a NULL
                            // resource value arrives as "" rather than null.
                            localization.ResourceKey = dataReader["ResourceKey"].ToString(); ;
                            localization.ResourceValue = dataReader["ResourceValue"].ToString(); ;
                            _localizelist.Add(localization);
                        }
                    }
                }
                // Both lists are always assigned, possibly empty, so callers never receive null
                // collections from a successful call.
                compSCAppCon.listAppConfig = _appConfigModel;
                compSCAppCon.listlocal = _localizelist;
                #region "Logging"
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, dictionary["TenantCode"], (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }

                #endregion
                return compSCAppCon;
            }
            catch (Exception exc)
            {
                // The exception branch reads dictionary["TenantCode"] again to pick the logging
                // switch.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"], "api"))
                {
                    #region "Logging"
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodInfo.GetCurrentMethod(), new Object[] { dictionary });
                    }
                    var serProperties = NLogger.GetSerializedData(exc, "", "", "", "");
                    NLogger.AddLogDetails(0, dictionary["TenantCode"], (dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty), System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(exc.Message), Convert.ToString(exc.StackTrace), serProperties);
                    #endregion
                }
                throw;
            }
        }
        #endregion

        /// <summary>
        /// To Get Application Configuration by appconfigKey
        /// </summary>
        /// <returns></returns>
        public ApplicationConfiguration GetAppConfigByKey(string appConfigKey, string tenantCode, string currentUser, int moduleId)
        {
            try
            {
                #region "Logging"
                // Same tracing rule as the other readers: tenant and user switches must both be
                // on.
                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, (currentUser != null) ? currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodInfo.GetCurrentMethod(), new Object[] { appConfigKey, tenantCode, currentUser });
                    NLogger.AddLogDetails(moduleId, tenantCode, (currentUser != null) ? currentUser : string.Empty, System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                #endregion
                // Returned as is when no row matches, so callers get an empty object with Key null
                // rather than null.
                ApplicationConfiguration appConfig = new ApplicationConfiguration();
                MstApplicationConfiguration mstAppConfig = new MstApplicationConfiguration();
                LocalRepository _localRepository = new LocalRepository(new ConnectionSetting().SetContext(tenantCode));
                // The single-key lookup goes through LocalRepository, not the generic repository
                // used by the list readers.
                mstAppConfig = _localRepository.GetAppSettingByKey(appConfigKey, tenantCode);
                // Fields are filled only for a found row; otherwise every property keeps its
                // default and EnumData stays null.
                if (mstAppConfig != null)
                {
                    appConfig.ApplicationConfigurationId = mstAppConfig.ApplicationConfigurationId;
                    appConfig.Company = mstAppConfig.Company;
                    appConfig.Module = mstAppConfig.Module;
                    appConfig.ControlType = mstAppConfig.ControlType;
                    appConfig.Key = mstAppConfig.Key;
                    appConfig.Value = mstAppConfig.Value;
                    appConfig.Description = mstAppConfig.Description;
                    appConfig.GroupType = mstAppConfig.GroupType;
                    appConfig.IsEETSettings = mstAppConfig.IsEETSettings;
                    appConfig.OrderSequence = mstAppConfig.OrderSequence;
                    appConfig.IsVisible = mstAppConfig.IsVisible;
                    appConfig.DefaultValue = mstAppConfig.DefaultValue;
                    appConfig.IsEditable = mstAppConfig.IsEditable;
                    appConfig.CreatedBy = mstAppConfig.CreatedBy;
                    appConfig.CreatedOn = mstAppConfig.CreatedOn;
                    appConfig.ModifiedBy = mstAppConfig.ModifiedBy;
                    appConfig.ModifiedOn = mstAppConfig.ModifiedOn;
                    // Only the JSON form of the options is set here; EnumList is left unset,
                    // unlike in GetAllAppConfig.
                    appConfig.EnumData = JsonConvert.SerializeObject(_repoEnumData.GetWithFilter(tenantCode, a => a.IsActive == true && a.Key == mstAppConfig.Key).OrderBy(a => a.DisplayOrder).ToList());
                }

                #region "Logging"
                if (addNLog)
                {
                    NLogger.AddLogDetails(moduleId, tenantCode, (currentUser != null) ? currentUser : string.Empty, System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
                #endregion
                // The end entry is written on both the found and not-found paths.
                return appConfig;
            }
            catch (Exception exc)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    #region "Logging"
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodInfo.GetCurrentMethod(), new Object[] { appConfigKey, tenantCode, currentUser });
                    }
                    var serProperties = NLogger.GetSerializedData(exc, "", "", "", "");
                    NLogger.AddLogDetails(moduleId, tenantCode, (currentUser != null) ? currentUser : string.Empty, System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(exc.Message), Convert.ToString(exc.StackTrace), serProperties);
                    #endregion
                }
                throw;
            }
        }

        /// <summary>
        /// To Add new Application Configuration
        /// </summary>
        public ApplicationConfiguration Add(ApplicationConfiguration appConfig, string tenantCode)
        {
            try
            {
                #region "Logging"
                // Logging reads TenantCode and CreatedBy from the model, while the insert below
                // uses the tenantCode argument, so the two can name different tenants.
                bool addNLog = NLogger.CheckEnableNLog(appConfig.TenantCode, "api") && NLogger.CheckUserTraceNLog(appConfig.TenantCode, (appConfig.CreatedBy != null) ? appConfig.CreatedBy : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodInfo.GetCurrentMethod(), new Object[] { appConfig });
                    NLogger.AddLogDetails(0, appConfig.TenantCode, (appConfig.CreatedBy != null) ? appConfig.CreatedBy : string.Empty, System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                #endregion
                // Every field is copied across, including ApplicationConfigurationId as sent by
                // the caller, before the entity reaches the repository.
                MstApplicationConfiguration mstAppConfig = new MstApplicationConfiguration();
                mstAppConfig.ApplicationConfigurationId = appConfig.ApplicationConfigurationId;
                mstAppConfig.Key = appConfig.Key;
                mstAppConfig.Value = appConfig.Value;
                mstAppConfig.Description = appConfig.Description;
                mstAppConfig.Company = appConfig.Company;
                mstAppConfig.Module = appConfig.Module;
                mstAppConfig.ControlType = appConfig.ControlType;
                mstAppConfig.GroupType = appConfig.GroupType;
                mstAppConfig.IsEETSettings = appConfig.IsEETSettings;
                mstAppConfig.OrderSequence = appConfig.OrderSequence;
                mstAppConfig.IsEditable = appConfig.IsEditable;
                mstAppConfig.IsVisible = appConfig.IsVisible;
                mstAppConfig.DefaultValue = appConfig.DefaultValue;
                mstAppConfig.CreatedBy = appConfig.CreatedBy;
                mstAppConfig.CreatedOn = appConfig.CreatedOn;
                mstAppConfig.ModifiedBy = appConfig.ModifiedBy;
                mstAppConfig.ModifiedOn = appConfig.ModifiedOn;
                // The local variable is replaced with whatever Insert returns, and the copy below
                // reads from that returned entity.
                mstAppConfig = _repoAppConfig.Insert(mstAppConfig, tenantCode);
                // Copying back from the returned entity means any value Insert sets on it reaches
                // the caller through the same model object.
                appConfig.ApplicationConfigurationId = mstAppConfig.ApplicationConfigurationId;
                appConfig.Key = mstAppConfig.Key;
                appConfig.Value = mstAppConfig.Value;
                appConfig.Company = mstAppConfig.Company;
                appConfig.Module = mstAppConfig.Module;
                appConfig.ControlType = mstAppConfig.ControlType;
                appConfig.Description = mstAppConfig.Description;
                appConfig.GroupType = mstAppConfig.GroupType;
                appConfig.IsEditable = mstAppConfig.IsEditable;
                appConfig.IsVisible = mstAppConfig.IsVisible;
                appConfig.DefaultValue = mstAppConfig.DefaultValue;
                appConfig.IsEETSettings = mstAppConfig.IsEETSettings;
                appConfig.OrderSequence = mstAppConfig.OrderSequence;
                appConfig.CreatedBy = mstAppConfig.CreatedBy;
                appConfig.CreatedOn = mstAppConfig.CreatedOn;
                appConfig.ModifiedBy = mstAppConfig.ModifiedBy;
                appConfig.ModifiedOn = mstAppConfig.ModifiedOn;
                #region "Logging"
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, appConfig.TenantCode, (appConfig.CreatedBy != null) ? appConfig.CreatedBy : string.Empty, System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
                #endregion
                // Returns the very instance that was passed in, now overwritten, so the caller's
                // reference already shows the stored values.
                return appConfig;
            }
            catch (Exception exc)
            {
                if (NLogger.CheckExceptionNLog(appConfig.TenantCode, "api"))
                {
                    #region "Logging"
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodInfo.GetCurrentMethod(), new Object[] { appConfig });
                    }
                    var serProperties = NLogger.GetSerializedData(exc, "", "", "", "");
                    NLogger.AddLogDetails(0, appConfig.TenantCode, (appConfig.CreatedBy != null) ? appConfig.CreatedBy : string.Empty, System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(exc.Message), Convert.ToString(exc.StackTrace), serProperties);
                    #endregion
                }
                throw;
            }
        }

        /// <summary>
        /// To Edit Application Configurations
        /// </summary>
        public IList<ApplicationConfiguration> Edit(IList<ApplicationConfiguration> appConfig, string tenantCode)
        {
            try
            {
                #region "Logging"
                // Reads appConfig[0] before any work, so the list must hold at least one item; its
                // ModifiedBy names the user for all log entries of the batch.
                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, (appConfig[0].ModifiedBy != null) ? appConfig[0].ModifiedBy : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodInfo.GetCurrentMethod(), new Object[] { appConfig });
                    NLogger.AddLogDetails(0, tenantCode, (appConfig[0].ModifiedBy != null) ? appConfig[0].ModifiedBy : string.Empty, System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                #endregion
                // One entity instance is reused for every update in the loop below, with only Key,
                // Value, ModifiedBy and ModifiedOn rewritten on each pass.
                ApplicationConfiguration mstConfig = new ApplicationConfiguration();
                List<MstApplicationConfiguration> lstData = new List<MstApplicationConfiguration>();
                List<ApplicationConfiguration> models = new List<ApplicationConfiguration>();
                // Keys are lowercased before comparison, so "EnableADAuthentication" and
                // "enableadauthentication" both match; SingleOrDefault throws
                // InvalidOperationException if two items match, and a null Key throws on ToLower.
                var adAuthenticationSetting = appConfig.Where(a => a.Key.ToLower() == "enableadauthentication").SingleOrDefault();
                bool isAdValid = true;
                // Only the exact text "true" triggers the directory check; "True" or "1" skips it,
                // and the flag is then normalized to "false" in the loop.
                if (adAuthenticationSetting != null && adAuthenticationSetting.Value == "true")
                {
                    // Built only from items in this request, so directory settings not sent in the
                    // same batch are passed to the check as null.
                    Dictionary<string, string> adUserDict = new Dictionary<string, string>();
                    adUserDict.Add("TenantCode", tenantCode);
                    // Always "true" at this point, because it repeats the lookup that just passed
                    // the condition above.
                    adUserDict.Add("VerifyADSetUp", appConfig.Where(a => a.Key.ToLower() == "enableadauthentication").Select(a => a.Value).SingleOrDefault());
                    adUserDict.Add("ADLDAPPath", appConfig.Where(a => a.Key.ToLower() == "adldappath").Select(a => a.Value).SingleOrDefault());
                    adUserDict.Add("ADUserName", appConfig.Where(a => a.Key.ToLower() == "adusername").Select(a => a.Value).SingleOrDefault());
                    // The check sees the password exactly as sent, because encryption happens only
                    // later in the save loop.
                    adUserDict.Add("ADPassword", appConfig.Where(a => a.Key.ToLower() == "adpassword").Select(a => a.Value).SingleOrDefault());
                    adUserDict.Add("ADRoot", appConfig.Where(a => a.Key.ToLower() == "adroot").Select(a => a.Value).SingleOrDefault());
                    adUserDict.Add("ADFilter", appConfig.Where(a => a.Key.ToLower() == "adfilter").Select(a => a.Value).SingleOrDefault());
                    adUserDict.Add("ValidationType", appConfig.Where(a => a.Key.ToLower() == "validationtype").Select(a => a.Value).SingleOrDefault());
                    UserManager _objUserMgr = new UserManager();
                    try
                    {
                        // An exception from the directory lookup marks the setup as invalid and is
                        // passed on to the caller, so the failed edit is reported.
                        _objUserMgr.GetADUserList(adUserDict, tenantCode, appConfig[0].ModifiedBy);
                    }
                    catch
                    {
                        isAdValid = false;
                        throw;
                    }
                }
                // isAdValid is cleared only right before a rethrow, so reaching this test means
                // the flag was absent, not exactly "true", or the directory check passed.
                if (adAuthenticationSetting == null || isAdValid)
                {
                    GeneratePassword generatePassword = new GeneratePassword();
                    // Items are processed and saved one at a time in list order; an exception part
                    // way leaves earlier items already updated.
                    foreach (var item in appConfig)
                    {
                        // Lowercasing makes the special cases match whatever casing the caller
                        // used for the key.
                        switch (item.Key.ToLower())
                        {
                            case "isssl":
                                // Any value other than exactly "true" is stored as "false":
                                // "TRUE", "yes" or null all become "false".
                                if (item.Value != "true")
                                    item.Value = "false";
                                break;
                            // Same normalization as the SSL flag, so the stored AD switch is
                            // always either "true" or "false".
                            case "enableadauthentication":
                                if (item.Value != "true")
                                    item.Value = "false";
                                break;
                            case "adpassword":
                                // The item's own Value is overwritten, so after the call the
                                // caller's list holds the encrypted text, not the entered
                                // password.
                                item.Value = generatePassword.Encrypt(item.Value);
                                break;
                        }
                        // Only these four fields are sent with each update; the other entity
                        // fields keep whatever the reused instance already held.
                        mstConfig.Key = item.Key;
                        mstConfig.Value = item.Value;
                        mstConfig.ModifiedBy = item.ModifiedBy;
                        mstConfig.ModifiedOn = item.ModifiedOn;
                        // One repository call per item, using the tenant code argument rather than
                        // the items' TenantCode.
                        _repoAppConfig.UpdateAppConfig(mstConfig, tenantCode);
                    }

                    // Reloads all of the tenant's rows after the updates; the returned list has
                    // one entry per stored row.
                    var lstAppConfig = _repoAppConfig.GetAll(tenantCode);
                    foreach (var item in lstAppConfig)
                    {
                        ApplicationConfiguration config = new ApplicationConfiguration();
                        config.Company = mstConfig.Company;
                        config.Module = mstConfig.Module;
                        config.ControlType = mstConfig.ControlType;
                        config.Key = mstConfig.Key;
                        config.Value = mstConfig.Value;
                        config.Description = mstConfig.Description;
                        config.GroupType = mstConfig.GroupType;
                        config.IsEETSettings = mstConfig.IsEETSettings;
                        config.OrderSequence = mstConfig.OrderSequence;
                        config.IsVisible = mstConfig.IsVisible;
                        config.DefaultValue = mstConfig.DefaultValue;
                        config.CreatedBy = mstConfig.CreatedBy;
                        config.CreatedOn = mstConfig.CreatedOn;
                        config.ModifiedBy = mstConfig.ModifiedBy;
                        config.ModifiedOn = mstConfig.ModifiedOn;
                        models.Add(config);
                    }
                    #region "Logging"
                    if (addNLog)
                    {
                        NLogger.AddLogDetails(0, appConfig[0].TenantCode, (appConfig[0].ModifiedBy != null) ? appConfig[0].ModifiedBy : string.Empty, System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                    }
                    #endregion
                    return models;
                }

                #region "Logging"
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, appConfig[0].TenantCode, (appConfig[0].ModifiedBy != null) ? appConfig[0].ModifiedBy : string.Empty, System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
                #endregion
                // A failed directory lookup throws above, so nothing is saved and the caller gets
                // the error instead of this list.
                return appConfig;
            }
            catch (Exception exc)
            {
                if (NLogger.CheckExceptionNLog(appConfig[0].TenantCode, "api"))
                {
                    #region "Logging"
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodInfo.GetCurrentMethod(), new Object[] { appConfig });
                    }
                    var serProperties = NLogger.GetSerializedData(exc, "", "", "", "");
                    NLogger.AddLogDetails(0, appConfig[0].TenantCode, (appConfig[0].ModifiedBy != null) ? appConfig[0].ModifiedBy : string.Empty, System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(exc.Message), Convert.ToString(exc.StackTrace), serProperties);
                    #endregion
                }
                throw;
            }
        }

        /// <summary>
        /// To Delete Application Configuration by id
        /// </summary>
        public void Delete(int appConfigId, string tenantCode, string currentUser)
        {
            try
            {
                #region "Logging"
                // Same tracing rule as the readers, with a null currentUser logged as an empty
                // string.
                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, (currentUser != null) ? currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodInfo.GetCurrentMethod(), new Object[] { appConfigId, tenantCode, currentUser });
                    NLogger.AddLogDetails(0, tenantCode, (currentUser != null) ? currentUser : string.Empty, System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                #endregion
                // The id goes straight to the generic repository; this layer does not check first
                // whether the row exists.
                _repoAppConfig.Delete(appConfigId, tenantCode);
                #region "Logging"
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, tenantCode, (currentUser != null) ? currentUser : string.Empty, System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
                #endregion
            }
            catch (Exception exc)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    #region "Logging"
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodInfo.GetCurrentMethod(), new Object[] { appConfigId, tenantCode, currentUser });
                    }
                    var serProperties = NLogger.GetSerializedData(exc, "", "", "", "");
                    NLogger.AddLogDetails(0, tenantCode, (currentUser != null) ? currentUser : string.Empty, System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(exc.Message), Convert.ToString(exc.StackTrace), serProperties);
                    #endregion
                }
                throw;
            }
        }

        /// <summary>
        /// Sends a test mail with the given mail settings.
        /// </summary>
        /// <param name="tenantCode"></param>
        /// <returns></returns>
        public bool TestMail(string tenantCode, string isSsl, string fromEmail, string userName, string password, string emailId, string host, string portNo, string currentUser, string IsSMTPAuth, string tenantId, string clientId, string clientSecretKey)
        {
            try
            {
                #region "Logging"
                // Tracing depends on tenant and user switches as elsewhere, with a null user
                // logged as empty.
                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, (currentUser != null) ? currentUser : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    // The logged parameters are sender, host, port, tenant and user only;
                    // userName, password and the client secret are not in the logged text.
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodInfo.GetCurrentMethod(), new Object[] { fromEmail, host, portNo, tenantCode, currentUser });
                    NLogger.AddLogDetails(0, tenantCode, (currentUser != null) ? currentUser : string.Empty, System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                #endregion
                // Mail is sent through a new EmailManager with the settings passed in, not the
                // tenant's stored configuration.
                EmailManager manager = new EmailManager();
                LocalRepository _localRepository = new LocalRepository(new ConnectionSetting().SetContext(tenantCode));
                GeneratePassword generatePassword = new GeneratePassword();
                // The message goes to the single address in emailId, with an empty copy list.
                var toAddress = new List<string>();
                var ccAddress = new List<string>();
                toAddress.Add(emailId);
                // The subject embeds the sender address, and the body repeats the recipient
                // address, so the test mail shows both values that were configured.
                var subject = "Requests from " + fromEmail + " are now setup & ready to use";
                var body = "Congratulations ! The email channel  for your Service desk has now been setup successfully.  "
                    + "<br/>This request comes from the test email that is automatically sent to your email address " + emailId +
                    ". <br/> <br/>Regards <br/> Web Store";
                // Passes the SMTP settings and the client credentials through unchanged, exactly
                // as received as strings.
                manager.SendEmail(host, isSsl, portNo, userName, password, toAddress, ccAddress, subject, body, fromEmail, null, IsSMTPAuth, clientId, tenantId, clientSecretKey);
                #region "Logging"
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, tenantCode, (currentUser != null) ? currentUser : string.Empty, System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
                #endregion
            }
            catch (Exception exc)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    #region "Logging"
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodInfo.GetCurrentMethod(), new Object[] { fromEmail, host, portNo, tenantCode, currentUser });
                    }
                    var serProperties = NLogger.GetSerializedData(exc, "", "", "", "");
                    NLogger.AddLogDetails(0, tenantCode, (currentUser != null) ? currentUser : string.Empty, System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(exc.Message), Convert.ToString(exc.StackTrace), serProperties);
                    #endregion
                }
                // Unlike most methods here, a send failure is logged and swallowed, so callers
                // learn of it only through the false result.
                return false;
            }
            // Reached only when SendEmail returned without throwing.
            return true;
        }

        #region "Add Settings to appsetting from Setup gui partial"
        /// <summary>
        /// Method to Update app settings
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        public eForms.Data.Local.Models.MstCompanyAndServiceCenterDetail UpdateAppSettings(Dictionary<string, object> dictionary)
        {
            try
            {
                #region "Logging"
                // "TenantCode" must be present and non-null, since ToString is called on it;
                // "CreatedBy" is optional and falls back to an empty string for logging.
                bool addNLog = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("CreatedBy") && dictionary["CreatedBy"] != null) ? dictionary["CreatedBy"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodInfo.GetCurrentMethod(), new Object[] { dictionary });
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("CreatedBy") && dictionary["CreatedBy"] != null) ? dictionary["CreatedBy"].ToString() : string.Empty, System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                #endregion
                // Connection context is chosen from the tenant code in the same dictionary that is
                // later passed whole to the repository.
                LocalRepository _localRepository = new LocalRepository(new ConnectionSetting().SetContext(dictionary["TenantCode"].ToString()));
                #region "Logging"
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("CreatedBy") && dictionary["CreatedBy"] != null) ? dictionary["CreatedBy"].ToString() : string.Empty, System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
                #endregion
                // All keys of the dictionary go to the repository as one call, and its returned
                // company and service center detail is passed back unchanged.
                return _localRepository.UpdateAppSettings(dictionary);

            }
            catch (Exception exc)
            {
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    #region "Logging"
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodInfo.GetCurrentMethod(), new Object[] { dictionary });
                    }
                    var serProperties = NLogger.GetSerializedData(exc, "", "", "", "");
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), (dictionary.ContainsKey("CreatedBy") && dictionary["CreatedBy"] != null) ? dictionary["CreatedBy"].ToString() : string.Empty, System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(exc.Message), Convert.ToString(exc.StackTrace), serProperties);
                    #endregion
                }
                throw;
            }
        }

        #endregion

        #region "Add Update Config Group Action"
        /// <summary>
        /// updates group from back end.
        /// </summary>
        /// <param name="groupName"></param>
        /// <param name="isDelete"></param>
        /// <returns></returns>
        public bool UpdateConfigGroup(string groupName, bool isDelete, string newName, string modBy, string tenantCode)
        {
            try
            {
                #region "Logging"
                // modBy is passed to the trace check and log entries as given, with no null
                // fallback, unlike the methods that guard currentUser.
                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, modBy, LoggingConstants.CALL_FROM_AD);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodInfo.GetCurrentMethod(), new Object[] { groupName, isDelete, newName, modBy, tenantCode });
                    NLogger.AddLogDetails(0, tenantCode, modBy, System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                #endregion
                LocalRepository _localRepository = new LocalRepository(new ConnectionSetting().SetContext(tenantCode));
                // isDelete selects the action: true deletes the group named groupName and ignores
                // newName; false renames groupName to newName.
                if (isDelete)
                {
                    // modBy is passed twice, once ahead of the tenant code and once after it,
                    // matching the repository method's parameter order.
                    _localRepository.DeleteGroup(groupName, modBy, tenantCode, modBy);
                    #region "Logging"
                    if (addNLog)
                    {
                        NLogger.AddLogDetails(0, tenantCode, modBy, System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                    }
                    #endregion
                    return true;
                }
                else
                {
                    // Same argument pattern as the delete call, with newName added after the
                    // current group name.
                    _localRepository.UpdateGroupName(groupName, newName, modBy, tenantCode, modBy);
                    #region "Logging"
                    if (addNLog)
                    {
                        NLogger.AddLogDetails(0, tenantCode, modBy, System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                    }
                    #endregion
                    return true;
                }
            }
            catch (Exception exc)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    #region "Logging"
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodInfo.GetCurrentMethod(), new Object[] { groupName, isDelete, newName, modBy, tenantCode });
                    }
                    // modBy is passed to GetSerializedData here, where most other methods pass an
                    // empty string.
                    var serProperties = NLogger.GetSerializedData(exc, modBy, "", "", "");
                    NLogger.AddLogDetails(0, tenantCode, modBy, System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(exc.Message), Convert.ToString(exc.StackTrace), serProperties);
                    #endregion
                }
                // Exceptions do not propagate from this method; a failed delete or rename becomes
                // false, and success on either path returns true.
                return false;
            }
        }
        #endregion

        #region "Get Modules"
        /// <summary>
        /// Builds dropdown items for every module of the tenant.
        /// </summary>
        public List<SelectListItem> GetAllModules(string tenantCode, string currentUser)   //This Method is used to get all modules
        {
            try
            {
                #region "Logging"
                // currentUser is used unguarded here, so a null value reaches the trace check as
                // null.
                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser, LoggingConstants.CALL_FROM_AD);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodInfo.GetCurrentMethod(), new Object[] { tenantCode, currentUser });
                    NLogger.AddLogDetails(0, tenantCode, currentUser, System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                #endregion
                LocalRepository _localRepository = new LocalRepository(new ConnectionSetting().SetContext(tenantCode));
                List<MstModule> listOfModules = new List<MstModule>();
                // The empty list created above is replaced by the repository result.
                listOfModules = _localRepository.GetModules();
                #region "Logging"
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, tenantCode, currentUser, System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source, "", "", "", "", "");
                }
                #endregion
                // Each module becomes one item with its name as text and its id as a string value;
                // module 3 named "HR" gives Text "HR" and Value "3".
                return listOfModules.Select(x => new SelectListItem { Text = x.ModuleName, Value = x.ModuleId.ToString() }).ToList();
            }
            catch (Exception exc)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    #region "Logging"
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodInfo.GetCurrentMethod(), new Object[] { tenantCode, currentUser });
                    }
                    var serProperties = NLogger.GetSerializedData(exc, currentUser, "", "", "");
                    NLogger.AddLogDetails(0, tenantCode, currentUser, System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(exc.Message), Convert.ToString(exc.StackTrace), serProperties);
                    #endregion
                }
                throw;
            }
        }
        #endregion

        /// <summary>
        /// Method to add settings
        /// </summary>
        /// <param name="appConfigs"></param>
        public void AddSettings(List<ApplicationConfiguration> appConfigs)
        {
            try
            {
                // An empty list does nothing and writes no log entries; a null list throws
                // ArgumentNullException from Count.
                if (appConfigs.Count() > 0)
                {
                    #region "Logging"
                    // The first item supplies tenant and creator for the whole batch, so every
                    // setting is assumed to belong to the same tenant and user.
                    bool addNLog = NLogger.CheckEnableNLog(appConfigs[0].TenantCode, "api") && NLogger.CheckUserTraceNLog(appConfigs[0].TenantCode, appConfigs[0].CreatedBy, LoggingConstants.CALL_FROM_AD);
                    if (addNLog)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodInfo.GetCurrentMethod(), new Object[] { appConfigs });
                        NLogger.AddLogDetails(0, appConfigs[0].TenantCode, appConfigs[0].CreatedBy, System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                    }
                    #endregion
                    // The connection context also comes from the first item's tenant code.
                    LocalRepository _localRepository = new LocalRepository(new ConnectionSetting().SetContext(appConfigs[0].TenantCode));
                    // The whole list is handed to the repository in one call, with the first
                    // item's tenant and creator passed as separate arguments.
                    _localRepository.AddNewSettings(appConfigs, appConfigs[0].TenantCode, appConfigs[0].CreatedBy);
                    #region "Logging"
                    if (addNLog)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodInfo.GetCurrentMethod(), new Object[] { appConfigs });
                        NLogger.AddLogDetails(0, appConfigs[0].TenantCode, appConfigs[0].CreatedBy, System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                    }
                    #endregion
                }

            }
            catch (Exception exc)
            {
                if (NLogger.CheckExceptionNLog(appConfigs[0].TenantCode, "api"))
                {
                    #region "Logging"
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodInfo.GetCurrentMethod(), new Object[] { appConfigs });
                    }
                    var serProperties = NLogger.GetSerializedData(exc, appConfigs[0].CreatedBy, "", "", "");
                    NLogger.AddLogDetails(0, appConfigs[0].TenantCode, appConfigs[0].CreatedBy, System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(exc.Message), Convert.ToString(exc.StackTrace), serProperties);
                    #endregion
                }
                throw;
            }
        }

        #region "Get App Config On Login"
        /// <summary>
        /// Returns the configuration subset needed before a user has signed in, so it takes only a
        /// tenant code.
        /// </summary>
        public List<ApplicationConfiguration> GetAppConfigOnLogin(string tenantCode)   //This Method is used to get the Application Configuration needed at login
        {
            try
            {
                #region "Logging"
                // No user is known at this point, so an empty string stands in for the user in
                // tracing and log entries.
                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, "", LoggingConstants.CALL_FROM_AD);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodInfo.GetCurrentMethod(), new Object[] { tenantCode });
                    NLogger.AddLogDetails(0, tenantCode, "", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                #endregion
                List<ApplicationConfiguration> models = new List<ApplicationConfiguration>();

                // A null result skips the filter and the loop, giving an empty list.
                var lstAppConfig = _repoAppConfig.GetAll(tenantCode);
                if (lstAppConfig != null)
                {
                    // Keys are matched exactly and case-sensitively. This set shares five keys
                    // with GetConfigLocalizeValues and adds CheckUserSessionExists, Version and
                    // CacheTimeOut; the filter runs lazily when the loop enumerates it.
                    lstAppConfig = lstAppConfig.Where(x => x.Key == "EnableADAuthentication"
                        || x.Key == "MessageDelay"
                        || x.Key == "CheckUserSessionExists"
                        || x.Key == "ValidationType"
                        || x.Key == "ShowPassword"
                        || x.Key == "Version"
                        || x.Key == "EnableAzureADAuthentication"
                        || x.Key == "CacheTimeOut");
                    foreach (var item in lstAppConfig)
                    {
                        // Only id, key, value, description, group type and the audit fields are
                        // copied; Company, Module, ControlType, IsVisible and the other fields
                        // stay at their defaults.
                        ApplicationConfiguration config = new ApplicationConfiguration();
                        config.ApplicationConfigurationId = item.ApplicationConfigurationId;
                        config.Key = item.Key;
                        config.Value = item.Value;
                        config.Description = item.Description;
                        config.GroupType = item.GroupType;
                        config.CreatedBy = item.CreatedBy;
                        config.CreatedOn = item.CreatedOn;
                        config.ModifiedBy = item.ModifiedBy;
                        config.ModifiedOn = item.ModifiedOn;
                        models.Add(config);
                    }
                }
                #region "Logging"
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(System.Reflection.MethodInfo.GetCurrentMethod(), new Object[] { tenantCode });
                    NLogger.AddLogDetails(0, tenantCode, "", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }
                #endregion
                return models;
            }
            catch (Exception exc)
            {
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    #region "Logging"
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(System.Reflection.MethodInfo.GetCurrentMethod(), new Object[] { tenantCode });
                    }
                    var serProperties = NLogger.GetSerializedData(exc, "", "", "", "");
                    NLogger.AddLogDetails(0, tenantCode, "", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(exc.Message), Convert.ToString(exc.StackTrace), serProperties);
                    #endregion
                }
                throw;
            }
        }
        #endregion

    }
}
