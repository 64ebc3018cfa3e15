/*
 * Reads employee and shift data for one tenant by running stored procedures and mapping the first
 * result table into model lists. Each method resolves the tenant's connection data from the tenant
 * code, builds a DBHelper for the SQL database, adds typed parameters and maps rows by column
 * name. Every method except GetEmployeeDetails wraps this work in NLogger calls: a start entry
 * when API logging and user tracing are both on, an end entry on success, and an exception entry
 * before rethrowing. The methods share the instance field methodInput, which holds the serialized
 * parameters of a logged call.
 */
using eForms.Data.Local;
using System.Collections.Generic;
using System.Data;
using System;
using System.Linq;
using eForms.Model.Master;
using eForms.Data.Local.Models;
using eForms.Data.Common;
using eForms.Logging;
using Microsoft.Extensions.Caching.Distributed;
using System.Reflection;
using eForms.Data.ERP;

namespace eForms.Master
{
    /// <summary>
    /// Holds no connection state between calls; every call does its own tenant lookup and creates
    /// its own DBHelper, so one instance can serve several tenants.
    /// </summary>
    public class EmployeeManager
    {
        /// <summary>
        /// Cache handed to NLogger on construction; it stays null when the parameterless
        /// constructor is used.
        /// </summary>
        private readonly IDistributedCache _distributedCache;
        private bool addNLog = false;
        /// <summary>
        /// Serialized method parameters, written by start-of-method logging and read in the catch
        /// blocks; because it is an instance field, text stored by an earlier call on the same
        /// instance is still present during later calls.
        /// </summary>
        private string methodInput = string.Empty;
        /// <summary>
        /// Layer name stamped as the source on every log entry this class writes.
        /// </summary>
        private string source = "BAL";

        public EmployeeManager() { }

