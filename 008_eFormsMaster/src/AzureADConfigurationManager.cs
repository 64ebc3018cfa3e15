/*
 * Saves and reads a tenant's Azure AD setup through a LocalRepository opened on that tenant's
 * context by the shared ConnectionSetting. When the setup is saved, its IsAzureAuthentication flag
 * is also copied into the tenant's application configuration under the key IsSMTPModernAuth. That
 * copy is written only after the setup itself has been stored.
 */
using eForms.Common;
using eForms.Data.Common;
using eForms.Data.Local;
using eForms.Logging;
using eForms.Model.Master;
using eForms.Notification;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace eForms.Master
{
    public class AzureADConfigurationManager
    {
        /// <summary>
        /// Both methods share this to turn a tenant code into the data context each new
        /// LocalRepository uses.
        /// </summary>
        ConnectionSetting cs = new ConnectionSetting();
        private string methodInput = string.Empty;
        private string source = "BAL";

        public AzureADConfigurationManager()
        {

        }

        /// <summary>
        /// Method used to save or update the AzureAD configuration setup.
        /// </summary>
        /// <param name="reqDictionary"> as a Dictionary</param>
        /// <returns> as a integer </returns>
        public int Save(Dictionary<string, string> reqDictionary)

        {
            int result;
            try
            {
                // reqDictionary must hold TenantCode, AzureAdConfig (as JSON) and CurrentUser; if
                // any key is missing, the dictionary indexer throws KeyNotFoundException.
                dynamic tenantCode = reqDictionary["TenantCode"].ToString();
                var repoConfig = new LocalRepository(cs.SetContext(tenantCode));              
                // The setup is written before the JSON is parsed, so a malformed AzureAdConfig
                // throws after this insert or update has already happened; this call's return
                // value becomes the method's result.
                result = repoConfig.InsertUpdateAzureADSetup(reqDictionary);
                AzureConfiguration azureConfiguration = JsonConvert.DeserializeObject<AzureConfiguration>(reqDictionary["AzureAdConfig"].ToString());
                ApplicationConfiguration entityconfig = new ApplicationConfiguration();
                entityconfig.Key = "IsSMTPModernAuth";
                // The flag is stored as lowercased text, so for example True becomes true.
                entityconfig.Value = azureConfiguration.IsAzureAuthentication.ToString().ToLower();
                entityconfig.ModifiedBy = reqDictionary["CurrentUser"];
                entityconfig.ModifiedOn = DateTime.UtcNow;
                repoConfig.UpdateAppConfig(entityconfig, tenantCode);
            }
            catch (Exception)
            {

                throw;
            }
            return result;

        }

        /// <summary>
        /// Method used to get the entity Azure Configuration.
        /// </summary>
        /// <param name="tenantCode"> as a string</param>
        /// <returns> as a AzureConfiguration</returns>
        public AzureConfiguration GetAzureConfguration(string tenantCode, string serviceID = null)
        {
            AzureConfiguration azConfiguration = new AzureConfiguration();
            try
            {
                var repoConfig = new LocalRepository(cs.SetContext(tenantCode));
                // Only null selects the tenant-wide lookup; an empty serviceID still goes to the
                // service-specific query.
                if (serviceID != null)
                {
                    azConfiguration = repoConfig.GetAzureADSetupByServiceID(tenantCode, serviceID);
                }
                else
                {
                    azConfiguration = repoConfig.GetAzureADSetup(tenantCode);

                }

                return azConfiguration;
            }
            catch (Exception)
            {
                // Rethrows the exception unchanged, keeping the original stack trace.
                throw;
            }

        }
    }
}
