using eForms.Web.Common;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Distributed;
using System;

namespace eForms.Web.Areas.Admin.Controllers
{
    /// <summary>
    /// The tenant's application settings. Other controllers create it to read one setting.
    /// </summary>
    [ServiceFilter(typeof(SessionTimeoutAttribute))]
    [Area("Admin")]
    public class AppConfigController : Controller
    {
        private IHttpContextAccessor _httpContextAccessor;
        private IDistributedCache _distributedCache;
        private UserCacheManager _userSpecific;

        public AppConfigController(IHttpContextAccessor httpContextAccessor, IDistributedCache distributedCache)
        {
            _httpContextAccessor = httpContextAccessor;
            _distributedCache = distributedCache;
            _userSpecific = new UserCacheManager(_httpContextAccessor, _distributedCache);
        }

        /// <summary>
        /// The value of one setting of the signed-in user's tenant (cached per tenant).
        /// </summary>
        [NonAction]
        public string GetAppSettingByKey(string key)
        {
            try
            {
                return _userSpecific.GetAppSettingByKey(key);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