        /// <summary>
        /// Stores the cache and creates an NLogger over it; any exception here is rethrown
        /// unchanged.
        /// </summary>
        public EmployeeManager(GenericRepository<MstApplicationConfiguration> repoAppConfig, GenericRepository<MstEnumData> repoEnumData, IDistributedCache distributedCache)
        {
            try
            {
                _distributedCache = distributedCache;
                NLogger nLogger = new NLogger(_distributedCache);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns one page of employees for a company and a list of service centers, each item
        /// carrying the TotalCount column of its row. Paging, filtering and sorting are optional
        /// inputs.
        /// </summary>
        public List<EmployeeMain> GetAllEmployees(string tenantCode, int pageNumber, int pageSize, string filter, string sorting, string company, string serviceCenterList, string currentUser)
        {
            try
            {
                // Logging runs only when API logging is enabled for the tenant and tracing is on
                // for this user; a null user is checked as an empty string. This local hides the
                // field of the same name.
                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser == null ? string.Empty : currentUser, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    // Parameters are serialized before the start entry so the same text can be
                    // reused in the exception entry.
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), tenantCode, currentUser);
                    NLogger.AddLogDetails(0, tenantCode, currentUser == null ? string.Empty : currentUser, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                List<EmployeeMain> employee = new List<EmployeeMain>();

                ITenantHelper tenantHelper = new TenantHelper();
                // The tenant data returned here is what DBHelper needs to reach this tenant's SQL
                // database.
                string tenantdata = tenantHelper.GetTenantData(tenantCode);
                DBHelper dbHelper = new DBHelper(tenantdata, DBHelper.DatabaseType.SQLDB);

                // Company and service center list are always sent; the list is wrapped in single
                // quotes, so "A,B" is sent as "'A,B'".
                var dbParameters = new List<System.Data.Common.DbParameter>
                {
                    dbHelper.GetParameter(DBParameter.Company, company),
                    dbHelper.GetParameter(DBParameter.ServCntrList, "'" + serviceCenterList + "'")
                };

                // Zero or empty values are not sent at all; for example pageNumber 0 with pageSize
                // 20 adds only the page size parameter.
                if (!string.IsNullOrEmpty(filter)) { dbParameters.Add(dbHelper.GetParameter(DBParameter.SearchCriteria, filter)); }
                if (pageNumber != 0) { dbParameters.Add(dbHelper.GetParameter(DBParameter.PageIndex, pageNumber)); }
                if (pageSize != 0) { dbParameters.Add(dbHelper.GetParameter(DBParameter.PageSize, pageSize)); }
                if (!string.IsNullOrEmpty(sorting)) { dbParameters.Add(dbHelper.GetParameter(DBParameter.Sorting, sorting)); }


                // The DataSet is disposed after mapping; only its first table is read and any
                // further tables are ignored.
                using (DataSet outputDataSet = dbHelper.GetDataSet(DBProperty.GetAllEmployees, dbParameters, System.Data.CommandType.StoredProcedure))
                {
                    // A null set, a set with no tables or a table with no rows yields an empty
                    // list, never null.
                    if (outputDataSet != null && outputDataSet.Tables.Count > 0 && outputDataSet.Tables[0].Rows.Count > 0)
                    {
                        for (int i = 0; i < outputDataSet.Tables[0].Rows.Count; i++)
                        {
                            // Field<int> on TotalCount throws if the column holds DBNull; that
                            // exception reaches the catch below, is logged and rethrown.
                            var employeeData = new EmployeeMain
                            {
                                EmployeeCode = outputDataSet.Tables[0].Rows[i].Field<string>("EmployeeCode"),
                                EmployeeName = outputDataSet.Tables[0].Rows[i].Field<string>("EmployeeName"),
                                ServiceCenter = outputDataSet.Tables[0].Rows[i].Field<string>("ServiceCenter"),
                                TotalCount = outputDataSet.Tables[0].Rows[i].Field<int>("TotalCount"),

                            };
                            employee.Add(employeeData);
                        }
                    }
                }

                // The end entry is written only on success; a failure skips straight to the catch.
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, tenantCode, currentUser == null ? string.Empty : currentUser, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }

                return employee;
            }
            catch (Exception ex)
            {
                // Exception logging has its own tenant switch, separate from the trace check
                // above, so failures can be logged even when start and end entries are off.
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    // Parameters are serialized here only when methodInput is still empty, which
                    // happens when no logged call on this instance has stored text yet.
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), tenantCode, currentUser);
                    }
                    string serializeObject = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(0, tenantCode, currentUser == null ? string.Empty : currentUser, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializeObject);
                }
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
        }
        /// <summary>
        /// Looks up employees of a company by passing prefix as the EmpCode parameter, returning
        /// code, name, mail and the NonSerEmp value per row.
        /// </summary>
        public List<EmployeeDetails> GetEmpCode(string tenantCode, string prefix, string compName, string currentUser)
        {
            try
            {

                // Same gating as in GetAllEmployees: both the tenant API switch and the user trace
                // switch must be on.
                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, currentUser == null ? string.Empty : currentUser, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), tenantCode, currentUser);
                    NLogger.AddLogDetails(0, tenantCode, currentUser == null ? string.Empty : currentUser, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                List<EmployeeDetails> employeeDetails = new List<EmployeeDetails>();

                ITenantHelper tenantHelper = new TenantHelper();
                string tenantdata = tenantHelper.GetTenantData(tenantCode);
                DBHelper dbHelper = new DBHelper(tenantdata, DBHelper.DatabaseType.SQLDB);

                var dbParameters = new List<System.Data.Common.DbParameter>()
                {
                    dbHelper.GetParameter(DBParameter.Company,compName),
                    dbHelper.GetParameter(DBParameter.EmpCode,prefix)
                };

                // After this block employeeDetails holds one item per row of the first table; an
                // empty result leaves the empty list created above.
                using (DataSet outputDataSet = dbHelper.GetDataSet(DBProperty.GetEmployeeCode, dbParameters, System.Data.CommandType.StoredProcedure))
                {
                    if (outputDataSet != null && outputDataSet.Tables.Count > 0 && outputDataSet.Tables[0].Rows.Count > 0)
                    {
                        for (int i = 0; i < outputDataSet.Tables[0].Rows.Count; i++)
                        {
                            employeeDetails = outputDataSet.Tables[0].AsEnumerable().Select(dataRow => new EmployeeDetails
                            {
                                EmployeeCode = dataRow.Field<string>("EmpCode"),
                                EmployeeName = dataRow.Field<string>("EmpName"),
                                EmployeeEmail = dataRow.Field<string>("EmpMail"),
                                NonServiceEmployee = dataRow.Field<int>("NonSerEmp"),
                            }).ToList();
                        }
                    }
                }

                // The end entry is written only when the start entry was, using the same addNLog
                // value.
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, tenantCode, currentUser == null ? string.Empty : currentUser, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
                return employeeDetails;
            }
            catch (Exception ex)
            {
                // Same exception path as GetAllEmployees: log when the tenant switch allows it,
                // then rethrow.
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), tenantCode, currentUser);
                    }
                    string serializeObject = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(0, tenantCode, currentUser == null ? string.Empty : currentUser, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializeObject);
                }
                throw;
            }
        }
        /// <summary>
        /// Fetches one employee's contact and foreman data for a company, with no NLogger calls;
        /// the catch only rethrows. EmployeeCode is left unset on the returned items, so empCode is
        /// the only place the code is held.
        /// </summary>
        public List<EmployeeDetails> GetEmployeeDetails(string tenantCode, string empCode, string compName)
        {
            try
            {

                List<EmployeeDetails> employeeDetail = new List<EmployeeDetails>();
                ITenantHelper tenantHelper = new TenantHelper();
                string tenantdata = tenantHelper.GetTenantData(tenantCode);
                DBHelper dbHelper = new DBHelper(tenantdata, DBHelper.DatabaseType.SQLDB);

                var dbParameters = new List<System.Data.Common.DbParameter>()
                {
                    dbHelper.GetParameter(DBParameter.Company,compName),
                    dbHelper.GetParameter(DBParameter.EmpCode,empCode)
                };

                using (DataSet outputDataSet = dbHelper.GetDataSet(DBProperty.GetEmployeeDetails, dbParameters, System.Data.CommandType.StoredProcedure))
                {
                    // No rows returns the empty list rather than null.
                    if (outputDataSet != null && outputDataSet.Tables.Count > 0 && outputDataSet.Tables[0].Rows.Count > 0)
                    {
                        // Column names differ from GetEmpCode: the mail column here is EmpEmailId,
                        // not EmpMail, and a DBNull NonSerEmp makes Field<int> throw.
                        employeeDetail = outputDataSet.Tables[0].AsEnumerable().Select(dataRow => new EmployeeDetails
                        {
                            EmployeeName = dataRow.Field<string>("EmpName"),
                            EmployeeEmail = dataRow.Field<string>("EmpEmailId"),
                            NonServiceEmployee = dataRow.Field<int>("NonSerEmp"),
                            EmpCulture = dataRow.Field<string>("EmpCulture"),
                            ForemanCode = dataRow.Field<string>("ForemanCode"),
                            ForemanName = dataRow.Field<string>("ForemanName"),
                            ForemanCulture = dataRow.Field<string>("ForemanCulture"),
                            ForemanEmailId = dataRow.Field<string>("ForemanEmailId"),
                            EmpMobile1 = dataRow.Field<string>("EmpMobile1"),
                            EmpMobile2 = dataRow.Field<string>("EmpMobile2"),
                        }).ToList();
                    }
                }

                return employeeDetail;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Reads shifts from values in a key/value bag. TenantCode, DefCompany, DefServiceCen and
        /// EmpCode must be present as keys or the indexer throws KeyNotFoundException; currentUser
        /// is optional, and a missing or null value is logged as an empty string.
        /// </summary>
        public List<Shifts> GetShifts(Dictionary<string, string> dictionary)
        {
            // Declared before the try so that a query with no rows returns an empty list.
            List<Shifts> users = new List<Shifts>();
            try
            {
                bool addNLog = NLogger.CheckEnableNLog(dictionary["TenantCode"].ToString(), "api") && NLogger.CheckUserTraceNLog(dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    // This overload serializes the whole dictionary instead of named arguments.
                    methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), dictionary);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }


                ITenantHelper tenantHelper = new TenantHelper();
                // TenantCode is read from the dictionary on every use; no local copy is kept.
                string tenantdata = tenantHelper.GetTenantData(dictionary["TenantCode"].ToString());
                DBHelper dbHelper = new DBHelper(tenantdata, DBHelper.DatabaseType.SQLDB);

                // A null EmpCode value is sent as an empty string, but the EmpCode key itself must
                // still exist.
                var dbParameters = new List<System.Data.Common.DbParameter>
                {
                    dbHelper.GetParameter(DBParameter.Company, dictionary["DefCompany"].ToString()),
                    dbHelper.GetParameter(DBParameter.ServCntr, dictionary["DefServiceCen"].ToString()),
                    dbHelper.GetParameter(DBParameter.EmpCode, dictionary["EmpCode"] != null ? dictionary["EmpCode"].ToString() : string.Empty),
                };

                using (DataSet outputDataSet = dbHelper.GetDataSet(DBProperty.GetShifts, dbParameters, System.Data.CommandType.StoredProcedure))
                {
                    if (outputDataSet != null && outputDataSet.Tables.Count > 0 && outputDataSet.Tables[0].Rows.Count > 0)
                    {
                        for (int i = 0; i < outputDataSet.Tables[0].Rows.Count; i++)
                        {
                            // Each item keeps only ShiftID and ServiceCenter; a DBNull ShiftID
                            // makes Field<int> throw, which is logged and rethrown below.
                            users = outputDataSet.Tables[0].AsEnumerable().Select(dataRow => new Shifts
                            {
                                ShiftID = dataRow.Field<int>("ShiftID"),
                                ServiceCenter = dataRow.Field<string>("ServiceCenter"),
                            }).ToList();
                        }
                    }
                }

                // End entry on success only, gated by the same addNLog value as the start entry.
                if (addNLog)
                {
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);
                }
                return users;
            }
            catch (Exception ex)
            {
                // Exception logging follows the same pattern as the other methods, again reading
                // the tenant and user from the dictionary.
                if (NLogger.CheckExceptionNLog(dictionary["TenantCode"].ToString(), "api"))
                {
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodInfo.GetCurrentMethod(), dictionary);
                    }
                    string serializeObject = NLogger.GetSerializedData(ex);
                    NLogger.AddLogDetails(0, dictionary["TenantCode"].ToString(), dictionary.ContainsKey("currentUser") && dictionary["currentUser"] != null ? dictionary["currentUser"].ToString() : string.Empty, MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, string.Empty, Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), serializeObject);
                }
                // Rethrows the original exception with its stack trace intact.
                throw;
            }
        }
    }
}
