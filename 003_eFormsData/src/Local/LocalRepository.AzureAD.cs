/*
 * Reads and writes a tenant's Azure AD setup, which is kept in two tables: a service row
 * (MstAzureServiceConfiguration) and an app-registration row (MstAzureConfiguration) linked to it
 * by ServiceId. GetAzureADSetup joins the two tables into one AzureConfiguration.
 * InsertUpdateAzureADSetup takes the same shape as JSON and either updates an existing service row
 * and its registration, or creates both rows. Each public method calls SetContext first, so
 * _context points at that tenant's database before any query runs.
 */
using eForms.Model.FormEngine;
using eForms.Model.Master;
using System;
using eForms.Data.Local.Models;
using Newtonsoft.Json;
using System.Linq;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using Microsoft.Extensions.Options;

namespace eForms.Data.Local
{
    /// <summary>
    /// Handles query on all modules
    /// </summary>
    public partial class LocalRepository
    {
        /// <summary>
        /// Being static, this one dictionary is shared by every LocalRepository instance in the
        /// process, whatever tenant context each has set.
        /// </summary>
        private static Dictionary<string, List<MstApplicationConfiguration>> Appconfigs = new Dictionary<string, List<MstApplicationConfiguration>>();

        #region Azure
        /// <summary>
        /// The left join keeps a service row even when it has no MstAzureConfiguration row.
        /// FirstOrDefault returns null when the tenant has no service row at all. The query has no
        /// ordering, so if there are several service rows, nothing fixes which one comes back.
        /// </summary>
        public AzureConfiguration GetAzureADSetup(string tenantCode)
        {
            try
            {
                // This must run before _context is touched; otherwise the query would read
                // whichever database the context last pointed to.
                SetContext(tenantCode);
                return (from c in _context.MstAzureServiceConfiguration
                        join b in _context.MstAzureConfiguration
                        on c.ServiceId equals b.ServiceId into fl
                        from f in fl.DefaultIfEmpty()
                        select new AzureConfiguration
                        {
                            ServiceID = c.ServiceId,
                            ApplicationName = f.ApplicationName,
                            ServiceName = c.ServiceName,
                            TenantName = c.TenantName,
                            PrimaryDomain = c.PrimaryDomain,
                            AzureID = f.AzureId,
                            InstanceURL = f.InstanceUrl,
                            DomainName = f.DomainName,
                            ClientSecretID = f.ClientSecretId,
                            ClientSecretValue = f.ClientSecreatValue,
                            CallbackPath = f.CallbackPath,
                            SignedOutCallbackPath = f.SignedOutCallbackPath,
                            TenantID = c.TenantId,
                            ClientID = f.ClientId,
                            iOSRedirectURI = f.iOSRedirectURI,
                            AndroidRequest = f.AndroidRequest,
                        }).FirstOrDefault();
            }
            catch (Exception)
            {
                // A bare throw rethrows the original exception with its stack trace, so callers
                // see the database error unchanged.
                throw;
            }
        }

