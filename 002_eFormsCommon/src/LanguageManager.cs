// Ignore Spelling: Utils Precbn

using eForms.Data.Common;
using eForms.Data.Local;
using eForms.Model.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace eForms.Common
{
    /// <summary>
    /// Provides functionality for managing localization.
    /// </summary>
    public class LanguageManager
    {
        /// <summary>
        /// Get localization value for specified key.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="culture">Culture.</param>
        /// <param name="tenantCode">TenantCode.</param>
        /// <returns>Returns localization value.</returns>
        public string GetLocalizationForKey(string key, string culture, string tenantCode)
        {
            try
            {
                var tenantHelper = new TenantHelper();
                // The DBHelper is built on whatever GetTenantData returns for tenantCode, so the
                // lookup runs against that tenant's data. Nothing is cached, so every call repeats
                // this step.
                var cnn = tenantHelper.GetTenantData(tenantCode);
                string result = string.Empty;
                var dbUtil = new DBHelper(cnn);
                var parameters = new List<DbParameter>
                {
                    dbUtil.GetParameter(DBParameterLocal.ResourceKey, key),
                    dbUtil.GetParameter(DBParameterLocal.Culture, culture)
                };
                // The stored procedure gets the resource key and the culture. A null reader or an
                // empty result leaves result as the empty string, so a missing translation comes
                // back as "" rather than null.
                using (var reader = dbUtil.GetDataReader(DBPropertyLocal.GetLocalizationValue, parameters, CommandType.StoredProcedure))
                {
                    if (reader != null)
                    {
                        if (reader.HasRows)
                        {
                            // Every row is read and each one overwrites result. If the procedure
                            // returns several rows for the key, the last row's ResourceValue is
                            // the one returned.
                            while (reader.Read())
                            {
                                string resourcesKey = reader["ResourceKey"].ToString();
                                result = reader["ResourceValue"].ToString();
                            }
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
        /// <summary>
        /// Get all the localization strings for specified culture.
        /// </summary>
        /// <param name="userCulture">Culture.</param>
        /// <param name="tenantCode">TenantCode.</param>
        /// <returns>Returns list of all the localization strings.</returns>
        public List<Localization> GetLocalization(string userCulture, string tenantCode)
        {
            try
            {
                var localizations = new List<Localization>();
                var tenantHelper = new TenantHelper();
                var cnn = tenantHelper.GetTenantData(tenantCode);
                var dbUtil = new DBHelper(cnn);

                var parameters = new List<DbParameter>
                {
                    dbUtil.GetParameter(DBParameterLocal.Culture, userCulture)
                };
                // Only the culture is passed, so the procedure decides which keys belong to the
                // list. A null reader or no rows yields an empty list, never null.
                using (var reader = dbUtil.GetDataReader(DBPropertyLocal.GetLocalizationList, parameters, CommandType.StoredProcedure))
                {
                    if (reader != null)
                    {
                        if (reader.HasRows)
                        {
                            while (reader.Read())
                            {
                                // Rows map one to one onto Localization items in the order the
                                // reader returns them; duplicate keys are kept, not merged.
                                var localization = new Localization
                                {
                                    ResourceKey = reader["ResourceKey"].ToString(),
                                    ResourceValue = reader["ResourceValue"].ToString()
                                };
                                localizations.Add(localization);
                            }
                        }
                    }
                }

                return localizations;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
