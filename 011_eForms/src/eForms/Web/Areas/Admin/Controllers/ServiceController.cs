/*
 * Serves the admin-area service page. A GET request whose session holds a serialized user gets the
 * view, with the customer code and a localized message passed on in TempData and the configured
 * version values in ViewBag. Without that session entry, the request is sent to the login page
 * through an encrypted query string under the configured virtual path.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Options;

namespace eForms.Web.Areas.Admin.Controllers
{
    [ServiceFilter(typeof(Common.SessionTimeoutAttribute))]
    [Area("Admin")]
    public class ServiceController : Controller
    {
        static IHttpContextAccessor? _httpContextAccessor;
        private readonly Common.GlobalLocalization glob;
        private readonly Models.MyConfiguration myConfiguration;     
        private readonly eForms.Common.EncryptQueryStringHelper _customQueryStringHelper;
        private IHostApplicationLifetime? applicationLifetime { get; set; }
        ///
        /// Constructor
        ///
        public ServiceController(
            IHostApplicationLifetime appLifetime,
            IHttpContextAccessor httpContextAccessor,
            IDistributedCache distributedCache,
            IOptions<Models.MyConfiguration> config,
            eForms.Common.EncryptQueryStringHelper customQueryStringHelper)
        {
            myConfiguration = config.Value;
            _httpContextAccessor = httpContextAccessor;
            // The localization helper is built per controller instance from the accessor and
            // distributed cache, and looks up culture values by key.
            glob = new Common.GlobalLocalization(_httpContextAccessor, distributedCache);
            applicationLifetime = appLifetime;
            _customQueryStringHelper = customQueryStringHelper;
        }

        [HttpGet]
        public IActionResult Index(string customer_code)
        {            
            {
                try
                {
                    string userName = HttpContext.Session.GetString("eFormsUser");

                    // GetString returns null when the key is absent, so null means no user is
                    // stored in this session.
                    if (userName != null)
                    {
                        var user = Newtonsoft.Json.JsonConvert.DeserializeObject<Model.Master.User>(userName);
                        
                        string EnableAzureADSaveMsgs = glob.GetCultureValue("EnableAzureADSaveMsg");
                        this.applicationLifetime.StopApplication();
                        TempData["urlCustomerCode"] = customer_code;
                        TempData["EnableAzureADSaveMsg"] = EnableAzureADSaveMsgs;
                        ViewBag.Version = myConfiguration.Version;
                        ViewBag.VersionCode = myConfiguration.VersionCode;
                        return View();
                    }
                    else
                    {
                        // Customer code falls back from TempData to the parameter to an empty
                        // string; with TempData empty and customer_code "ABC", "ABC" is encrypted
                        // into the login URL.
                        return LocalRedirect(myConfiguration.VdPath + _customQueryStringHelper.EncryptString("", "Index", "Login", new { customer_code = TempData["urlCustomerCode"]?.ToString() ?? customer_code ?? "" }));
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }        
        
    }
}
