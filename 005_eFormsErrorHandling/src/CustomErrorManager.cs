using eForms.Data.Local;
using eForms.Data.Local.Models;
using eForms.Model.Master;
using System;
using System.Collections.Generic;

namespace eForms.ErrorHandling
{

	/// <summary>
	/// Class for Custom error
	/// </summary>
	public class CustomErrorManager
	{
		/// <summary>
		/// Repository for the tenant's custom error definitions; every read passes the tenant code
		/// so rows come from that tenant's store.
		/// </summary>
		GenericRepository<MstCustomError> objError;

		/// <summary>
		/// Initializes a new instance of the <see cref="CustomErrorManager" /> class.
		/// </summary>
		/// <param name="repoError">Repository of type <see cref="GenericRepository{MstCustomError}" />.</param>
		public CustomErrorManager(GenericRepository<MstCustomError> repoError)
		{
			try
			{
				// Initialization.
				this.objError = repoError;
			}
			catch (Exception)
			{
				// Info.
				throw;
			}
		}

		/// <summary>
		///  Get the listing of all the custom errors.
		/// </summary>
		/// <param name="tenantCode">Tenant code</param>
		/// <returns>List of CustomError or null.</returns> 
		public List<CustomError> GetCustomErrors(string tenantCode)
		{
			// Source of data.
			var resultSet = new List<CustomError>();

			// Get all the custom error(s).
			var data = this.objError.GetAll(tenantCode);
			// A null result from the repository yields an empty list, not null, so callers can
			// check Count without a null test.
			if (data != null)
			{
				// Traverse the collection to find the appropriate Error info.
				foreach (MstCustomError obj in data)
				{
					// Source of data.
					var res = new CustomError
					{
						ErrorId = obj.ErrorId,
						ErrorCode = obj.ErrorCode,
						ErrorDescription = obj.ErrorDescription,
						SystemErrorCode = obj.SystemErrorCode
					};

					// Only the four mapped fields are copied; the returned list is a separate
					// projection of the repository rows.
					resultSet.Add(res);
				}
			}

			// Info.
			return resultSet;
		}

		/// <summary>
		///  Get the listing of all the custom errors.
		/// </summary>
		/// <param name="tenantCode">Tenant code</param>
		/// <param name="currentUser">Current user making the call</param>
		/// <returns>List of CustomError or null.</returns> 
		public List<CustomError> GetCustomErrors(string tenantCode, string currentUser)
		{
			// Source of data.
			var resultSet = new List<CustomError>();

			try
			{
				// Get all the custom error(s).
				var data = this.objError.GetAll(tenantCode);
				// As in the single-argument overload, null data gives an empty list; currentUser
				// is accepted but not used in the lookup.
				if (data != null)
				{
					// Traverse the collection to find the appropriate Error info.
					foreach (MstCustomError obj in data)
					{
						// Source of data.
						var res = new CustomError
						{
							ErrorId = obj.ErrorId,
							ErrorCode = obj.ErrorCode,
							ErrorDescription = obj.ErrorDescription,
							SystemErrorCode = obj.SystemErrorCode
						};

						resultSet.Add(res);
					}
				}
			}
			catch (Exception)
			{
				// Info.
				throw;
			}

			// Info.
			return resultSet;
		}
	}
}
