/*
 * Declares the shared fields and two constructors of a partial TransactionManager; each
 * constructor sets the hosting environment plus either the query string helper or the distributed
 * cache, never both.
 */
using eForms.Common;
using eForms.Data;
using eForms.Data.Common;
using eForms.DocumentManagement;
using eForms.Logging;
using eForms.Master;
using eForms.Model;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Primitives;
using Newtonsoft.Json;
using System.Web;

namespace eForms.FormTransaction
{
    public partial class TransactionManager
    {
        private IHostingEnvironment _hostingEnvironment;
        private EncryptQueryStringHelper _customQueryStringHelper;
        /// <summary>
        /// Readonly, so only the second constructor can assign it; with the first constructor it
        /// stays null.
        /// </summary>
        private readonly IDistributedCache _distributedCache;

        /// <summary>
        /// Starts false, and neither constructor here changes it.
        /// </summary>
        private bool addNLog = false;
        private TenantHelper tenantHelper;
        private IHttpContextAccessor httpContextAccessor;
        private ConnectionSetting cs = new ConnectionSetting();
        /// <summary>
        /// Initialized before either constructor body runs, so every instance starts with an empty
        /// method input and source "BAL".
        /// </summary>
        private string methodInput = string.Empty, source = "BAL";

        public TransactionManager(IHostingEnvironment IHostingEnvironment)
        {
            _hostingEnvironment = IHostingEnvironment;
            _customQueryStringHelper = new EncryptQueryStringHelper();
        }

        public TransactionManager(IHostingEnvironment IHostingEnvironment, IDistributedCache distributedCache)
        {
            _hostingEnvironment = IHostingEnvironment;
            _distributedCache = distributedCache;
            NLogger nLogger = new NLogger(_distributedCache);
        }
    }
}
