/*
 * Records a staged file in the tenant's DRASAVEL database and returns its new document ID, and
 * deletes a stored file from the DRASAVEL path while impersonating a service account. Saving
 * resolves the tenant's connection data through a TenantHelper and calls the SaveFile stored
 * procedure. Deleting reads the domain, user name and encrypted password from tenant application
 * configuration. The two methods share no data, so they may be called in any order.
 */
using eForms.Common;
using eForms.Data.Common;
using eForms.Data.Local;
using eForms.Data.Local.Models;
using eForms.Master;
using eForms.Model.Master;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;

namespace eForms.DocumentManagement
{
    public class DrasavelManager
    {
        /// <summary>
        /// Replaced with a new instance on every save and not read by DeleteFile.
        /// </summary>
        private TenantHelper tenantHelper;

        public int SendFileToEServiceJob(string tenantCode, int fileId, string fileName, string stagingFilePath, int transactionId, string DrasavelPath)
        {
            try
            {
                int id = 0;
                // Invalid characters are removed before the name is stored, so the saved name can
                // differ from the one passed in.
                fileName = CommonManager.RemoveInvalidChar(fileName); //remove invalid characters from filename
                tenantHelper = new TenantHelper();
                var dbhelper = new DBHelper(tenantHelper.GetTenantData(tenantCode), DBHelper.DatabaseType.DRASAVEL);
                List<DbParameter> saveFileParam = new List<DbParameter>();
                saveFileParam.Add(dbhelper.GetParameter(DBParameterLocal.FileName, fileName));
                saveFileParam.Add(dbhelper.GetParameter(DBParameterLocal.FilePath, stagingFilePath));
                // The attribute object is sent as an empty string, and the application name is
                // fixed to "eforms".
                saveFileParam.Add(dbhelper.GetParameter(DBParameterLocal.FileAttributeObj, ""));
                saveFileParam.Add(dbhelper.GetParameter(DBParameterLocal.ApplicationName, "eforms"));
                saveFileParam.Add(dbhelper.GetParameter(DBParameterLocal.CreatedDate, DateTime.UtcNow));
                saveFileParam.Add(dbhelper.GetParameter(DBParameterLocal.TenantCode, tenantCode));
                saveFileParam.Add(dbhelper.GetParameter(DBParameterLocal.OtherId, fileId));
                // The transaction ID is passed as text, for example 42 becomes "42".
                saveFileParam.Add(dbhelper.GetParameter(DBParameterLocal.TransactionNo, transactionId.ToString()));
                saveFileParam.Add(dbhelper.GetParameter(DBParameterLocal.DRASAVELPath, DrasavelPath));

                using (DbDataReader reader = dbhelper.GetDataReader(DBPropertyLocal.SaveFile, saveFileParam, CommandType.StoredProcedure))
                {
                    if (reader != null && reader.HasRows)
                    {
                        // If the procedure returns several rows, the DocumentID of the last row is
                        // kept; with no rows, id stays 0.
                        while (reader.Read())
                        {
                             id = reader["DocumentID"] == null ? 0 : Convert.ToInt32(reader["DocumentID"]);
                        }
                    }
                }

                return id;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public bool DeleteFile(string tenantCode,AppConfigManager configManager, string DRASAVELPath, string currentUser, int moduleId)
        {
            bool isSuccess = false;
            try
            {
                // All three settings are looked up with the same tenant, user and module, so they
                // must be configured for that combination.
                ApplicationConfiguration AppDomain = configManager.GetAppConfigByKey("DRASAVELDomainName", tenantCode, currentUser, moduleId);
                ApplicationConfiguration AppUsername = configManager.GetAppConfigByKey("DRASAVELUserName", tenantCode, currentUser, moduleId);
                ApplicationConfiguration AppPassword = configManager.GetAppConfigByKey("DRASAVELPassword", tenantCode, currentUser, moduleId);
                GeneratePassword gp = new GeneratePassword();

                // The file is deleted under the service account, so the caller's own identity
                // needs no access to DRASAVELPath. The password is stored encrypted and decrypted only
                // for this call.
                using (new Impersonator(AppDomain.Value, AppUsername.Value, gp.Decrypt(AppPassword.Value)))
                {
                    File.Delete(DRASAVELPath);
                    // This is set only after File.Delete returns, and any exception is rethrown,
                    // so the method returns true or throws. File.Delete does not throw when the
                    // file is already absent.
                    isSuccess = true;
                }


            }
            catch (Exception ex)
            {
                throw ex;
            }

            return isSuccess;
        }
    }
}
