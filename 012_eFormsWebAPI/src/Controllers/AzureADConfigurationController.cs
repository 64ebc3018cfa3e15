/*
 * Serves a tenant's Azure AD configuration over two POST endpoints under api/AzureADConfig,
 * reading it and saving body values through an injected AzureADConfigurationManager.
 */
using eForms.Common;
using eForms.Data.Common;
using eForms.Master;
using eForms.Model;
using eForms.Model.Common;
using eForms.Model.Master;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;

namespace eForms.WebAPI.Controllers
{
    [Produces("application/json")]
    [Route("api/AzureADConfig")]
    public class AzureADConfigurationController : Controller
    {
        private readonly IDistributedCache _distributedCache;
        AzureADConfigurationManager _azureADConfigurationManager;
        public AzureADConfigurationController(IOptions<DefaultSetting> defaultSetting, AzureADConfigurationManager azureADConfigurationManager, IDistributedCache distributedCache)
        {
            DefaultConfig defaultConfig = new DefaultConfig(defaultSetting);
            _azureADConfigurationManager = azureADConfigurationManager;
            _distributedCache = distributedCache;
        }

        /// <summary>
        /// Unlike the update action, this one has no Authorize attribute. TenantCode is required,
        /// and serviceID is optional and passed as null when absent.
        /// </summary>
        [HttpPost]
        [Route("GetAzureADConfig")]
        public AzureConfiguration GetAzureADConfig([FromBody] Dictionary<string, string> reqDictionary)
        {
            try
            {
                return _azureADConfigurationManager.GetAzureConfguration(reqDictionary["TenantCode"], reqDictionary.ContainsKey("serviceID") ? reqDictionary["serviceID"] : null);
            }
            catch (Exception)
            {
                // Rethrows unchanged with the original stack trace; nothing is logged here.
                throw;
            }

        }

        /// <summary>
        /// The whole body dictionary is passed to Save, so the keys it needs are the ones the
        /// manager reads.
        /// </summary>
        [Authorize]
        [HttpPost]
        [Route("UpdateAzureADConfig")]
        public void UpdateAzureADConfig([FromBody] Dictionary<string, string> reqDictionary)
        {
            try
            {
                _azureADConfigurationManager.Save(reqDictionary);
            }
            catch (Exception)
            {
                // Rethrows unchanged, so save failures reach the client as error responses.
                throw;
            }

        }
    }
}
