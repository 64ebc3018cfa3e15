using eForms.Data.Common;
using eForms.Data.ERP;
using eForms.Data.Local;
using eForms.Data.Local.Models;
using eForms.Model;
using eForms.Model.Master;
using eService.Model.Master;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace eForms.ErrorHandling
{
	/// <summary>
	/// Class for Custom error
	/// </summary>
	public class ErrorLogManager
	{
		GenericRepository<TrnExceptionHandling> objExc;

		/// <summary>
		/// Initializes a new instance of the <see cref="ErrorLogManager" /> class.
		/// </summary>
		public ErrorLogManager()
		{

		}
		/// <summary>
		/// Initializes a new instance of the <see cref="ErrorLogManager" /> class.
		/// </summary>
		/// <param name="repoExc">Repository of type <see cref="GenericRepository{TrnExceptionHandling}" />.</param>
		public ErrorLogManager(GenericRepository<TrnExceptionHandling> repoExc)
		{
			try
			{
				// Initialization.
				objExc = repoExc;
			}
			catch (Exception)
			{
				// Info.
				throw;
			}
		}

		/// <summary>
		/// Add custom error.
		/// </summary>
		/// <param name="exc">Instance of exc</param>
		/// <returns>Instance of Custom Error.</returns>
		public CustomError Add(ExceptionHandling exc)
		{
			try
			{
				// Source of data.
				var res = new CustomError();

				// Error log.
				var log = new TrnExceptionHandling
				{
					ErrorId = exc.ErrorId,
					Referrer = exc.Referrer,
					Source = exc.Source,
					Message = exc.Message,
					StackTrace = exc.StackTrace,
					ExceptionType = exc.ExceptionType,
					RequestData = exc.RequestData,
					ProcedureName = exc.ProcedureName,
					CreatedOn = exc.CreatedOn,
					CreatedBy = exc.CreatedBy
				};

				// Text repository.
				var customErrorRepository = new GenericRepository<MstCustomError>(new ConnectionSetting().SetContext(exc.TenantCode));

				// The identity-service-down check runs before any custom error lookup, so it wins
				// even when a tenant mapping would also match. The match is case-insensitive
				// because the message is lower-cased first.
				if (exc.Message.ToLower().Contains("idmdown"))
				{
					// Insert error log.
					log = this.objExc.Insert(log, exc.TenantCode);
					// Code 888 is returned without an ErrorId, so the stored log row keeps
					// whatever ErrorId the caller supplied.
					return new CustomError
					{
						ErrorCode = 888,
						ErrorDescription = "IDMDown"
					};
				}
				else
				{
					// Get Custom Error for the tenant.
					var lstofErr = new CustomErrorManager(customErrorRepository).GetCustomErrors(exc.TenantCode);
					// When the tenant has no custom errors at all, nothing matches, so the log row is
					// inserted and the generic fallback 999 is returned.
					if (lstofErr != null)
					{
						// Get customer error.
						res = lstofErr.Where(x => x.SystemErrorCode.Contains(exc.SystemErrorCode != string.Empty ? exc.SystemErrorCode : "999")).SingleOrDefault();
						if (res == null)
						{
							// Insert error log.
							log = this.objExc.Insert(log, exc.TenantCode);
							// Generic fallback 999: the log is stored first, with the caller's
							// ErrorId, before this message is returned.
							return new CustomError
							{
								ErrorCode = 999,
								ErrorDescription = "Something went wrong.Please contact system administrator."
							};
						}
						else
						{
							// Integrate.
							log.ErrorId = res.ErrorId;

							// Insert error log.
							log = this.objExc.Insert(log, exc.TenantCode);
						}
					}
				}
				// Info.
				return res;
			}
			catch (Exception)
			{
				// Info.
				throw;
			}
		}

		/// <summary>
		/// Get Error Log.
		/// </summary>
		/// <param name="pageNumber">Page index</param>
		/// <param name="pageSize">Number of records per page</param>
		/// <param name="sortBy">Sort column</param>
		/// <param name="sortOrder">Sort order</param>
		/// <param name="searchText">Search criteria</param>
		/// <param name="tenantCode">Tenant code</param>
		/// <returns>DataTableResponse instance.</returns>
		public DataTableResponse GetErrorLog(int pageNumber, int pageSize, string sortBy, string sortOrder, string searchText, string tenantCode)
		{
			DataTableResponse dataTableResponse = new DataTableResponse();
			try
			{
				// The connection comes from the tenant's own data, so each tenant's logs are read
				// from its own database.
				DBHelper dbHelper = new DBHelper(new TenantHelper().GetTenantData(tenantCode), DBHelper.DatabaseType.nLog);
				List<DbParameter> parameters = new List<DbParameter>()
				{
					dbHelper.GetParameter(DBParameter.PageIndex, pageNumber),
					dbHelper.GetParameter(DBParameter.PageSize, pageSize),
					dbHelper.GetParameter(DBParameter.SearchCriteria, searchText),
					dbHelper.GetParameter(DBParameter.Sorting, sortBy),
					dbHelper.GetParameter(DBParameter.SortOrder, sortOrder),
				};
				using (var reader = dbHelper.GetDataReader(DBProperty.eForms_GetNLogRecords, parameters, CommandType.StoredProcedure))
				{
					// With no rows, data stays unset and the record counts keep their defaults.
					if (reader != null && reader.HasRows)
					{
						dataTableResponse.data = new List<NLogs>();
						while (reader.Read())
						{
							// Both counts come from FilterTotalCount and are reassigned on every
							// row, so recordsTotal equals the filtered count, not the unfiltered
							// total.
							dataTableResponse.recordsFiltered = Convert.ToInt32(reader["FilterTotalCount"]);
							dataTableResponse.recordsTotal = Convert.ToInt32(reader["FilterTotalCount"]);
							NLogs nlogs = new NLogs();
							nlogs.NLogID = Convert.ToString(reader["NLogID"]);
							nlogs.Source = Convert.ToString(reader["Source"]);
							nlogs.CreatedBy = Convert.ToString(reader["UserId"]);
							nlogs.CreatedOn = Convert.ToDateTime(reader["MethodEntryTime"]);
							nlogs.TargetSite = Convert.ToString(reader["Callsite"]);
							nlogs.MethodInputInformation = Convert.ToString(reader["MethodInputInformation"]);
							// A ModuleId with no matching enum member gives a null Module rather
							// than an error.
							nlogs.Module= Enum.GetName(typeof(Common.AppEnums.Module),Convert.ToInt32(reader["ModuleId"]));
							nlogs.ExceptionMessage = Convert.ToString(reader["ExceptionMessage"]);
							nlogs.StackTrace = Convert.ToString(reader["ExceptionDetails"]);

							dataTableResponse.data.Add(nlogs);
						}
					}
				}

				return dataTableResponse;
			}
			catch (Exception)
			{
				// Info.
				throw;
			}
		}

		/// <summary>
		/// Get custom error.
		/// </summary>
		/// <param name="exc">Instance of exc</param>
		/// <returns>Instance of Custom Error.</returns>
		public CustomError GetCustomError(ExceptionHandling exc)
		{
			try
			{
				// Source of data.
				var res = new CustomError();

				// Get Custom Error for the tenant.
				var customErrorRepository = new GenericRepository<MstCustomError>(new ConnectionSetting().SetContext(exc.TenantCode));
				// This goes through the overload that takes a user, so the lookup matches the one
				// in Add, but nothing is logged here.
				var lstofErr = new CustomErrorManager(customErrorRepository).GetCustomErrors(exc.TenantCode, exc.CreatedBy);
				if (lstofErr != null && lstofErr.Count > 0)
				{
					// Get customer error.
					if (exc.SystemErrorCode != string.Empty)
					{
						res = lstofErr.Where(x => x.SystemErrorCode.Contains(exc.SystemErrorCode)).SingleOrDefault();
					}
					else
					{
						res = lstofErr.Where(x => x.SystemErrorCode.Contains("999")).SingleOrDefault();
					}

					// The built-in 999 fallback is used only when the tenant has mappings but none
					// of them match. With no mappings, the empty CustomError is returned.
					if (res == null)
					{
						// Info.
						return new CustomError
						{
							ErrorCode = 999,
							ErrorDescription = "Something went wrong.Please contact system administrator."
						};
					}
				}

				// Info.
				return res;
			}
			catch (Exception)
			{
				// Info.
				throw;
			}
		}
	}
}
