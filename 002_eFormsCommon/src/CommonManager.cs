/*
 * Builds and escapes JSON text, wraps two JSON serializers, cleans file names and looks up tenant
 * data. GetModuleName and GetActivityName each keep a name dictionary for the whole process behind
 * their own lock. They reload it from the tenant's local database through a stored procedure when
 * the tenant, or for activities the module, differs from the last load. GetCompanyList,
 * GetServiceCenterList and GetEquipOfficeList query the tenant's ERP database on every call, map
 * each reader row to a model object, and return an empty list when there are no rows.
 * ModifyJsonProperty and AddJsonProperty edit top-level properties of a JSON object with Json.NET.
 */
using eForms.Data.Common;
using eForms.Data.ERP;
using eForms.Data.Local;
using eForms.Model.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;

namespace eForms.Common
{
    public class CommonManager
    {
        /// <summary>
        /// Reassigned by each list method before it is used, so it only holds the helper from the
        /// latest call on this instance.
        /// </summary>
        TenantHelper tenantHelper;

        /// <summary>
        /// Writes t into a memory stream through a DataContractJsonSerializer built for T, then
        /// decodes the written bytes as UTF-8.
        /// </summary>
        public static string JsonSerializer<T>(T t)
        {
            DataContractJsonSerializer ds = new DataContractJsonSerializer(typeof(T));
            MemoryStream ms = new MemoryStream();

            ds.WriteObject(ms, t);
            string jsonString = Encoding.UTF8.GetString(ms.ToArray());
            ms.Close();
            return jsonString;
        }

        /// <summary>
        /// Null or empty input returns default(T), which is null for reference types, without
        /// touching the serializer; any other text must be valid JSON for T or ReadObject throws.
        /// </summary>
        public static T JsonDeserialize<T>(string jsonString)
        {
            var result = default(T);
            if (jsonString != "" && jsonString != null)
            {
                DataContractJsonSerializer ds = new DataContractJsonSerializer(typeof(T));
                MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(jsonString));
                result = (T)ds.ReadObject(ms);
            }

