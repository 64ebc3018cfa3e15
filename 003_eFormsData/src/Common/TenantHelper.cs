/*
 * Caches each tenant's TenantData in a process-wide dictionary keyed by tenant code. On first
 * request it fills the entry by calling a stored procedure on DefaultConfig's default connection.
 * Instance hands out one lazily created object, and each dictionary access except IsTenantNull
 * takes the shared padlock. The explicit ITenantHelper method returns the same data as JSON, the
 * form DBHelper's string-and-type constructor deserializes. DefaultConfig must have been
 * constructed before the first cache miss.
 */
using eForms.Data.Local;
using eForms.Model.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace eForms.Data.Common
{
    public sealed class TenantHelper : ITenantHelper
    {
        /// <summary>
        /// Static and shared by all callers; reads and writes here are taken under the padlock.
        /// </summary>
        private static Dictionary<string, TenantData> tenantDictionary = new Dictionary<string, TenantData>();
        private static TenantHelper instance = null;
        private static readonly object padlock = new object();

        public static TenantHelper Instance
        {
            get
            {
                // The lock keeps two threads from each creating an instance on first access.
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new TenantHelper();
                    }
                    return instance;
                }
            }
        }

        string ITenantHelper.GetTenantData(string tenantCode)
        {
            return JsonConvert.SerializeObject(GetTenantData(tenantCode));
        }

        public bool IsTenantExist(string tenantCode)
        {
            lock (padlock)
            {
                return tenantDictionary.ContainsKey(tenantCode);
            }
        }

        public bool IsTenantNull()
        {
            return tenantDictionary == null;
        }

        /// <summary>
        /// A hit returns the cached object itself, so changes one caller makes are seen by all
        /// later callers. A miss queries the database and caches the result. If the tenant is not
        /// found, null is returned and nothing is cached, so the next call queries again. A null
        /// tenantCode throws ArgumentNullException from the dictionary.
        /// </summary>
        public TenantData GetTenantData(string tenantCode)
        {
            TenantData tenantData = new TenantData();
            if (!IsTenantNull() && IsTenantExist(tenantCode))
            {
                lock (padlock)
                {
                    tenantData = tenantDictionary.GetValueOrDefault(tenantCode);
                }
            }
            else
            {
                DBHelper dbHelper = new DBHelper(tenantCode);
                tenantData = GetTenantDataFromDB(tenantCode);
                if (tenantData != null)
                {
                    AddTenantData(tenantData);
                }
            }

            return tenantData;
        }

        /// <summary>
        /// Replaces any entry already held for the same code, so the newest data wins. Both
        /// branches set isSuccess, so it returns true unless Add throws, for example on a null
        /// TenantCode.
        /// </summary>
        public bool AddTenantData(TenantData tenantData)
        {
            bool isSuccess = false;
            lock (padlock)
            {
                if (tenantDictionary.ContainsKey(tenantData.TenantCode))
                {
                    tenantDictionary.Remove(tenantData.TenantCode);
                    tenantDictionary.Add(tenantData.TenantCode, tenantData);
                    isSuccess = true;
                }
                else
                {
                    tenantDictionary.Add(tenantData.TenantCode, tenantData);
                    isSuccess = true;
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// Reads every matching row but keeps only the last, since each loop pass builds a fresh
        /// TenantData, and returns null when no rows come back. A NULL column becomes an empty
        /// string through DBNull's ToString, and a column missing from the result throws.
        /// </summary>
        private TenantData GetTenantDataFromDB(string tenantCode)
        {
            try
            {
                TenantData data = null;
                DBHelper dbHelper = new DBHelper(DefaultConfig.GetConnectionString());
                DBPropertyLocal objLocal = new DBPropertyLocal(DefaultConfig.OwnerName, DefaultConfig.ProviderName, string.Empty, string.Empty, string.Empty);
                List<DbParameter> parameters = new List<DbParameter>
                {
                    dbHelper.GetParameter(DBParameterLocal.TenantCode,tenantCode),
                };
                // Disposing the reader also closes the connection GetDataReader opened.
                using (DbDataReader reader = dbHelper.GetDataReader(DBPropertyLocal.GetTenantData, parameters))
                {
                    if (reader != null && reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            data = new TenantData();
                            data.TenantCode = reader["TenantCode"].ToString();
                            data.TenantDesc = reader["TenantDesc"].ToString();
                            data.eServicePlusConnString = reader["eServicePlusConnString"].ToString();
                            data.ERPConnString = reader["ERPConnString"].ToString();
                            data.eSchedulerConnString = reader["eSchedulerConnString"].ToString();
                            data.eServiceTechConnString = reader["eServiceTechConnString"].ToString();
                            data.eServiceJobConnString = reader["eServiceJobConnString"].ToString();
                            data.HangFireConnString = reader["HangFireConnString"].ToString();
                            data.BramevanAuditConnString = reader["BramevanAuditConnString"].ToString();
                            data.eFormsConnString = reader["eFormsConnString"].ToString();
                            data.eInspectionConnString = reader["eInspectionConnString"].ToString();
                            data.ExtendDbOwner = reader["ExtendDbOwner"].ToString();
                            data.LocalDbOwner = reader["LocalDbOwner"].ToString();
                            data.LocalDbProvider = reader["LocalDbProvider"].ToString();
                            data.ExtendDbProvider = reader["ExtendDbProvider"].ToString();
                            data.LicenseKey = reader["LicenseKey"].ToString();
                            data.eInspectionPlusConnString = reader["eInspectionPlusConnString"].ToString();
                            data.eFormsNLogConnString = reader["eFormsNLogConnString"].ToString();
                        }
                    }
                }

                return data;
            }
            catch (Exception)
            {

                throw;
            }
        }
    }
}