        /// <summary>
        /// reqDictionary must hold "TenantCode", "AzureAdConfig" (an AzureConfiguration as JSON)
        /// and "CurrentUser". The indexer throws KeyNotFoundException if any of these is missing.
        /// Any failure propagates, so the method only ever returns 1.
        /// </summary>
        public int InsertUpdateAzureADSetup(Dictionary<string, string> reqDictionary)
        {
            try
            {
                var tenantCode = reqDictionary["TenantCode"].ToString();
                var azureADConfig = JsonConvert.DeserializeObject<AzureConfiguration>(reqDictionary["AzureAdConfig"].ToString());
                SetContext(tenantCode);

                // The request's ServiceID decides the branch. An ID with a stored service row
                // leads to an update. Any other ID, including one that matches no row, creates a
                // new service row instead.
                MstAzureServiceConfiguration azure = _context.MstAzureServiceConfiguration.FirstOrDefault(x => x.ServiceId == azureADConfig.ServiceID);

                if (azure != null)
                {
                    azure.ServiceName = azureADConfig.ServiceName;
                    azure.TenantName = azureADConfig.TenantName;
                    azure.TenantId = azureADConfig.TenantID;
                    azure.PrimaryDomain = azureADConfig.PrimaryDomain;
                    azure.ModifiedBy = reqDictionary["CurrentUser"];
                    azure.ModifiedOn = DateTime.UtcNow;
                    // The service row is committed here, before the registration row is touched. A
                    // failure in the later save therefore leaves the service changes in place.
                    _context.SaveChanges();

                    // The registration is looked up by AzureID first, then by the row already tied
                    // to this service. A new row is created only when both lookups miss.
                    MstAzureConfiguration azureConfiguration = _context.MstAzureConfiguration.FirstOrDefault(x => x.AzureId == azureADConfig.AzureID)
                        ?? _context.MstAzureConfiguration.FirstOrDefault(x => x.ServiceId == azure.ServiceId);
                    if (azureConfiguration == null)
                    {
                        azureConfiguration = new MstAzureConfiguration()
                        {
                            ServiceId = azure.ServiceId,
                            CreatedBy = reqDictionary["CurrentUser"],
                            CreatedOn = DateTime.UtcNow,
                        };
                        // The new row is tracked from this point on, so the assignments below
                        // still reach the database through the following SaveChanges.
                        _context.Set<MstAzureConfiguration>().Add(azureConfiguration);
                    }
                    azureConfiguration.InstanceUrl = azureADConfig.InstanceURL;
                    azureConfiguration.DomainName = azureADConfig.DomainName;
                    azureConfiguration.ApplicationName = azureADConfig.ApplicationName;
                    azureConfiguration.ClientId = azureADConfig.ClientID;
                    azureConfiguration.ClientSecretId = azureADConfig.ClientSecretID;
                    azureConfiguration.ClientSecreatValue = azureADConfig.ClientSecretValue;
                    azureConfiguration.CallbackPath = azureADConfig.CallbackPath;
                    azureConfiguration.SignedOutCallbackPath = azureADConfig.SignedOutCallbackPath;
                    azureConfiguration.ModifiedBy = reqDictionary["CurrentUser"];
                    azureConfiguration.ModifiedOn = DateTime.UtcNow;
                    azureConfiguration.iOSRedirectURI = azureADConfig.iOSRedirectURI;
                    azureConfiguration.AndroidRequest = azureADConfig.AndroidRequest;
                    _context.SaveChanges();
                }
                else
                {
                    MstAzureServiceConfiguration azureadConfig = new MstAzureServiceConfiguration()
                    {
                        ServiceName = azureADConfig.ServiceName,
                        TenantName = azureADConfig.TenantName,
                        TenantId = azureADConfig.TenantID,
                        PrimaryDomain = azureADConfig.PrimaryDomain,
                        CreatedBy = reqDictionary["CurrentUser"],
                        CreatedOn = DateTime.UtcNow,
                    };
                    _context.Set<MstAzureServiceConfiguration>().Add(azureadConfig);
                    // Saving here, before the registration row is built, lets
                    // azureadConfig.ServiceId carry the stored row's key. The new
                    // MstAzureConfiguration uses that key as its link.
                    _context.SaveChanges();

                    if (azureADConfig != null)
                    {
                        MstAzureConfiguration azureConfiguration = new MstAzureConfiguration()
                        {
                            InstanceUrl = azureADConfig.InstanceURL,
                            DomainName = azureADConfig.DomainName,
                            ApplicationName = azureADConfig.ApplicationName,
                            ClientId = azureADConfig.ClientID,
                            ClientSecretId = azureADConfig.ClientSecretID,
                            ClientSecreatValue = azureADConfig.ClientSecretValue,
                            CallbackPath = azureADConfig.CallbackPath,
                            SignedOutCallbackPath = azureADConfig.SignedOutCallbackPath,
                            CreatedBy = reqDictionary["CurrentUser"],
                            CreatedOn = DateTime.UtcNow,
                            ServiceId = azureadConfig.ServiceId,
                            iOSRedirectURI = azureADConfig.iOSRedirectURI,
                            AndroidRequest = azureADConfig.AndroidRequest,
                        };
                        _context.Set<MstAzureConfiguration>().Add(azureConfiguration);
                        _context.SaveChanges();
                    }

                }

                // Reaching this line means every save succeeded. Errors never produce a different
                // return value; they surface as exceptions.
                return 1;

            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion
    }

}
