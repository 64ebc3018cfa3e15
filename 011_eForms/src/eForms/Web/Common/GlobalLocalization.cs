/*
 * Looks up translated UI strings for the session's culture. Each culture's full resource list is
 * kept as one JSON string in the distributed cache, under the key "Localization" plus the culture
 * name. GetCultureValue reads the culture and tenant from session, fills the cache through
 * GetLocalization on a miss, then searches the list for the key. GetLocalization fetches the list
 * from the web API through RestClient, which depends on the same session for its base URL and
 * token. GetLocalizationForLogin writes a caller-supplied list straight into that cache entry.
 */
using eForms.Model.Common;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Distributed;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace eForms.Web.Common
{
    public class GlobalLocalization
    {
        /// <summary>
        /// Static, so every instance shares one accessor and each constructor call replaces it.
        /// </summary>
        static IHttpContextAccessor _httpContextAccessor;
        private static Dictionary<string, List<Localization>> resourceCache = new Dictionary<string, List<Localization>>();
        IDistributedCache _distributedCache;

        /// <summary>
        /// Resolved on each access from the current request, so it needs an active HttpContext with
        /// session enabled.
        /// </summary>
        private static ISession _sessionContext => _httpContextAccessor.HttpContext.Session;
        public GlobalLocalization(IHttpContextAccessor httpContextAccessor, IDistributedCache distributedCache)
        {
            _httpContextAccessor = httpContextAccessor;
            _distributedCache = distributedCache;
        }

        /// <summary>
        /// Calls the API only when the cache entry is empty and a tenant code is given. A null
        /// tenant with an empty cache leaves the cache untouched.
        /// </summary>
        public void GetLocalization(string userCulture, string tenantCode)
        {
            try
            {
                List<Localization> localizationList = null;

                var localizeResourceSet = _distributedCache.GetString("Localization" + userCulture);
                if (string.IsNullOrEmpty(localizeResourceSet)
                    && tenantCode != null)
                {
                    var locParam = new Dictionary<string, string>
                    {
                        {"userCulture", userCulture },
                        {"tenantCode", tenantCode }
                    };
                    RestClient restClient = new RestClient(_httpContextAccessor);
                    string LocalizeContent = JsonConvert.SerializeObject(locParam);
                    var resourceList = restClient.MakeRequestPost(LocalizeContent, "api/Localization/GetLocalization");
                    // Deserializing before SetString means a response that is not a valid list
                    // throws here and is never cached.
                    localizationList = JsonConvert.DeserializeObject<List<Localization>>(resourceList);

                    // The raw response text is cached, so readers deserialize it again on each
                    // lookup.
                    _distributedCache.SetString("Localization" + userCulture, resourceList);
                }

                if (localizationList == null && localizeResourceSet != null)
                {
                    localizationList = JsonConvert.DeserializeObject<List<Localization>>(localizeResourceSet);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Overwrites the cached list for the culture with listLoc serialized as JSON; nothing is
        /// fetched from the API.
        /// </summary>
        public void GetLocalizationForLogin(string userCulture, List<Localization> listLoc)
        {
            try
            {

                string localizeResourceSet = null;
                if (string.IsNullOrEmpty(localizeResourceSet))
                {
                    _distributedCache.Remove("Localization" + userCulture);
                    _distributedCache.SetString("Localization" + userCulture, JsonConvert.SerializeObject(listLoc));
                }

            }
            catch (Exception)
            {
                throw;
            }
        }
        public string GetCultureValue(string key)
        {
            try
            {
                string cultureValue = string.Empty;
                // A null culture still forms a key: the concatenation gives just "Localization".
                var userCulture = _sessionContext.GetString("eFormsUserCulture");

                var localizeResourceSet = _distributedCache.GetString("Localization" + userCulture);
                // On a miss, GetLocalization fills the cache and the entry is read again. For
                // example, culture "en-US" uses the key "Localizationen-US".
                if (string.IsNullOrEmpty(localizeResourceSet))
                {
                    GetLocalization(userCulture, _sessionContext.GetString("eFormsTenantCode"));
                    localizeResourceSet = _distributedCache.GetString("Localization" + userCulture);
                }

                if (!string.IsNullOrEmpty(localizeResourceSet))
                {

                    List<Localization> localizationList = JsonConvert.DeserializeObject<List<Localization>>(localizeResourceSet);
                    // string.Equals without options is ordinal, so "Save" and "save" are different
                    // keys. An element whose ResourceKey is null throws NullReferenceException
                    // here.
                    var result = localizationList.Find(x => x.ResourceKey.Equals(key));
                    // Falling back to the key means an untranslated key is shown as itself rather
                    // than blank.
                    cultureValue = result == null ? key : result.ResourceValue;
                }
                else
                {
                    cultureValue = key;
                }
                return cultureValue;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
