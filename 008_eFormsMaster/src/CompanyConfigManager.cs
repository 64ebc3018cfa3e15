/*
 * Pages through a tenant's company configuration rows and copies each one into a CompanyConfig
 * result, wrapping the work in optional NLogger tracing. The repository and the distributed cache
 * come in through the constructor. On each call, GetAllCompConfig decides whether to log its start
 * and end. On failure it logs the exception when exception logging is on for the tenant, then
 * rethrows. methodInput lives on the instance, so its value carries over from one call to the
 * next.
 */
using eForms.Data.Local;
using eForms.Logging;
using eForms.Model.Master;
using Microsoft.Extensions.Caching.Distributed;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using eForms.Common;

using eForms.Data.Local.Models;

namespace eForms.Master
{
    public class CompanyConfigManager
    {
        GenericRepository<MstCompanyConfiguration> objCompConfig;
        private readonly IDistributedCache _distributedCache;
       
        private bool addNLog = false;
        /// <summary>
        /// Holds the formatted parameters of the last logged call; the exception path reuses this
        /// text whenever it is not empty.
        /// </summary>
        private string methodInput = string.Empty;
        /// <summary>
        /// Passed to every log entry as the source label.
        /// </summary>
        private string source = "BAL";

        public CompanyConfigManager(GenericRepository<MstCompanyConfiguration> repoCompConfig, IDistributedCache distributedCache)
        {
            try
            {
                objCompConfig = repoCompConfig;
                _distributedCache = distributedCache;
                NLogger nLoggerClient = new NLogger(_distributedCache);
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Get all company configuration
        /// </summary>
        /// <param name="tenantCode"></param>
        /// <param name="pageNumber"></param>
        /// <param name="pageSize"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public List<CompanyConfig> GetAllCompConfig(string tenantCode,int pageNumber, int pageSize, string filter)
        {
            try
            {
                // Start and end entries are written only when both API logging and user-trace
                // logging are enabled for the tenant; this local makes that decision for the
                // current call only.
                bool addNLog = NLogger.CheckEnableNLog(tenantCode, "api") && NLogger.CheckUserTraceNLog(tenantCode, "", LoggingConstants.CALL_FROM_COMMON);
                if (addNLog)
                {
                    methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { tenantCode,pageNumber, pageSize, filter });
                    NLogger.AddLogDetails(0, tenantCode, "", MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_START, source, methodInput);
                }

                var compConfig = new List<CompanyConfig>();
                var compList = new List<MstCompanyConfiguration>();

                int totalRows;
                // Reads one page sorted by CompanyId ascending, passing null in the filter
                // position; pageNumber and pageSize go straight to the repository. totalRows
                // receives a count that is not returned to the caller.
                foreach (var comp in objCompConfig.Get(tenantCode, new SortExpression<MstCompanyConfiguration>(m => m.CompanyId, ListSortDirection.Ascending), out totalRows, null, pageNumber, pageSize))
                {
                    // Copies only these eight fields, and the audit fields are carried over
                    // exactly as stored.
                    var cc = new CompanyConfig
                    {
                        CompanyId = comp.CompanyId,
                        Company = comp.Company,
                        EmployeeShiftType = comp.EmployeeShiftType,
                        EmployeeShiftHrs = comp.EmployeeShiftHrs,
                        CreatedBy=comp.CreatedBy,
                        CreatedOn=comp.CreatedOn,
                        ModifiedBy=comp.ModifiedBy,
                        ModifiedOn=comp.ModifiedOn
                    };
                    compConfig.Add(cc);
                }

                // The end entry reuses the decision made at the start, so a call that began
                // without logging also ends without it.
                if (addNLog)
                    NLogger.AddLogDetails(0, tenantCode, "", MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_END, source);

                return compConfig;
            }
            catch (System.Exception ex)
            {
                // Exception logging has its own switch, separate from the start and end tracing
                // above.
                if (NLogger.CheckExceptionNLog(tenantCode, "api"))
                {
                    // If an earlier logged call on this instance already set methodInput, that
                    // older text is logged instead of this call's parameters.
                    if (methodInput == string.Empty)
                    {
                        methodInput = NLogger.GetMethodParameters(MethodBase.GetCurrentMethod(), new object[] { tenantCode, pageNumber, pageSize, filter });
                    }

                    var _serializedData = NLogger.GetSerializedData(ex);

                    NLogger.AddLogDetails(0, tenantCode, "", MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, LoggingConstants.MSG_METHOD_EXCEPTION, source, methodInput, "", Convert.ToString(ex.Message), Convert.ToString(ex.StackTrace), _serializedData);
                }
                // Rethrows after logging, keeping the original stack trace.
                throw;
            }
        }
    }
}