            return result;
        }
        /// <summary>
        /// Turns a flat string dictionary into one JSON object text by formatting each pair as a
        /// quoted key, a colon and a quoted value, joined with commas. Keys are never escaped, and
        /// every value starts out wrapped in quotes; the Replace chain below then unwraps values
        /// that hold object or array text.
        /// </summary>
        public static string DictionaryToJson(Dictionary<string, string> dict)
        {
            var entries = string.Empty;
            // Matching goes through ToLower, so PartCode and partcode both count. Only these eight
            // keys get their values escaped; any other value goes in as given, so the caller must
            // pass it already escaped or as object or array text.
            var entries1 = dict.Select(d =>
                string.Format("\"{0}\": \"{1}\"", d.Key, string.Join(",", d.Key.ToLower() == "partcode" || d.Key.ToLower() == "partdescription" || d.Key.ToLower() == "customerpartnumber" || d.Key.ToLower() == "customerpartcode" || d.Key.ToLower() == "customerordernumber" || d.Key.ToLower() == "salesordernumber" || d.Key.ToLower() == "invoicenumber"
                || d.Key.ToLower() == "ordernumber" ? EncodeSpecialCharacter(d.Value) : d.Value)));

            // Strips the quotes around object or array values. Example: key L with value ["x","y"]
            // first gives "L": "["x","y"]"; the sequence quote, bracket, quote becomes bracket,
            // quote at both ends, leaving "L": ["x","y"]. A value like [1,2] has no quote beside
            // its brackets and stays a string. The replacements scan the whole output, not only
            // the values.
            return ("{" + string.Join(",", entries1) + "}").Replace("\"{\"", "{\"").Replace("\"}\"", "\"}").Replace("\"[\"", "[\"").Replace("\"]\"", "\"]");
        }
        public static string EncodeSpecialCharacter(string content)
        {
            if (content == null || content.Length == 0)
            {
                return "";
            }

            char c = '\0';
            int i;

            int len = content.Length;

            StringBuilder sb = new StringBuilder(len + 4);
            for (i = 0; i < len; i += 1)
            {
                c = content[i];

                switch (c)
                {
                    case '\"':
                        sb.Append('\\');
                        sb.Append(c);
                        break;
                    case '\\':
                        sb.Append('\\');
                        sb.Append(c);
                        break;
                    case '/':
                        sb.Append('\\');
                        sb.Append(c);
                        break;
                    case '\b':
                        sb.Append("\\b");
                        break;
                    case '\t':
                        sb.Append("\\t");
                        break;
                    case '\n':
                        sb.Append("\\n");
                        break;
                    case '\f':
                        sb.Append("\\f");
                        break;
                    case '\r':
                        sb.Append("\\r");
                        break;
                    default:
                        if (c < ' ')
                        {           
                            string t = "000" + string.Format("{0:X}", (int)c);
                            sb.Append("\\u" + t.Substring(t.Length - 4));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Applies the same escapes as EncodeSpecialCharacter plus one more: a single quote is
        /// replaced by a backslash followed by two single quotes.
        /// </summary>
        public static string EncodeCharacter(string content)
        {
            if (content == null || content.Length == 0)
            {
                return "";
            }

            char c = '\0';
            int i;
         
            int len = content.Length;
          
            StringBuilder sb = new StringBuilder(len + 4);
            for (i = 0; i < len; i += 1)
            {
                c = content[i];

                switch (c)
                {
                    case '\"':
                        sb.Append('\\');
                        sb.Append(c);
                        break;
                    case '\\':
                        sb.Append('\\');
                        sb.Append(c);
                        break;
                    case '/':
                        sb.Append('\\');
                        sb.Append(c);
                        break;
                    case '\b':
                        sb.Append("\\b");
                        break;
                    case '\t':
                        sb.Append("\\t");
                        break;
                    case '\n':
                        sb.Append("\\n");
                        break;
                    case '\f':
                        sb.Append("\\f");
                        break;
                    case '\r':
                        sb.Append("\\r");
                        break;
                    case '\'':
                        // Example: it's becomes it\''s.
                        sb.Append("\\''");
                        break;
                    default:
                        if (c < ' ')
                        {
                            string t = "000" + string.Format("{0:X}", (int)c);
                            sb.Append("\\u" + t.Substring(t.Length - 4));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Cached for the process and reloaded when a different tenant calls.
        /// </summary>
        private static Dictionary<int, string> ModuleList;
        /// <summary>
        /// Tenant whose modules ModuleList holds. It is reset to null before each reload, so a load
        /// that throws leaves it unmatched and the next call reloads.
        /// </summary>
        private static string ModuleListTenant;
        private static readonly object ModuleListLock = new object();
        /// <summary>
        /// Returns the name stored for moduleId for the given tenant, loading all modules with
        /// GetModule into the shared cache first when needed. The whole lookup runs under
        /// ModuleListLock, so concurrent callers wait for a reload to finish instead of reading a
        /// half-filled dictionary.
        /// </summary>
        public static string GetModuleName(int moduleId, string tenantCode)
        {
            string moduleName = "";

            lock (ModuleListLock)
            {
                // Reloads when nothing is cached, when the last load found no rows, or when a
                // different tenant calls; callers that alternate between tenants therefore reload
                // on every call.
                if (ModuleList == null || ModuleList.Count() == 0 || ModuleListTenant != tenantCode)
                {
                    ModuleList = new Dictionary<int, string>();
                    ModuleListTenant = null;

                    using (var dr = new DBHelper(new TenantHelper().GetTenantData(tenantCode)).GetDataReader(DBPropertyLocal.GetModule, null, System.Data.CommandType.StoredProcedure))
                    {
                        if (dr != null)
                        {
                            if (dr.HasRows)
                            {
                                while (dr.Read())
                                {
                                    // If a module id repeats, the name from the first row is kept
                                    // and later rows are skipped.
                                    if (!ModuleList.ContainsKey(Convert.ToInt32(dr["ModuleId"])))
                                    {
                                        ModuleList.Add(Convert.ToInt32(dr["ModuleId"]), Convert.ToString(dr["ModuleName"]));
                                    }
                                }
                            }
                        }
                    }
                    ModuleListTenant = tenantCode;
                }

                // An id missing from the tenant's modules throws KeyNotFoundException; the lock is
                // released as the exception leaves the lock block.
                moduleName = ModuleList[moduleId].ToString();
            }

            return moduleName;
        }
        public static string SerializeObjectUsingNewtonsoft(object jsonObject)
        {
            return JsonConvert.SerializeObject(jsonObject);
        }

        public static T DeserializeObjectUsingNewtonsoft<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
        /// <summary>
        /// Filled once from the platform's invalid file name characters, so the set depends on the
        /// operating system. The field is public and mutable, and RemoveInvalidChar refills it if
        /// it has been set to null.
        /// </summary>
        public static char[] invalidCharArray = Path.GetInvalidFileNameChars();
        public static string RemoveInvalidChar(string invalidString)
        {
            if (invalidCharArray == null)
            {
                invalidCharArray = Path.GetInvalidFileNameChars();
            }

            // Each invalid character is replaced with an underscore; on Windows, a:b?.pdf becomes
            // a_b_.pdf.
            foreach (char invalidC in invalidCharArray)
            {
                invalidString = invalidString.Replace(invalidC.ToString(), "_");
            }

            return invalidString;
        }

        /// <summary>
        /// Size of the file at filePath in MB, rounded to two places (DirectoryFileManager.GetFileSizeinMB).
        /// </summary>
        public static double GetFileSizeinMB(string filePath)
        {
            // A missing file makes FileInfo.Length throw FileNotFoundException, which reaches the
            // caller.
            return new DirectoryFileManager { _filePath = filePath }.GetFileSizeinMB();
        }

        /// <summary>
        /// Cached per process and keyed by activity number; reloaded when the moduleId or tenant
        /// differs from the last load.
        /// </summary>
        private static Dictionary<int, string> ActivityList;
        /// <summary>
        /// Nullable so that the null set during a reload never equals a real moduleId, which forces
        /// the next call to reload.
        /// </summary>
        private static int? ActivityListModuleId;
        private static string ActivityListTenant;
        private static readonly object ActivityListLock = new object();
        /// <summary>
        /// Returns the activity type name for activityId within moduleId for the tenant. When the
        /// module or tenant has changed, it first loads that module's activities with GetActivity
        /// into the shared cache under ActivityListLock.
        /// </summary>
        public static string GetActivityName(int moduleId, int activityId, string tenantCode)
        {
            string activityName = "";

            // Unlike ModuleList, an empty cache is kept and not reloaded for the same module and tenant.
            lock (ActivityListLock)
            {
                if (ActivityList == null || ActivityListModuleId != moduleId || ActivityListTenant != tenantCode)
                {
                    ActivityList = new Dictionary<int, string>();
                    // Both cache keys are cleared before the query, so a load that throws leaves
                    // them null and the next call reloads instead of trusting a partly filled
                    // dictionary.
                    ActivityListModuleId = null;
                    ActivityListTenant = null;

                    DBHelper dbh = new DBHelper(new TenantHelper().GetTenantData(tenantCode));
                    List<System.Data.Common.DbParameter> parameters = new List<System.Data.Common.DbParameter>() { dbh.GetParameter(DBParameterLocal.ModuleId, moduleId) };

                    using (var dr = dbh.GetDataReader(DBPropertyLocal.GetActivity, parameters, System.Data.CommandType.StoredProcedure))
                    {
                        if (dr != null)
                        {
                            if (dr.HasRows)
                            {
                                while (dr.Read())
                                {
                                    // Unlike the module load, a repeated ActivityNo makes Add
                                    // throw ArgumentException, which ends the load with the cache
                                    // keys still null.
                                    ActivityList.Add(
                                        Convert.ToInt32(dr["ActivityNo"]),
                                        Convert.ToString(dr["ActivityTypeName"])
                                    );
                                }
                            }
                        }
                    }

                    ActivityListModuleId = moduleId;
                    ActivityListTenant = tenantCode;
                }

                // An activityId that is not found for this module throws KeyNotFoundException.
                activityName = ActivityList[activityId].ToString();
            }

            return activityName;
        }

        /// <summary>
        /// Reads the company codes from the tenant's ERP database with GetCompanyList; a null
        /// reader or a result with no rows gives an empty list.
        /// </summary>
        public List<Company> GetCompanyList(string tenantCode)
        {
            try
            {
                tenantHelper = new TenantHelper();
                DBHelper dbh = new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.ERP);

                List<Company> CompanyList = new List<Company>();

                using (var dr = dbh.GetDataReader(DBProperty.GetCompanyList, null, System.Data.CommandType.StoredProcedure))
                {
                    if (dr != null)
                    {
                        if (dr.HasRows)
                        {
                            while (dr.Read())
                            {
                                Company _Company = new Company()
                                {
                                    CompanyId = dr["Company"].ToString()
                                };
                                CompanyList.Add(_Company);
                            }
                        }
                    }
                }

                return CompanyList;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// dictionary must hold TenantCode, Company and ServiceCenterList, otherwise the indexer
        /// throws KeyNotFoundException before any query runs. ModuleId defaults to 0 and is passed
        /// to the stored procedure as given.
        /// </summary>
        public List<ServiceCenter> GetServiceCenterList(Dictionary<string, string> dictionary, int ModuleId = 0)
        {
            try
            {
                tenantHelper = new TenantHelper();
                DBHelper dbh = new DBHelper(tenantHelper.GetTenantData(dictionary["TenantCode"]), DBHelper.DatabaseType.ERP);

                List<ServiceCenter> ServiceCenterList = new List<ServiceCenter>();
                List<System.Data.Common.DbParameter> parameters = new List<System.Data.Common.DbParameter>
                {
                    dbh.GetParameter(DBParameter.Company, dictionary["Company"]),
                    dbh.GetParameter(DBParameter.ServCntrList, dictionary["ServiceCenterList"]),
                    dbh.GetParameter(DBParameter.ModuleId, ModuleId)
                };

                using (var dr = dbh.GetDataReader(DBProperty.GetServiceCenterByCompany, parameters, System.Data.CommandType.StoredProcedure))
                {
                    if (dr != null)
                    {
                        if (dr.HasRows)
                        {
                            while (dr.Read())
                            {
                                // ServiceCenterId and ServCntr both take the ServCntr column and
                                // the two name fields take ServCntrDesc; Company is copied from
                                // the request, not read from the row.
                                ServiceCenter _ServiceCenter = new ServiceCenter()
                                {
                                    ServiceCenterId = dr["ServCntr"].ToString(),
                                    ServiceCenterName = dr["ServCntrDesc"].ToString(),
                                    ServCntr = dr["ServCntr"].ToString(),
                                    ServCntrDesc = dr["ServCntrDesc"].ToString(),
                                    Company = dictionary["Company"]
                                };
                                ServiceCenterList.Add(_ServiceCenter);
                            }
                        }
                    }
                }

                return ServiceCenterList;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Needs TenantCode, Company and EquipmentOfficeList in dictionary; each row maps to an
        /// EquipmentOffice whose Company is copied from the request.
        /// </summary>
        public List<EquipmentOffice> GetEquipOfficeList(Dictionary<string, string> dictionary)
        {
            try
            {
                tenantHelper = new TenantHelper();
                DBHelper dbh = new DBHelper(tenantHelper.GetTenantData(dictionary["TenantCode"]), DBHelper.DatabaseType.ERP);

                List<EquipmentOffice> EquipOfficeList = new List<EquipmentOffice>();
                List<System.Data.Common.DbParameter> parameters = new List<System.Data.Common.DbParameter>
                {
                    dbh.GetParameter(DBParameter.Company, dictionary["Company"]),
                    dbh.GetParameter(DBParameter.EquipOfficeList, dictionary["EquipmentOfficeList"])
                };

                using (var dr = dbh.GetDataReader(DBProperty.GetEquipOfficeByCompany, parameters, System.Data.CommandType.StoredProcedure))
                {
                    if (dr != null)
                    {
                        if (dr.HasRows)
                        {
                            while (dr.Read())
                            {
                                EquipmentOffice _EquipOffice = new EquipmentOffice()
                                {
                                    EquipOffice = dr["EquipmentOffice"].ToString(),
                                    EquipOfficeDesc = dr["EquipmentOfficeDesc"].ToString(),
                                    Company = dictionary["Company"]
                                };
                                EquipOfficeList.Add(_EquipOffice);
                            }
                        }
                    }
                }

                return EquipOfficeList;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Modify the json property value if json property exist
        /// </summary>
        /// <param name="jsonString"></param>
        /// <param name="propertyToChange"></param>
        /// <param name="valueToChange"></param>
        /// <returns></returns>
        public static string ModifyJsonProperty(string jsonString, string propertyToChange, string valueToChange)
        {
            // jsonString must be a JSON object, otherwise JObject.Parse throws and the exception
            // is rethrown. The new value is always stored as a JSON string: with {"Qty":1},
            // changing Qty to 2 gives "Qty": "2".
            JObject o;
            bool isModify = false;
            try
            {
                o = JObject.Parse(jsonString);
                // Only the property with exactly this name is changed, so "Id" does not match
                // "CustomerId". Only top-level properties are checked.
                foreach (JProperty x in o.Children())
                {
                    string name = x.Name;
                    if (name == propertyToChange)
                    {
                        x.Value = valueToChange;
                        isModify = true;
                        break;
                    }
                }
                if (!isModify)
                {
                    // A name that is not found is appended as the last property.
                    o.Add(new JProperty(propertyToChange, valueToChange));
                }
            }
            catch
            {
                throw;
            }
            // JObject.ToString returns indented text, so the result is multi-line even when the
            // input was compact.
            return o.ToString();
        }

        /// <summary>
        /// Add a json property
        /// </summary>
        /// <param name="jsonString"></param>
        /// <param name="propertyToAdd"></param>
        /// <param name="valueToSet"></param>
        /// <returns></returns>
        public static string AddJsonProperty(string jsonString, string propertyToAdd, string valueToSet)
        {
            // Unlike ModifyJsonProperty, a name that is already present makes JObject.Add throw
            // ArgumentException; the result is indented JSON.
            JObject o;
            try
            {
                o = JObject.Parse(jsonString);
                o.Add(new JProperty(propertyToAdd, valueToSet));
            }
            catch
            {
                throw;
            }
            return o.ToString();
        }
    }
}
