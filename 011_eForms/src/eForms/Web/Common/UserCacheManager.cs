/*
 * Serves per-user lookups for the web layer: role permissions, tenant app settings, service
 * centers, a default service center label and the menu. Each lookup reads the signed-in user from
 * session JSON under "eFormsUser". It calls the backend API only when the distributed cache has no
 * entry under its key, then writes the response back, so later calls for the same user or tenant
 * deserialize the cached JSON instead. GetDefaultServiceCenter builds on
 * GetUserCompanyServiceCenter, and GetMenus calls GetUserAccessDetails to check the session's
 * default menu.
 */
using eForms.Model.Common;
using eForms.Model.Master;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Distributed;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace eForms.Web.Common
{
    public class UserCacheManager
    {
        #region Variables
        /// <summary>
        /// Static, so every instance and the static session property read whichever accessor the
        /// most recently constructed instance stored.
        /// </summary>
        private static IHttpContextAccessor _httpContextAccessor;
        private IDistributedCache _distributedCache;
        /// <summary>
        /// Resolves the current request's session on every read, so it needs an active HttpContext
        /// with session middleware configured or the access throws.
        /// </summary>
        private static ISession _sessionContext => _httpContextAccessor.HttpContext.Session;
        /// <summary>
        /// Localization helper that GetMenus uses to replace each menu description with culture
        /// text looked up by menu code.
        /// </summary>
        private GlobalLocalization _glob;
        #endregion

        #region Constructor
        public UserCacheManager(IHttpContextAccessor httpContextAccessor, IDistributedCache distributedCache)
        {
            _httpContextAccessor = httpContextAccessor;
            _distributedCache = distributedCache;
            _glob = new GlobalLocalization(_httpContextAccessor, _distributedCache);
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Returns the session user's role authorization rows, filtered to one menu code when
        /// menuCode is non-empty. With no user in session it returns an empty list. Example: user
        /// "u1" in tenant "T1" is cached under "RoleAuthu1T1".
        /// </summary>
        public List<RoleAuthorization> GetUserAccessDetails(string menuCode)
        {
            try
            {
                var userRoleAuthorization = new List<RoleAuthorization>();
                var userData = _sessionContext.GetString("eFormsUser");

                if (userData != null)
                {
                    var user = JsonConvert.DeserializeObject<User>(userData);
                    // The key joins user name and tenant code with no separator and leaves out the
                    // role id, so a cached list stays in use for that user and tenant until the
                    // entry is removed.
                    var roleBasedAuth = _distributedCache.GetString("RoleAuth" + user.UserName + user.TenantCode);
                    if (string.IsNullOrEmpty(roleBasedAuth))
                    {
                        var roleAPIParamDict = new Dictionary<string, string>();
                        roleAPIParamDict.Add("RoleId", user.RoleId.ToString());
                        roleAPIParamDict.Add("TenantCode", user.TenantCode.ToString());
                        roleAPIParamDict.Add("currentUser", user.UserName);
                        string roleAPIParamJson = JsonConvert.SerializeObject(roleAPIParamDict);
                        var roleRestClient = new RestClient(_httpContextAccessor);
                        // The raw response string is what gets cached below, so cache hits
                        // deserialize exactly the API's JSON.
                        string roleResponse = roleRestClient.MakeRequestPost(roleAPIParamJson, "api/Role/RoleAuthorization/", 100);
                        userRoleAuthorization = JsonConvert.DeserializeObject<List<RoleAuthorization>>(roleResponse);
                        _distributedCache.SetString("RoleAuth" + user.UserName + user.TenantCode, roleResponse);
                    }
                    else
                    {
                        userRoleAuthorization = JsonConvert.DeserializeObject<List<RoleAuthorization>>(roleBasedAuth);
                    }

                    // A response body of "null" deserializes to null and is returned as null; an
                    // empty list is returned unchanged.
                    if (userRoleAuthorization != null && userRoleAuthorization.Count > 0)
                    {
                        // Matching ignores surrounding spaces and case on both sides, e.g.
                        // menuCode " formmanagement " matches RoleMenuCode "FormManagement".
                        userRoleAuthorization = string.IsNullOrEmpty(menuCode) ? userRoleAuthorization : userRoleAuthorization.Where(a => a.RoleMenuCode.Trim().ToLower() == menuCode.Trim().ToLower()).ToList();
                    }
                }
                return userRoleAuthorization;
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Returns one tenant-wide application setting, or an empty string when no user is in
        /// session. Settings are cached per tenant under "AppSettings" plus the tenant code, so all
        /// users of a tenant share one entry.
        /// </summary>
        public string GetAppSettingByKey(string key)
        {
            try
            {
                string appSettingValue = string.Empty;

                if (_sessionContext.GetString("eFormsUser") != null)
                {
                    // The read uses the session's "eFormsTenantCode" while the write below uses
                    // the deserialized user's TenantCode; both must hold the same code for later
                    // reads to hit the cache.
                    var appSettingsRedis = _distributedCache.GetString("AppSettings" + _sessionContext.GetString("eFormsTenantCode"));

                    if (!string.IsNullOrEmpty(appSettingsRedis))
                    {
                        var appSettings = JsonConvert.DeserializeObject<List<ApplicationConfiguration>>(appSettingsRedis);
                        // Only the stored key is trimmed, and Equals compares ordinally and
                        // case-sensitively, so the requested key must match exactly, without
                        // surrounding spaces.
                        appSettingValue = appSettings.Find(x => x.Key.Trim().Equals(key)).Value;
                    }
                    else
                    {
                        var user = JsonConvert.DeserializeObject<User>(_sessionContext.GetString("eFormsUser"));
                        var appSettingsAPIParamDict = new Dictionary<string, string>();
                        appSettingsAPIParamDict.Add("TenantCode", user.TenantCode);
                        appSettingsAPIParamDict.Add("currentUser", user.UserName);
                        string appSettingsAPIParamJson = JsonConvert.SerializeObject(appSettingsAPIParamDict);
                        var appSettingsRestClient = new RestClient(_httpContextAccessor);
                        string appSettingsAPIResponse = appSettingsRestClient.MakeRequestPost(appSettingsAPIParamJson, "api/AppConfig/GetAllAppConfig/", 100);
                        // The API wraps the list in an object; only its ApplicationConfigurations
                        // list is cached, so the cached JSON is a plain list and is read back as
                        // one.
                        var applicationSettings = JsonConvert.DeserializeObject<ActivityAppConfList>(appSettingsAPIResponse);
                        var appSettings = applicationSettings.ApplicationConfigurations;
                        _distributedCache.SetString("AppSettings" + user.TenantCode, JsonConvert.SerializeObject(appSettings));
                        appSettingValue = appSettings.Find(x => x.Key.Trim().Equals(key)).Value;
                    }
                }
                return appSettingValue;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the user's service centers whose Company equals company exactly
        /// (case-sensitive). It returns null when no user is in session and no cached list exists.
        /// The full unfiltered list is cached per user and tenant, and filtering happens on every
        /// call.
        /// </summary>
        public List<ServiceCenter> GetUserCompanyServiceCenter(string company)
        {
            try
            {
                List<ServiceCenter> serviceCenters = null;
                var userData = _sessionContext.GetString("eFormsUser");
                // The cache is read before the session user is checked, using the separate session
                // strings "eFormsUserName" and "eFormsTenantCode", so a cached list is used even
                // when "eFormsUser" is absent.
                var prevServiceCentersRedis = _distributedCache.GetString("eFormsUserSCList" + _sessionContext.GetString("eFormsUserName") + _sessionContext.GetString("eFormsTenantCode"));

                if (userData != null && string.IsNullOrEmpty(prevServiceCentersRedis))
                {
                    var user = JsonConvert.DeserializeObject<User>(userData);
                    var restClient = new RestClient(_httpContextAccessor);
                    var serviceCenterParamDict = new Dictionary<string, string>();
                    serviceCenterParamDict.Add("TenantCode", user.TenantCode);
                    serviceCenterParamDict.Add("UserId", user.UserId.ToString());
                    serviceCenterParamDict.Add("currentUser", user.UserName);
                    string serviceCenterParamJson = JsonConvert.SerializeObject(serviceCenterParamDict);
                    string serviceCenterResponse = restClient.MakeRequestPost(serviceCenterParamJson, "api/ComServCentr/GetServiceCenterList", 100);
                    serviceCenters = JsonConvert.DeserializeObject<List<ServiceCenter>>(serviceCenterResponse);

                    // The write key is built from the deserialized user; it matches the read key
                    // only while the session name and tenant strings equal these values.
                    _distributedCache.SetString("eFormsUserSCList" + user.UserName + user.TenantCode, serviceCenterResponse);
                }
                else if (!string.IsNullOrEmpty(prevServiceCentersRedis))
                {
                    serviceCenters = JsonConvert.DeserializeObject<List<ServiceCenter>>(prevServiceCentersRedis);
                }
                // An empty list is returned unfiltered and null is returned as null.
                if (serviceCenters != null && serviceCenters.Count() > 0)
                {
                    serviceCenters = serviceCenters.Where(n => n.Company == company).ToList();
                }
                return serviceCenters;
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Builds the label "Description (Code)" for the user's default service center within the
        /// session company. It returns an empty string when there is no company or no centers.
        /// Example: ServCntr "SC1" with ServCntrDesc "North" gives "North (SC1)".
        /// </summary>
        public string GetDefaultServiceCenter()
        {
            try
            {
                var scName = string.Empty;
                var company = _sessionContext.GetString("eFormsUserCompany");

                if (company != null)
                {
                    var serviceCenters = GetUserCompanyServiceCenter(company);

                    if (serviceCenters != null && serviceCenters.Count() > 0)
                    {
                        // The default fields are read from the first row only. When the session
                        // company is the default company, the label uses the default center;
                        // otherwise it uses the first center in the filtered list.
                        if (company == serviceCenters[0].DefaultCompany)
                        {
                            // Needs a row whose trimmed ServCntr equals the trimmed default code;
                            // Find returns null when there is none.
                            var serviceCenterName = serviceCenters.Find(n => n.ServCntr.Trim() == serviceCenters[0].DefaultServiceCenter.Trim()).ServCntrDesc;
                            // The code in parentheses is the untrimmed DefaultServiceCenter, so
                            // any padding in it appears in the label.
                            scName = serviceCenterName + " (" + serviceCenters[0].DefaultServiceCenter + ")";
                        }
                        else
                        {
                            scName = serviceCenters[0].ServCntrDesc + " (" + serviceCenters[0].ServCntr + ")";
                        }
                    }
                }
                return scName;
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Returns the menu list, cached per tenant, user and culture. It also settles the
        /// session's default menu and the default menu URL when they are not yet in session.
        /// </summary>
        public List<Menu> GetMenus()
        {
            try
            {
                // Deserializing a missing "eFormsUser" string throws, so this method needs a
                // signed-in user, unlike the lookups above.
                var user = JsonConvert.DeserializeObject<User>(_sessionContext.GetString("eFormsUser"));
                var tenantCode = _sessionContext.GetString("eFormsTenantCode");
                List<Menu> menus = null;

                // The key includes the culture because descriptions are localized before caching,
                // so each culture gets its own entry.
                var prevMenuRedis = _distributedCache.GetString("Menu" + tenantCode + user.UserName + user.Culture);
                if (string.IsNullOrEmpty(prevMenuRedis))
                {
                    var menuApiParam = new Dictionary<string, string>();
                    menuApiParam.Add("TenantCode", user.TenantCode);
                    menuApiParam.Add("EmployeeCode", user.EmployeeCode);
                    menuApiParam.Add("currentUser", user.UserName);
                    string menuApiParamJson = JsonConvert.SerializeObject(menuApiParam);
                    var restClient = new RestClient(_httpContextAccessor);
                    string menuResponse = restClient.MakeRequestPost(menuApiParamJson, "api/Menu/getMenus", 100);
                    menus = JsonConvert.DeserializeObject<List<Menu>>(menuResponse);
                    // With no default menu in session it becomes "FormManagement". An existing
                    // default is kept only while the role grants View on it; otherwise it falls
                    // back to "FormManagement".
                    if (_sessionContext.GetString("eFormsDefaultMenu") == null)
                    {
                        _sessionContext.SetString("eFormsDefaultMenu", "FormManagement");
                    }
                    else
                    {
                        var UserAccessDetail = GetUserAccessDetails(_sessionContext.GetString("eFormsDefaultMenu").ToString()).FirstOrDefault();
                        if (UserAccessDetail == null || !UserAccessDetail.View)
                        {
                            _sessionContext.SetString("eFormsDefaultMenu", "FormManagement");
                        }
                    }

                    // Select runs its lambda only when ToList enumerates it, which sets IsDefault
                    // on the matching menu objects in place; the list ToList returns is discarded.
                    menus.Where(a => a.MenuCode == _sessionContext.GetString("eFormsDefaultMenu").ToString()).Select(k => { k.IsDefault = true; return k; }).ToList();
                    if (menus.Count() > 0 && menus != null)
                    {
                        for (int i = 0; i < menus.Count(); i++)
                        {
                            // The localized text looked up by menu code replaces whatever
                            // description the API returned.
                            menus[i].MenuDescription = _glob.GetCultureValue(menus[i].MenuCode);
                        }
                    }
                    _distributedCache.Remove("Menu" + tenantCode + user.UserName + user.Culture);
                    _distributedCache.SetString("Menu" + tenantCode + user.UserName + user.Culture, JsonConvert.SerializeObject(menus));

                    // SingleOrDefault throws if more than one menu has IsDefault set, and stores
                    // an empty string if none has.
                    _sessionContext.SetString("eFormsDefaultMenuUrl", menus.Where(a => a.IsDefault).Select(a => a.Url).SingleOrDefault() ?? string.Empty);
                }
                else
                {
                    // On a cache hit the default menu code and URL are recovered from the
                    // IsDefault flag stored with the cached menus. This happens only when the
                    // session has no default URL yet, e.g. a new session for a user whose menu is
                    // already cached.
                    menus = JsonConvert.DeserializeObject<List<Menu>>(prevMenuRedis);
                    if (_sessionContext.GetString("eFormsDefaultMenuUrl") == null)
                    {
                        _sessionContext.SetString("eFormsDefaultMenu", menus.Where(a => a.IsDefault).Select(a => a.MenuCode).FirstOrDefault() ?? "FormManagement");
                        _sessionContext.SetString("eFormsDefaultMenuUrl", menus.Where(a => a.IsDefault).Select(a => a.Url).FirstOrDefault() ?? string.Empty);
                    }
                }

                return menus;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Clears every key in the current session, including "eFormsUser", so later lookups see no
        /// user; entries in the distributed cache are left in place.
        /// </summary>
        public void ResetSession()
        {
            _sessionContext.Clear();
        }

        #endregion
    }
}
