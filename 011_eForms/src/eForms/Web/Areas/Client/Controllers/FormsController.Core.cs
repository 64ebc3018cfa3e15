using eForms.Common;
using eForms.Web.Common;
using eForms.Web.Models;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Options;
using System;
using System.Text;

namespace eForms.Web.Areas.Client.Controllers
{
    /// <summary>
    /// The web client of the forms (Template, EquipmentHistory, GetTemplate, SaveTemplate in the other
    /// parts): its area, constructor and the fields those parts use.
    /// </summary>
    [Area("Client")]
    public partial class FormsController : Controller
    {
        private readonly IOptions<MyConfiguration> config;
        private IHttpContextAccessor httpContextAccessor;
        private IDistributedCache _distributedCache;
        private GlobalLocalization glob;
        private UserCacheManager _userSpecific;
        private EncryptQueryStringHelper _customQueryStringHelper;

        private bool addNLog = false;
        private string methodInput = string.Empty;
        private string source = "Web";

        public FormsController(IOptions<MyConfiguration> config, IHttpContextAccessor _httpContextAccessor, IDistributedCache distributedCache, EncryptQueryStringHelper customQueryStringHelper)
        {
            this.config = config;
            httpContextAccessor = _httpContextAccessor;
            _distributedCache = distributedCache;
            glob = new GlobalLocalization(httpContextAccessor, _distributedCache);
            _userSpecific = new UserCacheManager(httpContextAccessor, _distributedCache);
            _customQueryStringHelper = customQueryStringHelper;
        }

        /// <summary>
        /// Shown when a form is opened without a signed-in session.
        /// </summary>
        public new IActionResult Unauthorized()
        {
            ViewBag.vdPath = config.Value.VdPath;
            return View();
        }

        /// <summary>
        /// Where Template sends a user who opens a form that already has a transaction for the same unit and
        /// service order: the user continues (or reuses) it, or starts a new form, with the same launch values.
        /// </summary>
        [HttpGet]
        [DecryptQueryString()]
        public IActionResult Templates()
        {
            if (string.IsNullOrEmpty(HttpContext.Session.GetString("eFormsUser")))
            {
                return RedirectToAction("Unauthorized");
            }
            var launch = Microsoft.AspNetCore.WebUtilities.QueryHelpers.ParseQuery(Convert.ToString(TempData["qstr"]))
                .Where(v => v.Key != "page").ToDictionary(v => v.Key, v => (object)v.Value.ToString());
            // Template keeps the form's id and the earlier transaction for this page in TempData; its redirect carries
            // the other values. An unsubmitted transaction is continued, a submitted one is reused in a new form.
            string previousId = Convert.ToString(TempData["TransactionId"]);
            string isSubmitted = Convert.ToString(TempData["IsSubmitted"]);
            launch["templateId"] = Convert.ToString(TempData["TemplateId"]);
            launch["reuse"] = "true";
            launch["transactionId"] = isSubmitted == "1" ? "0" : previousId;
            ViewBag.ContinueUrl = config.Value.VdPath + _customQueryStringHelper.EncryptString("Client", "Template", "Forms", launch);
            launch["reuse"] = "false";
            launch["transactionId"] = "0";
            ViewBag.NewUrl = config.Value.VdPath + _customQueryStringHelper.EncryptString("Client", "Template", "Forms", launch);
            ViewBag.TransactionId = previousId;
            ViewBag.IsSubmitted = isSubmitted;
            ViewBag.AllowReuse = _userSpecific.GetAppSettingByKey("1_AllowReuseData");
            return View();
        }

        /// <summary>
        /// Populates the javascript messages of the form pages from the resource using culture keys.
        /// </summary>
        [NonAction]
        public void SetJavascriptMessages()
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                foreach (string cultureKey in new[] { "Comment", "IsMissing", "FileExtMsg", "FileSizeExceedMsg", "TechnicalError", "SessionTimeOut" })
                {
                    sb.Append(cultureKey + "=\"" + glob.GetCultureValue(cultureKey) + "\";");
                }
                ViewBag.JavascriptMsg = "<script>" + sb.ToString() + "</script>";
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
